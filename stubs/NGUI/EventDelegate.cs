// Stand-in for NGUI's EventDelegate: a serializable callback (target + method name, or a raw delegate).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	public bool oneShot;

	[NonSerialized] Callback mCachedCallback;
	[NonSerialized] bool mRawDelegate;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public bool isValid
	{
		get { return (mRawDelegate && mCachedCallback != null) || (target != null && !string.IsNullOrEmpty(methodName)); }
	}

	public bool isEnabled
	{
		get
		{
			if (mRawDelegate && mCachedCallback != null) return true;
			if (target == null) return false;
			return target.enabled;
		}
	}

	public void Clear()
	{
		target = null;
		methodName = null;
		mCachedCallback = null;
		mRawDelegate = false;
	}

	public void Set(Callback call)
	{
		Clear();
		if (call == null) return;
		MonoBehaviour mb = call.Target as MonoBehaviour;
		if (mb != null)
		{
			target = mb;
			methodName = call.Method.Name;
			mCachedCallback = call;
		}
		else
		{
			mRawDelegate = true;
			mCachedCallback = call;
		}
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		Clear();
		this.target = target;
		this.methodName = methodName;
	}

	Callback Get()
	{
		if (mRawDelegate) return mCachedCallback;
		if (target == null || string.IsNullOrEmpty(methodName)) return null;
		if (mCachedCallback != null && ReferenceEquals(mCachedCallback.Target, target) && mCachedCallback.Method.Name == methodName)
			return mCachedCallback;
		mCachedCallback = null;

		if (mMethod == null || !ReferenceEquals(mMethodTarget, target) || mMethod.Name != methodName)
		{
			mMethod = FindMethod(target.GetType(), methodName);
			if (mMethod == null)
			{
				// A prefab reference ("@path") names an object, not which of its scripts: take the
				// script on that object that has the method.
				foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
				{
					MethodInfo m = FindMethod(mb.GetType(), methodName);
					if (m != null) { target = mb; mMethod = m; break; }
				}
			}
			mMethodTarget = target;
			if (mMethod == null)
			{
				Debug.LogError("Could not find method '" + methodName + "' on " + target.GetType());
				return null;
			}
		}
		MethodInfo method = mMethod;
		MonoBehaviour obj = target;
		return delegate
		{
			try { method.Invoke(obj, null); }
			catch (TargetInvocationException ex) { ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw(); }
		};
	}

	[NonSerialized] MethodInfo mMethod;
	[NonSerialized] MonoBehaviour mMethodTarget;

	static MethodInfo FindMethod(Type type, string name)
	{
		for (Type t = type; t != null; t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (m.Name == name && m.GetParameters().Length == 0) return m;
		}
		return null;
	}

	public bool Execute()
	{
		Callback call = Get();
		if (call == null) return false;
		call();
		return true;
	}

	public override bool Equals(object obj)
	{
		if (obj == null) return !isValid;
		if (obj is Callback)
		{
			Callback callback = (Callback)obj;
			if (callback.Equals(mCachedCallback)) return true;
			MonoBehaviour mb = callback.Target as MonoBehaviour;
			return mb != null && ReferenceEquals(target, mb) && methodName == callback.Method.Name;
		}
		EventDelegate del = obj as EventDelegate;
		if (del == null) return false;
		if (mRawDelegate || del.mRawDelegate) return mRawDelegate == del.mRawDelegate && Equals(mCachedCallback, del.mCachedCallback);
		return ReferenceEquals(target, del.target) && methodName == del.methodName;
	}

	public override int GetHashCode() { return 0; }

	public override string ToString()
	{
		if (mRawDelegate) return mCachedCallback != null ? mCachedCallback.Method.Name : "[delegate]";
		if (target == null) return null;
		return target.GetType() + "/" + methodName;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				try { del.Execute(); }
				catch (Exception ex) { Debug.LogException(ex); }
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot) { list.RemoveAt(i); continue; }
			}
			++i;
		}
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list == null) return false;
		foreach (EventDelegate del in list)
			if (del != null && del.isValid) return true;
		return false;
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list)
			if (d != null && d.Equals(callback)) return d;
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev != null && ev.oneShot); }

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null) return;
		foreach (EventDelegate d in list)
			if (d != null && d.Equals(ev)) return;
		EventDelegate copy = new EventDelegate();
		copy.target = ev.target;
		copy.methodName = ev.methodName;
		copy.mCachedCallback = ev.mCachedCallback;
		copy.mRawDelegate = ev.mRawDelegate;
		copy.oneShot = oneShot;
		list.Add(copy);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
			if (list[i] != null && list[i].Equals(callback)) { list.RemoveAt(i); return true; }
		return false;
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
			if (list[i] != null && list[i].Equals(ev)) { list.RemoveAt(i); return true; }
		return false;
	}
}
