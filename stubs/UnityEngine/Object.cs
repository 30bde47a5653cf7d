// Stand-in for the Unity engine (UnityEngine): Object (fake null, Destroy, Instantiate with serialized-field cloning).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates UnityEngine.Object: destroyed objects compare equal to null, destruction is queued
	/// through Player, and Instantiate clones a game object tree and copies serialized fields,
	/// remapping references into the copy.
	/// </summary>
	public class Object
	{
		static int nextId;
		int m_id = ++nextId;
		string m_name = "";
		internal bool destroyed;

		public string name
		{
			get { Component c = this as Component; return c != null && c.m_gameObject != null ? c.m_gameObject.name : m_name; }
			set { Component c = this as Component; if (c != null && c.m_gameObject != null) c.m_gameObject.name = value; else m_name = value ?? ""; }
		}
		public int GetInstanceID() { return m_id; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return m_id; }
		/// <summary>
		/// Uses the object's own name, so a component prints an empty name; Unity prints the game
		/// object's name.
		/// </summary>
		public override string ToString() { return m_name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Player.destroyQueue.Add(new KeyValuePair<Object, double>(obj, Player.time + Math.Max(0f, t)));
		}
		public static void DestroyImmediate(Object obj) { Player.DestroyNow(obj); }
		/// <summary>
		/// allowDestroyingAssets is ignored, while Unity refuses to destroy assets unless it is
		/// true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Player.DestroyNow(obj); }
		public static void DestroyObject(Object obj) { Destroy(obj); }
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type) { Object[] all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
		/// <summary>Live scene objects of the type, on active game objects only (as Unity).</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> r = new List<Object>();
			foreach (GameObject go in Player.objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) r.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) r.Add(c);
			}
			return r.ToArray();
		}

		public static Object Instantiate(Object original) { return Clone(original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, new KeyValuePair<Vector3, Quaternion>(position, rotation));
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }

		static Object Clone(Object original, KeyValuePair<Vector3, Quaternion>? place)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (srcGo == null)
			{
				// An object that is not part of a scene is copied shallowly, including fields that
				// are not serialized; Unity copies only serialized data.
				Object copy = (Object)original.MemberwiseClone();
				copy.m_id = ++nextId;
				copy.m_name = original.m_name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> srcComps = new List<Component>();
			GameObject root = CloneTree(srcGo, null, map, srcComps);
			root.name = srcGo.name + "(Clone)";
			if (place.HasValue)
			{
				root.transform.localPosition = place.Value.Key;
				root.transform.localRotation = place.Value.Value;
			}
			foreach (Component sc in srcComps)
			{
				if (sc is Transform) continue;
				Serialization.CopyFields(sc, map[sc], map);
			}
			root.SetActive(srcGo.activeSelf);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> srcComps)
		{
			GameObject go = new GameObject(src.name, true, parent == null ? false : src.activeSelf);
			go.tag = src.tag;
			go.layer = src.layer;
			Transform t = go.transform, st = src.transform;
			if (parent != null) t.AttachTo(parent);
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			map[src] = go;
			foreach (Component sc in src.components)
			{
				srcComps.Add(sc);
				if (sc is Transform) { map[sc] = t; continue; }
				Component c = (Component)Activator.CreateInstance(sc.GetType(), true);
				if (sc is Behaviour) ((Behaviour)c).enabledSelf = ((Behaviour)sc).enabledSelf;
				map[sc] = c;
				go.Attach(c);
			}
			foreach (Transform child in st.children.ToArray())
				CloneTree(child.gameObject, t, map, srcComps);
			return go;
		}
	}

	/// <summary>Copies the fields Unity serializes, remapping references into the cloned tree.</summary>
	static class Serialization
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] r;
			if (fieldCache.TryGetValue(type, out r)) return r;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					if (!IsSerializable(f.FieldType, 0)) continue;
					list.Add(f);
				}
			r = list.ToArray();
			fieldCache[type] = r;
			return r;
		}

		static bool IsSerializable(Type t, int depth)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && depth == 0 && IsSerializable(t.GetElementType(), 1);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return depth == 0 && IsSerializable(t.GetGenericArguments()[0], 1);
			if (t.IsValueType) return t.Namespace == "UnityEngine" || Marked(t);
			if (t.IsAbstract || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t) || t == typeof(object)) return false;
			return Marked(t) && t.Assembly != typeof(object).Assembly;
		}

		static bool Marked(Type t) { return t.IsDefined(typeof(SerializableAttribute), false); }

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType()))
				f.SetValue(dst, Copy(f.GetValue(src), f.FieldType, map, 0));
		}

		static object Copy(object v, Type declared, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if (t.IsArray)
			{
				Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), t.GetElementType(), map, depth), i);
				return n;
			}
			if (v is IList && t.IsGenericType)
			{
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) l.Add(Copy(e, t.GetGenericArguments()[0], map, depth));
				return l;
			}
			if (depth >= 7) return null;
			object n2 = Activator.CreateInstance(t, true);
			foreach (FieldInfo f in SerializedFields(t))
				f.SetValue(n2, Copy(f.GetValue(v), f.FieldType, map, depth + 1));
			return n2;
		}
	}
}
