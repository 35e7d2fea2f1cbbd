// Stand-in for the Unity engine: Camera projection (perspective and orthographic) and Animator.
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		public static Camera main
		{
			get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); }
		}
		public static Camera[] allCameras
		{
			get { return Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); }
		}

		public int pixelWidth { get { return Mathf.RoundToInt(Screen.width * rect.width); } }
		public int pixelHeight { get { return Mathf.RoundToInt(Screen.height * rect.height); } }
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight); } }
		public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

		float HalfHeight(float distance) { return orthographic ? orthographicSize : distance * System.MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 WorldToViewportPoint(Vector3 world)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
			float h = HalfHeight(local.z);
			if (h == 0f) return new Vector3(0.5f, 0.5f, local.z);
			return new Vector3(0.5f + local.x / (h * aspect) * 0.5f, 0.5f + local.y / h * 0.5f, local.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 viewport)
		{
			float h = HalfHeight(viewport.z);
			var local = new Vector3((viewport.x - 0.5f) * 2f * h * aspect, (viewport.y - 0.5f) * 2f * h, viewport.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Vector3 WorldToScreenPoint(Vector3 world) { return ViewportToScreenPoint(WorldToViewportPoint(world)); }
		public Ray ViewportPointToRay(Vector3 viewport)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(viewport.x, viewport.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.forward : near - transform.position;
			return new Ray(near, dir);
		}
		public Ray ScreenPointToRay(Vector3 screen) { return ViewportPointToRay(ScreenToViewportPoint(screen)); }
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
	}

	/// <summary>Plays the one clip its prefab gives it (a length and named events) whenever its
	/// object is activated, calling each event by name on the object as Unity's animation events do.</summary>
	public class Animator : Behaviour
	{
		public string clipName = "Default";
		public float clipLength = 1f;
		public AnimationEvent[] events = new AnimationEvent[0];
		float clock = -1f;
		bool playing;

		void OnEnable()
		{
			clock = 0f;
			playing = true;
			FireBetween(-0.0001f, clock);
		}

		void Update()
		{
			if (!playing) return;
			float before = clock;
			clock += Time.deltaTime;
			if (clock >= clipLength)
			{
				FireBetween(before, clipLength);
				clock = clipLength;
				playing = false;
			}
			else FireBetween(before, clock);
		}

		void FireBetween(float from, float to)
		{
			foreach (AnimationEvent e in events)
				if (e.time > from && e.time <= to && gameObject.activeInHierarchy) Fire(e);
		}

		void Fire(AnimationEvent e)
		{
			foreach (Component c in gameObject.components.ToArray())
			{
				if (c.destroyed || c is Transform) continue;
				var m = Messages.Find(c.GetType(), e.functionName, -1);
				// A function that no component has is skipped silently here; Unity logs an error
				// when an animation event has no receiver.
				if (m == null) continue;
				var ps = m.GetParameters();
				object arg = null;
				if (ps.Length == 1)
				{
					System.Type t = ps[0].ParameterType;
					// Any parameter that is not an AnimationEvent gets the string here; Unity also
					// passes the event's float, int or object parameter to a method of that type.
					arg = t == typeof(AnimationEvent) ? e : (object)e.stringParameter;
				}
				Messages.Invoke(c, m, arg);
			}
		}
	}
}
