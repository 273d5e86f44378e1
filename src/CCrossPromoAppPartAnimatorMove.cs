/*
 * Slides the part from m_FromPosition to its resting position. Init computes both ends once with
 * CCrossPromoHelpers and the part's size. A curve value of 0 gives the start and 1 the rest
 * position, and values outside 0..1 extrapolate linearly.
 */
using UnityEngine;

public class CCrossPromoAppPartAnimatorMove : CCrossPromoAppPartAnimatorBase
{
	public Vector2 m_FromPosition;

	public EAlignment m_Alignment;

	private Vector3 m_LocalPositionFrom;

	private Vector3 m_LocalPositionTo;

	protected override void Init()
	{
		this.m_LocalPositionFrom = CCrossPromoHelpers.GetPosition(this.m_FromPosition, this.m_CrossPromoVersion.m_Size, this.m_Alignment);
		this.m_LocalPositionTo = CCrossPromoHelpers.GetPosition(this.m_CrossPromoVersion.m_Position, this.m_CrossPromoVersion.m_Size, this.m_CrossPromoVersion.m_Alignment);
	}

	protected override void UpdateAnimation(float progressValue)
	{
		this.m_CrossPromoVersion.gameObject.transform.localPosition = this.GetCurrentPosition(progressValue);
	}

	private Vector3 GetCurrentPosition(float progressValue)
	{
		return this.m_LocalPositionFrom + (this.m_LocalPositionTo - this.m_LocalPositionFrom) * progressValue;
	}
}
