using System;
using UnityEngine;

/// <summary>
/// 애니메이션 이벤트를 코드의 콜백으로 넘깁니다. 가챠 물고기 클립의 마지막 이벤트가 OnGachaFishAnimationEnd 를 부릅니다.
/// </summary>
public class DirectCallEvent : MonoBehaviour
{
	public Action onGachaFishAnimationEnd;

	void OnGachaFishAnimationEnd()
	{
		if (null != onGachaFishAnimationEnd) onGachaFishAnimationEnd();
	}
}
