/*
 * One on-screen version of a promoted app, with a play button and an optional close button.
 * Activate and Deactivate show and hide it, either directly or through an animator on the same
 * object. Its buttons accept touches only while it is fully open, and its object stays active
 * until a close animation finishes.
 */
using UnityEngine;

public class CCrossPromoAppPart : MonoBehaviour
{
	public CCrossPromoButton m_PlayButton;

	public CCrossPromoButton m_CloseButton;

	public Vector2 m_Size;

	public Vector2 m_Position;

	public EAlignment m_Alignment;

	public CCrossPromoApp m_Application;

	private CCrossPromoAppPartAnimatorBase m_Animator;

	private void Start()
	{
	}

	private void HandleM_AnimatorOnAnimationFinished(ECrossPromoAnimationState animationType)
	{
		// A finished close hides the object, which CCrossPromo.Update treats as closed; a finished
		// open enables the buttons.
		if (animationType == ECrossPromoAnimationState.Close)
		{
			base.gameObject.SetActive(false);
		}
		else if (animationType == ECrossPromoAnimationState.Open)
		{
			this.SetButtonsActive(true);
		}
	}

	private void Awake()
	{
		this.m_Animator = base.gameObject.GetComponent<CCrossPromoAppPartAnimatorBase>();
		if (this.m_Animator != null)
		{
			this.m_Animator.OnAnimationFinished += this.HandleM_AnimatorOnAnimationFinished;
		}
	}

	private void Update()
	{
	}

	public void Activate()
	{
		// Without an animator, the part snaps to m_Position and its buttons become touchable at
		// once.
		if (this.m_Animator == null)
		{
			this.UpdatePosition(this.m_Position);
			this.SetButtonsActive(true);
		}
		else
		{
			this.m_Animator.StartOpenAnimation();
		}
		// The animator lives on this object, so its Update runs only after this activation;
		// StartAnimation has already applied the first pose.
		base.gameObject.SetActive(true);
	}

	public void Deactivate(bool useAnimation = true)
	{
		if (this.m_Animator == null || !useAnimation)
		{
			base.gameObject.SetActive(false);
		}
		else
		{
			this.m_Animator.StartCloseAnimation();
		}
		// Buttons are disabled at once, even while a close animation is still playing.
		this.SetButtonsActive(false);
	}

	private void SetButtonsActive(bool active)
	{
		this.m_PlayButton.m_TouchCollider.m_Touchable = active;
		if (this.m_CloseButton != null)
		{
			this.m_CloseButton.m_TouchCollider.m_Touchable = active;
		}
	}

	public bool IsActive()
	{
		return base.gameObject.activeSelf;
	}

	public bool IsOver(Vector3 position)
	{
		float halfWidth = this.m_Size.x * 0.5f;
		float halfHeight = this.m_Size.y * 0.5f;
		// Inclusive axis-aligned rectangle of m_Size centred on the world position; z is ignored.
		// Example: centre (0,0) and size (4,2) cover x -2..2 and y -1..1.
		return base.transform.position.x - halfWidth <= position.x && base.transform.position.y - halfHeight <= position.y && base.transform.position.x + halfWidth >= position.x && base.transform.position.y + halfHeight >= position.y;
	}

	public void UpdateLeapPosition(Vector3 position)
	{
	}

	private void UpdatePosition(Vector2 position)
	{
		base.gameObject.transform.localPosition = CCrossPromoHelpers.GetPosition(position, this.m_Size, this.m_Alignment);
	}
}
