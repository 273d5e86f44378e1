/// <summary>
/// Two presentation forms for cross promotion: banner and interstitial.
/// </summary>
public enum ECrossPromoVersion
{
	Banner,
	Interstitial
}
