/*
 * Converts a layout position in -1..1 screen space into a world point through the promo camera. It
 * then shifts that point so the alignment's corner or edge lands there.
 */
using UnityEngine;

public class CCrossPromoHelpers
{
	public static Vector3 GetPosition(Vector2 position, Vector2 size, EAlignment alignment)
	{
		// Maps -1..1 to pixels: -1 gives 0, 0 gives the centre, and 1 gives the full width or
		// height.
		float x = Screen.width * (position.x + 1f) / 2f;
		float y = Screen.height * (position.y + 1f) / 2f;
		// Depth is the negated camera z, which is the distance to world z 0 for a camera on
		// negative z facing +z.
		float z = -CCrossPromoCamera.Instance.gameObject.transform.position.z;
		Vector3 result = CCrossPromoCamera.Instance.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(x, y, z));
		float halfHeight = size.y / 2f;
		float halfWidth = size.x / 2f;
		// The result is the part's centre, so it moves by half the size; for example, TopLeft
		// moves right and down. Unlisted alignments leave the point as the centre.
		switch (alignment)
		{
		case EAlignment.TopLeft:
			result.x += halfWidth;
			result.y -= halfHeight;
			break;
		case EAlignment.TopCenter:
			result.y -= halfHeight;
			break;
		case EAlignment.TopRight:
			result.x -= halfWidth;
			result.y -= halfHeight;
			break;
		case EAlignment.MiddleLeft:
			result.x += halfWidth;
			break;
		case EAlignment.MiddleRight:
			result.x -= halfWidth;
			break;
		case EAlignment.BottomLeft:
			result.x += halfWidth;
			result.y += halfHeight;
			break;
		case EAlignment.BottomCenter:
			result.y += halfHeight;
			break;
		case EAlignment.BottomRight:
			result.x -= halfWidth;
			result.y += halfHeight;
			break;
		}
		return result;
	}
}
