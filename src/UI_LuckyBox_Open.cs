using UnityEngine;
using Delta.Protocol;

/// <summary>
/// 럭키 박스를 연 결과: 받은 보석.
/// </summary>
public class UI_LuckyBox_Open : MonoBehaviour
{
	public UILabel resultLabel;

	public void SetResult(LuckyBoxOpenRes res)
	{
		Util_NGUI.Label_SetText(resultLabel, TableManager.Instance.GetLanguageString(20159, res.RewardCash));
	}

	public void OnClickClose()
	{
		UI_PopupManager.sClose();
	}
}
