/*
 * Exercises the cross-promotion overlay through a whole Scene and the stepped engine. A test
 * advances time, moves or clicks the mouse in screen pixels, or dwells in promo units. It then
 * checks which parts are active, which triggers remain on the manager's GameObject and what the
 * engine printed. The times follow Scene's settings: 0.5 s per part animation, a 1.5 s dwell, and
 * 0.5 s of ring display after it.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The cross-promotion overlay, through the scene. The shipped configuration changes the two apps'
/// banners: the first opens after 3 s, then each change comes 5 s later. Promo camera units are
/// 108 pixels; the banner lies at y -4 (play at x -0.8, close at 3.5, -3.5).
/// </summary>
public class CrossPromoTests : SceneTest
{
	private CCrossPromoAppPart Part(ECrossPromoApplication app, ECrossPromoVersion version)
	{
		CCrossPromoApp found = scene.apps.Single(a => a.m_ApplicationID == app);
		return version == ECrossPromoVersion.Banner ? found.m_BannerVersion : found.m_InterstitialVersion;
	}

	private CCrossPromoTriggerBase[] Triggers()
	{
		return scene.crossPromo.gameObject.GetComponents<CCrossPromoTriggerBase>();
	}

	private static string[] Logs()
	{
		// Only lines starting with log: count; analytics and URL lines are left out.
		return Engine.printed.Where(line => line.StartsWith("log: ")).ToArray();
	}

	private static void MouseAt(float x, float y)
	{
		// Screen centre (960, 540) plus 108 pixels a unit: MouseAt(3, -4.5) gives (1284, 54).
		Engine.mousePosition = new Vector3(960f + x * 108f, 540f + y * 108f, 0f);
	}

	[Fact]
	public void TheConfigurationIsLoadedAtStartAndAddsItsTrigger()
	{
		Seconds(0.1f);
		Assert.IsType<CCrossPromoTriggerChange>(Triggers().Single());
		Load("1 1 1 2", false);
		Seconds(0.1f);
		Assert.IsType<CCrossPromoTriggerLaunch>(Triggers().Single());
		Assert.Empty(Logs());
	}

	[Fact]
	public void ConfigurationErrorsAreAllLoggedAndScheduleNothing()
	{
		// Every bad token is reported in one log line and no trigger is added. An empty
		// configuration gives neither a log nor a trigger.
		Load("2 x,1 3 a", false);
		Seconds(0.1f);
		string log = Logs().Single();
		Assert.StartsWith("log: Errors when parse configuration:", log);
		Assert.Contains("Value x is not enum ECrossPromoApplication!", log);
		Assert.Contains("Value 3 is not enum ECrossPromoVersion!", log);
		Assert.Contains("Value a is not int!", log);
		Assert.Contains("Key at 4 is not in list!", log);
		Assert.Empty(Triggers());
		Load("", false);
		Seconds(0.1f);
		Assert.Empty(Logs());
		Assert.Empty(Triggers());
		Engine.Reset();
		scene = new Scene("file:///nonexistent/crosspromo.txt");
		Seconds(0.1f);
		Assert.StartsWith("log: COnlineConfiguration.LoadConfiguration Error: ", Logs().Single());
		Assert.Empty(Triggers());
	}

	[Fact]
	public void ALaunchTriggerOpensItsPartOnceAfterItsTimeThenRemovesItself()
	{
		Load("1 1 1 2", false);
		// The launch fires between 1.9 s and 2.2 s and removes its trigger. Five more seconds
		// bring no second analytics line.
		Seconds(1.9f);
		Assert.False(scene.crossPromo.m_IsActive);
		Seconds(0.3f);
		Assert.True(Part(ECrossPromoApplication.Logic, ECrossPromoVersion.Interstitial).IsActive());
		Assert.Equal(ECrossPromoVersion.Interstitial, scene.crossPromo.m_CurrentVersion);
		Assert.Empty(Triggers());
		Seconds(5f);
		Assert.Single(Engine.printed, "analytics: Logic Open_Interstitial");
	}

	[Fact]
	public void AChangeTriggerOpensTheAppsInTurnAndClosesBetween()
	{
		// Sortee's banner opens just after 3 s and is closed by 8.7 s. By 11.2 s, Logic's banner
		// has replaced it.
		Seconds(3.2f);
		Assert.True(Part(ECrossPromoApplication.Sortee, ECrossPromoVersion.Banner).IsActive());
		Seconds(5.5f);
		Assert.False(scene.crossPromo.m_IsActive);
		Seconds(2.5f);
		Assert.True(Part(ECrossPromoApplication.Logic, ECrossPromoVersion.Banner).IsActive());
		Assert.False(Part(ECrossPromoApplication.Sortee, ECrossPromoVersion.Banner).IsActive());
	}

	[Fact]
	public void AChangeTriggerWaitsWhileTheOverlayHasFocus()
	{
		Seconds(4f);
		// On the banner but off both buttons: play ends at x 2.2, and the close circle's centre is
		// about 1.1 away, beyond its 0.4 radius.
		MouseAt(3f, -4.5f);
		Seconds(6f);
		Assert.True(scene.crossPromo.HasFocus());
		Assert.True(Part(ECrossPromoApplication.Sortee, ECrossPromoVersion.Banner).IsActive());
		MouseAt(0f, 4f);
		Seconds(0.7f);
		Assert.False(scene.crossPromo.m_IsActive);
	}

	[Fact]
	public void PartsAnimateOpenAndClosedAndTheNextOpensAfterTheClosedOne()
	{
		// At 1.2 s the banner is still moving in and its play button does not answer. By 1.7 s it
		// rests at y -4 and does.
		Load("1 0 0 1", false);
		Seconds(1.2f);
		CCrossPromoAppPart banner = Part(ECrossPromoApplication.Sortee, ECrossPromoVersion.Banner);
		Vector3 play = banner.m_PlayButton.transform.position;
		Assert.InRange(banner.transform.position.y, -6.4f, -4.1f);
		Assert.False(banner.m_PlayButton.m_TouchCollider.IsTouched(play, false));
		Seconds(0.5f);
		Assert.Equal(-4f, banner.transform.position.y, 3);
		Assert.True(banner.m_PlayButton.m_TouchCollider.IsTouched(banner.m_PlayButton.transform.position, false));

		// Opening another part closes the open one first. The banner is gone by 0.6 s; the
		// interstitial then fades in and is opaque by 1.2 s.
		scene.crossPromo.OpenCrossPromo(ECrossPromoApplication.Logic, ECrossPromoVersion.Interstitial);
		CCrossPromoAppPart interstitial = Part(ECrossPromoApplication.Logic, ECrossPromoVersion.Interstitial);
		Seconds(0.3f);
		Assert.True(banner.IsActive());
		Assert.False(interstitial.IsActive());
		Assert.InRange(banner.transform.position.y, -6.4f, -4.1f);
		Seconds(0.3f);
		Assert.False(banner.IsActive());
		Assert.True(interstitial.IsActive());
		Assert.InRange(interstitial.GetComponent<Renderer>().material.color.a, 0.01f, 0.99f);
		Seconds(0.6f);
		Assert.Equal(1f, interstitial.GetComponent<Renderer>().material.color.a);

		CCrossPromoAppPartAnimatorBase animator = banner.GetComponent<CCrossPromoAppPartAnimatorBase>();
		animator.OnAnimationFinished += state =>
		{
			if (state == ECrossPromoAnimationState.Open)
			{
				animator.StartCloseAnimation();
			}
		};
		// 1.7 s covers three 0.5 s animations: the interstitial's close, then the banner's open,
		// then the close the handler starts.
		scene.crossPromo.OpenCrossPromo(ECrossPromoApplication.Sortee, ECrossPromoVersion.Banner);
		Seconds(1.7f);
		Assert.False(banner.IsActive());
	}

	[Fact]
	public void HoveringGivesFocusAndClickingPlayOpensTheAppAndEndsTheTriggers()
	{
		int focus = 0;
		int lost = 0;
		scene.crossPromo.OnFocus += () => focus++;
		scene.crossPromo.OnFocusLost += () => lost++;
		Seconds(4f);
		MouseAt(3f, -4.5f);
		Seconds(0.2f);
		MouseAt(0f, 4f);
		Seconds(0.2f);
		Assert.Equal(1, focus);
		Assert.Equal(1, lost);
		// Pixel (960, 135) is (0, -3.75) in promo units, inside the play box. The analytics and
		// URL lines are already printed when Click returns.
		Click(960f, 135f);
		Assert.True(Printed("analytics: Sortee Click_Banner"));
		Assert.True(Printed("open URL: https://example.com/apps/Sortee"));
		Seconds(0.6f);
		Assert.False(scene.crossPromo.m_IsActive);
		Assert.Empty(Triggers());
	}

	[Fact]
	public void ClickingCloseClosesTheAdvertAndEndsTheTriggers()
	{
		Seconds(4f);
		// Pixel (1338, 162) is (3.5, -3.5), the close circle's centre.
		Click(1338f, 162f);
		Seconds(0.6f);
		Assert.False(scene.crossPromo.m_IsActive);
		Assert.Empty(Triggers());
		Assert.DoesNotContain(Engine.printed, line => line.StartsWith("open URL"));
	}

	[Fact]
	public void DwellingOnAButtonRunsTheSquareRingAndSelectsItOnTime()
	{
		Seconds(4f);
		scene.crossPromo.m_MouseHandling = false;
		CCrossPromoProgressAnimator ring = scene.progress.m_ProgressAnimator;
		// (-0.8, -4) is the play button's centre. The square ring's widest vertex, at x 3, is half
		// the button's 6-unit width.
		scene.crossPromo.UpdateLeapPosition(new Vector3(-0.8f, -4f, 0f));
		Engine.Frame();
		Assert.True(scene.progress.IsActive() && ring.gameObject.activeSelf);
		Assert.Equal(ECrossPromoProgressType.Square, ring.m_ProgressType);
		Assert.Equal(3f, ring.GetComponent<MeshFilter>().mesh.vertices.Max(v => v.x), 3);
		// Selection comes between 1.4 s and 1.6 s, after the 1.5 s dwell. The ring object is off
		// 0.6 s later.
		Seconds(1.4f);
		Assert.False(Printed("open URL: https://example.com/apps/Sortee"));
		Seconds(0.2f);
		Assert.True(Printed("open URL: https://example.com/apps/Sortee"));
		Assert.False(scene.progress.IsActive());
		Seconds(0.6f);
		Assert.False(ring.gameObject.activeSelf);
	}

	[Fact]
	public void LeavingADwellEarlySelectsNothingAndTheCircleRingHidesAfterwards()
	{
		Seconds(4f);
		scene.crossPromo.m_MouseHandling = false;
		CCrossPromoProgressAnimator ring = scene.progress.m_ProgressAnimator;
		scene.crossPromo.UpdateLeapPosition(new Vector3(3.5f, -3.5f, 0f));
		Engine.Frame();
		Assert.Equal(ECrossPromoProgressType.Circle, ring.m_ProgressType);
		Assert.Equal(0.4f, ring.GetComponent<MeshFilter>().mesh.vertices.Max(v => v.y), 3);
		Seconds(1f);
		// Leaving after 1 s of the 1.5 s dwell stops the progress at once, while the advert and
		// its trigger remain.
		scene.crossPromo.UpdateLeapPosition(new Vector3(0f, 4f, 0f));
		Assert.False(scene.progress.IsActive());
		Seconds(1f);
		Assert.True(scene.crossPromo.m_IsActive);
		Assert.Single(Triggers());
		Assert.False(ring.gameObject.activeSelf);
	}

	[Fact]
	public void TouchCollidersHitTestTheirShapeAndScale()
	{
		CCrossPromoTouchCollider[] colliders = new[] { ECrossPromoTouchColliderType.AABB, ECrossPromoTouchColliderType.OBB, ECrossPromoTouchColliderType.CIRCLE }.Select(type =>
		{
			GameObject collider = new GameObject(type.ToString());
			// Each collider sits at (2, 1), turned 90 degrees about z, with a 4 by 2 box and
			// radius 1.
			collider.transform.position = new Vector3(2f, 1f, 0f);
			collider.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));
			CCrossPromoTouchCollider touch = collider.AddComponent<CCrossPromoTouchCollider>();
			touch.m_Type = type;
			touch.m_BaseSize = new Vector2(4f, 2f);
			touch.m_BaseRadius = 1f;
			touch.m_Touchable = true;
			return touch;
		}).ToArray();
		Engine.Frame();
		// above is 1.8 units up, with z ignored: it lies outside the unturned box (half-height 1)
		// and the circle, but inside the turned box (half-height 2). right is 1.9 units across,
		// inside only the unturned box (half-width 2).
		Vector3 above = new Vector3(2f, 2.8f, 5f);
		Vector3 right = new Vector3(3.9f, 1f, 0f);
		Assert.Equal(new[] { false, true, false }, colliders.Select(c => c.IsTouched(above)));
		Assert.Equal(new[] { true, false, false }, colliders.Select(c => c.IsTouched(right)));
		Assert.True(colliders[2].IsTouched(new Vector3(2.9f, 1f, 0f)));
		foreach (CCrossPromoTouchCollider collider in colliders)
		{
			// Doubled scale gives half-widths 4 and 2 and radius 2, so right hits all three.
			collider.SetScale(2f, 2f);
		}
		Assert.Equal(new[] { true, true, true }, colliders.Select(c => c.IsTouched(right)));
		// The second argument overrides m_Touchable, but not an inactive GameObject.
		colliders[0].m_Touchable = false;
		Assert.False(colliders[0].IsTouched(right));
		Assert.True(colliders[0].IsTouched(right, true));
		colliders[0].gameObject.SetActive(false);
		Assert.False(colliders[0].IsTouched(right, true));
	}
}
