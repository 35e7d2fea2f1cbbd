using UnityEngine;

/// <summary>
/// 안드로이드 뒤로 가기 키 (Escape): 맨 위 (UIPanel depth 가 가장 높은) 메세지 팝업의 Clicked_BackButton 을 부릅니다.
/// </summary>
public class AndroidBackKeyController : kSingletonPersistent<AndroidBackKeyController>
{
	void Update()
	{
		if (false == Input.GetKeyDown(KeyCode.Escape))
		{
			return;
		}

		UI_MessagePopup top = null;
		foreach (UI_MessagePopup popup in FindObjectsOfType<UI_MessagePopup>())
		{
			if (null == top || Depth(popup) > Depth(top))
			{
				top = popup;
			}
		}

		if (null != top)
		{
			top.Clicked_BackButton();
		}
	}

	static int Depth(Component popup)
	{
		UIPanel panel = popup.GetComponent<UIPanel>();
		return (null != panel) ? panel.depth : 0;
	}
}
