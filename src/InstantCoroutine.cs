using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 씬과 무관하게 코루틴을 돌려주는 영구 오브젝트.
/// </summary>
public class InstantCoroutine : kSingletonPersistent<InstantCoroutine>
{
	public void Init()
	{
	}

	// wait 가 끝난 뒤 action 을 실행합니다.
	public static Coroutine RunAfter(object wait, Action action)
	{
		return Instance.StartCoroutine(cRunAfter(wait, action));
	}

	static IEnumerator cRunAfter(object wait, Action action)
	{
		yield return wait;
		action.InvokeWithNullCheck();
	}
}
