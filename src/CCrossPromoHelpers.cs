using UnityEngine;

public class CCrossPromoHelpers
{
	public static Vector3 GetPosition(Vector2 position, Vector2 size, EAlignment alignment)
	{
		// Position is in -1..1 per axis. Example: x -1 is pixel 0, x 0 is half the width, x 1 is
		// the full width.
		float x = (float)Screen.width * (position.x + 1f) / 2f;
		float y = (float)Screen.height * (position.y + 1f) / 2f;
		// A depth equal to the negated camera z places the point on the world z = 0 plane when the
		// camera sits on the z axis.
		float z = -CCrossPromoCamera.Instance.gameObject.transform.position.z;
		Vector3 result = CCrossPromoCamera.Instance.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(x, y, z));
		float num = size.y / 2f;
		float num2 = size.x / 2f;
		// Shifts the point by half the size so the given edge or corner, not the centre, lies at
		// the position. Centre and unlisted values leave it unchanged.
		switch (alignment)
		{
		case EAlignment.TopLeft:
			result.x += num2;
			result.y -= num;
			break;
		case EAlignment.TopCenter:
			result.y -= num;
			break;
		case EAlignment.TopRight:
			result.x -= num2;
			result.y -= num;
			break;
		case EAlignment.MiddleLeft:
			result.x += num2;
			break;
		case EAlignment.MiddleRight:
			result.x -= num2;
			break;
		case EAlignment.BottomLeft:
			result.x += num2;
			result.y += num;
			break;
		case EAlignment.BottomCenter:
			result.y += num;
			break;
		case EAlignment.BottomRight:
			result.x -= num2;
			result.y += num;
			break;
		}
		return result;
	}
}
