// Stand-in for the Leap Motion device and its C# API, not the device: the device's state (connected
// or not, the hands above it) is shared by every Controller and set by the driver, standing in for
// hands held above a real device.
using System;
using System.Collections.Generic;

namespace Leap
{
	public struct Vector
	{
		public float x;
		public float y;
		public float z;

		public Vector(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector Zero
		{
			get { return new Vector(0f, 0f, 0f); }
		}

		/// <summary>
		/// Radians above the -z axis.
		/// </summary>
		public float Pitch
		{
			get { return (float)Math.Atan2(y, -z); }
		}

		/// <summary>
		/// Radians to the right of the -z axis.
		/// </summary>
		public float Yaw
		{
			get { return (float)Math.Atan2(x, -z); }
		}

		public static Vector operator +(Vector a, Vector b) { return new Vector(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector operator -(Vector a, Vector b) { return new Vector(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector operator *(Vector a, float d) { return new Vector(a.x * d, a.y * d, a.z * d); }
		public static Vector operator /(Vector a, float d) { return new Vector(a.x / d, a.y / d, a.z / d); }
	}

	public class Finger
	{
		public Vector TipPosition;
		public Vector Direction;
	}

	public class Hand
	{
		public Vector PalmPosition;
		public readonly List<Finger> Fingers = new List<Finger>();
	}

	public class Frame
	{
		public readonly List<Hand> Hands;
		public readonly List<Finger> Fingers = new List<Finger>();

		internal Frame(List<Hand> hands)
		{
			Hands = new List<Hand>(hands);
			foreach (Hand hand in Hands)
			{
				Fingers.AddRange(hand.Fingers);
			}
		}
	}

	/// <summary>
	/// The located screen: a fixed upright rectangle in the device's millimetres, facing +z.
	/// </summary>
	public class Screen
	{
		public const float kLeft = -200f;
		public const float kBottom = 100f;
		public const float kWidth = 400f;
		public const float kHeight = 250f;
		public const float kDepth = -300f;

		/// <summary>
		/// Where the finger's ray meets the screen: 0..1 across it when normalize is set (clamped to
		/// clampRatio of the screen about its centre), millimetres otherwise; NaN where the ray
		/// points away from the screen.
		/// </summary>
		public Vector Intersect(Finger finger, bool normalize, float clampRatio)
		{
			float distance = (kDepth - finger.TipPosition.z) / finger.Direction.z;
			if (!(distance >= 0f) || float.IsInfinity(distance))
			{
				return new Vector(float.NaN, float.NaN, float.NaN);
			}
			Vector point = finger.TipPosition + finger.Direction * distance;
			if (!normalize)
			{
				return point;
			}
			float min = 0.5f - clampRatio * 0.5f;
			float max = 0.5f + clampRatio * 0.5f;
			return new Vector(Math.Clamp((point.x - kLeft) / kWidth, min, max), Math.Clamp((point.y - kBottom) / kHeight, min, max), 0f);
		}
	}

	public class Listener : IDisposable
	{
		public virtual void OnInit(Controller controller) { }
		public virtual void OnConnect(Controller controller) { }
		public virtual void OnDisconnect(Controller controller) { }
		public virtual void OnExit(Controller controller) { }

		public void Dispose()
		{
			UnityEngine.Engine.Print("leap: listener disposed");
		}
	}

	public class Controller : IDisposable
	{
		public readonly List<Screen> LocatedScreens = new List<Screen> { new Screen() };

		public bool IsConnected
		{
			get { return Device.connected; }
		}

		public Frame Frame()
		{
			return new Frame(Device.connected ? Device.hands : new List<Hand>());
		}

		public void AddListener(Listener listener)
		{
			Device.listeners.Add(listener);
			listener.OnInit(this);
		}

		public void RemoveListener(Listener listener)
		{
			Device.listeners.Remove(listener);
			listener.OnExit(this);
		}

		public void Dispose()
		{
			UnityEngine.Engine.Print("leap: controller disposed");
		}
	}

	/// <summary>
	/// The driver's side of the device: whether it is connected and which hands are above it.
	/// </summary>
	public static class Device
	{
		public static bool connected;
		public static readonly List<Hand> hands = new List<Hand>();
		public static readonly List<Listener> listeners = new List<Listener>();

		public static void Reset()
		{
			connected = false;
			hands.Clear();
			listeners.Clear();
		}

		/// <summary>
		/// A hand of the given fingers, all pointing along yaw and pitch (degrees) at points around
		/// (u, v) on the screen, so that their mean hits (u, v).
		/// </summary>
		public static Hand AddHand(int fingers, float u, float v, float yaw = 0f, float pitch = 0f)
		{
			Hand hand = new Hand();
			Vector direction = new Vector((float)Math.Tan(yaw * Math.PI / 180.0), (float)Math.Tan(pitch * Math.PI / 180.0), -1f);
			Vector palm = Vector.Zero;
			for (int i = 0; i < fingers; i++)
			{
				double angle = 2.0 * Math.PI * i / fingers;
				float spread = fingers > 1 ? 0.05f : 0f;
				Vector target = new Vector(Screen.kLeft + (u + spread * (float)Math.Cos(angle)) * Screen.kWidth, Screen.kBottom + (v + spread * (float)Math.Sin(angle)) * Screen.kHeight, Screen.kDepth);
				Finger finger = new Finger();
				finger.Direction = direction;
				finger.TipPosition = target - direction * 200f;
				hand.Fingers.Add(finger);
				palm = palm + finger.TipPosition / fingers;
			}
			hand.PalmPosition = fingers > 0 ? palm - direction * 60f : new Vector(Screen.kLeft + u * Screen.kWidth, 200f, 0f);
			hands.Add(hand);
			return hand;
		}
	}
}
