/*
 * Start builds one line per VIP level row, passing the gold and eco bonus values through
 * Per10ThousandToRate and RateToPercent, and joins the lines with newlines into one label. The
 * charge button closes this popup before it opens the charge shop on its cash tab.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// VIP 혜택 목록: 레벨마다 골드/에코칩 충전 보너스. 보석 충전 상점을 여는 버튼이 있습니다.
/// </summary>
public class UI_VipBenefitListPopup : MonoBehaviour
{
	public UILabel benefitListLabel;
	public GameObject openCashChargeShopButton;

	void Start()
	{
		TableManager table = TableManager.Instance;
		List<string> lines = new List<string>();
		foreach (Table.delta_T_VipLevel.Data vip in table.vipLevel.GetValues())
		{
			lines.Add(table.GetLanguageString(30031, vip.Idx, vip.GoldCharBonusAdd.Per10ThousandToRate().RateToPercent(), vip.EcoCharBonusAdd.Per10ThousandToRate().RateToPercent()));
		}
		Util_NGUI.Label_SetText(benefitListLabel, string.Join("\n", lines));
	}

	public void ShowOpenCashChargeShopButton(bool show)
	{
		UnityHelper.SetActive(openCashChargeShopButton, show);
	}

	public void OnClickOpenCashChargeShop()
	{
		UI_PopupManager.sClose();
		GameObject shop = UI_PopupManager.sOpen("UI/UI_ChargeShopPopup");
		if (null != shop)
		{
			shop.GetComponent<UI_ChargeShopPopup>().SetActiveTap(UI_ChargeShopPopup.eChargeShopList.Cash);
		}
	}

	public void OnClickClose()
	{
		UI_PopupManager.sClose();
	}
}
