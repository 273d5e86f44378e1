/*
 * Reads commands from standard input, one line each, until input ends or Engine.quit is set, and
 * steps one Scene with them. Main splits each line into words. Run checks the first word, the
 * number of words and the parsing of the rest, then steps the engine, feeds it input or prints. A
 * rejected line is echoed with a question mark and skipped, so bad input never ends the run. After
 * each frames command, Status prints a four-line summary read from the scene.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: loads the scene and runs the player loop with commands typed on standard input, one a
/// line (see README). The first argument, if given, is the cross-promotion configuration URL.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		// Invariant culture makes float parsing and the status numbers use a dot for decimals,
		// whatever the machine's locale.
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		Scene scene = new Scene(args.Length > 0 ? args[0] : null);
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null)
		{
			// A blank line gives no words and is skipped silently.
			string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length > 0 && !Run(scene, words))
			{
				Console.WriteLine("? " + line.Trim() + " (unknown or malformed; skipped)");
			}
		}
	}

	private static bool Run(Scene scene, string[] words)
	{
		int n;
		float x;
		float y;
		KeyCode key;
		switch (words[0])
		{
		case "frames":
			if (words.Length != 2 || !int.TryParse(words[1], out n) || n < 0)
			{
				return false;
			}
			Engine.Frames(n);
			Console.WriteLine(Status(scene));
			return true;
		case "key":
			// Enum.TryParse also accepts digit strings, even ones that name no KeyCode. The
			// int.TryParse test turns numeric words away, so only key names get through, and they
			// are matched case-sensitively.
			if (words.Length != 2 || !Enum.TryParse(words[1], out key) || int.TryParse(words[1], out n))
			{
				return false;
			}
			Engine.PressKey(key);
			return true;
		case "mouse":
		case "click":
		case "point":
			if (words.Length != 3 || !float.TryParse(words[1], out x) || !float.TryParse(words[2], out y))
			{
				return false;
			}
			if (words[0] == "point")
			{
				// Dwell: positions in the cross-promo camera's world units, with mouse handling off.
				scene.crossPromo.m_MouseHandling = false;
				// Nothing in Run sets m_MouseHandling back to true once a point command has
				// cleared it.
				scene.crossPromo.UpdateLeapPosition(new Vector3(x, y, 0f));
				return true;
			}
			Engine.mousePosition = new Vector3(x, y, 0f);
			if (words[0] == "click")
			{
				Engine.PressMouseButton();
			}
			return true;
		case "leap":
		case "focus":
			if (words.Length != 2 || (words[1] != "on" && words[1] != "off"))
			{
				return false;
			}
			if (words[0] == "leap")
			{
				Leap.Device.connected = words[1] == "on";
			}
			else
			{
				Engine.SetFocus(words[1] == "on");
			}
			return true;
		case "hand":
			// There is room for five numbers, though at most four follow the finger count: the
			// test below takes 4 or 6 words, since && binds tighter than ||.
			float[] values = new float[5];
			// A hand has at most five fingers.
			if (words.Length != 4 && words.Length != 6 || !int.TryParse(words[1], out n) || n < 0 || n > 5)
			{
				return false;
			}
			// Numbers fill values from slot 0. With four words the third and fourth slots stay
			// zero, so hand 3 1.5 2 calls AddHand(3, 1.5, 2, 0, 0).
			for (int i = 2; i < words.Length; i++)
			{
				if (!float.TryParse(words[i], out values[i - 2]))
				{
					return false;
				}
			}
			Leap.Device.AddHand(n, values[0], values[1], values[2], values[3]);
			return true;
		case "nohands":
			Leap.Device.hands.Clear();
			return words.Length == 1;
		case "screen":
			if (words.Length != 3 || !int.TryParse(words[1], out n) || !int.TryParse(words[2], out int height) || n <= 0 || height <= 0)
			{
				return false;
			}
			// A positive realtimeSinceStartup is taken to mean a frame has run. The refusal is
			// printed but counts as handled, so no question-mark line follows.
			if (Time.realtimeSinceStartup > 0f)
			{
				Console.WriteLine("screen: only before the first frame");
				return true;
			}
			Screen.width = n;
			Screen.height = height;
			return true;
		case "draws":
			foreach (Draw draw in Engine.draws)
			{
				Console.WriteLine("  " + draw);
			}
			return words.Length == 1;
		}
		return false;
	}

	/// <summary>
	/// One short status, read from the scene's objects.
	/// </summary>
	public static string Status(Scene scene)
	{
		// Only the first emitter's particles are read.
		Particle[] particles = scene.particleEmitters[0].particles;
		Vector3 sum = Vector3.zero;
		Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		float speed = 0f;
		Color colour = new Color(0f, 0f, 0f, 0f);
		foreach (Particle particle in particles)
		{
			Vector3 p = particle.position;
			sum += p;
			min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
			max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
			speed += particle.velocity.magnitude;
			colour = new Color(colour.r + particle.color.r, colour.g + particle.color.g, colour.b + particle.color.b, colour.a + particle.color.a);
		}
		// The count is at least 1, so an empty emitter gives means of zero instead of NaN.
		int count = Math.Max(particles.Length, 1);
		AudioSource[] winds = scene.windSoundsManager.windAudioSources;
		List<string> volumes = new List<string>();
		foreach (AudioSource wind in winds)
		{
			volumes.Add(wind.volume.ToString("0.00"));
		}
		List<string> shown = new List<string>();
		foreach (CCrossPromoApp app in scene.apps)
		{
			foreach (CCrossPromoAppPart part in new CCrossPromoAppPart[] { app.m_BannerVersion, app.m_InterstitialVersion })
			{
				if (part.IsActive())
				{
					// Dots replace spaces so each name stays one word in the space-joined list:
					// App Sortee Banner prints as App.Sortee.Banner.
					shown.Add(part.gameObject.name.Replace(' ', '.'));
				}
			}
		}
		// Thirty arguments fill slots 0 to 29 in order, so inserting a figure means renumbering
		// every slot after it.
		return string.Format(
			"t={0:0.00} fingers={1} info={2:0.00} intro={3:0.00} speed={4} colour={5} variant={6} fullScreen={7}\n" +
			"  particles={8} centre={9} extent={10} meanSpeed={11:0.00} meanColour=({12:0.00}, {13:0.00}, {14:0.00}, {15:0.00}) container={16} rotating={17}\n" +
			"  wind=[{18}] pan={19:0.00} pitch={20:0.00} windMute={21} music={22:0.00} musicMute={23} lowPass={24:0}\n" +
			"  promo active={25} version={26} focus={27} shows=[{28}] ring={29}",
			Time.realtimeSinceStartup, scene.fingersGUIIndicator.numberOfActiveFingers, scene.infoGUI.alpha, scene.infoGUI.introAlpha,
			Selected(scene.infoGUI.speedGUIIndicator), Selected(scene.infoGUI.colorGUIIndicator), Selected(scene.infoGUI.alternativeGUIIndicator), Screen.fullScreen,
			particles.Length, sum / count, max - min, speed / count, colour.r / count, colour.g / count, colour.b / count, colour.a / count,
			scene.particleSystemContainer.rotation, scene.rotating.rotation,
			string.Join(" ", volumes), winds[0].pan, winds[0].pitch, scene.windSoundsManager.mute, scene.musicSource.volume, scene.audioManager.mute, scene.lowPassFilter.cutoffFrequency,
			scene.crossPromo.m_IsActive, scene.crossPromo.m_CurrentVersion, scene.crossPromo.HasFocus(), string.Join(" ", shown),
			scene.progress.m_ProgressAnimator.gameObject.activeSelf ? scene.progress.m_ProgressAnimator.m_ProgressType.ToString() : "off");
	}

	private static string Selected(SelectGUIIndicator indicator)
	{
		return indicator == null ? "-" : indicator.selectedElementIdx.ToString();
	}
}
