using UnityEngine;

/// <summary>
/// 게임플레이 씬의 낚시 포인트. 튜토리얼(TutorialScreen)이 기다리는 대상으로만 쓰입니다.
/// </summary>
public class FishPoint : MonoBehaviour
{
}
