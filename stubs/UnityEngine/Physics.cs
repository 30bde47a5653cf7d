// Stand-in for the Unity engine (UnityEngine): colliders, rigidbodies, x/y trigger detection, layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] bool m_IsTrigger;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
		public PhysicMaterial material { get; set; }
		public PhysicMaterial sharedMaterial { get; set; }
		/// <summary>The Rigidbody on this object or the nearest parent.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.gameObject.GetComponent<Rigidbody>();
					if (!ReferenceEquals(r, null)) return r;
				}
				return null;
			}
		}
		/// <summary>World bounds (rotation ignored).</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		internal bool Working { get { return m_Enabled && !destroyed && m_gameObject.Live; } }
		internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] Vector3 m_Size = Vector3.one;
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(m_Center), Abs(Vector3.Scale(m_Size, transform.lossyScale))); } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public int direction = 1;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = new Vector3(2 * radius, 2 * radius, 2 * radius);
				s[direction] = Math.Max(height, 2 * radius);
				return new Bounds(transform.TransformPoint(center), Abs(Vector3.Scale(s, transform.lossyScale)));
			}
		}
	}

	public class PhysicMaterial : Object { }

	public class Rigidbody : Component
	{
		[SerializeField] bool m_UseGravity = true;
		[SerializeField] bool m_IsKinematic;
		[SerializeField] float m_Mass = 1f;
		[SerializeField] float m_Drag;
		Vector3 m_velocity;
		bool sleeping;
		public Vector3 velocity { get { return m_velocity; } set { m_velocity = value; if (value != Vector3.zero) sleeping = false; } }
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public float drag { get { return m_Drag; } set { m_Drag = value; } }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public void Sleep() { sleeping = true; m_velocity = Vector3.zero; }
		public void WakeUp() { sleeping = false; }
		public void AddForce(Vector3 f) { AddForce(f, ForceMode.Force); }
		public void AddForce(Vector3 f, ForceMode mode)
		{
			if (m_IsKinematic) return;
			float m = m_Mass > 0 ? m_Mass : 1f, dt = Time.fixedDeltaTime;
			// The change goes into velocity at once, rather than being gathered and applied in the
			// next physics step as Unity does.
			velocity += mode == ForceMode.Force ? f * (dt / m) : mode == ForceMode.Impulse ? f / m : mode == ForceMode.Acceleration ? f * dt : f;
		}
		internal void Integrate(float dt)
		{
			if (sleeping || m_IsKinematic) return;
			if (m_UseGravity) m_velocity += Physics.gravity * dt;
			if (m_Drag > 0) m_velocity *= Math.Max(0f, 1f - m_Drag * dt);
			if (m_velocity != Vector3.zero) transform.position += m_velocity * dt;
		}
	}

	public struct LayerMask
	{
		int m_Mask;
		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask m) { return m.m_Mask; }
		public static implicit operator LayerMask(int i) { LayerMask m = new LayerMask(); m.m_Mask = i; return m; }
		internal static string[] names = new string[32];
		internal static void Reset()
		{
			names = new string[32];
			names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
		}
		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? names[layer] ?? "" : ""; }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static readonly bool[,] ignore = new bool[32, 32];
		static Dictionary<long, Collider[]> touching = new Dictionary<long, Collider[]>();

		internal static void Reset()
		{
			Array.Clear(ignore, 0, ignore.Length);
			touching.Clear();
			gravity = new Vector3(0, -9.81f, 0);
			LayerMask.Reset();
		}
		public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignoreLayers) { ignore[layer1, layer2] = ignore[layer2, layer1] = ignoreLayers; }

		static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 a0 = a.min, a1 = a.max, b0 = b.min, b1 = b.max;
			// Only x and y are compared, so two colliders overlap whatever their z, unlike Unity,
			// which tests the full 3D shapes.
			return a0.x < b1.x && b0.x < a1.x && a0.y < b1.y && b0.y < a1.y;
		}

		/// <summary>
		/// One fixed step: moves awake bodies, then sends OnTriggerEnter/Stay/Exit for pairs of working colliders
		/// (at least one trigger, at least one rigidbody, layers not ignored) whose x/y bounds overlap.
		/// A pair that stops overlapping, or whose side got disabled, deactivated or destroyed, gets OnTriggerExit.
		/// </summary>
		internal static void Step(float dt)
		{
			foreach (Rigidbody r in Player.bodies.ToArray())
				if (!r.destroyed && r.gameObject.Live) r.Integrate(dt);

			List<Collider> live = Player.colliders.FindAll(c => c.Working);
			int n = live.Count;
			Bounds[] bs = new Bounds[n];
			Rigidbody[] rb = new Rigidbody[n];
			for (int i = 0; i < n; i++) { bs[i] = live[i].bounds; rb[i] = live[i].attachedRigidbody; }
			Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
			for (int i = 0; i < n; i++)
				for (int j = i + 1; j < n; j++)
				{
					Collider a = live[i], b = live[j];
					// Only pairs with a trigger are tracked: two solid colliders get no
					// OnCollisionEnter/Stay/Exit and no contact response, unlike Unity.
					if (!a.isTrigger && !b.isTrigger) continue;
					if (rb[i] == null && rb[j] == null) continue;
					if (rb[i] != null && rb[i] == rb[j]) continue;
					if (ignore[a.gameObject.layer & 31, b.gameObject.layer & 31]) continue;
					if (!Overlap(bs[i], bs[j])) continue;
					long key = Key(a, b);
					now[key] = new Collider[] { a, b };
				}
			Dictionary<long, Collider[]> before = touching;
			touching = now;
			foreach (KeyValuePair<long, Collider[]> e in before)
				if (!now.ContainsKey(e.Key)) Both(e.Value, "OnTriggerExit");
			foreach (KeyValuePair<long, Collider[]> e in now)
				Both(e.Value, before.ContainsKey(e.Key) ? "OnTriggerStay" : "OnTriggerEnter");
		}
		static long Key(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
		}
		static void Both(Collider[] p, string msg)
		{
			Send(p[0], p[1], msg);
			Send(p[1], p[0], msg);
		}
		/// <summary>To every script (disabled ones too) on the collider's object and on its rigidbody's object.</summary>
		static void Send(Collider self, Collider other, string msg)
		{
			if (self.destroyed) return;
			Rigidbody r = self.attachedRigidbody;
			Player.Deliver(self.gameObject, msg, other, true);
			if (r != null && r.gameObject != self.gameObject) Player.Deliver(r.gameObject, msg, other, true);
		}

		/// <summary>
		/// Always false in this stub, whatever the origin or direction; Unity casts the ray against
		/// the scene's colliders.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { return false; }
	}
}
