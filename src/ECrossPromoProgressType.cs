/// <summary>
/// Two progress shapes for cross promotion: square and circle.
/// </summary>
public enum ECrossPromoProgressType
{
	Square,
	Circle
}
