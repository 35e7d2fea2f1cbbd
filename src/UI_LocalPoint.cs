using UnityEngine;

/// <summary>
/// 월드맵의 지역(로컬 포인트) UI. 튜토리얼(TutorialScreen)이 찾는 대상으로만 쓰입니다.
/// </summary>
public class UI_LocalPoint : MonoBehaviour
{
}
