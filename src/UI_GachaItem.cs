using UnityEngine;
using Delta.Protocol;

/// <summary>
/// 가챠 결과 한 칸: 뽑은 아이템 (아이콘, 이름, 개수) 또는 아이템이 아닌 보상 (골드, 열쇠 아이콘과 개수).
/// </summary>
public class UI_GachaItem : MonoBehaviour
{
	/// <summary>
	/// 아이템이 아닌 보상. 값은 eMailType 과 같아서 RewardInfo.Type 을 그대로 바꿔 쓸 수 있습니다.
	/// </summary>
	public enum eGachaItemType
	{
		Type_Gold = (int)eMailType.Gold,
		Type_NormalKey = (int)eMailType.NormalKey,
		Type_GoldKey = (int)eMailType.GoldKey,
	}

	public UIWidget widget;
	public UITexture itemIcon;
	public UISprite rewardIcon;
	public UILabel itemName;
	public UILabel count;

	public void SetUiItem(GachaUseRes.GetItemDisplayInfo itemInfo)
	{
		Table.delta_T_Item.Data itemData = TableManager.kInstance.item.GetData((uint)itemInfo.tiItem);
		Util_NGUI.Label_SetText(itemName, (null != itemData) ? TableManager.kInstance.GetLanguageString(itemData.NameStringID) : string.Empty);
		if (null != itemIcon) itemIcon.mainTexture = (null != itemData) ? ResourcesManager.Load(itemData.IconImageName) as Texture : null;
		Show(true, itemInfo.Count);
	}

	public void SetIconItem(eGachaItemType type, uint getCount)
	{
		if (null != rewardIcon) rewardIcon.spriteName = Util_NGUI.GetUIIconName((eMailType)type);
		Util_NGUI.Label_SetText(itemName, string.Empty);
		Show(false, getCount);
	}

	// 다시 뽑을 때 ResetItems 가 투명하게 한 칸을 새 결과로 다시 보입니다.
	void Show(bool isItem, object getCount)
	{
		UnityHelper.SetActive(itemIcon, isItem);
		UnityHelper.SetActive(rewardIcon, !isItem);
		Util_NGUI.Label_SetText(count, TableManager.kInstance.GetLanguageString(10003, getCount));
		SetAlpha(1f);
	}

	public void SetAlpha(float alpha)
	{
		if (null != widget) widget.alpha = alpha;
	}
}
