// Stand-in for NGUI's EventDelegate: a serializable callback, a method (no parameters) by name on a target.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;
	public bool oneShot;

	[NonSerialized] MethodInfo mMethod;
	[NonSerialized] MonoBehaviour mMethodTarget;

	public EventDelegate() { }
	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public bool isValid { get { return target != null && !string.IsNullOrEmpty(methodName); } }

	/// <summary>
	/// Only methods with no parameters are found. NGUI's EventDelegate can also call methods that
	/// take parameters.
	/// </summary>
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
		if (!isValid) return false;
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
				return false;
			}
		}
		try { mMethod.Invoke(target, null); }
		catch (TargetInvocationException ex) { ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw(); }
		return true;
	}

	public override bool Equals(object obj)
	{
		EventDelegate del = obj as EventDelegate;
		return del != null && ReferenceEquals(target, del.target) && methodName == del.methodName;
	}

	public override int GetHashCode() { return 0; }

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

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}
}
