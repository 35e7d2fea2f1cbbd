// Stand-in for the Unity engine: GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool isAsset;
		internal bool dontDestroyOnLoad;
		Transform transformComponent;

		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			InitTransform();
			Host.Register(this);
			foreach (Type t in components) AddComponent(t);
			Host.Activate(this);
		}
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			InitTransform();
			if (!asset) Host.Register(this);
		}
		void InitTransform()
		{
			transformComponent = new Transform();
			transformComponent.gameObject = this;
			components.Add(transformComponent);
		}

		public Transform transform { get { return transformComponent; } }
		/// <summary>
		/// Any string is taken as a tag here; Unity throws when a tag is set that the project does
		/// not define.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is taken here; Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy
		{
			get
			{
				if (isAsset || destroyed || !activeSelfFlag) return false;
				Transform p = transformComponent.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}
		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			var before = Host.SnapshotActive(this);
			activeSelfFlag = value;
			Host.ApplyActiveChanges(before);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return transformComponent;
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Host.ComponentAdded(c);
			if (activeInHierarchy && !Host.IsConstructing(this)) Host.Wake(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy && !go.isAsset) return;
			if (!includeInactive && go.isAsset && !go.activeSelf) return;
			foreach (Component c in go.components) if (!c.destroyed && c is T t) list.Add(t);
			foreach (Transform child in go.transformComponent.children.ToArray()) Collect(child.gameObject, includeInactive, list);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = transformComponent; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards(string methodName)
		{
			bool any = false;
			for (Transform t = transformComponent; t != null; t = t.parent) any |= Messages.Send(t.gameObject, methodName, null);
			if (!any) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var go = new GameObject(type.ToString());
			// Only a sphere or a cube gets a collider here, and no primitive gets a mesh or
			// renderer. Unity gives every primitive a MeshFilter and a MeshRenderer. It gives
			// capsules and cylinders a CapsuleCollider, and planes and quads a MeshCollider.
			if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>();
			else if (type == PrimitiveType.Cube) go.AddComponent<BoxCollider>();
			return go;
		}
	}

	public class Component : Object
	{
		internal bool awoken, started, enabledCalled;
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject != null ? gameObject.name : base.name; } set { if (gameObject != null) gameObject.name = value; else base.name = value; } }
		public bool CompareTag(string t) { return gameObject.CompareTag(t); }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
		public void SendMessageUpwards(string methodName) { gameObject.SendMessageUpwards(methodName); }
	}

	public class Behaviour : Component
	{
		bool enabledFlag = true;
		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (gameObject != null && gameObject.activeInHierarchy && awoken) Host.SyncEnabled(this);
			}
		}
		public bool isActiveAndEnabled { get { return enabledFlag && gameObject != null && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutines.Start(this, routine, Coroutines.MethodNameOf(routine));
		}
		/// <summary>
		/// The name is matched against each iterator's method name, so this also stops coroutines
		/// started from an IEnumerator. Unity's string overload stops only coroutines started by
		/// name.
		/// </summary>
		public void StopCoroutine(string methodName) { Coroutines.Stop(this, c => c.rootName == methodName); }
		public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, c => c == routine); }
		public void StopAllCoroutines() { Coroutines.Stop(this, c => true); }
	}

	// Reflection-based message dispatch, cached per type; private methods and base classes included.
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// argCount -1: any arity (0 or 1 parameters), preferring the one that fits.
		internal static MethodInfo Find(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			lock (cache)
			{
				if (cache.TryGetValue(key, out MethodInfo found)) return found;
				MethodInfo result = null;
				for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				{
					var candidates = t.GetMethods(Flags).Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1).ToArray();
					if (candidates.Length == 0) continue;
					result = candidates.FirstOrDefault(m => m.GetParameters().Length == argCount)
						?? (argCount < 0 ? candidates.OrderBy(m => m.GetParameters().Length).First() : candidates.First());
					break;
				}
				cache[key] = result;
				return result;
			}
		}

		internal static object[] Args(MethodInfo m, object value)
		{
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 0) return null;
			if (value == null && ps[0].ParameterType.IsValueType) return new[] { Activator.CreateInstance(ps[0].ParameterType) };
			return new[] { value };
		}

		internal static bool Invoke(Component c, MethodInfo m, object value)
		{
			try
			{
				object ret = m.Invoke(c, Args(m, value));
				if (ret is IEnumerator routine && c is MonoBehaviour mb && mb.gameObject.activeInHierarchy)
					Coroutines.Start(mb, routine, m.Name);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return true;
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			if (go == null || !go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed || c is Transform) continue;
				MethodInfo m = Find(c.GetType(), name, value == null ? 0 : 1) ?? Find(c.GetType(), name, -1);
				if (m == null) continue;
				any = true;
				Invoke(c, m, value);
			}
			return any;
		}

		// Calls a lifecycle message on one component, if it has it.
		internal static void Call(Component c, string name)
		{
			MethodInfo m = Find(c.GetType(), name, 0);
			if (m != null) Invoke(c, m, null);
		}
	}
}
