/*
 * Static access to the promo camera. Each constructed instance overwrites Instance, which the
 * helpers and the mouse mapping read.
 */
using UnityEngine;

public class CCrossPromoCamera : MonoBehaviour
{
	public static CCrossPromoCamera Instance { get; private set; }

	public CCrossPromoCamera()
	{
		CCrossPromoCamera.Instance = this;
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
