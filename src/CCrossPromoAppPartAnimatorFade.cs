/*
 * Fades every renderer under the part between m_FadeAlphaMin and m_FadeAlphaMax by the curve
 * value; Init starts at the minimum alpha.
 */
using UnityEngine;

public class CCrossPromoAppPartAnimatorFade : CCrossPromoAppPartAnimatorBase
{
	public float m_FadeAlphaMin;

	public float m_FadeAlphaMax = 1f;

	public float m_FullColorValue = 4f;

	protected override void Init()
	{
		this.UpdateAnimation(0f);
	}

	protected override void UpdateAnimation(float progressValue)
	{
		float alpha = Mathf.Lerp(this.m_FadeAlphaMin, this.m_FadeAlphaMax, progressValue);
		foreach (Renderer renderer in this.m_CrossPromoVersion.gameObject.GetComponentsInChildren<Renderer>())
		{
			// Sets RGB to m_FullColorValue (4 by default) on each renderer's own material
			// instance.
			renderer.material.color = new Color(this.m_FullColorValue, this.m_FullColorValue, this.m_FullColorValue, alpha);
		}
	}
}
