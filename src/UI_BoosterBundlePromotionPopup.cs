/*
 * Shows a booster promotion with twelve shop items and runs their purchase. Picking an item opens
 * a detail popup whose buy button calls OnBuyOk, which checks the gem balance, disables the shop
 * buttons and sends an item-buy request. OnEvent_ItemBuy then refreshes the account bar, shows the
 * result, calls sClose and re-enables the buttons. The "stop showing today" toggle saves the
 * denial time under the promotion id, which GetLastPromotionDeniedTime reads back.
 */
using UnityEngine;
using System.Collections;
using System;
using Table;
using Delta.Protocol;
using UnityEngine.Purchasing;

public class UI_BoosterBundlePromotionPopup : MonoBehaviour
{
	public UIToggle stopToShowToday;
	public UI_NormalShopItem[] boosterItems;
	/// <summary>
	/// Key under which the denial time is saved and read back.
	/// </summary>
	const string BoosterBundlePromotionId = "BoosterBundle";

    public GameObject m_OtherPaymentMethodButton;

	private UI_NormalShopItem	selectedUiItem;
	private UI_ItemDetailInfo	uiItemDetailInfo;

	// Use this for initialization
	private void Start()
	{
		if (stopToShowToday != null)
			stopToShowToday.value = false;

		// The twelve items are filled only when at least twelve views are assigned, and any extra
		// views stay unset. Select events are bound by method name, so renaming OnItemSelected
		// breaks the buttons.
		if (boosterItems != null && boosterItems.Length >= 12)
		{
			boosterItems[0].SetItemForShop(140007, 0);
			boosterItems[1].SetItemForShop(140008, 0);
			boosterItems[2].SetItemForShop(140009, 0);
			boosterItems[3].SetItemForShop(140010, 0);
			boosterItems[4].SetItemForShop(140011, 0);
			boosterItems[5].SetItemForShop(140012, 0);
			boosterItems[6].SetItemForShop(140013, 0);
			boosterItems[7].SetItemForShop(140014, 0);
			boosterItems[8].SetItemForShop(140015, 0);
			boosterItems[9].SetItemForShop(140016, 0);
			boosterItems[10].SetItemForShop(140017, 0);
			boosterItems[11].SetItemForShop(140018, 0);

			for (int i = 0 ; i < 12 ; ++i)
			{
				boosterItems[i].SetSelectButtonEvent(this, "OnItemSelected");
			}
		}

        // 커스텀 결제 버튼
        UnityHelper.SetActive(m_OtherPaymentMethodButton, Global.otherPaymentMethodEnabled);
	}

	public void OnItemSelected(UI_NormalShopItem _Item)
	{
		if (null != _Item)
		{
			// selectedUiItem is shared with OnBuyOk, cSendItemBuy and OnEvent_ItemBuy, which all
			// act on the item chosen here.
			selectedUiItem = _Item;

			GameObject obj = UI_PopupManager.sOpen("UI/UI_ItemDetailInfo", false);
			if (null != obj)
			{
				uiItemDetailInfo = obj.GetComponent<UI_ItemDetailInfo>();
				uiItemDetailInfo.SetUseType(UI_ItemDetailInfo.eUseType.NormalShop);
				// The detail popup calls OnBuyOk back by name.
				uiItemDetailInfo.SetUseShopButtonEvent(this, "OnBuyOk");
				uiItemDetailInfo.SetItem(selectedUiItem.shopTableIndex);
			}
		}
	}

	private void OnBuyOk()
	{
    	delta_T_Shop.Data itemData = TableManager.kInstance.shop.GetData(selectedUiItem.shopTableIndex);

		// A missing shop row gives a price of 0, but it then falls through both checks below with
		// no action.
		int cash = null != itemData ? (int)itemData.PriceGem : 0;
		if (cash < 0)
		{
			Debug.Log("Item BuyOk - ERROR");
			return;
		}

		if (itemData != null)
		{
			if (Global.account.userInfo.Cash >= cash)
			{
				if (null != uiItemDetailInfo)
				{
					// The shop buttons stay disabled until OnEvent_ItemBuy re-enables them, which
					// blocks a second purchase while the request is pending.
					uiItemDetailInfo.SetEnableUseShopButtons(false);
				}

				StartCoroutine(cSendItemBuy());
			}
			else
			{
				UI_PopupManager.sCreateChargeCashContinue(null, null, null);
			}
		}
	}
	private void OnEvent_ItemBuy(object protocol, bool success)
	{
		Protocol_ITEM_Buy buyProtocol = protocol as Protocol_ITEM_Buy;
		if (buyProtocol != null && success)
		{
			UI_AccountTopInfo.sUpdateMoveToGold(true);
			UI_AccountTopInfo.sUpdateMoveToCash(true);
			UI_AccountTopInfo.sUpdateMoveToEcoPoint(true);

			// Achievement info in the response is shown in place of the plain purchase message.
			if (buyProtocol.brifInfoList.Count > 0)
			{
				GlobalFunction.ShowContentPopup_Achievement(buyProtocol.brifInfoList);
			}
			else
			{
				string content = string.Format(TableManager.kInstance.GetLanguageString(29015), selectedUiItem.name.text);
				UI_ContentPopup.sShowContentPopup(content, UI_ContentPopup.eContentType.Type_Shop);
			}

			if (null != uiItemDetailInfo)
			{
				Util_NGUI.SoundPlayToUIButton(uiItemDetailInfo.buyYesButton);
			}

			UI_PopupManager.sClose();
		}

		// This also runs on failure, so the buttons return after any response.
		if (null != uiItemDetailInfo)
		{
			uiItemDetailInfo.SetEnableUseShopButtons(true);
		}
	}

	IEnumerator cSendItemBuy()
	{
		var protocol = Util_Protocol.ProtocolBaseGet<Protocol_ITEM_Buy, ItemBuyReq, ItemBuyRes>.Send(
			new ItemBuyReq()
			{
				tiItem = (int)selectedUiItem.shopTableIndex,
				Count = 1,
				ShopType = (int)eShopType.Booster,
				ShopSlot = selectedUiItem.slotIndex,
			},
			OnEvent_ItemBuy);

		yield return protocol.WaitForPacket();
	}

	public void OnClicked_BuyOk()
	{

	}

	public void OnClicked_Exit()
	{
		ConfirmPromotionCancel();
	}

	public void OnToggled_StopToShowToday()
	{
		if (stopToShowToday != null && stopToShowToday.value == true)
		{
			// Only a checked toggle records the time; unchecking does nothing.
			Global.accountPrefs.SetLastPromotionDeniedTime(BoosterBundlePromotionId, System.DateTime.Now);
            UI_PopupManager.sClose();
		}
	}

	private void ConfirmPromotionCancel()
	{
		UI_PopupManager.sClose();
	}

	private void OnClicked_ConfirmYes()
	{
		UI_PopupManager.sClose();
		UI_PopupManager.sClose();
	}

	private void OnClicked_ConfirmCancel()
	{
		if (stopToShowToday != null)
			stopToShowToday.value = false;

		UI_PopupManager.sClose();
	}

	public static DateTime GetLastPromotionDeniedTime()
	{
		return Global.accountPrefs.GetLastPromotionDeniedTime(BoosterBundlePromotionId);
	}

    public void OnCustomPaymentButtonClick()
    {
        IAPManager.kInstance.ExecuteCustomPaymentMethod();
    }
}
