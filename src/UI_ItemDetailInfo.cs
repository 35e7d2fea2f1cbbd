/*
 * Shows one shop entry. SetItem looks up the shop row by its index, then that row's item, and
 * fills the name, count and gem price labels, leaving each blank when a row is missing. SetUseType
 * shows the buy buttons only for the shop use. A buy click is passed by SendMessage to the
 * receiver and method name stored by SetUseShopButtonEvent, so that call must come before the
 * buttons are used.
 */
using UnityEngine;

/// <summary>
/// 상점 상품의 아이템 정보: 이름, 수량, 보석 가격. 상점에서 열면(eUseType.NormalShop) 구매/취소 버튼이 나오고,
/// 구매는 SetUseShopButtonEvent 로 받은 곳에 알립니다.
/// </summary>
public class UI_ItemDetailInfo : MonoBehaviour
{
	public enum eUseType
	{
		Info,
		NormalShop,
	}

	public UILabel nameLabel;
	public UILabel countLabel;
	public UILabel priceLabel;
	public GameObject shopButtons;
	public UIButton buyYesButton;
	public UIButton buyNoButton;

	MonoBehaviour shopReceiver;
	string shopMethod;

	public void SetUseType(eUseType type)
	{
		UnityHelper.SetActive(shopButtons, type == eUseType.NormalShop);
	}

	public void SetUseShopButtonEvent(MonoBehaviour receiver, string method)
	{
		shopReceiver = receiver;
		shopMethod = method;
	}

	public void SetItem(uint shopTableIndex)
	{
		TableManager table = TableManager.Instance;
		Table.delta_T_Shop.Data shop = table.shop.GetData(shopTableIndex);
		Table.delta_T_Item.Data item = (shop != null) ? table.item.GetData(shop.ItemIdx) : null;
		Util_NGUI.Label_SetText(nameLabel, (item != null) ? table.GetLanguageString(item.NameStringID) : string.Empty);
		Util_NGUI.Label_SetText(countLabel, (shop != null) ? table.GetLanguageString(10003, shop.ItemCount) : string.Empty);
		Util_NGUI.Label_SetText(priceLabel, (shop != null) ? shop.PriceGem.ToString() : string.Empty);
	}

	public void SetEnableUseShopButtons(bool enable)
	{
		Util_NGUI.Button_SetEnable(buyYesButton, enable);
		Util_NGUI.Button_SetEnable(buyNoButton, enable);
	}

	public void OnClickBuyYes()
	{
		if (shopReceiver != null)
		{
			// With no receiver stored, the click does nothing. SendMessage's default options log
			// an error when the receiver has no method of that name.
			shopReceiver.SendMessage(shopMethod);
		}
	}

	public void OnClickClose()
	{
		UI_PopupManager.sClose();
	}
}
