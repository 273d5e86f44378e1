// Stand-in for the Unity engine's static services, not the engine: screen, input, GUI drawing,
// application, preferences (kept in a file between runs), log, time and WWW. GUI draws are
// recorded for the driver; opening a URL, taking a screenshot, logging and quitting are printed (no
// browser, no renderer).
using System;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
	public enum KeyCode
	{
		None,
		B,
		C,
		D,
		E,
		F,
		G,
		R,
		S,
		T,
		V,
		W,
		X,
		LeftCommand,
		RightCommand
	}

	public enum EventType
	{
		Repaint
	}

	public class Event
	{
		public static readonly Event current = new Event();

		public EventType type = EventType.Repaint;
	}

	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
		public static bool fullScreen;
	}

	public static class Input
	{
		public static Vector3 mousePosition
		{
			get { return Engine.mousePosition; }
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return Engine.keysDown.Contains(key);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && Engine.mouseDown;
		}
	}

	public class GUIStyle
	{
		public static readonly GUIStyle none = new GUIStyle();
	}

	public static class GUI
	{
		public static Color color = new Color(1f, 1f, 1f, 1f);

		public static void Box(Rect position, Texture image, GUIStyle style)
		{
			Record(position, image, color);
		}

		/// <summary>
		/// True when the left button went down this frame inside the rect; GUI's y runs from the top.
		/// </summary>
		public static bool Button(Rect position, Texture image, GUIStyle style)
		{
			Record(position, image, color);
			return Engine.mouseDown && position.Contains(Engine.mousePosition.x, Screen.height - Engine.mousePosition.y);
		}

		internal static void Record(Rect position, Texture image, Color color)
		{
			Draw draw = new Draw();
			draw.texture = image.name;
			draw.rect = position;
			draw.color = color;
			Engine.draws.Add(draw);
		}
	}

	public static class Graphics
	{
		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Color color, Material mat)
		{
			GUI.Record(screenRect, texture, color);
		}
	}

	/// <summary>
	/// Editor-only drawing: nothing to do here.
	/// </summary>
	public static class Gizmos
	{
		public static Color color;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}

	public static class Application
	{
		public static void OpenURL(string url)
		{
			Engine.Print("open URL: " + url);
		}

		public static void CaptureScreenshot(string filename)
		{
			Engine.Print("screenshot: " + filename);
		}

		/// <summary>
		/// The loop ends after this frame.
		/// </summary>
		public static void Quit()
		{
			Engine.quitRequested = true;
		}
	}

	/// <summary>
	/// Kept from one run to the next in Engine.prefsFile, one key=value a line, written on every
	/// SetInt; a missing key reads 0.
	/// </summary>
	public static class PlayerPrefs
	{
		public static int GetInt(string key)
		{
			int value;
			return Engine.prefs.TryGetValue(key, out value) ? value : 0;
		}

		public static void SetInt(string key, int value)
		{
			Engine.prefs[key] = value;
			if (Engine.prefsFile != null)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(Engine.prefsFile)));
				File.WriteAllLines(Engine.prefsFile, Engine.prefs.Select(pref => pref.Key + "=" + pref.Value));
			}
		}

		/// <summary>
		/// Reads what the last run kept; the loop calls it when the scene loads.
		/// </summary>
		internal static void Load()
		{
			if (Engine.prefsFile == null || !File.Exists(Engine.prefsFile))
			{
				return;
			}
			foreach (string line in File.ReadAllLines(Engine.prefsFile))
			{
				int split = line.LastIndexOf('=');
				Engine.prefs[line.Substring(0, split)] = int.Parse(line.Substring(split + 1));
			}
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Engine.Print("log: " + message);
		}
	}

	public static class Time
	{
		public static float fixedDeltaTime = 0.02f;

		/// <summary>
		/// Inside FixedUpdate it reads fixedDeltaTime.
		/// </summary>
		public static float deltaTime
		{
			get { return Engine.inFixedUpdate ? fixedDeltaTime : Engine.kFrameTime; }
		}

		/// <summary>
		/// The loop's own clock.
		/// </summary>
		public static float realtimeSinceStartup
		{
			get { return (float)Engine.time; }
		}
	}

	/// <summary>
	/// Reads a file:// URL, or makes a real GET for http:// and https://, before the constructor
	/// returns; error is null on success.
	/// </summary>
	public sealed class WWW : IDisposable
	{
		private static readonly HttpClient client = new HttpClient();

		public string text;
		public string error;

		public WWW(string url)
		{
			try
			{
				Uri uri = new Uri(url);
				text = uri.IsFile ? File.ReadAllText(uri.LocalPath) : client.GetStringAsync(uri).GetAwaiter().GetResult();
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		/// <summary>
		/// The request has finished by the time the constructor returns and holds nothing native.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
