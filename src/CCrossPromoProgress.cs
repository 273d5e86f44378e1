/*
 * A timed dwell indicator. StartSquareProgress and StartCircleProgress place it and start
 * counting. After m_Time real seconds it ends with success, while an earlier EndProgress ends it
 * with failure; OnFinished reports either result. The animator stays visible for
 * m_DisplayTimeAfterFinished after ending, then hides.
 */
using UnityEngine;

public class CCrossPromoProgress : MonoBehaviour
{
	public event CrossPromoProgressEventHandler OnFinished;

	public CCrossPromoProgressAnimator m_ProgressAnimator;

	public float m_Time;

	public float m_DisplayTimeAfterFinished;

	private float m_Progress;

	private bool m_IsActive;

	private float m_TimeFromFinished;

	private float m_GameTime;

	private float m_GameDeltaTime;

	private void Start()
	{
		this.m_IsActive = false;
		this.m_GameTime = Time.realtimeSinceStartup;
	}

	private void Awake()
	{
	}

	private void Update()
	{
		// Uses real time, so Time.timeScale does not slow or pause the progress.
		this.m_GameDeltaTime = Time.realtimeSinceStartup - this.m_GameTime;
		this.m_GameTime = Time.realtimeSinceStartup;
		if (this.m_IsActive)
		{
			// Example: m_Time 2 s and a 0.5 s frame add 0.25.
			this.m_Progress += this.m_GameDeltaTime / this.m_Time;
			this.m_ProgressAnimator.UpdateProgress(Mathf.Min(this.m_Progress, 1f));
			if (this.m_Progress >= 1f)
			{
				this.EndProgress();
			}
		}
		else if (this.m_ProgressAnimator.gameObject.activeSelf)
		{
			// Counts display time after the end; EndProgress resets it to zero.
			this.m_TimeFromFinished += this.m_GameDeltaTime;
			if (this.m_TimeFromFinished >= this.m_DisplayTimeAfterFinished)
			{
				this.m_ProgressAnimator.gameObject.SetActive(false);
			}
		}
	}

	public bool IsActive()
	{
		return this.m_IsActive;
	}

	public void StartSquareProgress(Vector3 position, Vector2 size, float alpha)
	{
		this.m_ProgressAnimator.m_ProgressType = ECrossPromoProgressType.Square;
		this.m_ProgressAnimator.m_SquareSize = size;
		this.StartProgress(position, alpha);
	}

	public void StartCircleProgress(Vector3 position, float radius, float alpha)
	{
		this.m_ProgressAnimator.m_ProgressType = ECrossPromoProgressType.Circle;
		this.m_ProgressAnimator.m_CircleRadius = radius;
		this.StartProgress(position, alpha);
	}

	private void StartProgress(Vector3 position, float alpha)
	{
		base.gameObject.transform.position = position;
		this.m_Progress = 0f;
		this.m_IsActive = true;
		this.m_ProgressAnimator.SetAlpha(alpha);
		this.m_ProgressAnimator.gameObject.SetActive(true);
		this.m_ProgressAnimator.UpdateProgress(this.m_Progress);
		// Resetting here makes the first delta count only from this call.
		this.m_GameTime = Time.realtimeSinceStartup;
	}

	public void EndProgress()
	{
		if (this.m_IsActive)
		{
			bool isSuccess = this.m_Progress >= 1f;
			// Cleared before the callback, so a handler calling EndProgress again does nothing.
			this.m_IsActive = false;
			this.m_TimeFromFinished = 0f;
			if (this.OnFinished != null)
			{
				this.OnFinished(this, new CrossPromoProgressEventArgs(isSuccess));
			}
		}
	}

	private void OnDestroy()
	{
		this.OnFinished = null;
	}
}
