// Stand-in for UnityEngine (not the real engine, which is not rebuilt): GameObject with its components, activation, Find and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool self = true;
		// Whether the life cycle has seen this object as active in the hierarchy.
		internal bool lifeActive;
		// Loaded asset or copy under construction: outside the scene, no life cycle.
		internal bool asset;
		readonly Transform tr;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			this.asset = asset;
			tr = (Transform)Engine.Construct(this, typeof(Transform));
			components.Add(tr);
			if (!asset)
			{
				lifeActive = true;
				Engine.objects.Add(this);
			}
		}

		public Transform transform { get { return tr; } }
		public int layer { get; set; }
		public bool activeSelf { get { return self; } }

		public bool activeInHierarchy
		{
			get { return !asset && self && (tr.parentTransform == null || tr.parentTransform.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (self == value)
				return;
			self = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			if (type == typeof(MonoBehaviour) || type.IsAbstract || !typeof(Component).IsAssignableFrom(type) || type == typeof(Transform))
			{
				Debug.LogError("AddComponent asking for invalid type " + type.Name + " on '" + name + "'");
				return null;
			}
			Component c = Engine.Construct(this, type);
			components.Add(c);
			if (lifeActive)
				Engine.Activate(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T && !c.destroyed)
					return (T)(object)c;
			return default(T);
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		// Sent to every script of an object active in the hierarchy, enabled or not.
		public void SendMessage(string methodName)
		{
			Engine.Send(this, methodName, new object[0]);
		}

		public void SendMessage(string methodName, object value)
		{
			Engine.Send(this, methodName, new object[] { value });
		}

		// By name, or by path "a/b" ("/a/b" from a root); active objects only.
		public static GameObject Find(string name)
		{
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.objects)
			{
				if (go.destroyed || !go.activeInHierarchy || go.name != parts[parts.Length - 1])
					continue;
				Transform t = go.transform;
				int i = parts.Length - 2;
				for (; i >= 0; i--)
				{
					t = t.parentTransform;
					if (t == null || t.name != parts[i])
						break;
				}
				if (i < 0 && (!name.StartsWith("/") || t.parentTransform == null))
					return go;
			}
			return null;
		}
	}
}
