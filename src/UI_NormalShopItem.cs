using UnityEngine;

/// <summary>
/// 일반 상점의 상품 칸: 상점 테이블 행의 아이템 이름, 수량, 보석 가격.
/// 누르면 SetSelectButtonEvent 로 받은 곳에 이 칸을 넘깁니다.
/// </summary>
public class UI_NormalShopItem : MonoBehaviour
{
	public new UILabel name;
	public UILabel countLabel;
	public UILabel priceLabel;

	public uint shopTableIndex;
	public int slotIndex;

	MonoBehaviour selectReceiver;
	string selectMethod;

	public void SetItemForShop(uint shopIndex, int slot)
	{
		shopTableIndex = shopIndex;
		slotIndex = slot;

		TableManager table = TableManager.Instance;
		Table.delta_T_Shop.Data shop = table.shop.GetData(shopIndex);
		Table.delta_T_Item.Data item = (shop != null) ? table.item.GetData(shop.ItemIdx) : null;
		Util_NGUI.Label_SetText(name, (item != null) ? table.GetLanguageString(item.NameStringID) : string.Empty);
		Util_NGUI.Label_SetText(countLabel, (shop != null) ? table.GetLanguageString(10003, shop.ItemCount) : string.Empty);
		Util_NGUI.Label_SetText(priceLabel, (shop != null) ? shop.PriceGem.ToString() : string.Empty);
	}

	public void SetSelectButtonEvent(MonoBehaviour receiver, string method)
	{
		selectReceiver = receiver;
		selectMethod = method;
	}

	// 칸 버튼
	public void OnClickSelect()
	{
		if (selectReceiver != null)
		{
			selectReceiver.SendMessage(selectMethod, this);
		}
	}
}
