using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 자신과 자식의 트윈을 처음부터 재생하고, 모두 끝나면 onFinished 를 부릅니다.
public class kUITweenPlayer : MonoBehaviour
{
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	public void Play()
	{
		// Stopping first means a second Play restarts the tweens, and the earlier wait never
		// reaches onFinished.
		StopAllCoroutines();
		StartCoroutine(cPlay());
	}

	IEnumerator cPlay()
	{
		UITweener[] tweens = GetComponentsInChildren<UITweener>(true);
		foreach (UITweener tween in tweens)
		{
			tween.ResetToBeginning();
			tween.PlayForward();
		}

		// Tweens destroyed meanwhile count as finished. onFinished runs once every remaining tween
		// has disabled itself.
		while (System.Array.Exists(tweens, tween => null != tween && tween.enabled))
		{
			yield return null;
		}

		EventDelegate.Execute(onFinished);
	}
}
