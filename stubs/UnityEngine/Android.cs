// Stand-in for UnityEngine (not the real engine, which is not rebuilt): the Java bridge (AndroidJavaObject/Class, AndroidJNI) reaching small C# stand-ins for the Java side, chosen by class name; an unknown class does nothing and answers defaults.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
#pragma warning disable CS8981 // the engine's own lower-case name
	/// <summary>
	/// Only the object field l exists here; Unity's jvalue also has the primitive fields, and
	/// CreateJNIArgArray below puts every argument, numbers too, into l as a handle.
	/// </summary>
	public struct jvalue
	{
		public IntPtr l;
	}
#pragma warning restore CS8981

	public class AndroidJavaObject : IDisposable
	{
		internal readonly JavaStandIn java;

		/// <summary>
		/// An unknown class name leaves java null, so every call answers default(T); Unity throws
		/// an AndroidJavaException when the class is not found.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args) : this(JavaBridge.New(className, args)) { }

		internal AndroidJavaObject(JavaStandIn java)
		{
			this.java = java;
		}

		public void Call(string methodName, params object[] args) { Call<object>(methodName, args); }

		public T Call<T>(string methodName, params object[] args)
		{
			return java == null ? default(T) : JavaBridge.Wrap<T>(java.Call(methodName, JavaBridge.Unwrap(args)));
		}

		public void CallStatic(string methodName, params object[] args) { Call<object>(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return Call<T>(methodName, args); }

		public T GetStatic<T>(string fieldName)
		{
			return java == null ? default(T) : JavaBridge.Wrap<T>(java.GetStatic(fieldName));
		}

		public IntPtr GetRawObject() { return JavaBridge.Handle(java); }
		public IntPtr GetRawClass() { return JavaBridge.Handle(java); }

		public void Dispose() { JavaBridge.Release(java); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(JavaBridge.New(className, new object[0])) { }
	}

	public static class AndroidJNIHelper
	{
		/// <summary>
		/// The id is a handle for the method name alone: the class and signature are ignored, so
		/// overloads share one id.
		/// </summary>
		public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature) { return JavaBridge.Handle(methodName); }

		public static jvalue[] CreateJNIArgArray(object[] args)
		{
			object[] java = JavaBridge.Unwrap(args);
			jvalue[] r = new jvalue[java.Length];
			for (int i = 0; i < java.Length; i++)
				r[i].l = JavaBridge.Handle(java[i]);
			return r;
		}
	}

	public static class AndroidJNI
	{
		public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
		{
			JavaStandIn target = JavaBridge.Get(obj) as JavaStandIn;
			if (target == null)
				return IntPtr.Zero;
			object[] a = new object[args.Length];
			for (int i = 0; i < args.Length; i++)
				a[i] = JavaBridge.Get(args[i].l);
			return JavaBridge.Handle(target.Call((string)JavaBridge.Get(methodID), a));
		}
	}

	// Stand-in only: what the billing plug-in's stand-in answers. Item ids are those given to the plug-in (e.g. "wtq.pack1_managed").
	public static class GooglePlayBillingPlugin
	{
		internal static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
		internal static readonly List<string> paid = new List<string>();

		// Item details are answered only for ids with a price set here.
		public static void SetPrice(string itemId, string price) { prices[itemId] = price; }

		// The next purchase of this id answers Purchased instead of UserCancelled.
		public static void AnswerNextPurchaseAsPaid(string itemId) { paid.Add(itemId); }

		public static void Reset()
		{
			prices.Clear();
			paid.Clear();
		}
	}

	// A Java object or class on the far side of the bridge.
	class JavaStandIn
	{
		internal virtual object Call(string method, object[] args) { return null; }
		internal virtual object GetStatic(string field) { return null; }
	}

	static class JavaBridge
	{
		static readonly Dictionary<IntPtr, object> objects = new Dictionary<IntPtr, object>();
		static readonly Dictionary<object, IntPtr> handles = new Dictionary<object, IntPtr>();
		static readonly List<string[]> messages = new List<string[]>();
		static long next;

		internal static JavaStandIn New(string className, object[] args)
		{
			switch (className)
			{
				case "com.unity3d.player.UnityPlayer": return new UnityPlayerJava();
				case "com.flurry.android.FlurryAgent": return new FlurryAgentJava();
				case "com.renranix.common.GooglePlayBilling": return GooglePlayBillingJava.instance;
				case "java.util.HashMap": return new HashMapJava();
				case "com.renranix.solarwalk.TextureLoader": return TextureLoaderJava.instance;
				case "com.evrerel.unityedittext.EditTextPlugin": return new EditTextPluginJava();
				case "java.lang.String": return new StringJava((string)args[0]);
				default: return null;
			}
		}

		internal static object[] Unwrap(object[] args)
		{
			object[] r = new object[args == null ? 0 : args.Length];
			for (int i = 0; i < r.Length; i++)
				r[i] = args[i] is AndroidJavaObject ? ((AndroidJavaObject)args[i]).java : args[i];
			return r;
		}

		internal static T Wrap<T>(object r)
		{
			if (r == null)
				return default(T);
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject((JavaStandIn)r);
			return typeof(T) == typeof(object) ? (T)r : (T)Convert.ChangeType(r, typeof(T));
		}

		internal static IntPtr Handle(object o)
		{
			if (o == null)
				return IntPtr.Zero;
			IntPtr h;
			if (!handles.TryGetValue(o, out h))
			{
				h = new IntPtr(++next);
				handles[o] = h;
				objects[h] = o;
			}
			return h;
		}

		internal static object Get(IntPtr h)
		{
			object o;
			return objects.TryGetValue(h, out o) ? o : null;
		}

		internal static void Release(object o)
		{
			IntPtr h;
			if (o != null && handles.TryGetValue(o, out h))
			{
				handles.Remove(o);
				objects.Remove(h);
			}
		}

		// UnityPlayer.UnitySendMessage: arrives on the next Engine.Frame, as a Java callback would.
		internal static void SendMessage(string objectName, string method, string message)
		{
			messages.Add(new string[] { objectName, method, message });
		}

		internal static void Deliver()
		{
			string[][] now = messages.ToArray();
			messages.Clear();
			foreach (string[] m in now)
			{
				GameObject go = GameObject.Find(m[0]);
				if (go == null)
					Debug.LogError("UnitySendMessage: no object " + m[0]);
				else
					go.SendMessage(m[1], m[2]);
			}
		}

		internal static void Reset()
		{
			messages.Clear();
			objects.Clear();
			handles.Clear();
		}

		internal static string Describe(object[] args)
		{
			string[] s = new string[args.Length];
			for (int i = 0; i < args.Length; i++)
				s[i] = args[i] == null ? "null" : args[i] is bool ? ((bool)args[i] ? "true" : "false") : args[i].ToString();
			return string.Join(" ", s);
		}
	}

	class UnityPlayerJava : JavaStandIn
	{
		internal override object GetStatic(string field) { return field == "currentActivity" ? new ActivityJava() : null; }
	}

	class ActivityJava : JavaStandIn
	{
		public override string ToString() { return "com.unity3d.player.UnityPlayerActivity"; }
	}

	class StringJava : JavaStandIn
	{
		readonly string value;

		internal StringJava(string value) { this.value = value; }

		public override string ToString() { return value; }
	}

	class HashMapJava : JavaStandIn
	{
		readonly List<KeyValuePair<string, string>> entries = new List<KeyValuePair<string, string>>();

		/// <summary>
		/// put returns null even when it replaces a key, and any other method does nothing;
		/// java.util.HashMap.put returns the previous value.
		/// </summary>
		internal override object Call(string method, object[] args)
		{
			if (method == "put")
			{
				string key = args[0].ToString();
				entries.RemoveAll(e => e.Key == key);
				entries.Add(new KeyValuePair<string, string>(key, args[1] == null ? "null" : args[1].ToString()));
			}
			return null;
		}

		public override string ToString()
		{
			List<string> s = new List<string>();
			foreach (KeyValuePair<string, string> e in entries)
				s.Add(e.Key + "=" + e.Value);
			return "{" + string.Join(", ", s) + "}";
		}
	}

	// Logs every call with its arguments, e.g. "Flurry logEvent: Coins changed {...}".
	class FlurryAgentJava : JavaStandIn
	{
		internal override object Call(string method, object[] args)
		{
			Debug.Log("Flurry " + method + ": " + JavaBridge.Describe(args));
			return null;
		}
	}

	// The billing plug-in: answers through UnitySendMessage to the registered callbacks, in BillingHandler's
	// format (each field preceded by its word count). Purchases end UserCancelled unless a test asked otherwise; nothing is restored.
	class GooglePlayBillingJava : JavaStandIn
	{
		internal static readonly GooglePlayBillingJava instance = new GooglePlayBillingJava();
		string[] details, purchase, restore;

		internal override object Call(string method, object[] args)
		{
			Debug.Log("GooglePlayBilling " + method + ": " + JavaBridge.Describe(args));
			switch (method)
			{
				case "getInstance":
					return this;
				case "SetDetailsCallback":
					details = new string[] { (string)args[0], (string)args[1] };
					break;
				case "SetPurchaseCallback":
					purchase = new string[] { (string)args[0], (string)args[1] };
					break;
				case "SetRestoreCallback":
					restore = new string[] { (string)args[0], (string)args[1] };
					break;
				case "queryDetailsForItem":
					foreach (string id in ((string)args[0]).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
					{
						string price;
						if (GooglePlayBillingPlugin.prices.TryGetValue(id, out price))
							Answer(details, Field(id) + " " + Field(price));
					}
					break;
				case "purchaseItem":
					string item = (string)args[0];
					Answer(purchase, Field(item) + " " + Field(GooglePlayBillingPlugin.paid.Remove(item) ? "0" : "1"));
					break;
				case "restoreItems":
					Answer(restore, "");
					break;
			}
			return null;
		}

		static string Field(string s)
		{
			string[] words = s.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			return words.Length == 0 ? "0" : words.Length + " " + string.Join(" ", words);
		}

		static void Answer(string[] callback, string message)
		{
			if (callback != null)
				JavaBridge.SendMessage(callback[0], callback[1], message);
		}
	}
}
