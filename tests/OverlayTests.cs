/*
 * Drives the whole scene at 1920 x 1080 through simulated seconds, clicks, keys and Leap hands,
 * then checks the overlay, audio, screenshot, quit and full-screen behaviour through what the
 * engine draws, prints and stores. DrawAlpha gives an element's drawn alpha, and the tests assert
 * -1 where an element should not be drawn at all. Settings kept in PlayerPrefs are checked to
 * survive Load(null, true).
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The info overlay, its buttons, the sounds and full screen, through the scene at 1920 x 1080.
/// Button centres are in mouse pixels from the bottom left.
/// </summary>
public class OverlayTests : SceneTest
{
	/// <summary>
	/// The four top-right buttons sit 46 pixels apart on one row: close 1896, camera 1850, sound
	/// 1804, music 1758.
	/// </summary>
	private const float kButtonsY = 1056f;
	private const float kCloseX = 1896f;
	private const float kCameraX = 1850f;
	private const float kSoundX = 1804f;
	private const float kMusicX = 1758f;

	/// <summary>
	/// Keeps the printed effect lines in order; split on spaces, token 2 is the first word after
	/// "effect sound: ".
	/// </summary>
	private static string[] Effects()
	{
		return Engine.printed.Where(line => line.StartsWith("effect sound: ")).ToArray();
	}

	[Fact]
	public void TheIntroLogoFadesOutAndTheDisconnectedInfoShowsWhileTheDeviceIsOff()
	{
		Seconds(1f);
		Assert.InRange(DrawAlpha("logo"), 0.7f, 0.85f);
		Assert.Equal(-1f, DrawAlpha("infoTextDisconnected"));
		Seconds(6f);
		Assert.Equal(-1f, DrawAlpha("logo"));
		Assert.True(DrawAlpha("infoTextDisconnected") > 0.9f);
		Assert.True(DrawAlpha("info4") > 0.9f);
	}

	[Fact]
	public void TheStartInfoShowsThreeSecondsAfterConnectingWhileNoHandControls()
	{
		Seconds(6f);
		Leap.Device.connected = true;
		// Connected at 6 s; 2.9 s later the start text is still absent, and by 4.4 s it is past
		// half alpha, so it appears after about three seconds of connection.
		Seconds(2.9f);
		Assert.Equal(-1f, DrawAlpha("infoTextStart"));
		Seconds(1.5f);
		Assert.True(DrawAlpha("infoTextStart") > 0.5f);
		// A hand with fingers hides it again.
		Hand(2, 0.5f, 0.5f);
		Seconds(1.5f);
		Assert.Equal(-1f, DrawAlpha("infoTextStart"));
	}

	[Fact]
	public void StartInfoTimerRestartsAfterADisconnect()
	{
		Seconds(6f);
		Leap.Device.connected = true;
		Seconds(2f);
		// Had the timer kept running, 2 + 2.5 = 4.5 s connected would pass three seconds; the
		// reconnect restarts it, so after 2.5 s nothing shows.
		Leap.Device.connected = false;
		Seconds(0.5f);
		Leap.Device.connected = true;
		Seconds(2.5f);
		Assert.Equal(-1f, DrawAlpha("infoTextStart"));
	}

	[Fact]
	public void TheInfoBoxesHideWhileAnInterstitialIsActive()
	{
		// The loaded state gives an active crossPromo by 7 s; info0 is held at 0 while the
		// disconnected text still shows, and the click at that point brings info0 back within a
		// second.
		Load("1 1 1 2", false);
		Seconds(7f);
		Assert.True(scene.crossPromo.m_IsActive);
		Assert.Equal(0f, DrawAlpha("info0"));
		Assert.True(DrawAlpha("infoTextDisconnected") > 0.9f);
		Click(1554f, 918f);
		Seconds(1f);
		Assert.True(DrawAlpha("info0") > 0.9f);
	}

	[Fact]
	public void TheScreenshotButtonSavesANumberedCaptureWithTheWatermarkAndShowsTheSavedText()
	{
		Seconds(6f);
		Click(kCameraX, 1058f);
		// One frame renders the capture: the watermark is drawn, and the finger indicator and
		// close button are left out of it.
		Engine.Frame();
		string desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
		Assert.True(Printed("screenshot: " + desktop + "/Midnight 1.png"));
		// The ScreenshotNum preference counts captures, so the next click writes Midnight 2.
		Assert.Equal(1, PlayerPrefs.GetInt("ScreenshotNum"));
		Assert.True(DrawAlpha("watermark") > 0f);
		Assert.Equal(-1f, DrawAlpha("fingerIndicator"));
		Assert.Equal(-1f, DrawAlpha("closeButton"));
		Seconds(3f);
		Assert.True(DrawAlpha("screenshotText") > 0.9f);
		Assert.True(DrawAlpha("fingerIndicator") > 0f);
		Seconds(3f);
		Assert.Equal(-1f, DrawAlpha("screenshotText"));
		Click(kCameraX, 1058f);
		Engine.Frame();
		Assert.True(Printed("screenshot: " + desktop + "/Midnight 2.png"));
	}

	[Fact]
	public void TheSoundButtonMutesTheWindAndIsKeptForTheNextStart()
	{
		Seconds(2f);
		Assert.True(scene.windSoundsManager.windAudioSources[0].volume > 0.15f);
		Click(kSoundX, kButtonsY);
		Seconds(1.5f);
		Assert.True(scene.windSoundsManager.mute);
		Assert.True(scene.windSoundsManager.windAudioSources[0].volume < 0.01f);
		Assert.True(DrawAlpha("soundOffButton") >= 0f);
		// The mute is read back after Load(null, true), and a second click on the same button
		// unmutes and brings the wind back above 0.15.
		Load(null, true);
		Seconds(0.1f);
		Assert.True(scene.windSoundsManager.mute);
		Click(kSoundX, kButtonsY);
		Seconds(2f);
		Assert.False(scene.windSoundsManager.mute);
		Assert.True(scene.windSoundsManager.windAudioSources[0].volume > 0.15f);
	}

	[Fact]
	public void TheMusicButtonMutesMusicAndEffectsAndIsKeptForTheNextStart()
	{
		Seconds(2f);
		Click(kMusicX, 1058f);
		Seconds(2f);
		Assert.True(scene.audioManager.mute);
		Assert.True(scene.musicSource.volume < 0.01f);
		Load(null, true);
		Seconds(0.5f);
		Hand(2, 0.5f, 0.5f);
		Seconds(1f);
		Assert.True(scene.audioManager.mute);
		Assert.True(scene.musicSource.volume < 0.01f);
		// Only one effect is printed for the hand, and while muted it ends with " at 0".
		Assert.EndsWith(" at 0", Effects().Single());
	}

	[Fact]
	public void TheCloseButtonQuitsAndTheLeapListenerIsStoppedAndDisposed()
	{
		Seconds(1f);
		Assert.Single(Leap.Device.listeners);
		Click(kCloseX, kButtonsY);
		Assert.True(Engine.quit);
		Assert.True(Printed("quit"));
		Assert.Empty(Leap.Device.listeners);
		Assert.True(Printed("leap: listener disposed") && Printed("leap: controller disposed"));
		// After quit no further frame runs.
		Assert.False(Engine.Frames(1));
	}

	[Fact]
	public void MusicFadesToItsVolumeAndDimsWhileTheInfoShows()
	{
		Seconds(3f);
		// The music fades in to about 0.58 by 3 s, then sits near 0.3 once the info shows at 8 s.
		Assert.InRange(scene.musicSource.volume, 0.55f, 0.61f);
		Seconds(5f);
		Assert.InRange(scene.musicSource.volume, 0.28f, 0.32f);
	}

	[Fact]
	public void AnEffectPlaysOnEachFingerChangeAtMostEveryThirdOfASecondNeverTheSameTwice()
	{
		Leap.Device.connected = true;
		Seconds(1f);
		for (int i = 0; i < 8; i++)
		{
			Leap.Device.hands.Clear();
			Hand(i % 2 + 1, 0.5f, 0.5f);
			// 0.4 s is longer than a third of a second, so each of the eight changes between one
			// and two fingers plays an effect, and no two neighbours share token 2.
			Seconds(0.4f);
		}
		string[] effects = Effects();
		Assert.Equal(8, effects.Length);
		for (int i = 1; i < effects.Length; i++)
		{
			Assert.NotEqual(effects[i - 1].Split(' ')[2], effects[i].Split(' ')[2]);
		}
		Leap.Device.hands.Clear();
		// Three fingers for 0.1 s, then none: the first change plays the ninth effect, and the
		// second comes too soon to play anything.
		Hand(3, 0.5f, 0.5f);
		Seconds(0.1f);
		Leap.Device.hands.Clear();
		Seconds(0.1f);
		Assert.Equal(9, Effects().Length);
	}

	[Fact]
	public void ACommandKeyLeavesFullScreenAndFocusComingBackRestoresIt()
	{
		Seconds(0.1f);
		Assert.True(Screen.fullScreen);
		Key(KeyCode.LeftCommand);
		Assert.False(Screen.fullScreen);
		// Losing focus keeps windowed mode; regaining it restores full screen.
		Engine.SetFocus(false);
		Assert.False(Screen.fullScreen);
		Engine.SetFocus(true);
		Assert.True(Screen.fullScreen);
	}
}
