// Stand-in for the Unity engine: sphere and box colliders hit by rays, and a Rigidbody that
// integrates forces, gravity and drag at the fixed step. No collisions between bodies.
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

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		// Distance along the ray to the entry point; false when missed or the ray starts inside.
		internal virtual bool Intersect(Ray ray, out float distance, out Vector3 normal)
		{
			distance = 0f; normal = Vector3.zero;
			return false;
		}

		protected Vector3 WorldCenter(Vector3 localCenter)
		{
			return transform.position + transform.rotation * Vector3.Scale(localCenter, transform.lossyScale);
		}
	}

	public class SphereCollider : Collider
	{
		[SerializeField] float m_Radius = 0.5f;
		[SerializeField] Vector3 m_Center;
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }

		float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		public override Bounds bounds { get { float r = WorldRadius; return new Bounds(WorldCenter(center), new Vector3(r, r, r) * 2f); } }

		internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
		{
			distance = 0f; normal = Vector3.zero;
			Vector3 c = WorldCenter(center), oc = ray.origin - c;
			float r = WorldRadius;
			float b = Vector3.Dot(oc, ray.direction), cc = Vector3.Dot(oc, oc) - r * r;
			if (cc <= 0f) return false; // the ray starts inside the sphere
			float disc = b * b - cc;
			if (disc < 0f) return false;
			float t = -b - (float)Math.Sqrt(disc);
			if (t < 0f) return false;
			distance = t;
			normal = (ray.GetPoint(t) - c).normalized;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Size = Vector3.one;
		[SerializeField] Vector3 m_Center;
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }

		// Axis-aligned in world space: the box's rotation is not taken into account.
		public override Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(size, transform.lossyScale);
				return new Bounds(WorldCenter(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
		{
			normal = Vector3.zero;
			Bounds b = bounds;
			if (!b.IntersectRay(ray, out distance) || distance < 0f || b.Contains(ray.origin)) return false;
			// The face hit is the one the entry point lies on (closest relative to the half size).
			Vector3 local = ray.GetPoint(distance) - b.center, ext = b.extents;
			int axis = 0;
			float best = -1f;
			for (int i = 0; i < 3; i++)
			{
				float rel = ext[i] > 0f ? Math.Abs(local[i]) / ext[i] : 1f;
				if (rel > best) { best = rel; axis = i; }
			}
			Vector3 n = Vector3.zero;
			n[axis] = local[axis] >= 0f ? 1f : -1f;
			normal = n;
			return true;
		}
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return RaycastAll(ray, maxDistance, DefaultRaycastLayers); }

		// Hits in the order the colliders are found (Unity does not sort them either).
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
				if (((1 << c.gameObject.layer) & layerMask) == 0) continue;
				float d; Vector3 n;
				if (!c.Intersect(ray, out d, out n) || d > maxDistance) continue;
				hits.Add(new RaycastHit { m_Collider = c, distance = d, point = ray.GetPoint(d), normal = n });
			}
			return hits.ToArray();
		}

		public static bool Raycast(Ray ray) { RaycastHit h; return Raycast(ray, out h, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, float maxDistance) { RaycastHit h; return Raycast(ray, out h, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (RaycastHit h in RaycastAll(ray, maxDistance, layerMask))
				if (!found || h.distance < hitInfo.distance) { hitInfo = h; found = true; }
			return found;
		}
	}

	public class Rigidbody : Component
	{
		Vector3 force, torque, velocityValue, angularVelocityValue;
		bool sleeping;

		[SerializeField] float m_Mass = 1f, m_Drag, m_AngularDrag = 0.05f;
		[SerializeField] bool m_UseGravity = true, m_IsKinematic;
		public float mass { get { return m_Mass; } set { m_Mass = value; } }
		public float drag { get { return m_Drag; } set { m_Drag = value; } }
		public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = value; } }
		public float maxAngularVelocity { get; set; } = 7f;
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }

		// Setting a non-zero velocity wakes the body, as PhysX does.
		public Vector3 velocity { get { return velocityValue; } set { velocityValue = value; if (value != Vector3.zero) sleeping = false; } }
		public Vector3 angularVelocity { get { return angularVelocityValue; } set { angularVelocityValue = value; if (value != Vector3.zero) sleeping = false; } }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void Sleep() { sleeping = true; force = torque = Vector3.zero; }
		public void WakeUp() { sleeping = false; }
		public bool IsSleeping() { return sleeping; }

		// Force and Impulse divide by the mass; torques use the mass in place of an inertia tensor.
		static Vector3 VelocityDelta(Vector3 f, ForceMode mode, float mass, float dt)
		{
			switch (mode)
			{
				case ForceMode.Force: return f / mass * dt;
				case ForceMode.Acceleration: return f * dt;
				case ForceMode.Impulse: return f / mass;
				default: return f;
			}
		}

		public void AddForce(Vector3 f) { AddForce(f, ForceMode.Force); }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z), ForceMode.Force); }
		public void AddForce(Vector3 f, ForceMode mode)
		{
			if (isKinematic) return;
			sleeping = false;
			force += VelocityDelta(f, mode, mass, Time.fixedDeltaTime);
		}
		public void AddTorque(Vector3 t) { AddTorque(t, ForceMode.Force); }
		public void AddTorque(Vector3 t, ForceMode mode)
		{
			if (isKinematic) return;
			sleeping = false;
			torque += VelocityDelta(t, mode, mass, Time.fixedDeltaTime);
		}

		void FixedUpdate()
		{
			if (isKinematic || sleeping) { force = torque = Vector3.zero; return; }
			float dt = Time.fixedDeltaTime;
			Vector3 v = velocityValue + force, w = angularVelocityValue + torque;
			force = torque = Vector3.zero;
			if (useGravity) v += Physics.gravity * dt;
			v *= Mathf.Clamp01(1f - drag * dt);
			w *= Mathf.Clamp01(1f - angularDrag * dt);
			if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
			velocityValue = v;
			angularVelocityValue = w;
			transform.position += v * dt;
			if (w != Vector3.zero) transform.rotation = Quaternion.Euler(w * Mathf.Rad2Deg * dt) * transform.rotation;
		}
	}
}
