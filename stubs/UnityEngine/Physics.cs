// Stand-in for the Unity engine: sphere and box colliders hit by rays, and a Rigidbody that
// integrates forces, gravity and drag at the fixed step. No collisions between bodies.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Rays are tested by scanning every loaded collider and calling each subclass's Intersect,
	/// which places the collider's center through the transform's scale and rotation. A Rigidbody
	/// collects forces and torques as velocity changes scaled by the fixed step. At its next
	/// FixedUpdate it adds them, applies gravity, drag and the angular speed cap, and moves the
	/// transform. While sleeping, whatever was collected is dropped.
	/// </summary>
	public enum ForceMode { Acceleration = 5 }

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		// False when missed or when the ray starts inside.
		internal virtual bool Intersect(Ray ray) { return false; }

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

		internal override bool Intersect(Ray ray)
		{
			Vector3 s = transform.lossyScale, oc = ray.origin - WorldCenter(center);
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			float b = Vector3.Dot(oc, ray.direction), cc = Vector3.Dot(oc, oc) - r * r;
			if (cc <= 0f) return false;
			float disc = b * b - cc;
			return disc >= 0f && -b - (float)Math.Sqrt(disc) >= 0f;
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Size = Vector3.one;
		[SerializeField] Vector3 m_Center;
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }

		// Axis-aligned in world space: the box's rotation is not taken into account.
		internal override bool Intersect(Ray ray)
		{
			Vector3 s = Vector3.Scale(size, transform.lossyScale);
			var b = new Bounds(WorldCenter(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			return b.IntersectRay(ray, out float distance) && distance >= 0f && !b.Contains(ray.origin);
		}
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;
		// As in Unity: the transform of the rigidbody the collider belongs to, else the collider's own.
		public Transform transform
		{
			get
			{
				if (m_Collider == null) return null;
				for (Transform t = m_Collider.transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody>() != null) return t;
				return m_Collider.transform;
			}
		}
	}

	public static class Physics
	{
		// Unsorted hits, as in Unity; the Ignore Raycast layer (2) is skipped.
		public static RaycastHit[] RaycastAll(Ray ray)
		{
			var hits = new List<RaycastHit>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (c == null || !c.enabled || !c.gameObject.activeInHierarchy || c.gameObject.layer == 2) continue;
				if (c.Intersect(ray)) hits.Add(new RaycastHit { m_Collider = c });
			}
			return hits.ToArray();
		}
	}

	public class Rigidbody : Component
	{
		Vector3 force, torque, velocityValue, angularVelocityValue;
		bool sleeping;

		[SerializeField] float m_Drag, m_AngularDrag = 0.05f;
		[SerializeField] bool m_UseGravity = true;
		public float drag { get { return m_Drag; } set { m_Drag = value; } }
		public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = value; } }
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }

		// Setting a non-zero velocity wakes the body, as PhysX does.
		public Vector3 velocity { get { return velocityValue; } set { velocityValue = value; if (value != Vector3.zero) sleeping = false; } }
		public Vector3 angularVelocity { get { return angularVelocityValue; } set { angularVelocityValue = value; if (value != Vector3.zero) sleeping = false; } }

		public void Sleep() { sleeping = true; force = torque = Vector3.zero; }
		public void WakeUp() { sleeping = false; }

		public void AddForce(Vector3 f, ForceMode mode)
		{
			sleeping = false;
			force += f * Time.fixedDeltaTime;
		}
		public void AddTorque(Vector3 t, ForceMode mode)
		{
			sleeping = false;
			torque += t * Time.fixedDeltaTime;
		}

		void FixedUpdate()
		{
			if (sleeping) { force = torque = Vector3.zero; return; }
			float dt = Time.fixedDeltaTime, maxAngularVelocity = 7f;
			Vector3 v = velocityValue + force, w = angularVelocityValue + torque;
			force = torque = Vector3.zero;
			if (useGravity) v.y -= 9.81f * dt;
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
