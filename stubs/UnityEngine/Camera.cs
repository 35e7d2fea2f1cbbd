// Stand-in for the Unity engine: Camera projection (perspective and orthographic) and Animator.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = Color.black;

		public static Camera main
		{
			get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); }
		}
		public static Camera current { get { return main; } }
		public static Camera[] allCameras
		{
			get { return Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); }
		}
		public static int allCamerasCount { get { return allCameras.Length; } }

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
		public Vector3 ScreenToWorldPoint(Vector3 screen) { return ViewportToWorldPoint(ScreenToViewportPoint(screen)); }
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
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
	}

	public struct AnimatorStateInfo
	{
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		internal string name;
		public bool IsName(string n) { return name == n; }
	}

	/// <summary>Plays the one clip its prefab gives it (a length and named events) whenever its
	/// object is activated, calling each event by name on the object as Unity's animation events do.</summary>
	public class Animator : Behaviour
	{
		public string clipName = "Default";
		public float clipLength = 1f;
		public bool loop;
		public AnimationEvent[] events = new AnimationEvent[0];
		public float speed = 1f;
		float clock = -1f;
		bool playing;
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		void OnEnable() { Play(clipName); }
		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			clock = normalizedTime * clipLength;
			playing = true;
			FireBetween(clock - 0.0001f, clock);
		}
		public bool isPlaying { get { return playing; } }
		public void Rebind() { clock = 0f; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			return new AnimatorStateInfo { normalizedTime = clipLength > 0f ? clock / clipLength : 1f, length = clipLength, name = clipName };
		}
		public void SetTrigger(string name) { parameters[name] = true; }
		public void ResetTrigger(string name) { parameters.Remove(name); }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }

		void Update()
		{
			if (!playing) return;
			float before = clock;
			clock += Time.deltaTime * speed;
			if (clock >= clipLength)
			{
				FireBetween(before, clipLength);
				if (loop) { clock -= clipLength; FireBetween(-0.0001f, clock); }
				else { clock = clipLength; playing = false; }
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
				if (m == null) continue;
				var ps = m.GetParameters();
				object arg = null;
				if (ps.Length == 1)
				{
					System.Type t = ps[0].ParameterType;
					arg = t == typeof(AnimationEvent) ? e : t == typeof(string) ? e.stringParameter : t == typeof(float) ? (object)e.floatParameter
						: t == typeof(int) ? (object)e.intParameter : e.objectReferenceParameter;
				}
				Messages.Invoke(c, m, arg);
			}
		}
	}
}
