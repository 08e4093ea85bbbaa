// Stand-in for UnityEngine (not the real engine, which is not rebuilt): the player loop. Engine is stand-in-only: the start and the tests pump frames with it. Also Time and Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Frame drives a simulated player loop over objects and calls script messages by name through
	/// reflection, with lookups cached in methods. Refresh, Activate and Deactivate keep each
	/// script's awoken and onEnableSent flags in step with activeInHierarchy, sending Awake,
	/// OnEnable and OnDisable, and stopping coroutines when an object goes inactive. Each coroutine
	/// is a stack of enumerators that is stepped until it yields something other than an
	/// enumerator, then waits until Ready reports that the yielded value has finished.
	/// </summary>
	public static class Engine
	{
		internal class PendingInvoke
		{
			public MonoBehaviour target;
			public string method;
			public float time;
		}

		// Scene objects in creation order (loaded assets are not in it).
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static int frameCount;

		// One frame: Time, Input edges, Java callbacks, Start, Update, Invoke, coroutines, LateUpdate, OnGUI, then the destroys asked for.
		public static void Frame(float deltaTime = 1f / 30f)
		{
			frameCount++;
			Time.Advance(deltaTime);
			Input.NextFrame();
			JavaBridge.Deliver();
			List<MonoBehaviour> all = Behaviours();
			foreach (MonoBehaviour mb in all)
				if (Live(mb) && !mb.started)
					Begin(mb);
			foreach (MonoBehaviour mb in all)
			{
				if (!Live(mb))
					continue;
				if (!mb.started)
				{
					Begin(mb);
					if (!Live(mb))
						continue;
				}
				// No FixedUpdate or physics step is ever called here, unlike Unity's loop, which
				// runs FixedUpdate before Update.
				Call(mb, "Update");
			}
			foreach (PendingInvoke p in invokes.ToArray())
			{
				if (p.time > Time.time)
					continue;
				invokes.Remove(p);
				if (p.target.destroyed)
					continue;
				if (FindMethod(p.target.GetType(), p.method, 0) == null)
					Debug.LogError("Trying to Invoke method: " + p.target.GetType().Name + "." + p.method + " couldn't be called.");
				else
					Call(p.target, p.method);
			}
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && Ready(c))
					Advance(c);
			foreach (MonoBehaviour mb in all)
				if (Live(mb) && mb.started)
					Call(mb, "LateUpdate");
			// OnGUI is called once per frame here, while Unity calls it once for each GUI event,
			// often several times a frame.
			foreach (MonoBehaviour mb in all)
				if (Live(mb) && mb.started)
					Call(mb, "OnGUI");
			while (destroyQueue.Count > 0)
			{
				Object[] queue = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in queue)
					if (!o.destroyed)
						DestroyNow(o);
			}
		}

		// Sends a message (e.g. "OnApplicationPause", true) to every script of an active object.
		public static void Broadcast(string message, params object[] args)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (!mb.destroyed && mb.awoken && mb.owner.lifeActive)
					Call(mb, message, args);
		}

		// For tests: destroys every object and forgets time, input, invokes, coroutines, cached PlayerPrefs and loaded resources.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null)
					DestroyNow(go);
			objects.Clear();
			invokes.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			frameCount = 0;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Unload();
			Resources.Unload();
			JavaBridge.Reset();
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components)
					if (c is MonoBehaviour)
						list.Add((MonoBehaviour)c);
			return list;
		}

		// Scripts made during a frame join the loop in the next one.
		static bool Live(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.enabled && mb.onEnableSent && mb.owner.lifeActive && mb.addedFrame < frameCount;
		}

		static void Begin(MonoBehaviour mb)
		{
			mb.started = true;
			Call(mb, "Start");
		}

		// Makes a component the way the engine does: bound to its object before its constructor and field initializers run.
		internal static Component Construct(GameObject go, Type type)
		{
			Component c = (Component)RuntimeHelpers.GetUninitializedObject(type);
			c.owner = go;
			try
			{
				type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(c, null);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
				mb.addedFrame = frameCount;
			Serialization.Normalize(c);
			return c;
		}

		internal static void Activate(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.destroyed)
				return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (mb.enabled && !mb.onEnableSent && !mb.destroyed && mb.owner.lifeActive)
			{
				mb.onEnableSent = true;
				Call(mb, "OnEnable");
			}
		}

		static void Deactivate(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null)
				return;
			if (mb.onEnableSent)
			{
				mb.onEnableSent = false;
				Call(mb, "OnDisable");
			}
			foreach (Coroutine co in coroutines.ToArray())
				if (co.owner == mb)
					Finish(co);
		}

		// Brings the life cycle of an object and its children in line with activeInHierarchy.
		internal static void Refresh(GameObject go)
		{
			if (go.asset || go.destroyed)
				return;
			bool now = go.activeInHierarchy;
			if (now != go.lifeActive)
			{
				go.lifeActive = now;
				foreach (Component c in go.components.ToArray())
				{
					if (go.lifeActive != now)
						break;
					if (now)
						Activate(c);
					else
						Deactivate(c);
				}
			}
			foreach (Transform t in go.transform.children.ToArray())
				if (t.parentTransform == go.transform)
					Refresh(t.gameObject);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.awoken || mb.destroyed || !mb.owner.lifeActive)
				return;
			if (mb.enabled && !mb.onEnableSent)
			{
				mb.onEnableSent = true;
				Call(mb, "OnEnable");
			}
			else if (!mb.enabled && mb.onEnableSent)
			{
				mb.onEnableSent = false;
				Call(mb, "OnDisable");
			}
		}

		// Puts a finished copy (built as an asset) into the scene and brings it alive.
		internal static void Enter(GameObject root)
		{
			List<GameObject> tree = new List<GameObject>();
			Collect(root, tree);
			foreach (GameObject go in tree)
			{
				go.asset = false;
				go.lifeActive = false;
				objects.Add(go);
				foreach (Component c in go.components)
					if (c is MonoBehaviour)
						((MonoBehaviour)c).addedFrame = frameCount;
			}
			Refresh(root);
		}

		static void Collect(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform t in go.transform.children)
				Collect(t.gameObject, into);
		}

		internal static void DestroyLater(Object o)
		{
			if (!destroyQueue.Contains(o))
				destroyQueue.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			GameObject go = o as GameObject;
			Component comp = o as Component;
			if (go != null)
			{
				List<GameObject> tree = new List<GameObject>();
				Collect(go, tree);
				foreach (GameObject g in tree)
				{
					if (!g.lifeActive)
						continue;
					g.lifeActive = false;
					foreach (Component c in g.components.ToArray())
						Deactivate(c);
				}
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour && ((MonoBehaviour)c).awoken)
							Call((MonoBehaviour)c, "OnDestroy");
				foreach (GameObject g in tree)
				{
					g.destroyed = true;
					foreach (Component c in g.components)
						c.destroyed = true;
				}
				objects.RemoveAll(g => g.destroyed);
				if (go.transform.parentTransform != null)
					go.transform.parentTransform.children.Remove(go.transform);
			}
			else if (comp is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + comp.name + "'. Destroy the GameObject instead.");
			}
			else if (comp != null)
			{
				Deactivate(comp);
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null && mb.awoken)
					Call(mb, "OnDestroy");
				comp.destroyed = true;
				comp.owner.components.Remove(comp);
			}
			else
			{
				o.destroyed = true;
			}
		}

		// SendMessage: not sent to inactive objects; every script that has the method gets it.
		internal static void Send(GameObject go, string method, object[] args)
		{
			if (!go.activeInHierarchy)
				return;
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed)
					continue;
				MethodInfo m = FindMethod(mb.GetType(), method, args.Length);
				if (m == null && args.Length == 1)
					m = FindMethod(mb.GetType(), method, 0);
				if (m == null)
					continue;
				received = true;
				Invoke(mb, m, args);
			}
			if (!received)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: routine is null");
				return null;
			}
			if (mb.destroyed || !mb.owner.lifeActive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = mb };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		// Runs the coroutine up to its next yield; a yielded enumerator runs nested.
		static void Advance(Coroutine c)
		{
			while (true)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					LogException(e);
					Finish(c);
					return;
				}
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0)
					{
						Finish(c);
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					c.stack.Push((IEnumerator)y);
					continue;
				}
				c.wait = y;
				c.waitFrame = frameCount;
				if (y is WaitForSeconds)
					c.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		static bool Ready(Coroutine c)
		{
			if (frameCount <= c.waitFrame)
				return false;
			object w = c.wait;
			if (w is WaitForSeconds)
				return Time.time >= c.waitUntil;
			if (w is WWW)
				return ((WWW)w).isDone;
			if (w is AsyncOperation)
				return ((AsyncOperation)w).isDone;
			if (w is Coroutine)
				return ((Coroutine)w).done;
			return true;
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
		}

		static MethodInfo FindMethod(Type type, string name, int argc)
		{
			MethodInfo found;
			if (methods.TryGetValue((type, name, argc), out found))
				return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc)
					{
						found = m;
						break;
					}
			methods[(type, name, argc)] = found;
			return found;
		}

		// Calls an engine message by name, if the script has it; like the engine, an exception is logged, not thrown.
		static void Call(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
			if (m != null)
				Invoke(mb, m, args);
		}

		static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				IEnumerator routine = m.Invoke(mb, m.GetParameters().Length == 0 ? null : args) as IEnumerator;
				if (routine != null)
					StartCoroutine(mb, routine);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
			}
			catch (ArgumentException e)
			{
				LogException(e);
			}
		}

		internal static void LogException(Exception e)
		{
			try
			{
				Console.Error.WriteLine("[Exception] " + e);
			}
			catch
			{
			}
		}
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }

		/// <summary>
		/// Time moves only by the step given to Engine.Frame (1/30 s by default), not by the clock
		/// as in Unity; two calls of Frame(0.5f) make time 1.
		/// </summary>
		internal static void Advance(float dt)
		{
			deltaTime = dt;
			time += dt;
		}

		internal static void Reset()
		{
			time = 0f;
			deltaTime = 0f;
		}
	}

	// Writes to standard error; never throws.
	public static class Debug
	{
		public static void Log(object message) { Write("Log", message); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogError(object message) { Write("Error", message); }

		static void Write(string kind, object message)
		{
			try
			{
				Console.Error.WriteLine("[" + kind + "] " + (message == null ? "Null" : message.ToString()));
			}
			catch
			{
			}
		}
	}
}
