/*
 * Popup for a promotion shown as a single package. Start applies the promotion set through the
 * base class, filling the banner, the localized price and the promotion art, then the title. The
 * buy button runs the static cPurchase coroutine on a persistent runner, after a confirmation for
 * review accounts; UI_PackageGroupPopup reuses the same coroutine. cPurchase checks the package's
 * buy limit against PackageStatus before handing off to IAPManager, with a loading circle shown
 * meanwhile. Exit and the today toggle work as in the group popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Delta.Protocol;
using Table;

public class UI_Package_Popup : UI_PackagePromotionPopupBase
{
	public UILabel	saleBannerText;
	public UILabel	packageTitleText;
	public UILabel	buyButtonText;
	public UIToggle stopToShowToday;

	public Transform	container;
	public GameObject	m_OtherPaymentMethodButton;

	/// <summary>
	/// Table index of the shown package; it stays zero until SetPromotion finds a match.
	/// </summary>
	uint		packageTableIndex;

	// Use this for initialization
	void Start () 
	{
		//other payment method button
		UnityHelper.SetActive( m_OtherPaymentMethodButton, Global.otherPaymentMethodEnabled );
		
		if(stopToShowToday != null)
		{
			stopToShowToday.value = false;
		}
		SetPromotion(this.promotionIndex);

		if(this.packageTitleText != null)
		{
			this.packageTitleText.text = GetPopupTitle();
		}
	}

	// Update is called once per frame
	void Update () 
	{
	}

	public void SetPromotion(int promotionIndex)
	{
		var promotion = TableManager.Instance.packagePromotion.GetData((uint)promotionIndex);
		if(promotion != null)
		{
			// Takes the first package whose promotion index matches, in table order. If none
			// matches, the previous index stays and its data is shown.
			foreach (var package in TableManager.Instance.package.GetValues())
			{
				if(package.PromotionIdx == promotionIndex)
				{
					packageTableIndex = package.Idx;
					break;
				}
			}

			var packageData = TableManager.Instance.package.GetData(packageTableIndex);

			if(packageData != null)
			{
				if(saleBannerText != null)
				{
					// Product type 2 gets the permanent-ownership banner; any other type gets the
					// thirty-day banner.
					if ( packageData.ProductType != 2 ) {
						saleBannerText.text = TableManager.Instance.GetLanguageString (20119);    // 30일 한정
					} else {
						saleBannerText.text = TableManager.Instance.GetLanguageString (20140);    // 구매 한 번으로 영구 소유
					}
				}

				if(buyButtonText != null)
				{
					buyButtonText.text = IAPManager.GetLocalizedPriceString(PurchaseReq.ePurchaseType.PackageBuy, packageTableIndex);
				}
				// prefeb + 상품명이 string에 넣어져 있어서, resource에서 가져와서 instantiate 해주기
				var promotonObject = ResourcesManager.Instantiate("UI/" + promotion.PromotionImage);
				if(promotonObject != null)
				{
					promotonObject.transform.SetParent(this.container);
					promotonObject.transform.localScale = Vector3.one;
				}
			}
		}
	}

	public void OnClicked_BuyOk()
	{
		if(Global.account.isReviewAccount)
		{
			UI_PopupManager.sOpenMessagePopup(
				"알림", 
				"게스트 계정으로 결제한 정보는 앱 삭제 및 기기 변경 시 복구할 수 없으니 유의하시기 바랍니다.",
				this.gameObject, "OnGuestPurchaseConfirm", false);
		}
		else
		{
			// Runs on the persistent InstantCoroutine, so the purchase is not tied to this popup's
			// lifetime.
			kSingletonPersistent<InstantCoroutine>.Instance.StartCoroutine(cPurchase(gameObject, packageTableIndex));
		}				
	}

	public void OnGuestPurchaseConfirm()
	{
		UI_PopupManager.sClose();		
		kSingletonPersistent<InstantCoroutine>.Instance.StartCoroutine(cPurchase(gameObject, packageTableIndex));
	}	

	//static purchase logic
	public static IEnumerator cPurchase(GameObject go, uint packageTableIndex)
	{
		//package data
		var packageData = TableManager.Instance.package.GetData(packageTableIndex);

		//package info
		var packageInfo = PackageStatus.Instance.GetPackageInfo((int)packageTableIndex);

		if ( packageData != null ) {
			string productSKU = packageData.AndroidSku;

			// A buy count of one means a single purchase, so any existing record blocks it. For
			// other counts, only a record that reports itself unavailable blocks.
			if(packageData.BuyCount == 1)
			{
				//1회 구매상품
				if(packageInfo != null)
				{
					var message = string.Format(TableManager.Instance.GetLanguageString(21516), TableManager.Instance.GetLanguageString(packageData.PackageNameID));
					UI_PopupManager.sOpenMessagePopup(TableManager.Instance.GetLanguageString(10016), message, null);
					yield break;
				}
			}
			else
			{
				//1회 이상 구매가능 상품
				if(packageInfo != null && packageInfo.IsAvailable() == false)
				{
					UI_PopupManager.sOpenMessagePopup(10016, 21515, null);
					yield break;
				}
			}

			UI_PopupManager.sStartLoadingCircle();
			// On success the callback closes a popup and, when the passed object carries a shop
			// item, refreshes its available period; failure does nothing here.
			Action<bool, UnityEngine.Purchasing.PurchaseFailureReason, ServerRequest<PurchaseReq, PurchaseRes > > purchaseCallback = (bool success, UnityEngine.Purchasing.PurchaseFailureReason failureReason, ServerRequest<PurchaseReq, PurchaseRes> protocol) =>
				{
					if(success)
					{
						UI_PopupManager.sClose();
						if(go != null)
						{
							var chargeShopItem = go.GetComponent<UI_ChargeShopItem>();
							if (chargeShopItem != null)
								chargeShopItem.UpdateAvailablePeriod();
						}
					}
			};
			// The coroutine waits for the purchase flow to finish before hiding the loading
			// circle, so the circle covers the whole purchase.
			yield return IAPManager.InitiatePurchase(PurchaseReq.ePurchaseType.PackageBuy, packageTableIndex, purchaseCallback);
			UI_PopupManager.sStopLoadingCircle();
		}
	}

	public void OnClicked_Exit()
	{
		ConfirmPromotionCancel();
	}
		
	public void OnToggled_StopToShowToday()
	{
		if(stopToShowToday != null && stopToShowToday.value)
		{
			Global.accountPrefs.SetLastPromotionDeniedTime(promotionIndex, System.DateTime.UtcNow);
			UI_PopupManager.sClose();
		}
	}

	#region PopupMessage 확인창
	void ConfirmPromotionCancel()
	{
		UI_PopupManager.sOpen_YesNoMessagePopup(10016, 21520, gameObject, "OnClicked_ConfirmYes","OnClicked_ConfirmCancel");
	}

	void OnClicked_ConfirmYes()
	{
		UI_PopupManager.sClose();
		UI_PopupManager.sClose();
	}

	void OnClicked_ConfirmCancel()
	{
		if(stopToShowToday != null)
		{
			stopToShowToday.value = false;
		}
		UI_PopupManager.sClose();
	}	
	#endregion

	public void OnCustomPaymentButtonClick()
	{
		kSingletonPersistent<IAPManager>.Instance.ExecuteCustomPaymentMethod();
	}
}
