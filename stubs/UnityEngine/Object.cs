// Stand-in for UnityEngine (not the real engine, which is not rebuilt): Object with the engine's null semantics, Instantiate (copy of the serialized state), Destroy, flags and attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum HideFlags
	{
		HideInHierarchy = 1,
		HideInInspector = 2,
		NotEditable = 8
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		/// <summary>
		/// The min and max arguments are dropped here, whereas Unity's RangeAttribute keeps them in
		/// public min and max fields.
		/// </summary>
		public RangeAttribute(float min, float max) { }
	}

	public class Object
	{
		string objectName;
		internal bool destroyed;

		public string name { get { return GetName(); } set { SetName(value); } }
		public HideFlags hideFlags { get; set; }

		internal virtual string GetName() { return objectName; }
		internal virtual void SetName(string value) { objectName = value; }

		static bool Alive(Object o) { return (object)o != null && !o.destroyed; }

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !Alive(a), bNull = !Alive(b);
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return Alive(o); }

		public override bool Equals(object other) { return base.Equals(other); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj)
		{
			if (Alive(obj))
				Engine.DestroyLater(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (Alive(obj))
				Engine.DestroyNow(obj);
		}

		// There is one scene and it is never unloaded.
		public static void DontDestroyOnLoad(Object target) { }

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static Object Instantiate(Object original)
		{
			if (!Alive(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null)
			{
				// MemberwiseClone is shallow, so reference-typed fields such as a Material's value
				// table stay shared with the original, while an object Unity instantiates gets its
				// own independent copy.
				Object copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			if (go == null)
				go = comp.gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(go, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				Component from = pair.Key as Component;
				if (from != null && !(from is Transform))
					Serialization.CopyFields(from, (Component)pair.Value, map);
			}
			clone.name = go.name + "(Clone)";
			Engine.Enter(clone);
			return comp == null ? clone : map[comp];
		}

		// Builds the copy as an asset (no life cycle) until all of it is in place.
		static GameObject CloneTree(GameObject from, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject to = new GameObject(from.name, true);
			to.self = from.self;
			to.layer = from.layer;
			to.hideFlags = from.hideFlags;
			Transform ft = from.transform, tt = to.transform;
			tt.local = ft.local;
			tt.localRotation = ft.localRotation;
			tt.localScale = ft.localScale;
			if (parent != null)
			{
				tt.parentTransform = parent;
				parent.children.Add(tt);
			}
			map[from] = to;
			map[ft] = tt;
			foreach (Component c in from.components)
				if (!(c is Transform) && !c.destroyed)
					map[c] = to.AddComponent(c.GetType());
			foreach (Transform child in ft.children)
				CloneTree(child.gameObject, tt, map);
			return to;
		}
	}

	// The engine's serialization rules: which fields an asset or a copy carries, and how values are copied.
	static class Serialization
	{
		const int MaxDepth = 7;
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static bool IsEngineValue(Type t) { return t.IsValueType && t.Namespace == "UnityEngine"; }

		static bool IsCustomClass(Type t)
		{
			if (!t.IsDefined(typeof(SerializableAttribute), false) || t.IsGenericType || t.IsAbstract || t.IsPrimitive || t.IsEnum
				|| typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t))
				return false;
			return t.Namespace == null || !(t.Namespace == "System" || t.Namespace.StartsWith("System.") || t.Namespace == "UnityEngine");
		}

		static bool IsElement(Type t)
		{
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsEngineValue(t) || IsCustomClass(t);
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsArray)
				return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
			if (IsList(t))
				return IsElement(t.GetGenericArguments()[0]);
			return IsElement(t);
		}

		static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

		internal static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] f;
			if (!fields.TryGetValue(type, out f))
				fields[type] = f = new List<FieldInfo>(FindFields(type)).ToArray();
			return f;
		}

		// Fields below Component: all fields of engine types, and public or [SerializeField] fields of script types.
		static IEnumerable<FieldInfo> FindFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour))
					continue;
				bool engine = t.Namespace == "UnityEngine";
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (engine)
					{
						yield return f;
						continue;
					}
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
						continue;
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
						yield return f;
				}
			}
		}

		// A serialized string, array, list or serializable class is never null once the engine has made the object.
		internal static void Normalize(object target, int depth = 0)
		{
			if (depth >= MaxDepth)
				return;
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				if (f.DeclaringType.Namespace == "UnityEngine" || f.GetValue(target) != null)
					continue;
				object v = Empty(f.FieldType, depth);
				if (v != null)
					f.SetValue(target, v);
			}
		}

		static object Empty(Type t, int depth)
		{
			if (t == typeof(string))
				return "";
			if (t.IsArray)
				return Array.CreateInstance(t.GetElementType(), 0);
			if (IsList(t))
				return Activator.CreateInstance(t);
			if (IsCustomClass(t) && !t.IsValueType && depth + 1 < MaxDepth)
			{
				object o = New(t);
				Normalize(o, depth + 1);
				return o;
			}
			return null;
		}

		static object New(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType()))
			{
				object v = f.GetValue(from);
				Object o = v as Object, mapped;
				if (f.DeclaringType.Namespace == "UnityEngine")
					f.SetValue(to, o != null && map.TryGetValue(o, out mapped) ? mapped : v);
				else
					f.SetValue(to, Copy(v, f.FieldType, map, depth));
			}
		}

		static object Copy(object v, Type t, Dictionary<Object, Object> map, int depth)
		{
			if (v == null)
				return depth < MaxDepth ? Empty(t, depth) : null;
			Object o = v as Object;
			if (o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			if (t.IsArray)
			{
				Array src = (Array)v;
				Type et = t.GetElementType();
				Array dst = Array.CreateInstance(et, src.Length);
				for (int i = 0; i < src.Length; i++)
					dst.SetValue(Copy(src.GetValue(i), et, map, depth), i);
				return dst;
			}
			if (IsList(t))
			{
				Type et = t.GetGenericArguments()[0];
				IList dst = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
					dst.Add(Copy(e, et, map, depth));
				return dst;
			}
			if (IsCustomClass(t))
			{
				if (depth + 1 >= MaxDepth)
					return null;
				object c = t.IsValueType ? v : New(t);
				CopyFields(v, c, map, depth + 1);
				return c;
			}
			return v;
		}
	}
}
