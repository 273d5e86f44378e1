using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine, device and scene, built as the example builds it, with
/// PlayerPrefs in memory only: no test touches the user's file.
/// </summary>
public abstract class SceneTest
{
	protected Scene scene;

	protected SceneTest()
	{
		Engine.output = TextWriter.Null;
		Engine.prefsFile = null;
		Load(null, false);
	}

	protected void Load(string config, bool keepPrefs)
	{
		Engine.Reset(keepPrefs);
		Leap.Device.Reset();
		scene = new Scene(config == null ? null : new Uri(WriteConfig(config)).AbsoluteUri);
	}

	protected static string WriteConfig(string text)
	{
		string path = Path.Combine(Path.GetTempPath(), "crosspromo-test-" + Guid.NewGuid() + ".txt");
		File.WriteAllText(path, text);
		return path;
	}

	protected static void Seconds(float seconds)
	{
		Engine.Frames((int)Math.Round(seconds * 60f));
	}

	protected static void Click(float x, float y)
	{
		Engine.mousePosition = new Vector3(x, y, 0f);
		Engine.PressMouseButton();
		Engine.Frame();
	}

	protected static void Key(KeyCode key)
	{
		Engine.PressKey(key);
		Engine.Frame();
	}

	protected static void Hand(int fingers, float u, float v, float yaw = 0f, float pitch = 0f)
	{
		Leap.Device.connected = true;
		Leap.Device.AddHand(fingers, u, v, yaw, pitch);
	}

	protected static bool Printed(string line)
	{
		return Engine.printed.Contains(line);
	}

	protected static float DrawAlpha(string texture)
	{
		return Engine.draws.Where(d => d.texture == texture).Select(d => d.color.a).DefaultIfEmpty(-1f).Max();
	}

	protected Particle[] Particles
	{
		get { return scene.particleEmitters[0].particles; }
	}

	protected Vector2 HandWorld(float u, float v)
	{
		return scene.mainCamera.ViewportToWorldPoint(new Vector3(u, v, 0f));
	}

	/// <summary>
	/// The mean distance in x and y of the particles from a point.
	/// </summary>
	protected float MeanDistance(Vector2 centre)
	{
		return Particles.Average(p => ((Vector2)p.position - centre).magnitude);
	}
}
