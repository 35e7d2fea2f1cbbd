using UnityEngine;

/// <summary>
/// 구매 완료나 업적 달성을 한 줄로 알리고 잠시 뒤 스스로 사라지는 알림.
/// 팝업 관리자의 팝업이 아니므로, 띄운 뒤 UI_PopupManager.sClose 는 그 아래 팝업을 닫습니다.
/// </summary>
public class UI_ContentPopup : MonoBehaviour
{
	public enum eContentType
	{
		Type_Shop,
		Type_Achievement,
	}

	public UILabel contentLabel;
	public GameObject[] typeIcons;	// eContentType 순서
	public float showSeconds = 2f;

	public static UI_ContentPopup sShowContentPopup(string content, eContentType type)
	{
		UI_ContentPopup popup = ResourcesManager.InstantiateFromResources<UI_ContentPopup>("UI/UI_ContentPopup", FindObjectOfType<UIRoot>(), false);
		if (null != popup)
		{
			Util_NGUI.Label_SetText(popup.contentLabel, content);
			for (int i = 0; i < popup.typeIcons.Length; ++i)
			{
				UnityHelper.SetActive(popup.typeIcons[i], i == (int)type);
			}
		}
		return popup;
	}

	void Start()
	{
		Destroy(gameObject, showSeconds);
	}
}
