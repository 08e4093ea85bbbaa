// Stand-in for UnityEngine (not the real engine, which is not rebuilt): Component, Behaviour, MonoBehaviour (coroutines, Invoke) and Transform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Components are bound to their GameObject through owner, and their lifecycle is handed to
	/// Engine: Behaviour.enabled tells Engine so it can send OnEnable or OnDisable, StartCoroutine
	/// and Invoke queue work there, and Transform keeps the parent link and child list that Engine
	/// walks.
	/// </summary>
	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }

		internal override string GetName() { return owner.name; }
		internal override void SetName(string value) { owner.name = value; }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				Engine.EnabledChanged(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, onEnableSent, started;
		internal int addedFrame;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.PendingInvoke { target = this, method = methodName, time = Time.time + time });
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int waitFrame;
		internal float waitUntil;
		internal bool done;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// Position is kept in pixels: world = parent world + local; rotation and scale are values only.
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 local;

		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 localPosition { get { return local; } set { local = value; } }

		public Vector3 position
		{
			get { return parentTransform == null ? local : parentTransform.position + local; }
			set { local = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(local, localRotation, localScale);
				return parentTransform == null ? m : parentTransform.localToWorldMatrix * m;
			}
		}

		// Setting the parent keeps the world position.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (value == parentTransform)
					return;
				for (Transform t = value; t != null; t = t.parentTransform)
					if (t == this)
					{
						Debug.LogError("Setting the parent of '" + name + "' would create a cycle");
						return;
					}
				Vector3 world = position;
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
				position = world;
				Engine.Refresh(gameObject);
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		// A direct child by name, or a path "a/b" below this one; inactive children too.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0)
					continue;
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.name == part)
					{
						next = c;
						break;
					}
				if (next == null)
					return null;
				t = next;
			}
			return t;
		}

		// Walks by index like the engine, so children moved away during the walk are skipped.
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < children.Count; i++)
				yield return children[i];
		}
	}
}
