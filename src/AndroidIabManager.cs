using UnityEngine;

/// <summary>
/// 예전 안드로이드 인앱 결제 모듈. 결제는 IAPManager 가 맡고, 이것은 충전 상점이 필드로만 들고 있습니다.
/// </summary>
public class AndroidIabManager : MonoBehaviour
{
}
