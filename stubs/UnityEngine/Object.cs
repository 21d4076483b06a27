// Stand-in for Unity: the base Object (name, Instantiate with Unity's copy rules, Destroy, destroyed objects == null).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string _name = "";
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && !Alive(this)); }
		public override int GetHashCode() { return base.GetHashCode(); }

		internal static bool Alive(Object o) { return (object)o != null && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (!Alive(a) || !Alive(b)) return !Alive(a) && !Alive(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }

		public static Object Instantiate(Object original) { return Copy(original, null, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Copy(original, position, rotation); }
		static Object Copy(Object original, Vector3? position, Quaternion rotation)
		{
			var go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null) return Clone.Plain(original);
			var copy = Clone.Hierarchy(go, position, rotation);
			return original is Component ? (Object)copy[original] : copy[go];
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }

		public static Object FindObjectOfType(Type type)
		{
			foreach (var go in Engine.Objects.ToArray())
				if (go.activeInHierarchy)
					foreach (var c in go.components)
						if (type.IsInstanceOfType(c) && Alive(c)) return c;
			return null;
		}
	}

	// Unity's copy on Instantiate: public and [SerializeField] fields, lists/arrays and [Serializable] classes copied,
	// references into the copied hierarchy pointing at the copies.
	static class Clone
	{
		internal static Object Plain(Object o)
		{
			// Objects outside a hierarchy get only a shallow member copy here, so their arrays,
			// lists and nested objects stay shared with the original; Unity copies such objects
			// through serialization.
			var c = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
			c.destroyed = false;
			return c;
		}

		internal static Dictionary<Object, Object> Hierarchy(GameObject root, Vector3? position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			var made = new List<GameObject>();
			var rootCopy = Shell(root, null, map, made);
			rootCopy.name = root.name + "(Clone)";
			var t = rootCopy.transform;
			t.localPosition = position ?? root.transform.position;
			t.localRotation = position != null ? rotation : root.transform.rotation;
			t.localScale = root.transform.lossyScale;
			foreach (var pair in map.ToArray())
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			foreach (var go in made) Engine.Objects.Add(go);
			Engine.Refresh(rootCopy);
			return map;
		}

		static GameObject Shell(GameObject src, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
		{
			var go = new GameObject(src.name, false);
			made.Add(go);
			go.tag = src.tag; go.layer = src.layer; go.activeSelf = src.activeSelf;
			map[src] = go;
			var t = go.transform;
			map[src.transform] = t;
			if (parent != null) { t.parentT = parent; parent.children.Add(t); }
			t.localPosition = src.transform.localPosition; t.localRotation = src.transform.localRotation; t.localScale = src.transform.localScale;
			foreach (var c in src.components)
				if (!(c is Transform) && Object.Alive(c))
				{
					var cc = (Component)Activator.CreateInstance(c.GetType(), true);
					cc.gameObject = go;
					go.components.Add(cc);
					map[c] = cc;
				}
			foreach (var child in src.transform.children.ToArray())
				Shell(child.gameObject, t, map, made);
			return go;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (var type = src.GetType(); type != null && type != typeof(Object) && type != typeof(object); type = type.BaseType)
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic && !f.IsNotSerialized || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly
						&& !typeof(IDictionary).IsAssignableFrom(f.FieldType))
						f.SetValue(dst, Value(f.GetValue(src), map));
		}

		static object Value(object v, Dictionary<Object, Object> map)
		{
			// Null stays null here, while Unity's serializer turns a null array, list or
			// serializable class field into an empty or new one; delegates are copied here, but
			// Unity does not serialize them.
			if (v == null || v is string || v.GetType().IsValueType || v is Delegate) return v;
			if (v is Object) { Object m; return map.TryGetValue((Object)v, out m) ? m : v; }
			if (v is Array)
			{
				var a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(Value(a.GetValue(i), map), i);
				return a;
			}
			if (v is IList && v.GetType().IsGenericType)
			{
				var l = (IList)Activator.CreateInstance(v.GetType());
				foreach (var e in (IList)v) l.Add(Value(e, map));
				return l;
			}
			if (v.GetType().IsSerializable && v.GetType().GetConstructor(Type.EmptyTypes) != null)
			{
				var c = Activator.CreateInstance(v.GetType());
				CopyFields(v, c, map);
				return c;
			}
			// Any other object is shared by reference here, while Unity skips fields it cannot
			// serialize.
			return v;
		}
	}
}
