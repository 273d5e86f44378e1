/// <summary>
/// Two named application values that cross promotion code can refer to.
/// </summary>
public enum ECrossPromoApplication
{
	Sortee,
	Logic
}
