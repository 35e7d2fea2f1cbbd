/*
 * Runs one store purchase at a time as a coroutine on the persistent singleton. On first use,
 * cPurchase builds the store configuration from every cash and package table row. It then starts
 * the purchase and polls each frame until ProcessPurchase or OnPurchaseFailed fills paidProduct or
 * failure. Only a successful PurchaseReq reply confirms the product to the store and applies the
 * new cash, VIP and package state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Purchasing;
using Delta.Protocol;

/// <summary>
/// 스토어 결제 (Unity IAP). 결제된 영수증은 서버(PurchaseReq)가 검증해야 지급되고,
/// 그 뒤에야 스토어에 결제 완료를 알립니다. 상품은 보석 충전과 패키지 테이블의 현재 플랫폼 SKU 입니다.
/// </summary>
public class IAPManager : kSingletonPersistent<IAPManager>, IStoreListener
{
	/// <summary>
	/// Set only by OnInitialized; until the store reports it is ready, every purchase fails with
	/// PurchasingUnavailable.
	/// </summary>
	IStoreController controller;
	/// <summary>
	/// True while a purchase waits for the store, so a second purchase gets
	/// ExistingPurchasePending.
	/// </summary>
	bool purchasing;
	/// <summary>
	/// Filled by the store callbacks; cPurchase clears both before each purchase and then waits for
	/// either one.
	/// </summary>
	Product paidProduct;
	PurchaseFailureReason? failure;

	/// <summary>
	/// Returns null when the table has no row for index. iPhone builds use the IOSSku column and
	/// every other platform uses AndroidSku.
	/// </summary>
	static string GetSku(PurchaseReq.ePurchaseType type, uint index)
	{
		bool ios = Application.platform == RuntimePlatform.IPhonePlayer;
		if (type == PurchaseReq.ePurchaseType.CashCarge)
		{
			var cash = TableManager.Instance.cashCharge.GetData(index);
			return cash == null ? null : (ios ? cash.IOSSku : cash.AndroidSku);
		}
		var package = TableManager.Instance.package.GetData(index);
		return package == null ? null : (ios ? package.IOSSku : package.AndroidSku);
	}

	// 스토어 가격표를 받지 않으므로 테이블의 달러 가격을 보여줍니다.
	public static string GetLocalizedPriceString(PurchaseReq.ePurchaseType type, uint index)
	{
		float? price = (type == PurchaseReq.ePurchaseType.CashCarge) ? TableManager.Instance.cashCharge.GetData(index)?.Price : TableManager.Instance.package.GetData(index)?.Price;
		// Formats the table price with a literal dollar sign, so 4.99 becomes "$4.99" and 10
		// becomes "$10.00"; a missing row gives an empty string.
		return price.HasValue ? price.Value.ToString("$0.00", CultureInfo.InvariantCulture) : string.Empty;
	}

	/// <summary>
	/// 결제하고 서버 검증까지 마친 뒤 callback(성공, 실패 이유, 검증 요청) 을 부릅니다. 씬이 바뀌어도 이어지도록 이 싱글톤에서 돕니다.
	/// </summary>
	public static Coroutine InitiatePurchase(PurchaseReq.ePurchaseType type, uint index, Action<bool, PurchaseFailureReason, ServerRequest<PurchaseReq, PurchaseRes>> callback = null)
	{
		return Instance.StartCoroutine(Instance.cPurchase(type, index, callback));
	}

	IEnumerator cPurchase(PurchaseReq.ePurchaseType type, uint index, Action<bool, PurchaseFailureReason, ServerRequest<PurchaseReq, PurchaseRes>> callback)
	{
		string sku = GetSku(type, index);
		// Initialization starts here and completes only through the OnInitialized callback, so a
		// purchase made before that callback still fails below.
		if (controller == null && sku != null)
		{
			ConfigurationBuilder builder = ConfigurationBuilder.Instance();
			foreach (var cash in TableManager.Instance.cashCharge.GetValues()) builder.AddProduct(GetSku(PurchaseReq.ePurchaseType.CashCarge, cash.Idx), ProductType.Consumable);
			foreach (var package in TableManager.Instance.package.GetValues()) builder.AddProduct(GetSku(PurchaseReq.ePurchaseType.PackageBuy, package.Idx), ProductType.Consumable);
			UnityPurchasing.Initialize(this, builder);
		}
		if (sku == null || controller == null || purchasing)
		{
			// Reasons are checked in order: a pending purchase first, then an unknown SKU, and
			// otherwise the store is treated as unavailable.
			if (callback != null) callback(false, purchasing ? PurchaseFailureReason.ExistingPurchasePending : (sku == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PurchasingUnavailable), null);
			yield break;
		}

		purchasing = true;
		paidProduct = null;
		failure = null;
		controller.InitiatePurchase(sku);
		// Polls once per frame with no timeout, so the coroutine continues only after a store
		// callback arrives.
		while (paidProduct == null && failure == null)
		{
			yield return null;
		}
		purchasing = false;
		if (failure != null)
		{
			Debug.LogFormat("[IAPManager] {0} not paid ({1})", sku, failure.Value);
			if (callback != null) callback(false, failure.Value, null);
			yield break;
		}

		Product product = paidProduct;
		var protocol = new ServerRequest<PurchaseReq, PurchaseRes>();
		protocol.openErrorMsgBoxWhenReqFailed = true;
		protocol.req.Type = (int)type;
		protocol.req.tableIndex = (int)index;
		protocol.req.Purchase = new PurchaseInfo { ProductId = product.definition.id, TransactionId = product.transactionID, Receipt = product.receipt };
		yield return protocol.Send();

		// 검증에 실패한 결제는 완료하지 않고 스토어에 남겨 둡니다.
		if (protocol.IsSuccess())
		{
			// Confirming closes the transaction that ProcessPurchase left pending, so it happens
			// only after the server accepted the receipt.
			controller.ConfirmPendingPurchase(product);
			ApplyPurchase(protocol.res);
		}
		if (callback != null) callback(protocol.IsSuccess(), PurchaseFailureReason.SignatureInvalid, protocol);
	}

	static void ApplyPurchase(PurchaseRes res)
	{
		UserInfo user = Global.account.userInfo;
		// Compared before VipLevel is overwritten, so the level-up event fires only when the reply
		// raises the level.
		bool levelUp = res.VipLevel > user.VipLevel;
		Global.account.UpdateCash(res.Cash);
		user.VipLevel = res.VipLevel;
		user.VipExp = res.VipExp;
		if (res.Info != null)
		{
			kSingletonPersistent<PackageStatus>.Instance.AddPackageInfo(res.Info);
		}
		UI_AccountTopInfo.sUpdateMoveToCash(true);
		if (levelUp)
		{
			EventMan.sSendEvent(Global.EvMan_VipLevelUp);
		}
		if (res.AchList != null && res.AchList.Length > 0)
		{
			GlobalFunction.OnRecvAchievementComplete(new List<AchievementBriefInfo>(res.AchList));
			GlobalFunction.ShowContentPopup_Achievement(res.AchList);
		}
	}

	// 다른 결제 수단 (웹 결제 페이지)
	public void ExecuteCustomPaymentMethod()
	{
		Application.OpenURL(string.Format("{0}?uid={1}", Global.teltalioPayUrl, Global.account.userInfo.UID));
	}

	public void OnInitialized(IStoreController controller)
	{
		this.controller = controller;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.LogWarning("[IAPManager] store unavailable : " + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		paidProduct = e.purchasedProduct;
		// Pending keeps the transaction open in the store until ConfirmPendingPurchase; setting
		// paidProduct ends the wait in cPurchase.
		return PurchaseProcessingResult.Pending;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		failure = reason;
	}
}
