/*
 * Each entry is filled either by SetItem from a table row of its tab or by SetAdvertisement as a
 * free ad entry, and it keeps its tab and row for the buy handler to read. Cash and package prices
 * are IAPManager's dollar strings, while gold, stamina and eco rows show their PriceCash.
 */
using System;
using UnityEngine;
using Delta.Protocol;
using eChargeShopList = UI_ChargeShopPopup.eChargeShopList;

/// <summary>
/// 충전 상점의 상품 하나: 테이블 행의 수량(패키지는 이름), 보너스, 가격을 보여주고
/// 구매 버튼을 누르면 SetBuyButtonEvent 로 받은 곳에 이 GameObject 를 넘깁니다.
/// </summary>
public class UI_ChargeShopItem : MonoBehaviour
{
	public UILabel amountLabel;
	public UILabel bonusLabel;
	public UILabel priceLabel;
	public UILabel periodLabel;	// 기간제 패키지의 남은 기간

	/// <summary>
	/// Set only through SetAdvertisement in this class; SetItem does not reset it.
	/// </summary>
	public bool isAdvertisement;
	public GetAdUserTagReq.eType? advertisementType;

	public eChargeShopList ShopListType { get; private set; }
	public uint TableIndex { get; private set; }

	MonoBehaviour buyReceiver;
	string buyMethod;

	public void SetItem(uint tableIndex, eChargeShopList type)
	{
		TableIndex = tableIndex;
		ShopListType = type;

		TableManager table = TableManager.Instance;
		// A missing row leaves amount at 0 and price empty.
		int amount = 0;
		string name = null, price = string.Empty;
		switch (type)
		{
			case eChargeShopList.Cash:
				var cash = table.cashCharge.GetData(tableIndex);
				if (cash != null) amount = cash.ChargeValue;
				price = IAPManager.GetLocalizedPriceString(PurchaseReq.ePurchaseType.CashCarge, tableIndex);
				break;
			case eChargeShopList.Gold:
				var gold = table.goldCharge.GetData(tableIndex);
				if (gold != null) { amount = gold.ChargeValue; price = gold.PriceCash.ToString(); }
				break;
			case eChargeShopList.Stamina:
				var stamina = table.staminaCharge.GetData(tableIndex);
				if (stamina != null) { amount = stamina.ChargeValue; price = stamina.PriceCash.ToString(); }
				break;
			case eChargeShopList.Eco:
				var eco = table.ecoCharge.GetData(tableIndex);
				if (eco != null) { amount = eco.ChargeValue; price = eco.PriceCash.ToString(); }
				break;
			case eChargeShopList.Package:
			case eChargeShopList.ThirtyDays:
				var package = table.package.GetData(tableIndex);
				// Packages and thirty-day packages show a localized name instead of an amount.
				name = (package != null) ? table.GetLanguageString(package.PackageNameID) : string.Empty;
				price = IAPManager.GetLocalizedPriceString(PurchaseReq.ePurchaseType.PackageBuy, tableIndex);
				break;
			case eChargeShopList.LuckyBox:
				// The lucky box has no table row here, so only its cash price is set and the
				// amount label shows 0.
				price = Global.LuckyBox.GetPriceCash().ToString();
				break;
		}

		// The bonus uses GetBonusRate out of 10000 and is shown as "+N" only when positive.
		int bonus = GlobalFunction.GetGlobalRateToCeil(amount, GetBonusRate(), 10000);
		Util_NGUI.Label_SetText(amountLabel, name ?? amount.ToString());
		Util_NGUI.Label_SetText(bonusLabel, (bonus > 0) ? "+" + bonus : string.Empty);
		Util_NGUI.Label_SetText(priceLabel, price);
		UpdateAvailablePeriod();
	}

	/// <summary>
	/// 광고를 보고 무료로 받는 그 탭의 항목. 얼마를 줄지는 서버가 정하므로 테이블 행이 없습니다 (TableIndex 0).
	/// </summary>
	public void SetAdvertisement(eChargeShopList tab)
	{
		isAdvertisement = true;
		ShopListType = tab;
		TableIndex = 0;
		advertisementType = null;
		// Package, ThirtyDays and LuckyBox tabs match no case, so advertisementType stays null for
		// them.
		switch (tab)
		{
			case eChargeShopList.Cash: advertisementType = GetAdUserTagReq.eType.CashCharge; break;
			case eChargeShopList.Gold: advertisementType = GetAdUserTagReq.eType.GoldCharge; break;
			case eChargeShopList.Stamina: advertisementType = GetAdUserTagReq.eType.StaminaCharge; break;
			case eChargeShopList.Eco: advertisementType = GetAdUserTagReq.eType.EcoCharge; break;
		}
	}

	/// <summary>
	/// 보너스 만분율: 재화 충전은 테이블의 AddBonusRate, 보석은 보석 할인 이벤트 중의 이벤트 비율.
	/// </summary>
	public ushort GetBonusRate()
	{
		TableManager table = TableManager.Instance;
		switch (ShopListType)
		{
			case eChargeShopList.Cash:
				Delta.Protocol.Event discount = Global.eventManager.FindEventInfo(Delta.Protocol.Event.eType.CashDiscount);
				// The cash bonus applies only while a CashDiscount event exists and is enabled,
				// and that event's Value is the rate.
				return (ushort)((discount != null && discount.IsEnabled()) ? discount.Value : 0);
			// A missing row gives a rate of 0.
			case eChargeShopList.Gold: return (ushort)(table.goldCharge.GetData(TableIndex)?.AddBonusRate ?? 0);
			case eChargeShopList.Stamina: return (ushort)(table.staminaCharge.GetData(TableIndex)?.AddBonusRate ?? 0);
			case eChargeShopList.Eco: return (ushort)(table.ecoCharge.GetData(TableIndex)?.AddBonusRate ?? 0);
		}
		// Package, ThirtyDays and LuckyBox tabs have no bonus.
		return 0;
	}

	/// <summary>
	/// 기간제 패키지를 사서 아직 유효하면 남은 기간을 보여줍니다.
	/// </summary>
	public void UpdateAvailablePeriod()
	{
		if (ShopListType != eChargeShopList.ThirtyDays) return;

		// Looks up the purchased package by the same TableIndex used for the table row.
		PackageInfo info = PackageStatus.Instance.GetPackageInfo((int)TableIndex);
		string text = string.Empty;
		if (info != null && info.EndUnixTime.HasValue && info.IsAvailable())
		{
			// The cast truncates the remaining seconds, so 90.7 seconds passes 90.
			text = GlobalFunction.TimeToString2Times((uint)(TimeUtility.FromUnixTimeToDateTime(info.EndUnixTime.Value) - DateTime.UtcNow).TotalSeconds);
		}
		Util_NGUI.Label_SetText(periodLabel, text);
	}

	public void SetBuyButtonEvent(MonoBehaviour receiver, string method)
	{
		buyReceiver = receiver;
		buyMethod = method;
	}

	// 구매 버튼
	public void OnClickBuy()
	{
		if (buyReceiver != null)
		{
			// Nothing happens until SetBuyButtonEvent has set a receiver.
			buyReceiver.SendMessage(buyMethod, gameObject);
		}
	}
}
