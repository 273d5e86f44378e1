/*
 * Base for a part's open and close animations. m_AnimationProgress runs from 0 to 1 over m_Time
 * seconds when opening and from 1 to 0 when closing. Each frame the subclass receives
 * m_AnimationCurve evaluated at the clamped progress. OnAnimationFinished reports which animation
 * ended.
 */
using System;
using UnityEngine;

public abstract class CCrossPromoAppPartAnimatorBase : MonoBehaviour
{
	public event Action<ECrossPromoAnimationState> OnAnimationFinished;

	public CCrossPromoAppPart m_CrossPromoVersion;

	public AnimationCurve m_AnimationCurve;

	public float m_Time;

	protected float m_AnimationProgress;

	private ECrossPromoAnimationState m_CurrentAnimationState;

	protected abstract void Init();

	protected abstract void UpdateAnimation(float progressValue);

	private void Start()
	{
	}

	private void Awake()
	{
		this.m_CurrentAnimationState = ECrossPromoAnimationState.Idle;
		// Subclasses set their initial pose or cached positions in Init, which runs here in Awake.
		this.Init();
	}

	public void StartOpenAnimation()
	{
		this.StartAnimation(0f, ECrossPromoAnimationState.Open);
	}

	public void StartCloseAnimation()
	{
		this.StartAnimation(1f, ECrossPromoAnimationState.Close);
	}

	private void StartAnimation(float startAnimationProgress, ECrossPromoAnimationState animationState)
	{
		this.m_AnimationProgress = startAnimationProgress;
		this.m_CurrentAnimationState = animationState;
		// Applies the starting pose at once instead of waiting for the next Update.
		this.UpdateAnimation(this.GetProgressValue());
	}

	private float GetProgressValue()
	{
		return this.m_AnimationCurve.Evaluate(Mathf.Clamp01(this.m_AnimationProgress));
	}

	private void Update()
	{
		if (this.m_CurrentAnimationState != ECrossPromoAnimationState.Idle)
		{
			float direction = (this.m_CurrentAnimationState != ECrossPromoAnimationState.Close) ? 1f : -1f;
			// Example: m_Time 0.5 s with deltaTime 0.02 s steps progress by 0.04 per frame, so an
			// open finishes after 25 frames. The raw progress may overshoot 1 or 0; only
			// GetProgressValue clamps it.
			this.m_AnimationProgress += Time.deltaTime / this.m_Time * direction;
			this.UpdateAnimation(this.GetProgressValue());
			if ((this.m_CurrentAnimationState == ECrossPromoAnimationState.Open && this.m_AnimationProgress >= 1f) || (this.m_CurrentAnimationState == ECrossPromoAnimationState.Close && this.m_AnimationProgress <= 0f))
			{
				ECrossPromoAnimationState finishedAnimationState = this.m_CurrentAnimationState;
				// Reset before the callback so a handler that starts the next animation keeps it.
				this.m_CurrentAnimationState = ECrossPromoAnimationState.Idle;
				if (this.OnAnimationFinished != null)
				{
					this.OnAnimationFinished(finishedAnimationState);
				}
			}
		}
	}
}
