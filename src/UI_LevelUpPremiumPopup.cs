using UnityEngine;

/// <summary>
/// VIP 레벨이 올랐을 때 새 레벨을 알려주는 팝업.
/// </summary>
public class UI_LevelUpPremiumPopup : MonoBehaviour
{
	public UILabel levelLabel;

	public void SetPremiumLevel(int vipLevel)
	{
		Util_NGUI.Label_SetText(levelLabel, TableManager.Instance.GetLanguageString(10002, vipLevel));
	}

	public void OnClickClose()
	{
		UI_PopupManager.sClose();
	}
}
