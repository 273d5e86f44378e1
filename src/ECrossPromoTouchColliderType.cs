/// <summary>
/// Touch collider shapes: axis-aligned box, oriented box, circle.
/// </summary>
public enum ECrossPromoTouchColliderType
{
	AABB,
	OBB,
	CIRCLE
}
