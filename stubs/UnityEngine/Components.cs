// Stand-in for the Unity engine's built-in components and assets, not the engine: cameras,
// renderers, meshes, particle emitters and audio keep their values; nothing is drawn or heard, and
// textures, materials and clips are blank named placeholders.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Always orthographic and looking along +z without rotation.
	/// </summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		/// <summary>
		/// Viewport 0..1 across the view; z is the distance along +z from the camera.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 camera = transform.position;
			return new Vector3(camera.x + (position.x - 0.5f) * 2f * orthographicSize * aspect, camera.y + (position.y - 0.5f) * 2f * orthographicSize, camera.z + position.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}
	}

	public class Material : Object
	{
		public Color color = new Color(1f, 1f, 1f, 1f);
	}

	public class Renderer : Component
	{
		private Material[] _materials = new Material[0];

		public Material[] materials
		{
			get { return _materials; }
			set { _materials = value; }
		}

		/// <summary>
		/// The first material, made when there is none.
		/// </summary>
		public Material material
		{
			get
			{
				if (_materials.Length == 0 || _materials[0] == null)
				{
					_materials = new Material[] { new Material() };
				}
				return _materials[0];
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
		}

		public void RecalculateBounds()
		{
		}

		public void RecalculateNormals()
		{
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}
	}

	public struct Particle
	{
		public Vector3 position;
		public Vector3 velocity;
		public Color color;
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minSize;
		public float maxSize;

		private readonly List<Particle> _particles = new List<Particle>();

		/// <summary>
		/// Get gives a copy and set stores a copy, as the engine's does.
		/// </summary>
		public Particle[] particles
		{
			get { return _particles.ToArray(); }
			set
			{
				_particles.Clear();
				_particles.AddRange(value);
			}
		}

		public void Emit(int count)
		{
			_particles.AddRange(new Particle[count]);
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public float pan;
		public float pitch = 1f;

		private float _volume = 1f;

		public float volume
		{
			get { return _volume; }
			set { _volume = Mathf.Clamp01(value); }
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			Engine.Print(string.Format("effect sound: {0} at {1:0.##}", clip.name, volume * volumeScale));
		}
	}

	public class AudioLowPassFilter : Behaviour
	{
		public float cutoffFrequency = 5000f;
	}

	public class AnimationCurve
	{
		private readonly float startTime;
		private readonly float startValue;
		private readonly float endTime;
		private readonly float endValue;

		private AnimationCurve(float startTime, float startValue, float endTime, float endValue)
		{
			this.startTime = startTime;
			this.startValue = startValue;
			this.endTime = endTime;
			this.endValue = endValue;
		}

		/// <summary>
		/// A straight line, held at its ends outside them.
		/// </summary>
		public static AnimationCurve Linear(float startTime, float startValue, float endTime, float endValue)
		{
			return new AnimationCurve(startTime, startValue, endTime, endValue);
		}

		public float Evaluate(float time)
		{
			return Mathf.Lerp(startValue, endValue, (time - startTime) / (endTime - startTime));
		}
	}
}
