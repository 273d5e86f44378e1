/*
 * Shows one cross-promotion panel at a time and turns pointer positions into focus and selection.
 * OpenCrossPromo only queues an app and closes the current panel. Update then activates the queued
 * app once the current panel's object has gone inactive, so any close animation finishes first.
 * Positions come from UpdateLeapPosition or, with m_MouseHandling, from the mouse. In mouse mode a
 * click selects a button directly; otherwise focusing a button starts m_Progress, and only a
 * completed progress selects it. Selecting play or close hides the panel and destroys trigger
 * components on this object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CCrossPromo : MonoBehaviour
{
	public CCrossPromoProgress m_Progress;

	public CCrossPromoApp[] m_Applications;

	public bool m_MouseHandling;

	private CCrossPromoApp m_ApplicationToOpen;

	private CCrossPromoAppPart m_CurrentApplicationPart;

	private CCrossPromoButton m_ButtonWithFocus;

	private bool m_HasFocus;

	/// <summary>
	/// Holds the play and close buttons of every banner and interstitial part, filled by
	/// InitVersion; UpdateFocusButton hit-tests all of them.
	/// </summary>
	private List<CCrossPromoButton> m_Buttons = new List<CCrossPromoButton>();

	public event Action OnFocus;

	public event Action OnFocusLost;

	public bool m_IsActive { get; private set; }

	public ECrossPromoVersion m_CurrentVersion { get; private set; }

	private void Start()
	{
		this.InitApplications();
		this.m_Progress.OnFinished += this.HandleM_ProgressOnFinished;
	}

	private void Awake()
	{
	}

	/// <summary>
	/// Only a progress that ran to completion selects. One ended early by focus loss reports
	/// failure. CallSelected raises the button's OnSelected, which runs the play or close handler
	/// subscribed in InitVersion.
	/// </summary>
	private void HandleM_ProgressOnFinished(object sender, CrossPromoProgressEventArgs args)
	{
		if (args.IsSuccess)
		{
			this.m_ButtonWithFocus.CallSelected();
		}
	}

	private void Update()
	{
		// A part that is still playing its close animation stays active here; it counts as closed
		// only once its object is inactive.
		if (this.m_CurrentApplicationPart != null && !this.m_CurrentApplicationPart.IsActive())
		{
			this.m_CurrentApplicationPart = null;
			this.m_IsActive = false;
		}
		// The check above runs first, so a queued app opens in the same frame the previous part
		// finishes closing.
		if (this.m_CurrentApplicationPart == null && this.m_ApplicationToOpen != null)
		{
			this.ActivateApplicationPart();
		}
		if (this.m_MouseHandling)
		{
			this.HandleMouseInput();
		}
	}

	public void AddOpenTrigger(float time, ECrossPromoApplication application, ECrossPromoVersion version)
	{
		base.gameObject.AddComponent<CCrossPromoTriggerLaunch>().Init(this, time, application, version);
	}

	public void AddChangeTrigger(float timeToStart, float timeToChange, ECrossPromoApplication[] applications, ECrossPromoVersion version)
	{
		base.gameObject.AddComponent<CCrossPromoTriggerChange>().Init(this, timeToStart, timeToChange, applications, version);
	}

	public ECrossPromoVersion GetVersion()
	{
		return this.m_CurrentVersion;
	}

	public void UpdateLeapPosition(Vector3 position)
	{
		this.UpdateFocusButton(position);
		this.UpdateFocusState(position);
	}

	/// <summary>
	/// If no app matches applicationID, any earlier queued app stays queued. m_CurrentVersion is
	/// set at once, and ActivateApplicationPart reads it later.
	/// </summary>
	public void OpenCrossPromo(ECrossPromoApplication applicationID, ECrossPromoVersion version)
	{
		this.m_CurrentVersion = version;
		foreach (CCrossPromoApp application in this.m_Applications)
		{
			if (application.m_ApplicationID == applicationID)
			{
				this.m_ApplicationToOpen = application;
				break;
			}
		}
		// Closing rather than opening here lets Update swap parts after the close animation ends.
		this.CloseCrossPromo();
	}

	public void CloseCrossPromo()
	{
		if (this.m_CurrentApplicationPart != null)
		{
			this.m_CurrentApplicationPart.Deactivate(true);
		}
	}

	public bool HasFocus()
	{
		return this.m_HasFocus;
	}

	private void HandleMouseInput()
	{
		Camera promoCamera = CCrossPromoCamera.Instance.GetComponent<Camera>();
		// Maps the mouse pixel to world units offset from the centre of the orthographic view. (x
		// - W/2)/W gives -0.5..0.5, which is multiplied by the full view width 2*size*aspect.
		// Example: W 800, mouse x 600, size 5, aspect 1.6 gives 0.25*16 = 4.
		Vector3 position = new Vector3((Input.mousePosition.x - 0.5f * Screen.width) / Screen.width * promoCamera.orthographicSize * promoCamera.aspect * 2f, (Input.mousePosition.y - 0.5f * Screen.height) / Screen.height * promoCamera.orthographicSize * 2f, 0f);
		this.UpdateLeapPosition(position);
		// Close is tested before play, so a click where both overlap closes the panel.
		if (this.m_CurrentApplicationPart != null && Input.GetMouseButtonDown(0))
		{
			if (this.m_CurrentApplicationPart.m_CloseButton != null && this.m_CurrentApplicationPart.m_CloseButton.m_TouchCollider.IsTouched(position, false))
			{
				this.HandleCrossPromoCloseButtonOnSelected(null);
			}
			else if (this.m_CurrentApplicationPart.m_PlayButton.m_TouchCollider.IsTouched(position, false))
			{
				this.HandleCrossPromoPlayButtonOnSelected(null);
			}
		}
	}

	private void UpdateFocusState(Vector3 position)
	{
		bool hasFocus = this.m_HasFocus;
		if (this.m_CurrentApplicationPart != null)
		{
			// Focus holds while the pointer is inside the current part's rectangle or on any
			// registered button; the events below fire only when this value changes.
			this.m_HasFocus = (this.m_CurrentApplicationPart.IsOver(position) || this.m_ButtonWithFocus != null);
		}
		else
		{
			this.m_HasFocus = false;
		}
		if (hasFocus && !this.m_HasFocus)
		{
			if (this.OnFocusLost != null)
			{
				this.OnFocusLost();
			}
		}
		else if (!hasFocus && this.m_HasFocus && this.OnFocus != null)
		{
			this.OnFocus();
		}
	}

	private void UpdateFocusButton(Vector3 position)
	{
		CCrossPromoButton touchedButton = null;
		foreach (CCrossPromoButton button in this.m_Buttons)
		{
			// Among the touched buttons, the one with the smallest z wins. On equal z the earlier
			// button in m_Buttons is kept.
			if (button.m_TouchCollider.IsTouched(position, false) && (touchedButton == null || touchedButton.transform.position.z > button.transform.position.z))
			{
				touchedButton = button;
			}
		}
		// Handlers run only when the winner changes, so resting on one button does not restart its
		// progress.
		if (this.m_ButtonWithFocus != touchedButton)
		{
			if (this.m_ButtonWithFocus != null)
			{
				this.HandleCrossPromoButtonOnFocusLost(this.m_ButtonWithFocus);
			}
			if (touchedButton != null)
			{
				this.HandleCrossPromoButtonOnFocus(touchedButton);
			}
		}
	}

	private void ActivateApplicationPart()
	{
		switch (this.m_CurrentVersion)
		{
		case ECrossPromoVersion.Banner:
			this.m_CurrentApplicationPart = this.m_ApplicationToOpen.m_BannerVersion;
			break;
		case ECrossPromoVersion.Interstitial:
			this.m_CurrentApplicationPart = this.m_ApplicationToOpen.m_InterstitialVersion;
			break;
		}
		this.m_CurrentApplicationPart.Activate();
		this.m_IsActive = true;
		this.m_ApplicationToOpen = null;
		// The analytics event uses the app ID as the name and "Open_" plus the version as the
		// action.
		LumosAnalytics.RecordEvent(this.m_CurrentApplicationPart.m_Application.m_ApplicationID.ToString(), "Open_" + this.m_CurrentVersion.ToString(), true);
	}

	private void InitApplications()
	{
		foreach (CCrossPromoApp application in this.m_Applications)
		{
			this.InitVersion(application.m_BannerVersion);
			this.InitVersion(application.m_InterstitialVersion);
		}
	}

	/// <summary>
	/// Every part starts hidden without animation, with its buttons untouchable. The close button
	/// is optional.
	/// </summary>
	private void InitVersion(CCrossPromoAppPart crossPromoVersion)
	{
		crossPromoVersion.Deactivate(false);
		crossPromoVersion.m_PlayButton.OnSelected += this.HandleCrossPromoPlayButtonOnSelected;
		this.m_Buttons.Add(crossPromoVersion.m_PlayButton);
		if (crossPromoVersion.m_CloseButton != null)
		{
			crossPromoVersion.m_CloseButton.OnSelected += this.HandleCrossPromoCloseButtonOnSelected;
			this.m_Buttons.Add(crossPromoVersion.m_CloseButton);
		}
	}

	private void RemoveAllTriggers()
	{
		// Destroys every CCrossPromoTriggerBase component on this object.
		foreach (CCrossPromoTriggerBase trigger in base.gameObject.GetComponents<CCrossPromoTriggerBase>())
		{
			UnityEngine.Object.Destroy(trigger);
		}
	}

	private void HandleCrossPromoCloseButtonOnSelected(CCrossPromoButton button)
	{
		this.CloseCrossPromo();
		this.RemoveAllTriggers();
	}

	private void HandleCrossPromoPlayButtonOnSelected(CCrossPromoButton button)
	{
		// Records the click, opens the app's URL, then closes the panel and removes the triggers,
		// as the close button does.
		LumosAnalytics.RecordEvent(this.m_CurrentApplicationPart.m_Application.m_ApplicationID.ToString(), "Click_" + this.m_CurrentVersion.ToString(), true);
		Application.OpenURL(this.m_CurrentApplicationPart.m_Application.m_UrlToRedirect);
		this.CloseCrossPromo();
		this.RemoveAllTriggers();
	}

	private void HandleCrossPromoButtonOnFocusLost(CCrossPromoButton button)
	{
		if (this.m_ButtonWithFocus == button)
		{
			// In dwell mode, losing focus cancels a running progress. EndProgress then reports
			// failure, because an active progress is still below 1.
			if (!this.m_MouseHandling && this.m_Progress.IsActive())
			{
				this.m_Progress.EndProgress();
			}
			this.m_ButtonWithFocus = null;
		}
	}

	private void HandleCrossPromoButtonOnFocus(CCrossPromoButton button)
	{
		if (this.m_ButtonWithFocus != button)
		{
			// Switching straight from one button to another cancels the old button's progress
			// before the new one starts.
			if (!this.m_MouseHandling && this.m_ButtonWithFocus != null && this.m_Progress.IsActive())
			{
				this.m_Progress.EndProgress();
			}
			this.m_ButtonWithFocus = button;
			if (!this.m_MouseHandling)
			{
				Vector3 position = this.m_ButtonWithFocus.gameObject.transform.position;
				// Places the indicator at the button, one unit lower on z. AABB and OBB colliders
				// get a square of m_BaseSize, CIRCLE gets a circle of m_BaseRadius, and other
				// types get no progress even though focus is set.
				position.z -= 1f;
				if (this.m_ButtonWithFocus.m_TouchCollider.m_Type == ECrossPromoTouchColliderType.AABB || this.m_ButtonWithFocus.m_TouchCollider.m_Type == ECrossPromoTouchColliderType.OBB)
				{
					this.m_Progress.StartSquareProgress(position, this.m_ButtonWithFocus.m_TouchCollider.m_BaseSize, this.m_ButtonWithFocus.m_ProgressAlpha);
				}
				else if (this.m_ButtonWithFocus.m_TouchCollider.m_Type == ECrossPromoTouchColliderType.CIRCLE)
				{
					this.m_Progress.StartCircleProgress(position, this.m_ButtonWithFocus.m_TouchCollider.m_BaseRadius, this.m_ButtonWithFocus.m_ProgressAlpha);
				}
			}
		}
	}

	private void OnDestroy()
	{
		// Drops all external subscribers when the component is destroyed.
		this.OnFocus = null;
		this.OnFocusLost = null;
	}
}
