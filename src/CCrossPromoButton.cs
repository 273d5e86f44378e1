/*
 * A touchable button whose CallSelected raises OnSelected with itself. CCrossPromo subscribes its
 * play or close handler, and OnDestroy drops all subscribers.
 */
using System;
using UnityEngine;

public class CCrossPromoButton : MonoBehaviour
{
	public event Action<CCrossPromoButton> OnSelected;

	public CCrossPromoTouchCollider m_TouchCollider;

	public float m_ProgressAlpha;

	private void Start()
	{
	}

	private void OnEnable()
	{
	}

	private void OnDisable()
	{
	}

	private void Update()
	{
	}

	public void CallSelected()
	{
		if (this.OnSelected != null)
		{
			this.OnSelected(this);
		}
	}

	private void OnDestroy()
	{
		this.OnSelected = null;
	}
}
