/*
 * Inspector data for one promoted app: its ID, target URL, and banner and interstitial parts.
 */
using UnityEngine;

public class CCrossPromoApp : MonoBehaviour
{
	public string m_UrlToRedirect;

	public CCrossPromoAppPart m_BannerVersion;

	public CCrossPromoAppPart m_InterstitialVersion;

	public ECrossPromoApplication m_ApplicationID;

	private void Start()
	{
	}

	private void Update()
	{
	}
}
