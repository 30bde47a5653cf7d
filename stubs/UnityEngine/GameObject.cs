// Stand-in for the Unity engine (UnityEngine): GameObject (components, activation, Find, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's GameObject on top of Player's object list. Components attach in order, and
	/// Find, tag lookups and messages walk the scene and transform children, while prefab templates
	/// stay out of the scene.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene, keepOnLoad;
		bool m_active = true;
		Transform m_transform;

		/// <summary>
		/// Any string is accepted as a tag; Unity throws when the tag is not defined.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true, true) { }
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}
		/// <summary>inScene false makes a template (a prefab asset): no lifecycle, not found by Find.</summary>
		internal GameObject(string name, bool inScene, bool active)
		{
			this.name = name;
			this.inScene = inScene;
			m_active = active;
			if (inScene) Player.objects.Add(this);
			m_transform = new Transform();
			Attach(m_transform);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy { get { return m_active && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>Legacy Unity 3 name, as Unity 4 maps it: get = activeInHierarchy, set = SetActive.</summary>
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public bool isStatic { get; set; }
		internal bool Live { get { return inScene && !destroyed && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (m_active == value || destroyed) return;
			bool was = Live;
			m_active = value;
			Player.ActivationChanged(this, was);
		}
		public void SetActiveRecursively(bool state)
		{
			foreach (Transform c in m_transform.children.ToArray()) c.gameObject.SetActiveRecursively(state);
			SetActive(state);
		}
		public bool CompareTag(string t) { return tag == t; }

		// --- components
		internal void Attach(Component c)
		{
			c.m_gameObject = this;
			components.Add(c);
			if (inScene) Player.Register(c);
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("AddComponent: cannot add " + type);
				return null;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && !req.IsAbstract && GetComponent(req) == null) AddComponent(req);
			Component c = (Component)Activator.CreateInstance(type, true);
			// As Unity's serializer does, null serialized lists and arrays start empty.
			foreach (System.Reflection.FieldInfo f in Serialization.SerializedFields(type))
				if (f.GetValue(c) == null && (f.FieldType.IsArray || f.FieldType.IsGenericType))
					f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
			Attach(c);
			if (Live) Player.Wake(c);
			return c;
		}
		/// <summary>Legacy by-name AddComponent.</summary>
		public Component AddComponent(string className) { return AddComponent(Player.FindType(className)); }

		public T GetComponent<T>() { foreach (Component c in components) if (c is T) return (T)(object)c; return default(T); }
		public Component GetComponent(Type type) { foreach (Component c in components) if (type.IsInstanceOfType(c)) return c; return null; }
		public Component GetComponent(string type) { Type t = Player.FindType(type); return t == null ? null : GetComponent(t); }
		public T[] GetComponents<T>() { List<T> r = new List<T>(); foreach (Component c in components) if (c is T) r.Add((T)(object)c); return r.ToArray(); }
		public Component[] GetComponents(Type type) { return components.FindAll(c => type.IsInstanceOfType(c)).ToArray(); }
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component GetComponentInChildren(Type type)
		{
			List<Component> r = new List<Component>();
			Collect(type, false, r, true);
			return r.Count > 0 ? r[0] : null;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<Component> r = new List<Component>();
			Collect(typeof(T), includeInactive, r, false);
			return r.ConvertAll(c => (T)(object)c).ToArray();
		}
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> r = new List<Component>();
			Collect(type, includeInactive, r, false);
			return r.ToArray();
		}
		internal void Collect(Type type, bool includeInactive, List<Component> r, bool first)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) { r.Add(c); if (first) return; }
			foreach (Transform ch in m_transform.children)
			{
				ch.gameObject.Collect(type, includeInactive, r, first);
				if (first && r.Count > 0) return;
			}
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy) { T c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
			return default(T);
		}
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			List<T> r = new List<T>();
			for (Transform t = m_transform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy) r.AddRange(t.gameObject.GetComponents<T>());
			return r.ToArray();
		}

		// legacy shortcuts
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		// --- messages
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Player.Deliver(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Broadcast(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		bool Broadcast(string methodName, object value)
		{
			bool any = Player.Deliver(this, methodName, value);
			foreach (Transform c in m_transform.children.ToArray()) any |= c.gameObject.Broadcast(methodName, value);
			return any;
		}
		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			for (Transform t = m_transform; t != null; t = t.parent) any |= Player.Deliver(t.gameObject, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
		}

		// --- finding
		/// <summary>Active scene objects by name, or by path "a/b" ("/a/b" = from a root).</summary>
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.IndexOf('/') >= 0)
			{
				bool rooted = name.StartsWith("/");
				string p = name.TrimStart('/');
				int i = p.IndexOf('/');
				string first = i < 0 ? p : p.Substring(0, i);
				foreach (GameObject go in Player.objects)
				{
					if (go.destroyed || go.name != first || (rooted && go.transform.parent != null)) continue;
					Transform t = i < 0 ? go.transform : go.transform.Find(p.Substring(i + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in Player.objects)
				if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag) { GameObject[] a = FindGameObjectsWithTag(tag); return a.Length > 0 ? a[0] : null; }
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// An undefined tag matches nothing and gives an empty array; Unity throws for an
			// undefined tag.
			return Player.objects.FindAll(go => !go.destroyed && go.tag == tag && go.activeInHierarchy).ToArray();
		}
	}

}
