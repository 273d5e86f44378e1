// Stand-in for the Unity engine's objects, components and coroutines, not the engine: the members
// that the scripts call, kept by the player loop in Engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		internal bool destroyed;
		internal bool markedForDestroy;

		/// <summary>
		/// A component is removed at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			obj.markedForDestroy = true;
		}

		public static implicit operator bool(Object obj)
		{
			return !ReferenceEquals(obj, null) && !obj.destroyed;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();

		private bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}

		public Transform transform { get; private set; }

		public bool activeSelf
		{
			get { return active; }
		}

		internal bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public void SetActive(bool value)
		{
			if (active == value)
			{
				return;
			}
			active = value;
			if (Engine.loaded)
			{
				foreach (Component component in components.ToArray())
				{
					Engine.Send(component, value ? "OnEnable" : "OnDisable");
				}
			}
		}

		/// <summary>
		/// Also for classes with a private constructor, as the engine makes them.
		/// </summary>
		public T AddComponent<T>() where T : Component
		{
			T component = (T)Activator.CreateInstance(typeof(T), true);
			component.gameObject = this;
			components.Add(component);
			Engine.Register(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component component in components)
			{
				if (component is T)
				{
					return (T)component;
				}
			}
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component component in components)
			{
				if (component is T)
				{
					found.Add((T)component);
				}
			}
			return found.ToArray();
		}

		/// <summary>
		/// The object's own components first, then its children's, depth first.
		/// </summary>
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>(GetComponents<T>());
			foreach (Transform child in transform.children)
			{
				found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			}
			return found.ToArray();
		}
	}

	public class Component : Object
	{
		internal bool awoken;
		internal bool started;

		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Runs the routine to its first yield at once; the loop resumes it after Update.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(this, routine);
			Engine.coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;

		private Quaternion localRotation = Quaternion.identity;
		private Transform _parent;

		public Transform parent
		{
			get { return _parent; }
			set
			{
				if (_parent != null)
				{
					_parent.children.Remove(this);
				}
				_parent = value;
				if (value != null)
				{
					value.children.Add(this);
				}
			}
		}

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition; }
			set { localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		/// <summary>
		/// Turns the rotation by angle degrees about the axis.
		/// </summary>
		public void RotateAround(Vector3 axis, float angle)
		{
			rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public RequireComponent(Type type)
		{
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly double until;

		public WaitForSeconds(float seconds)
		{
			until = Engine.time + seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal bool done;

		private readonly IEnumerator routine;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		internal void Step()
		{
			done = !routine.MoveNext();
		}

		/// <summary>
		/// null waits a frame, WaitForSeconds loop time, a Coroutine its end; a WWW is done at once.
		/// </summary>
		internal bool IsReady()
		{
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			Coroutine inner = routine.Current as Coroutine;
			return (wait == null || Engine.time >= wait.until - 1e-6) && (inner == null || inner.done);
		}
	}
}
