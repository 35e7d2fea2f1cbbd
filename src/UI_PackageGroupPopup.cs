/*
 * Popup that lists every table package of one promotion as a shop item in a scrolling grid. Start
 * builds the items ordered by the View column, lays out the grid and sets the title from the base
 * class, so the promotion index must be set before Start runs. Buy clicks from items reach
 * OnBuyShopItem. It either asks a review account to confirm first or starts the shared purchase
 * coroutine from UI_Package_Popup on a persistent runner. Exit asks for confirmation, and the
 * today toggle records a denial time.
 */
using System;
using System.Linq;
using UnityEngine;
using Delta.Protocol;
using Table;

public class UI_PackageGroupPopup : UI_PackagePromotionPopupBase 
{
	public UIToggle	stopToShowToday;
	public UIScrollView scrollView;
	public UIGrid		scrollGrid;
	public UILabel	packageTitleText;
	public GameObject	m_OtherPaymentMethodButton;

	// Use this for initialization
	void Start () 
	{
		//other payment method button
		UnityHelper.SetActive( m_OtherPaymentMethodButton, Global.otherPaymentMethodEnabled );
		
		if(stopToShowToday != null)
		{
			stopToShowToday.value = false;
		}

		// A zero or negative promotion index builds no items, but the grid is still laid out.
		if (promotionIndex > 0 && TableManager.Instance != null)
		{
			foreach (var package in TableManager.Instance.package.GetValues().OrderBy(item => item.View))
			{
				// 유지 기간이 있는 패키지는 30일 패키지로 표시한다.
				UI_ChargeShopPopup.eChargeShopList shopType = UI_ChargeShopPopup.eChargeShopList.Package;
				// Packages with a nonzero maintain period show as the thirty-day kind.
				if (package.MaintainPeriod > 0)
					shopType = UI_ChargeShopPopup.eChargeShopList.ThirtyDays;

				// 프로모션 그룹 아이템이면 출력한다.
				if (promotionIndex == package.PromotionIdx)
				{
					// Each package names its own prefab under the UI resources folder; a prefab
					// that fails to load or lacks a shop item component is skipped.
					string prefabPath = "UI/" + package.MainPrefabFileName;

					GameObject obj = ResourcesManager.Instantiate (prefabPath);
					if ( obj != null ) 
					{
						var showItem = obj.GetComponent<UI_ChargeShopItem>();
						if ( showItem != null )
						{
							showItem.transform.SetParent(scrollGrid.transform);
							showItem.transform.localScale = Vector3.one;
							showItem.SetItem(package.Idx, shopType);
							// Items call back into OnBuyShopItem by method name on this popup.
							showItem.SetBuyButtonEvent( this, "OnBuyShopItem" );
						}
					}
				}
			}
		}
		scrollGrid.Reposition ();
		scrollView.ResetPosition ();

		if(this.packageTitleText != null)
		{
			this.packageTitleText.text = GetPopupTitle();
		}
	}

	public void OnBuyShopItem( GameObject obj ) {
		if (null != obj) {
			UI_ChargeShopItem shopItem	= obj.GetComponent<UI_ChargeShopItem>();
			// Review accounts see a warning first; the item's table index is passed along and
			// arrives as productIndex in OnGuestPurchaseConfirm.
			if(Global.account.isReviewAccount)
			{
				UI_PopupManager.sOpenMessagePopup(
					"알림", 
					"게스트 계정으로 결제한 정보는 앱 삭제 및 기기 변경 시 복구할 수 없으니 유의하시기 바랍니다.",
					this.gameObject, "OnGuestPurchaseConfirm", false, shopItem.TableIndex);
			}
			else
			{
				// Runs on the persistent InstantCoroutine, so the purchase does not depend on this
				// popup staying alive; the popup object is what cPurchase checks for a shop item
				// to refresh.
				kSingletonPersistent<InstantCoroutine>.Instance.StartCoroutine(UI_Package_Popup.cPurchase(gameObject, shopItem.TableIndex));
			}				
		}
	}

    public void OnGuestPurchaseConfirm(uint productIndex)
    {
        UI_PopupManager.sClose();
        kSingletonPersistent<InstantCoroutine>.Instance.StartCoroutine(UI_Package_Popup.cPurchase(gameObject, productIndex));
    }

    // Update is called once per frame
    void Update () 
	{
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
		if(stopToShowToday != null && stopToShowToday.value)
		{
			// Saves the current UTC time as this promotion's denial time, then closes.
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
		// Two closes here, against one on the cancel path, which leaves this popup open.
		UI_PopupManager.sClose();
		UI_PopupManager.sClose();
	}

	void OnClicked_ConfirmCancel()
	{
		if(stopToShowToday != null)
		{
			// Cancelling unticks the toggle so the popup stays with the option cleared.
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
