/*
 * Runs a shop popup that lists purchasable products in tabs (cash, gold, stamina, packages, period
 * packages, eco) and turns a button press into a purchase request. Each tab's list is built from
 * table rows the first time that tab is shown. The cash, gold, stamina and eco tabs also get an
 * ad-watch entry as their first child. Every item's buy button calls OnBuyShopItem, which checks
 * prices and ownership and then either buys at once or opens a Yes/No popup whose confirmation
 * reaches BuyItem. BuyItem starts a coroutine for the item's category: on Android and iOS, paid
 * cash and packages go through IAPManager, and the rest send server requests and refresh the
 * currency and VIP displays when they finish.
 */
using Delta;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// 충전 상점 팝업창
/// 캐쉬, 골드, 스테미나, 패키지 등 카테고리별 리스팅 및 판매
/// </summary>
public class UI_ChargeShopPopup : MonoBehaviour {
    //! 컴포넌트
    [SerializeField] public string chargeShopItemPrefab = string.Empty;
    /// <summary>
    /// Prefab for the ad-watch entry that InstantiateAdvertisementObject puts at the top of the
    /// cash, gold, stamina and eco lists.
    /// </summary>
    [SerializeField] public string chargeShopAdItemPrefab = string.Empty;    
    public string luckyBoxPrefabName; //! 루키박스 Prefab
    public UILabel content; //! Bonus
    public UILabel vipLevelText; //! Vip Level Text
    public UILabel promoteVipText; //! Promote Vip Text (10명중 n등)
    /// <summary>
    /// Indexed by (int)eChargeShopList, so slot 0 is Cash, 1 Gold, 2 Stamina, 3 Package, 4
    /// ThirtyDays and 5 Eco; the array must be at least that long in the inspector or the Create
    /// methods index out of range.
    /// </summary>
    public UnityEngine.Transform[] itemListTransform; //! 상품 리스트
    /// <summary>
    /// Indexed the same way as itemListTransform; SetActiveTap skips the LuckyBox slot, so a
    /// missing toggle there is not an error.
    /// </summary>
    public UIToggle[] toggleList; //! 탭버튼 리스트
    public UIScrollView scrollView; //!스크롤 뷰
    public UIPanel itemsRootPanel; //!items Panel
    /// <summary>
    /// Shown or hidden by UpdateDiscountEnabled on start, on each SetInfo call and on each tab
    /// click.
    /// </summary>
    public GameObject discountPanel; //!할인 팝업    
    public UILabel discountRateLabel; //!할인율    
    public UILabel discountPeriodLabel; //!할인기간

    //! 전역변수
    bool isLoadToCash = false, isLoadToGold = false, isLoadToStamina = false, isLoadPackage = false, isLoadThirtyDays = false;    
    /// <summary>
    /// Like the other isLoad flags, it goes true at the end of the matching Create method, so a
    /// tab's items are instantiated once per popup lifetime and later tab clicks only re-enable the
    /// grid.
    /// </summary>
    bool isLoadEco = false;
    UI_ChargeShopItem selectedItem;

    /// <summary>
    /// Collects every item instantiated for the cash, gold, stamina, package, period and eco lists,
    /// ad entries included, but not the lucky box entry.
    /// </summary>
    [SerializeField] List<UI_ChargeShopItem> rechargeItemList;
    GameObject androidIABObject;
    AndroidIabManager androidIABManager;

    string billingPayload = string.Empty;    
    List<Delta.Protocol.PurchaseInfo> purchaseInfoList = new List<Delta.Protocol.PurchaseInfo>();
    
    bool hasSetup = false;
    bool supportBilling = false;
    bool billingInventoryChecked = false;
    bool recivedBillingInfo = false;

    //! 서명
    public string signature = string.Empty;

    //안드로이드용
    List<Delta.Protocol.PurchaseInfo> inventoryPurchaseInfoList = new List<Delta.Protocol.PurchaseInfo>();    

    /// <summary>
    /// Filled in Awake with cash charge rows 1 through eMax.CashCharge that exist in the table;
    /// GetTableIndexFromSku searches only this cached list.
    /// </summary>
    List<Table.delta_T_CashCharge.Data> cashChargeTableList = new List<Table.delta_T_CashCharge.Data>();

    /// <summary>
    /// Set by OnBuyShopItem from the selected row, as the Android SKU for cash,
    /// "Gold_&lt;amount&gt;" for gold, "Eco_&lt;value&gt;" for eco and "LuckyBox" for the lucky
    /// box.
    /// </summary>
    string chargingItemName = "Unknown";

    /// <summary>
    /// Values double as array indexes into itemListTransform and toggleList. LuckyBox has no own
    /// tab and its item lives in the Package list. Type_End is the tab count used as a loop bound,
    /// and None marks no tab.
    /// </summary>
    public enum eChargeShopList
    {
        None = -1,
        Cash = 0,
        Gold,
        Stamina,
        Package,
        ThirtyDays,
        Eco,
        LuckyBox,
        Type_End,
    }

    /// <summary>
    /// CashCharge is the highest cash charge table index loaded in Awake, so Awake reads indexes 1
    /// to 6.
    /// </summary>
    public enum eMax 
    {        
        CashCharge = 6,
    }

    /// <summary>
    /// Shown only when Global.otherPaymentMethodEnabled is set; its click runs IAPManager's custom
    /// payment method.
    /// </summary>
    public GameObject customPaymentButton;

    //! 싱글톤
    static UI_ChargeShopPopup instance = null;

    /// <summary>
    /// 싱글톤 모드
    /// </summary>
    public static UI_ChargeShopPopup Instance
    {
        // Null before Awake and again after OnDestroy, so callers must check it before use.
        get { return instance; }
    }

    //! 초기화
    private void Awake()
    {
        // The newest popup to wake replaces any earlier one as the static instance.
        instance = this;

        if (rechargeItemList == null)
        {
            rechargeItemList = new List<UI_ChargeShopItem>();
        }

        isLoadToCash = false;
        isLoadToGold = false;
        isLoadToStamina = false;
        isLoadPackage = false;
        isLoadThirtyDays = false;

        // Starting at 1 lets GetTableIndexFromSku use 0 as its not-found result. Indexes with no
        // table row are skipped, so the cached list can be shorter than six.
        for (uint i = 1; i <= (uint)eMax.CashCharge; i++)
        {
            Table.delta_T_CashCharge.Data data = TableManager.SafeInstance.cashCharge.GetData(i);
            if (data != null)
            {
                cashChargeTableList.Add(data);
            }
        }

        // Registered here and removed in OnDestroy, so the VIP level-up popup opens only while
        // this shop exists.
        EventMan.sAddEvent(Global.EvMan_VipLevelUp, Event_VipLevelUp);
    }

    private void Start()
    {
        // Runs in Start rather than Awake, after the other components have woken, and fills the
        // VIP labels and the discount panel.
        SetInfo();

        UnityHelper.SetActive(customPaymentButton, Global.otherPaymentMethodEnabled);        
    }

    //! 기본 셋팅
    void SetInfo()
    {
        // Reused for both the VIP level text and the promotion text built further down.
        string vipLevelString = string.Empty;

        // VIP 레벨에 따른 VIP 레벨 텍스트 생성

        if (Global.account.userInfo.VipLevel <= 0)
        {
            Util_NGUI.Label_SetText(vipLevelText, kSingletonPersistent<TableManager>.Instance.GetLanguageString(30023));
        }
        else
        {
            vipLevelString = string.Format(kSingletonPersistent<TableManager>.Instance.GetLanguageString(10002), Global.account.userInfo.VipLevel);
            Util_NGUI.Label_SetText(vipLevelText, vipLevelString);
        }

        // VIP 레벨 및 VIP 경험치를 활용한 승격까지 남은 충전금액 텍스트 생성
        int maxVipLevel = kSingletonPersistent<TableManager>.Instance.vipLevel.GetListCount();
        // The VIP table row count is treated as the top level; at or above it the promotion label
        // shows a fixed language string instead of an amount.
        if (maxVipLevel <= Global.account.userInfo.VipLevel)
        {
            Util_NGUI.Label_SetText(promoteVipText, kSingletonPersistent<TableManager>.Instance.GetLanguageString(30006));
        }
        else
        {
            // Stays 0 when the next level's row is missing, and then the promotion label is left
            // with its old text.
            int rechargeExpNeed = 0;
            Table.delta_T_VipLevel.Data nextVipData = kSingletonPersistent<TableManager>.Instance.vipLevel.GetData((uint)(Global.account.userInfo.VipLevel + 1));
            if (nextVipData != null)
            {
                // Example: the next level needs 500 VipExp and the user has 200, so 300 more is
                // needed.
                rechargeExpNeed = (int)(nextVipData.VipExp) - Global.account.userInfo.VipExp;
                if (rechargeExpNeed > 0)
                {
                    // Walks the cash charge rows in the collection's order and stops at the first
                    // one whose VipExp covers the remaining need. Its ChargeValue goes into the
                    // promotion label. If no row covers it, the label keeps its previous text.
                    Dictionary<uint, Table.delta_T_CashCharge.Data>.ValueCollection collection = kSingletonPersistent<TableManager>.Instance.cashCharge.GetValues();
                    foreach (Table.delta_T_CashCharge.Data data in collection)
                    {
                        if (data != null)
                        {
                            if (rechargeExpNeed <= data.VipExp)
                            {
                                vipLevelString = string.Format(kSingletonPersistent<TableManager>.Instance.GetLanguageString(30002), data.ChargeValue);
                                Util_NGUI.Label_SetText(promoteVipText, vipLevelString);
                                break;
                            }
                        }
                    }
                }
            }
        }

        // No argument, so the discount panel follows the live cash discount event.
        UpdateDiscountEnabled();
    }


    public void OnNet_BillingInfoRes(object protocol, bool success)
    {
    }

    /// <summary>
    /// Sku로 부터 Table Index를 가져온다.
    /// </summary>
    /// <param name="sku"></param>
    /// <returns></returns>
    public uint GetTableIndexFromSku(string sku)
    {                     
        // A linear scan over at most eMax.CashCharge rows; the first row with a matching
        // AndroidSku wins, and 0 comes back when none match.
        for (int i = 0; i < cashChargeTableList.Count; i++)
        {
            if (sku == cashChargeTableList[i].AndroidSku)
            {
                return cashChargeTableList[i].Idx;
            }
        }

        return 0;
    }

    /// <summary>
    /// Clears the item list reference, the VIP event handler and the static instance, so neither
    /// the event manager nor Instance keeps pointing at a destroyed popup.
    /// </summary>
    void OnDestroy()
    {
        rechargeItemList = null;

        EventMan.sRemoveEvent(Global.EvMan_VipLevelUp, Event_VipLevelUp);

        instance = null;
    }

    /// <summary>
    /// 탭버튼 활성화
    /// </summary>
    /// <param name="type"></param>
    public void SetActiveTap(eChargeShopList type)
    {
        // Without toggles the call does nothing, not even build a list.
        if (toggleList == null)
        {
            return;
        }

        // LuckyBox has no tab of its own, and None and Type_End are not tabs, so these requests
        // are ignored.
        if (type == eChargeShopList.None || type == eChargeShopList.Type_End || type == eChargeShopList.LuckyBox)
        {
            return;
        }

        // Turns on only the toggle for the requested tab and turns the rest off. A missing toggle
        // is logged and skipped so the other tabs still update.
        for (int i = 0; i < (int)eChargeShopList.Type_End; i++)
        {
            eChargeShopList indexer = (eChargeShopList)i;

            if(indexer == eChargeShopList.LuckyBox)
            {
                continue;
            }

            UIToggle toggle = null;

            if (toggleList != null && toggleList.Length > i)
            {
                toggle = toggleList[i];
            }

            if (toggle == null)
            {
                Debug.LogErrorFormat("[UI_ChargeShopPopup] SetActiveTap, toggle is null. (i : {0})", i);
                continue;
            }

            // The second argument is passed as true, presumably to let the toggle's change
            // handlers run as they would on a user click.
            toggle.Set(indexer == type, true);
        }

        // Only the first visit to a tab builds its list; if the list already exists the method
        // returns here, and the grid and scroll position are left as they are.
        if (type == eChargeShopList.Cash && !isLoadToCash)
        {
            CreateChargeCashItemList();
        }
        else if (type == eChargeShopList.Gold && !isLoadToGold)
        {
            CreateChargeGoldItemList();
        }
        else if (type == eChargeShopList.Stamina && !isLoadToStamina)
        {
            CreateChargeStaminaItemList();
        }
        else if (type == eChargeShopList.Package && !isLoadPackage)
        {
            CreateChargePackageItemList();
        }
        else if (type == eChargeShopList.ThirtyDays && !isLoadThirtyDays)
        {
            CreateChargeThirtyDaysItemList();
        }
        else if (type == eChargeShopList.Eco && !isLoadEco)
        {
            CreateChargeEcoItemList();
        }
        else
        {
            return;
        }

        // Enabling the grid makes it lay out the items just parented under this transform.
        if (itemListTransform[(int)type] != null)
        {
            UIGrid grid = itemListTransform[(int)type].GetComponent<UIGrid>();
            grid.enabled = true;
        }

        // Scrolls back to the start so a newly built list is shown from its first item.
        Util_NGUI.SetScrollBar(scrollView, 0.0f);
    }

    /// <summary>
    /// Item Panel의 Clipping Position을 리셋
    /// </summary>
    void ResetClipPosition()
    {
        // Zeroes only the panel's x position and its clip offset, so a list built after horizontal
        // scrolling in another tab starts at the left edge.
        if (null != itemsRootPanel)
        {
            // Vector3 is a struct, so the position is copied, edited and written back as a whole.
            Vector3 parentPosition = itemsRootPanel.transform.localPosition;
            parentPosition.x = 0;
            itemsRootPanel.transform.localPosition = parentPosition;
            itemsRootPanel.clipOffset = Vector2.zero;
        }
    }


    /// <summary>
    /// 캐쉬 충전 상품리스트 생성
    /// </summary>    
    void CreateChargeCashItemList()
    {        
        // Each row gets a new prefab instance parented to the Cash list transform and registered
        // in rechargeItemList.
        GameObject component = null;        
        UI_ChargeShopItem cashChargeShopItem = null;

        // Reset before the items are added so the new list is positioned from the panel's origin.
        ResetClipPosition();

        Dictionary<uint, Table.delta_T_CashCharge.Data>.ValueCollection collection = kSingletonPersistent<TableManager>.Instance.cashCharge.GetValues();
        foreach (Table.delta_T_CashCharge.Data data in collection)
        {
            if (data != null)
            {
                // Rows whose ShowChargeShop is zero are hidden from the shop, yet they still count
                // for the VIP promotion text in SetInfo.
                if (!Convert.ToBoolean(data.ShowChargeShop))
                {
                    continue;
                }

                // Every instance is assumed to carry a UI_ChargeShopItem; the method does not
                // check for null here.
                component = ResourcesManager.Instantiate(chargeShopItemPrefab);
                
                cashChargeShopItem = component.GetComponent<UI_ChargeShopItem>();
                // The item keeps the table index and list type; OnBuyShopItem reads them back
                // later through TableIndex and ShopListType.
                cashChargeShopItem.SetItem(data.Idx, eChargeShopList.Cash);
                // The callback is passed by method name, so renaming OnBuyShopItem breaks every
                // buy button.
                cashChargeShopItem.SetBuyButtonEvent(this, "OnBuyShopItem");

                // Assigning parent keeps the world transform, so the local scale is set back to
                // one on the next line so the item is not rescaled by its new parent.
                component.transform.parent = itemListTransform[(int)eChargeShopList.Cash];
                component.transform.localScale = Vector3.one;

                // 재충전/광고에서 사용하기 위해 추가
                if (rechargeItemList != null)
                {
                    rechargeItemList.Add(cashChargeShopItem);
                }
            }
        }

        // Added after the regular items but moved to sibling index 0, so the ad entry comes first
        // among the children.
        InstantiateAdvertisementObject(eChargeShopList.Cash);

        // Set only after the whole list is built, which keeps later tab clicks from building it
        // again.
        isLoadToCash = true;
    }

    /// <summary>
    /// 골드 충전 상품리스트 생성
    /// </summary>    
    void CreateChargeGoldItemList()
    {
        GameObject component = null;        
        UI_ChargeShopItem goldChargeShopItem = null;

        ResetClipPosition();

        // Gold rows have no show flag; each non-null row gets an item.
        Dictionary<uint, Table.delta_T_GoldCharge.Data>.ValueCollection collection = kSingletonPersistent<TableManager>.Instance.goldCharge.GetValues();
        foreach (Table.delta_T_GoldCharge.Data data in collection)
        {
            if (data != null)
            {
                component = ResourcesManager.Instantiate(chargeShopItemPrefab);

                goldChargeShopItem = component.GetComponent<UI_ChargeShopItem>();
                goldChargeShopItem.SetItem(data.Idx, eChargeShopList.Gold);
                goldChargeShopItem.SetBuyButtonEvent(this, "OnBuyShopItem");

                component.transform.parent = itemListTransform[(int)eChargeShopList.Gold];
                component.transform.localScale = Vector3.one;

                // 재충전/광고에서 사용하기 위해 추가
                rechargeItemList.Add(goldChargeShopItem);
            }
        }

        // The gold list also gets an ad entry placed at its top.
        InstantiateAdvertisementObject(eChargeShopList.Gold);

        // Marks the gold list as built for SetActiveTap and OnToggleClick_Gold.
        isLoadToGold = true;
    }

    /// <summary> 
    /// 광고 보기(무료충전)용 Instantiate.
    /// UI_ChargeShopItem.SetAdvertisement()은 display-related 세팅만 한다.
    /// </summary>
    UI_ChargeShopItem InstantiateAdvertisementObject(eChargeShopList type)
    {
        // Returns null and adds nothing when the prefab fails to load or has no UI_ChargeShopItem.
        GameObject component = ResourcesManager.Instantiate(chargeShopAdItemPrefab);

        if (component != null)
        {
            UI_ChargeShopItem adShopItem = component.GetComponent<UI_ChargeShopItem>();
            if (adShopItem != null)
            {
                // Uses the same buy callback as regular items; OnBuyShopItem tells them apart
                // through isAdvertisement and advertisementType.
                adShopItem.SetBuyButtonEvent(this, "OnBuyShopItem");
                adShopItem.SetAdvertisement(type);

                // Parented to the list for the given type, so type must be a valid
                // itemListTransform index.
                component.transform.SetParent(itemListTransform[(int)type]);
                // Index 0 makes the ad entry the first child even though it is created after the
                // regular items.
                component.transform.SetSiblingIndex(0);
                component.transform.localScale = Vector3.one;

                // 재충전/광고에서 사용하기 위해 추가
                rechargeItemList.Add(adShopItem);
                // The returned item is not used by the callers in this class.
                return adShopItem;
            }
        }

        return null;
    }

    /// <summary>
    /// 스테미나 충전 상품리스트 생성
    /// </summary>    
    void CreateChargeStaminaItemList()
    {
        GameObject component = null;        
        UI_ChargeShopItem staminaChargeShopItem = null;

        ResetClipPosition();

        // Each stamina row gets an item with the Stamina list type, parented to the Stamina list.
        Dictionary<uint, Table.delta_T_StaminaCharge.Data>.ValueCollection collection = kSingletonPersistent<TableManager>.Instance.staminaCharge.GetValues();
        foreach (Table.delta_T_StaminaCharge.Data data in collection)
        {
            if (data != null)
            {
                component = ResourcesManager.Instantiate(chargeShopItemPrefab);

                staminaChargeShopItem = component.GetComponent<UI_ChargeShopItem>();
                staminaChargeShopItem.SetItem(data.Idx, eChargeShopList.Stamina);
                staminaChargeShopItem.SetBuyButtonEvent(this, "OnBuyShopItem");

                component.transform.parent = itemListTransform[(int)eChargeShopList.Stamina];
                component.transform.localScale = Vector3.one;

                // 재충전/광고에서 사용하기 위해 추가
                rechargeItemList.Add(staminaChargeShopItem);
            }
        }

        // The stamina list also gets an ad entry placed at its top.
        InstantiateAdvertisementObject(eChargeShopList.Stamina);

        isLoadToStamina = true;
    }

    /// <summary>
    /// 현재 플랫폼에서 판매 가능한 패키지인지 확인
    /// </summary>    
    /// <returns></returns>
    bool IsAvailablePackageForCurrentPlatform(Table.delta_T_Package.Data package)
    {
        // AndroidOn and IOSOn gate the package per store. Any other platform, such as the editor,
        // accepts every package.
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return package.AndroidOn != 0;

            case RuntimePlatform.IPhonePlayer:
                return package.IOSOn != 0;

            default:
                // Editor and desktop runs accept every package, so they can list packages that no
                // device would show.
                return true;
        }
    }

    /// <summary>
    /// Builds the Package tab from package rows with no MaintainPeriod, plus the lucky box entry.
    /// </summary>
    void CreateChargePackageItemList()
    {
        GameObject component = null;        
        UI_ChargeShopItem packageChargeShopItem = null;

        ResetClipPosition();

        // Packages are sorted by their View value in ascending order, so View sets the display
        // order.
        var packages = kSingletonPersistent<TableManager>.Instance.package.GetValues().OrderBy(item => item.View);
        foreach(var package in packages)
        {
            // Packages with a positive MaintainPeriod go to the ThirtyDays tab instead; the two
            // lists split the same table by this value.
            if (package.MaintainPeriod > 0)
            {
                continue;   // 기간제 상품 제외
            }
            
            if(IsAvailablePackageForCurrentPlatform(package) == false)
            {
                continue;
            }

            // Each package names its own prefab, loaded from the UI folder, so packages can look
            // different from one another.
            component = ResourcesManager.Instantiate(string.Format("UI/{0}", package.MainPrefabFileName));

            if (component != null)
            {
                packageChargeShopItem = component.GetComponent<UI_ChargeShopItem>();
                packageChargeShopItem.SetItem(package.Idx, eChargeShopList.Package);
                packageChargeShopItem.SetBuyButtonEvent(this, "OnBuyShopItem");

                component.transform.parent = itemListTransform[(int)eChargeShopList.Package];
                component.transform.localScale = Vector3.one;

                // 재충전/광고에서 사용하기 위해 추가
                rechargeItemList.Add(packageChargeShopItem);
            }
        }

        // 럭키박스는 패키지 리스트에 들어간다.
        component = ResourcesManager.Instantiate(luckyBoxPrefabName);
        // The lucky box prefab may be missing or lack the component; SetRootTransform then returns
        // false and the entry is not set up.
        packageChargeShopItem = (component != null) ? component.GetComponent<UI_ChargeShopItem>() : null;
        // GetRootTransform maps LuckyBox onto the Package list transform.
        if (SetRootTransform(packageChargeShopItem, GetRootTransform(eChargeShopList.LuckyBox)))
        {
            // The lucky box uses table index 0 because its price comes from Global.LuckyBox, not
            // from a table row.
            packageChargeShopItem.SetItem(0, eChargeShopList.LuckyBox);
            packageChargeShopItem.SetBuyButtonEvent(this, "OnBuyShopItem");
        }

        // Set even when the lucky box entry could not be placed.
        isLoadPackage = true;
    }

    /// <summary>
    /// Builds the ThirtyDays tab from package rows with a positive MaintainPeriod; all of them
    /// share the UI_30_Frame prefab.
    /// </summary>
    void CreateChargeThirtyDaysItemList()
    {
        GameObject component = null;
        UI_ChargeShopItem packageChargeShopItem = null;

        ResetClipPosition();

        // Uses the same View order as the Package list.
        var packages = kSingletonPersistent<TableManager>.Instance.package.GetValues().OrderBy(item => item.View);
        foreach (var package in packages)
        {
            // Zero or negative MaintainPeriod marks an ordinary package, which belongs to the
            // Package tab.
            if (package.MaintainPeriod <= 0)
            {
                continue;   // 일반 패키지 제외
            }

            if (IsAvailablePackageForCurrentPlatform(package) == false)
            {
                continue;
            }

            // Unlike the Package list, every period package uses this one prefab.
            component = ResourcesManager.Instantiate("UI/UI_30_Frame");

            if (component != null)
            {
                packageChargeShopItem = component.GetComponent<UI_ChargeShopItem>();
                packageChargeShopItem.SetItem(package.Idx, eChargeShopList.ThirtyDays);
                packageChargeShopItem.SetBuyButtonEvent(this, "OnBuyShopItem");

                component.transform.parent = itemListTransform[(int)eChargeShopList.ThirtyDays];
                component.transform.localScale = Vector3.one;

                // 재충전/광고에서 사용하기 위해 추가
                rechargeItemList.Add(packageChargeShopItem);
            }
        }

        // No ad entry is added to this list.
        isLoadThirtyDays = true;
    }

    /// <summary>
    /// 에코 충전 상품리스트 생성
    /// </summary>    
    void CreateChargeEcoItemList()
    {
        // 컴포넌트 미리 언급
        GameObject component = null;     
        // Unlike the other builders, this one checks both the instance and its component for null
        // before use.
        UI_ChargeShopItem ecoChargeShopItem = null;

        //Item Panel Position 초기화
        ResetClipPosition();

        // 생성시작
        Dictionary<uint, Table.delta_T_EcoCharge.Data>.ValueCollection collection = kSingletonPersistent<TableManager>.Instance.ecoCharge.GetValues();
        // Eco rows have no show flag or null check; each row gets an item.
        foreach (Table.delta_T_EcoCharge.Data data in collection)
        {
            // A failed load skips the row without stopping the loop.
            component = ResourcesManager.Instantiate(chargeShopItemPrefab);

            if (component != null)
            {
                ecoChargeShopItem = component.GetComponent<UI_ChargeShopItem>();

                if (ecoChargeShopItem != null)
                {
                    ecoChargeShopItem.SetItem(data.Idx, eChargeShopList.Eco);
                    ecoChargeShopItem.SetBuyButtonEvent(this, "OnBuyShopItem");

                    ecoChargeShopItem.transform.parent = itemListTransform[(int)eChargeShopList.Eco];
                    ecoChargeShopItem.transform.localScale = Vector3.one;

                    //! 재충전/광고에서 사용하기 위해 추가
                    rechargeItemList.Add(ecoChargeShopItem);
                }                
            }

        }

        // The eco list also gets an ad entry placed at its top.
        InstantiateAdvertisementObject(eChargeShopList.Eco);

        // 완료
        isLoadEco = true;
    }

    /// <summary>
    /// vip혜택 모두보기 버튼 클릭 시.
    /// </summary>
    public void OpenVipBenefitListPopup()
    {
        // The benefit popup's own button for opening the cash shop is hidden, since this shop is
        // already open.
        GameObject obj = UI_PopupManager.sOpen("UI/UI_VIP_benefitList_Popup");
        if (null != obj)
        {
            var popup = obj.GetComponent<UI_VipBenefitListPopup>();
            if (null != popup)
            {
                popup.ShowOpenCashChargeShopButton(false);
            }
        }
    }


    /// <summary>
    /// 캐쉬 탭 클릭
    /// </summary>
    public void OnToggleClick_Cash()
    {
        // Cash uses the live discount event; the gold, stamina and eco tabs pass false to hide the
        // discount panel.
        UpdateDiscountEnabled();

        if (!isLoadToCash)
        {
            CreateChargeCashItemList();
        }

        // The grid is enabled on every click, even when the list already exists.
        if (itemListTransform[(int)eChargeShopList.Cash] != null)
        {
            UIGrid grid = itemListTransform[(int)eChargeShopList.Cash].GetComponent<UIGrid>();
            grid.enabled = true;
        }

        // Every tab click scrolls back to the start.
        Util_NGUI.SetScrollBar(scrollView, 0.0f);

        // Logs the tab touch for analytics, one event name per tab.
        ValuePotionManager.TrackEvent("ChargeShop", "Icon_Touch_Gem");
    }

    /// <summary>
    /// 골드 탭 클릭
    /// </summary>
    public void OnToggleClick_Gold()
    {
        // The discount panel is forced hidden on this tab.
        UpdateDiscountEnabled(false);

        if (!isLoadToGold)
        {
            CreateChargeGoldItemList();
        }

        if (itemListTransform[(int)eChargeShopList.Gold] != null)
        {
            UIGrid grid = itemListTransform[(int)eChargeShopList.Gold].GetComponent<UIGrid>();
            grid.enabled = true;
        }

        Util_NGUI.SetScrollBar(scrollView, 0.0f);

        ValuePotionManager.TrackEvent("ChargeShop", "Icon_Touch_Gold");
    }

    /// <summary>
    /// 스태미나 탭 클릭
    /// </summary>
    public void OnToggleClick_Stamina()
    {
        // Stamina also hides the discount panel.
        UpdateDiscountEnabled(false);

        if (!isLoadToStamina)
        {
            CreateChargeStaminaItemList();
        }

        if (itemListTransform[(int)eChargeShopList.Stamina] != null)
        {
            UIGrid grid = itemListTransform[(int)eChargeShopList.Stamina].GetComponent<UIGrid>();
            grid.enabled = true;
        }

        Util_NGUI.SetScrollBar(scrollView, 0.0f);

        ValuePotionManager.TrackEvent("ChargeShop", "Icon_Touch_Stamina");
    }

    /// <summary>
    /// 패키지 탭 클릭
    /// </summary>
    public void OnToggleClick_Package()
    {
        // Packages follow the live cash discount event, as the cash tab does.
        UpdateDiscountEnabled();

        if (!isLoadPackage)
        {
            CreateChargePackageItemList();
        }

        if (itemListTransform[(int)eChargeShopList.Package] != null)
        {
            UIGrid grid = itemListTransform[(int)eChargeShopList.Package].GetComponent<UIGrid>();
            grid.enabled = true;
        }

        Util_NGUI.SetScrollBar(scrollView, 0.0f);

        ValuePotionManager.TrackEvent("ChargeShop", "Icon_Touch_Package");
    }

    /// <summary>
    /// 30일 패키지 탭 클릭
    /// </summary>
    public void OnToggleClick_ThirtyDays()
    {
        // The period packages tab also follows the live discount event.
        UpdateDiscountEnabled();

        if (!isLoadThirtyDays)
        {
            CreateChargeThirtyDaysItemList();
        }

        if (itemListTransform[(int)eChargeShopList.ThirtyDays] != null)
        {
            UIGrid grid = itemListTransform[(int)eChargeShopList.ThirtyDays].GetComponent<UIGrid>();
            grid.enabled = true;
        }

        Util_NGUI.SetScrollBar(scrollView, 0.0f);
        // Logged under the same event name as the Package tab, so analytics cannot tell the two
        // tabs apart.
        ValuePotionManager.TrackEvent("ChargeShop", "Icon_Touch_Package");
    }

    /// <summary>
    /// 에코충전 탭 클릭
    /// </summary>
    public void OnToggleClick_Eco()
    {
        // The discount panel is hidden on the eco tab.
        UpdateDiscountEnabled(false);

        if (!isLoadEco)
        {
            CreateChargeEcoItemList();
        }
            
        // Eco 탭 오브젝트 활성화
        if (itemListTransform[(int)eChargeShopList.Eco] != null)
        {
            UIGrid grid = itemListTransform[(int)eChargeShopList.Eco].GetComponent<UIGrid>();
            grid.enabled = true;
        }
        Util_NGUI.SetScrollBar(scrollView, 0.0f);
        ValuePotionManager.TrackEvent("ChargeShop", "Icon_Touch_Eco");
    }

    /// <summary>
    /// 에코칩 충전 수량 산출
    /// </summary>
    public void GetEcoChargeAmount(int productItemIndex, out int baseEcoAmount, out int vipBonusEcoAmount)
    {
        // Both outputs start at 0, so a missing eco row or VIP row yields 0 for that part.
        baseEcoAmount = 0;
        vipBonusEcoAmount = 0;
        // productItemIndex is cast to uint, so a negative index turns into a large value.
        Table.delta_T_EcoCharge.Data ecoData = kSingletonPersistent<TableManager>.Instance.ecoCharge.GetData((uint)productItemIndex);
        // Looks up the VIP row for the user's current level.
        Table.delta_T_VipLevel.Data vipLevelData = kSingletonPersistent<TableManager>.Instance.vipLevel.GetData((uint)Global.account.userInfo.VipLevel);

        if (ecoData != null)
        {
            // 보너스 수량 산출 후 합 구하기
            int ecoAmount           = (int)ecoData.ChargeValue;

            // 보너스 수량 = 구매 수량의 추가 보너스 %
            // 하단의 수식에 의해 GetGlobalRateToCeil 함수의 리턴 타입은 정수형이다.
            // GetGlobalRateToCeil(구매수량, Client 데이터의 추가 보러스율(만분율), 서버에 정의된 ECO_BONUS_RATE_BASE(만)이다.
            int ecoBonusAmount      = GlobalFunction.GetGlobalRateToCeil(ecoAmount, ecoData.AddBonusRate, 10000);
            // Example: ChargeValue 1000 with AddBonusRate 500 (out of 10000) gives a bonus of 50
            // and a base of 1050.
            baseEcoAmount           = ecoAmount + ecoBonusAmount;
        }
        
        // VIP 보너스까지 산출
        if (vipLevelData != null)
        {
            // The VIP bonus is taken from the base including the table bonus. Example: base 1050
            // and EcoCharBonusAdd 1500 give a rate of 0.15 and ceil(157.5) = 158. If the eco row
            // was missing, the base is 0 and so is this bonus.
            vipBonusEcoAmount       = Mathf.CeilToInt(baseEcoAmount * vipLevelData.EcoCharBonusAdd.Per10ThousandToRate());
        }        
    }

    /// <summary>
    /// 골드 구매 시 보상할 골드량을 리턴. 
    /// </summary>
    /// <param name="productItemIndex"> 패키지 아이템 ID </param>
    /// <param name="baseGoldAmount"> (out) 보너스 포함 기본 골드 수량 </param>
    /// <param name="vipBonusGoldAmount"> (out) 클라 전용. VIP의 추가 만분율을 적용한 골드 수량 </param>
    public static void GetGoldChargeAmount(int productItemIndex, out int baseGoldAmount, out int vipBonusGoldAmount)
    {
        // Static, so it works without a popup instance and reads only the tables and the user's
        // VIP level.
        Table.delta_T_GoldCharge.Data goldChargeData = kSingletonPersistent<TableManager>.Instance.goldCharge.GetData((uint)productItemIndex);
        Table.delta_T_VipLevel.Data vipLevelData = kSingletonPersistent<TableManager>.Instance.vipLevel.GetData((uint)Global.account.userInfo.VipLevel);

        // Zeroed before any lookup, so a missing gold row or VIP row yields 0 for that part.
        baseGoldAmount = 0;
        vipBonusGoldAmount = 0;

        if (goldChargeData != null)
        {
            // 보너스 수량 산출 후 합 구하기
            int goldAmount = (int)goldChargeData.ChargeValue;
            // Example: 2000 gold with AddBonusRate 1000 gives a bonus of 200 and a base of 2200.
            int goldBonusAmount = GlobalFunction.GetGlobalRateToCeil(goldAmount, goldChargeData.AddBonusRate, 10000);
            baseGoldAmount = goldAmount + goldBonusAmount;

        }

        // VIP 보너스까지 산출
        if (vipLevelData != null)
        {
            // Example: base 2200 and GoldCharBonusAdd 500 give a rate of 0.05, so the VIP bonus is
            // ceil(110) = 110.
            vipBonusGoldAmount = Mathf.CeilToInt(baseGoldAmount * vipLevelData.GoldCharBonusAdd.Per10ThousandToRate());            
        }
    }

    /// <summary>
    /// 현재 VIP의 에코 충전 만분율
    /// </summary>
    /// <returns></returns>
    public float GetVipEcoChargeBonusRate()
    {
        // Returns the VIP rate as a fraction; OnBuyShopItem turns it into a percentage for the
        // confirmation text.
        Table.delta_T_VipLevel.Data vipLevelData = kSingletonPersistent<TableManager>.Instance.vipLevel.GetData((uint)Global.account.userInfo.VipLevel);

        if (vipLevelData == null)
        {
            // A level with no VIP row, for example level 0 when the table has no such row, gives
            // no bonus.
            return 0;
        }

        // Example: a stored value of 1500 becomes 0.15.
        return vipLevelData.EcoCharBonusAdd.Per10ThousandToRate();
    }

    /// <summary>
    /// 현재 VIP의 골드 충전 만분율
    /// </summary>
    /// <returns></returns>
    public static float GetVipGoldChargeBonusRate()
    {
        // Static counterpart of the eco rate, read from the gold column.
        Table.delta_T_VipLevel.Data vipLevelData = kSingletonPersistent<TableManager>.Instance.vipLevel.GetData((uint)Global.account.userInfo.VipLevel);

        if (vipLevelData == null)
        {
            return 0;
        }
        
        return vipLevelData.GoldCharBonusAdd.Per10ThousandToRate();
    }

    /// <summary>
    /// ChargeShopItem에서 버튼이 눌려지면 호출됨
    /// </summary>
    /// <param name="obj"></param>
    public void OnBuyShopItem(GameObject obj)
    {
        // A null sender does nothing; the component on a non-null sender is assumed to exist,
        // since selectedItem is used without a check.
        if (null != obj)
        {
            // Stored in a field because the Yes/No popup, the ad callback and cChargePackage read
            // it later.
            selectedItem = obj.GetComponent<UI_ChargeShopItem>();

            // Ad entries skip every price check; the ad manager plays the ad and its callback buys
            // the item for free only when the view completed.
            if (selectedItem.isAdvertisement && selectedItem.advertisementType.HasValue)
            {
                kSingletonPersistent<AdsManager>.Instance.Show(
                    selectedItem.advertisementType.Value,
                    (bool isCompletedView) =>
                    {
                        // The lambda reads the field when the ad ends, so picking another item
                        // while the ad plays changes what gets bought.
                        BuyItem(selectedItem, isCompletedView);
                    }
                );
                // Ad entries never open the Yes/No popup.
                return;
            }

            string message = string.Empty;
            int value = 0;
            int bonus = 0;

            // The cash branch builds its text but calls BuyItem directly, so cash purchases skip
            // the Yes/No popup.
            if (selectedItem.ShopListType == eChargeShopList.Cash)
            {
                Table.delta_T_CashCharge.Data cashChargeData = kSingletonPersistent<TableManager>.Instance.cashCharge.GetData(selectedItem.TableIndex);

                if (cashChargeData != null)
                {
                    value = (int)cashChargeData.ChargeValue;

                    // The bonus rate comes from the item, not from the table row, unlike the gold
                    // and stamina branches.
                    ushort bonusRate = selectedItem.GetBonusRate();
                    bonus = GlobalFunction.GetGlobalRateToCeil(value, bonusRate, 10000);
                    
                    // The cash item name is its Android SKU.
                    this.chargingItemName = cashChargeData.AndroidSku;
                }

                // The text for cash purchases is built here but not shown, since the cash branch
                // returns before the Yes/No popup opens.
                message = string.Format(kSingletonPersistent<TableManager>.Instance.GetLanguageString(21510), value + bonus);
                // BuyItem gets no isFree value here, so it uses its default.
                BuyItem(selectedItem);

                return;
            }

            else if (selectedItem.ShopListType == eChargeShopList.Gold)
            {
                Table.delta_T_GoldCharge.Data goldChargeData = kSingletonPersistent<TableManager>.Instance.goldCharge.GetData(selectedItem.TableIndex);

                if (goldChargeData != null)
                {
                    value = (int)goldChargeData.ChargeValue;
                    bonus = GlobalFunction.GetGlobalRateToCeil(value, goldChargeData.AddBonusRate, 10000);

                    // The name holds the base amount without the bonus, for example "Gold_2000".
                    this.chargingItemName = string.Format("Gold_{0}", value);

                    // If the player lacks the cash price, the charge-cash prompt opens and no
                    // confirmation is shown.
                    if (goldChargeData.PriceCash > Global.account.userInfo.Cash)
                    {
                        // 캐쉬가 모잘라요.
                        UI_PopupManager.sCreateChargeCashContinue();
                        return;
                    }
                }

                // Gold totals are recomputed by GetGoldChargeAmount so that the VIP bonus is
                // included in the message.
                int baseGoldAmountWithoutVipBonus;
                int vipBonusGoldAmount;
                GetGoldChargeAmount((int)selectedItem.TableIndex, out baseGoldAmountWithoutVipBonus, out vipBonusGoldAmount);

                // With a VIP bonus the message shows the full total and the VIP percentage;
                // without one it shows only the base amount.
                if (vipBonusGoldAmount > 0)
                {
                    message = string.Format(kSingletonPersistent<TableManager>.Instance.GetLanguageString(21512), baseGoldAmountWithoutVipBonus + vipBonusGoldAmount, GetVipGoldChargeBonusRate().RateToPercent());
                }
                else
                {
                    message = string.Format(kSingletonPersistent<TableManager>.Instance.GetLanguageString(21509), baseGoldAmountWithoutVipBonus);
                }
            }
            // 스테미너
            else if (selectedItem.ShopListType == eChargeShopList.Stamina)
            {
                Table.delta_T_StaminaCharge.Data staminaChargeData = kSingletonPersistent<TableManager>.Instance.staminaCharge.GetData(selectedItem.TableIndex);

                if (staminaChargeData != null)
                {
                    value = (int)staminaChargeData.ChargeValue;
                    bonus = GlobalFunction.GetGlobalRateToCeil(value, staminaChargeData.AddBonusRate, 10000);

                    // Same cash check as gold: too little cash opens the charge-cash prompt and
                    // stops here.
                    if (staminaChargeData.PriceCash > Global.account.userInfo.Cash)
                    {
                        // 캐쉬가 모잘라요.
                        UI_PopupManager.sCreateChargeCashContinue();
                        return;
                    }
                }

                // Stamina messages show the charge plus the table bonus; no VIP bonus applies.
                message = string.Format(kSingletonPersistent<TableManager>.Instance.GetLanguageString(21505), value + bonus);
            }
            else if (selectedItem.ShopListType == eChargeShopList.Package ||
                selectedItem.ShopListType == eChargeShopList.ThirtyDays) // 패키지 상품
            {
                Table.delta_T_Package.Data packageData = kSingletonPersistent<TableManager>.Instance.package.GetData(selectedItem.TableIndex);
                Delta.Protocol.PackageInfo packageInfo = kSingletonPersistent<PackageStatus>.Instance.GetPackageInfo((int)selectedItem.TableIndex);

                if (packageData != null)
                {
                    // A BuyCount of 1 marks a one-time package; if the player already holds its
                    // info, a message naming the package is shown instead of buying.
                    if (packageData.BuyCount == 1)
                    {
                        if (packageInfo != null)
                        {
                            string positiveString = kSingletonPersistent<TableManager>.Instance.GetLanguageString(21516);
                            string packageName = kSingletonPersistent<TableManager>.Instance.GetLanguageString(packageData.PackageNameID);
                            string result = string.Format(positiveString, packageName);
                            UI_PopupManager.sOpenMessagePopup(kSingletonPersistent<TableManager>.Instance.GetLanguageString(10016), result);
                            return;
                        }
                    }
                    else
                    {
                        // Repeatable packages are refused only when the held info reports they are
                        // not available; with no info the purchase goes ahead.
                        if (packageInfo != null && packageInfo.IsAvailable() == false)
                        {
                            // 구매할 수 없는 판매기간
                            UI_PopupManager.sOpenMessagePopup(10016, 21515);
                            return;
                        }
                    }

                    string buyPackageFormat = kSingletonPersistent<TableManager>.Instance.GetLanguageString(21514);
                    string packageNameTemp = kSingletonPersistent<TableManager>.Instance.GetLanguageString(packageData.PackageNameID);

                    message = string.Format(buyPackageFormat, packageNameTemp);
                }
                else
                {
                    // An unknown package row ends the flow without any feedback.
                    return;
                }

                // Packages skip the Yes/No popup; the message built above is not shown.
                BuyItem(selectedItem);
                return;
            }
            else if (selectedItem.ShopListType == eChargeShopList.Eco)
            {
                Table.delta_T_EcoCharge.Data ecoChargeData = kSingletonPersistent<TableManager>.Instance.ecoCharge.GetData(selectedItem.TableIndex);

                if (ecoChargeData != null)
                {
                    // value is still 0 in this branch, so the name is always built with 0.
                    this.chargingItemName = string.Format("Eco_{0}", value);

                    if (ecoChargeData.PriceCash > Global.account.userInfo.Cash)
                    {
                        // 캐쉬가 모자랍니다.
                        UI_PopupManager.sCreateChargeCashContinue();
                        return;
                    }
                }

                // 에코칩 메세지 출력 - 산수식은 "GetEcoChargeAmount"내부에서 작성.
                int baseEcoAmountWithoutVipBonus;
                int vipBonusEcoAmount;

                // The full eco amounts, bonuses included, are worked out in GetEcoChargeAmount for
                // the confirmation text.
                GetEcoChargeAmount((int)selectedItem.TableIndex, out baseEcoAmountWithoutVipBonus, out vipBonusEcoAmount);
                if (vipBonusEcoAmount > 0)
                {
                    message = string.Format(kSingletonPersistent<TableManager>.Instance.GetLanguageString(21527), 
                        baseEcoAmountWithoutVipBonus + vipBonusEcoAmount, GetVipEcoChargeBonusRate().RateToPercent());
                }
                else
                {
                    message = string.Format(kSingletonPersistent<TableManager>.Instance.GetLanguageString(21526), 
                        baseEcoAmountWithoutVipBonus);
                }

            }
            else if (selectedItem.ShopListType == eChargeShopList.LuckyBox)
            {
                this.chargingItemName = "LuckyBox";

                // The lucky box price comes from Global.LuckyBox, not from a table row.
                if (Global.account.userInfo.Cash < Global.LuckyBox.GetPriceCash())
                {
                    // 캐쉬가 모잘라요.
                    UI_PopupManager.sCreateChargeCashContinue();
                    return;
                }

                message = kSingletonPersistent<TableManager>.Instance.GetLanguageString(20158);
            }            
            // Only the gold, stamina, eco and lucky box branches get here. The popup calls back by
            // method name on this GameObject, so OnBuyShopItemOk and OnClicked_Cancel must keep
            // their names.
            UI_PopupManager.sOpen_YesNoMessagePopup(kSingletonPersistent<TableManager>.Instance.GetLanguageString(10016), message, gameObject, "OnBuyShopItemOk", "OnClicked_Cancel");
        }
    }


    /// <summary>
    /// 구매 실행 
    /// </summary>
    /// <param name="item"></param>
    void BuyItem(UI_ChargeShopItem item, bool isFree = false)
    {
        // A null item does nothing.
        if (null != item)
        {
            // 게스트 유저이면, 잘못된 구매임을 고지
            if (Global.account.isReviewAccount)
            {
                // For accounts flagged isReviewAccount, gold and stamina buy at once. Every other
                // type first shows a notice, and its confirmation runs OnGuestPurchaseConfirm with
                // the same item.
                switch(item.ShopListType)
                {
                    case UI_ChargeShopPopup.eChargeShopList.Gold:
                        StartCoroutine(cChargeGold(item.TableIndex, isFree));
                        break;

                    case UI_ChargeShopPopup.eChargeShopList.Stamina:
                        StartCoroutine(cChargeStamina(item.TableIndex, isFree));
                        break;

                    // The notice calls OnGuestPurchaseConfirm by name and passes the item along,
                    // so that method's name and signature must stay as they are.
                    default:
                        UI_PopupManager.sOpenMessagePopup("알림", 
                                                            "게스트 계정으로 결제한 정보는 앱 삭제 및 기기 변경 시 복구할 수 없으니 유의하시기 바랍니다.", 
                                                            gameObject, "OnGuestPurchaseConfirm", false, item);
                        break;
                }
                // Flagged accounts never reach the normal dispatch below.
                return;
            }

            // Each type gets its own coroutine. Packages and the lucky box take no isFree flag, so
            // ad items of those types would be bought as normal.
            if (item.ShopListType == eChargeShopList.Cash)
            {
                StartCoroutine(cChargeCash(item.TableIndex, isFree));
            }
            else if (item.ShopListType == eChargeShopList.Gold)
            {
                StartCoroutine(cChargeGold(item.TableIndex, isFree));
            }
            else if (item.ShopListType == eChargeShopList.Stamina)
            {
                StartCoroutine(cChargeStamina(item.TableIndex, isFree));
            }
            else if (item.ShopListType == eChargeShopList.Package || 
                item.ShopListType == eChargeShopList.ThirtyDays) // 패키지 상품
            {
                // Package and period package purchases share one coroutine.
                StartCoroutine(cChargePackage(item.TableIndex));
            }
            else if(item.ShopListType == eChargeShopList.Eco)
            {
                StartCoroutine(cChargeEco((int)item.TableIndex, isFree));
            }
            else if(item.ShopListType == eChargeShopList.LuckyBox)
            {
                StartCoroutine(cLuckyBoxOpen());
            }
            else
            {
                // Only reached by None or Type_End, which no shop item is set to.
                Debug.LogErrorFormat("[UI_ChargeShopPopup] BuyItem, Unknown eChargeShopList ({0}).", item.ShopListType);
            }
        }
    }

    public void OnGuestPurchaseConfirm(UI_ChargeShopItem item)
    {
        // 버튼 팝업 닫기 
        UI_PopupManager.sClose();

        // isFree is always false here, so free ad purchases never take this route.
        if (item.ShopListType == eChargeShopList.Cash)
        {
            StartCoroutine(cChargeCash(item.TableIndex, isFree: false)); //! 실제 구매 처리
        }
        else if (item.ShopListType == eChargeShopList.Gold)
        {
            StartCoroutine(cChargeGold(item.TableIndex, isFree: false)); //! 실제 구매 처리
        }
        else if (item.ShopListType == eChargeShopList.Stamina)
        {
            StartCoroutine(cChargeStamina(item.TableIndex, isFree: false)); //! 실제 구매 처리
        }
        else if (item.ShopListType == eChargeShopList.Package ||
            item.ShopListType == eChargeShopList.ThirtyDays) // 패키지 상품
        {
            StartCoroutine(cChargePackage(item.TableIndex));    //! 실제 구매 처리
        }
        else if (item.ShopListType == eChargeShopList.Eco)
        {
            StartCoroutine(cChargeEco((int)item.TableIndex, isFree: false)); //! 실제 구매 처리
        }
        else if (item.ShopListType == eChargeShopList.LuckyBox)
        {
            StartCoroutine(cLuckyBoxOpen());
        }
    }

    /// <summary>
    /// 예를 눌렀을 때 From 구매확인처리
    /// </summary>
    private void OnBuyShopItemOk()
    {
        // 버튼 팝업 닫기 
        UI_PopupManager.sClose();

        // Uses the item stored by OnBuyShopItem before the popup opened.
        BuyItem(selectedItem);
    }

    /// <summary>
    /// 버튼 팝업 중 거절
    /// </summary>
    private void OnClicked_Cancel()
    {
        // Closes the popup; nothing is bought.
        UI_PopupManager.sClose();
    }

    /// <summary>
    /// 로딩바 실행
    /// </summary>
	private void StartLoadingCircle()
	{
		// Shared with OnEvent_Charge, which stops the circle when a charge response arrives.
		UI_PopupManager.sStartLoadingCircle();
	}

    /// <summary>
    /// 로딩바 정지
    /// </summary>
	private void StopLoadingCircle()
	{
		// Each caller must make sure this runs after every StartLoadingCircle, or the circle stays
		// up.
		UI_PopupManager.sStopLoadingCircle();
	}

    /// <summary>
    /// 캐쉬 충전 처리 -> 결제/패키지 정보 요청
    /// </summary>
    /// <param name="tIndex"></param>
    /// <returns></returns>
    IEnumerator cChargeCash(uint tIndex, bool isFree = false)
    {
        // Logged on every call, with the index and the free flag.
        Debug.LogFormat("[UI_ChargeShopPopup] cChargeCash (tIndex : {0}, isFree : {1})", tIndex, isFree);

        // Only paid requests go to the store; free ones always go straight to the server.
        if (!isFree)
        {
            // On devices the store purchase runs as a nested coroutine, and its result is handled
            // outside this method.
            if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer)
            {
                StartLoadingCircle();
                // The purchase type and table index are passed through, so the index must be a
                // valid cash charge row.
                yield return IAPManager.InitiatePurchase(Delta.Protocol.PurchaseReq.ePurchaseType.CashCarge, tIndex);
                StopLoadingCircle();
                // Ends here so a device purchase never also sends the server charge request below.
                yield break;
            }
        }

        // A paid request on a platform that is neither a device nor an editor matches neither
        // branch and does nothing.
        if (isFree || 
            Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXEditor)
        {
            StartLoadingCircle();

            // The loading circle started above is stopped by OnEvent_Charge when the response
            // arrives.
            Protocol_CHARGE_Cash protocol = Protocol_CHARGE_Cash.Send(new Delta.Protocol.CashChargeReq()
            {
                tiIndex = (int)tIndex,
                Type = 0,   // 임시
                IsFree = Convert.ToInt32(isFree),

            }, OnEvent_Charge);

            // Waits until the protocol reports done, so the coroutine ends only after the
            // response.
            while (!protocol.bDone)
            {
                yield return protocol.Wait();
            }
        }
    }

    //! VIP 레벨 업 이벤트 처리
    void Event_VipLevelUp(UnityEngine.Object param, UnityEngine.Object param2)
    {
        // Raised through EventMan, so it also fires when the level-up comes from cChargePackage in
        // this same class.
        GameObject levelUpPopup = UI_PopupManager.sOpen("UI/UI_LevelUpPremium_Popup");
        if (null != levelUpPopup)
        {
            UI_LevelUpPremiumPopup popup = levelUpPopup.GetComponent<UI_LevelUpPremiumPopup>();
            if (null != popup)
            {
                // The popup opens even at level 0, but its level is set only when the level is
                // above zero.
                if (Global.account.userInfo.VipLevel > 0)
                {
                    popup.SetPremiumLevel(Global.account.userInfo.VipLevel);
                }
            }
        }
    }


    /// <summary>
    /// Eco 충전 처리 -> 결제/
    /// </summary>
    /// <param name="productItemIndex"> 상품리스트에서 고유값 ID (PK) </param>
    /// <returns></returns>
    IEnumerator cChargeEco(int productItemIndex, bool isFree = false)
    {
        // The request also shows its own loading circle, and the one started here is stopped at
        // the end whatever the outcome.
        StartLoadingCircle();

        ServerRequest<Delta.Protocol.EcoChargeReq, Delta.Protocol.EcoChargeRes> protocol =
            new ServerRequest<Delta.Protocol.EcoChargeReq, Delta.Protocol.EcoChargeRes>();

        // With error popups turned on, a failed request shows its own error message and this
        // method only stops the circle.
        protocol.showLoadingCircle = true;
        protocol.openErrorMsgBoxWhenReqFailed = true;
        protocol.req.tiIndex = productItemIndex;
        protocol.req.IsFree = Convert.ToInt32(isFree);

        // Suspends until the server answers.
        yield return protocol.Send();

        if (protocol.IsSuccess())
        {
            ValuePotionManager.TrackEvent("ChargeShop", "Eco", "Success", 1);
            // The server may send a next free-use time and today's free count; each updates the ad
            // manager's EcoCharge limits only when present.
            if (protocol.res.FreeOpenNextUnixTime != null)
            {
                kSingletonPersistent<AdsManager>.Instance.UpdatePlayableTime(Delta.Protocol.GetAdUserTagReq.eType.EcoCharge, TimeUtility.FromUnixTimeToDateTime(protocol.res.FreeOpenNextUnixTime.Value));
            }

            if (protocol.res.FreeRewardTodayCount != null)
            {
                kSingletonPersistent<AdsManager>.Instance.UpdatePlayableCount(Delta.Protocol.GetAdUserTagReq.eType.EcoCharge, (int)protocol.res.FreeRewardTodayCount);
            }
            
            if (protocol.res.Cash != null)
            {
                // UpdateCash returns the change against the old balance, so a negative value is
                // cash spent, tracked as a positive amount.
                int earnedCash = Global.account.UpdateCash(protocol.res.Cash.Value);

                // Only spending is tracked; an unchanged or higher balance logs nothing.
                if (earnedCash < 0)
                {
                    ValuePotionManager.TrackEvent("Gem_Spend", "Charge_Eco", "", (float)-earnedCash);
                }
            }

            // The eco balance is replaced by the server value, and the returned change is used
            // only to track free ad rewards.
            int earnedEco = Global.account.UpdateEco(protocol.res.Eco);

            // Only free ad charges track the eco supply, and only when it rose.
            if (isFree)
            {
                if (earnedEco > 0)
                {
                    ValuePotionManager.TrackEvent("EcoPoint_Supply", "Ad", "", earnedEco);
                }
            }          
            
            // Refreshes the top bar's cash, eco and stamina counters after the balances change.
            UI_AccountTopInfo.sUpdateMoveToCash(true);
            UI_AccountTopInfo.sUpdateMoveToEcoPoint(true);
            UI_AccountTopInfo.sUpdateStaminaAndRecharge(true);

            // Re-reads the VIP level and experience, which the purchase may have raised.
            SetInfo();

            // 업적완료 OR 미션완료가 있는 경우
            if (protocol.res.AchList != null && protocol.res.AchList.Length > 0)
            {
                GlobalFunction.OnRecvAchievementComplete(new List<Delta.Protocol.AchievementBriefInfo>(protocol.res.AchList));
                GlobalFunction.ShowContentPopup_Achievement(protocol.res.AchList);
            }

            if (protocol.res.missionCompleted != null)
            {
                kSingletonPersistent<MissionManager>.Instance.OnRecvCompleteMission(protocol.res.missionCompleted);
            }
        }

        // Runs whether the request succeeded or failed.
        StopLoadingCircle();
    }


    /// <summary>
    /// 골드 충전 처리 -> 결제/
    /// </summary>
    /// <param name="tIndex"> 상품리스트에서 고유값 ID (PK) </param>
    /// <returns></returns>
    IEnumerator cChargeGold(uint tIndex, bool isFree = false)
    {
        // Stopped by OnEvent_Charge when the response arrives, not by this coroutine.
        StartLoadingCircle();

        // There is no store path for gold; every request goes to the server and is paid in cash,
        // unless isFree is set.
        Protocol_CHARGE_Gold protocol = Protocol_CHARGE_Gold.Send(new Delta.Protocol.GoldChargeReq()
        {
            tiIndex = (int)tIndex,
            IsFree = Convert.ToInt32(isFree),

        }, OnEvent_Charge);

        // The loop ends once the protocol is done.
        while (!protocol.bDone)
        {
            yield return protocol.Wait();
        }
    }

    /// <summary>
    /// 스태미너 충전 처리 -> 결제/
    /// </summary>
    /// <param name="tIndex"> 상품리스트에서 고유값 ID (PK) </param>
    /// <returns></returns>
    IEnumerator cChargeStamina(uint tIndex, bool isFree = false)
    {
        // Like gold, stamina charges always go through the server and rely on OnEvent_Charge to
        // stop the circle.
        StartLoadingCircle();

        Protocol_CHARGE_Stamina protocol = Protocol_CHARGE_Stamina.Send(new Delta.Protocol.StaminaChargeReq()
        {
            tiIndex = (int)tIndex,            
            IsFree = Convert.ToInt32(isFree),

        }, OnEvent_Charge);

        while (!protocol.bDone)
        {
            yield return protocol.Wait();
        }
    }

    /// <summary>
    /// 패키지 충전 처리 -> 결제/패키지 정보 요청
    /// </summary>
    /// <param name="tIndex"></param>
    /// <returns></returns>
    IEnumerator cChargePackage(uint tIndex)
    {
        // On devices the package index comes from selectedItem, not from tIndex, so selectedItem
        // must still hold the package being bought.
        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer)
        {
            StartLoadingCircle();

            // A missing package row only stops the loading circle.
            var packageData = kSingletonPersistent<TableManager>.Instance.package.GetData(selectedItem.TableIndex);
            if (packageData != null)
            {
                // The store purchase runs as a nested coroutine, and its result is handled outside
                // this method.
                yield return IAPManager.InitiatePurchase(Delta.Protocol.PurchaseReq.ePurchaseType.PackageBuy, selectedItem.TableIndex);
                StopLoadingCircle();
            }
            else
            {
                StopLoadingCircle();
            }
        }

        // Editor runs skip the store and buy straight through the server, so packages can be
        // tested without real payments.
        if (Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXEditor)
        {
            StartLoadingCircle();

            ServerRequest<Delta.Protocol.PackageBuyReq, Delta.Protocol.PackageBuyRes> protocol = 
                new ServerRequest<Delta.Protocol.PackageBuyReq, Delta.Protocol.PackageBuyRes>();

            // A failed request opens its own error popup, and only the circle is stopped.
            protocol.openErrorMsgBoxWhenReqFailed = true;
            protocol.req.tableIndex = (int)tIndex;
            yield return protocol.Send();

            // On success the VIP state, the package status and the success message are all updated
            // from the response.
            if(protocol.IsSuccess())
            {
                // VIP 레벨 갱신
                if (protocol.res.VipLevel > 0)
                {
                    // A VipLevel of 0 in the response leaves the current level alone; a positive
                    // value is stored, logged and broadcast.
                    Global.account.userInfo.VipLevel = protocol.res.VipLevel;
                    ValuePotionManager.TrackEvent("Premium_User", string.Format("Pr_{0}", protocol.res.VipLevel), Global.account.userInfo.GetUserLevelStringForMetric());
                    // The event reaches Event_VipLevelUp, which opens the level-up popup.
                    EventMan.sSendEvent(Global.EvMan_VipLevelUp);
                }

                // VIP 경험치 갱신
                Global.account.userInfo.VipExp = protocol.res.VipExp;

                // 패키지 정보 갱신
                kSingletonPersistent<PackageStatus>.Instance.AddPackageInfo(protocol.res.Info);

                // 성공 메세지
                var packageData = kSingletonPersistent<TableManager>.Instance.package.GetData((uint)protocol.res.Info.tableIndex);
                // The message names the package from the response's table index, which may differ
                // from tIndex.
                if (packageData != null)
                {
                    string packageName = kSingletonPersistent<TableManager>.Instance.GetLanguageString(packageData.PackageNameID);
                    string positiveString = kSingletonPersistent<TableManager>.Instance.GetLanguageString(21517);
                    string message = string.Format(positiveString, packageName);

                    UI_PopupManager.sOpenMessagePopup(kSingletonPersistent<TableManager>.Instance.GetLanguageString(10016), message);
                }
            }

            StopLoadingCircle();
        }

        // Listeners are told on every platform and whatever the outcome, right after the request
        // flow above ends.
        if (onPackageBuy != null)
        {
            onPackageBuy(tIndex);
        }

        yield break;
    }

    /// <summary>
    /// 럭키 박스 Open 시작
    /// </summary>
    /// <returns></returns>
    public static IEnumerator cLuckyBoxOpen()
    {
        // Static, so it can run from any MonoBehaviour; it uses no instance state.
        ServerRequest<Delta.Protocol.LuckyBoxOpenReq, Delta.Protocol.LuckyBoxOpenRes> protocol = 
            new ServerRequest<Delta.Protocol.LuckyBoxOpenReq, Delta.Protocol.LuckyBoxOpenRes>();

        // The request shows its own loading circle and error popups, so this method adds neither.
        protocol.showLoadingCircle = true;
        protocol.openErrorMsgBoxWhenReqFailed = true;

        yield return protocol.Send();

        // 성공
        if (protocol.IsSuccess())
        {
            // The response carries the new total; UpdateCash stores it and returns the difference
            // from the old balance.
            int earnedCash = Global.account.UpdateCash((int)protocol.res.UserCash);
            UI_AccountTopInfo.sUpdateMoveToCash(true);

            // 팝업 생성
            GameObject component = UI_PopupManager.sOpen("UI/UI_LuckyBox_Open");
            // The result popup gets the whole response only when it opened and has the expected
            // component.
            if (component != null)
            {
                UI_LuckyBox_Open luckyBoxPopup = component.GetComponent<UI_LuckyBox_Open>();
                if (luckyBoxPopup != null)
                {
                    luckyBoxPopup.SetResult(protocol.res);
                }
            }

            // XX캐쉬 소비 로그
            if (earnedCash > 0)
            {
                ValuePotionManager.TrackEvent("Gem_Spend", "LuckyBox", "", (float)-earnedCash);
            }
        }        
    }

    #region - Purchase Activation & Failure
    /// <summary>
    /// 충전 응답 처리 -> 재화 표시 갱신
    /// </summary>
    /// <param name="protocol"></param>
    /// <param name="success"></param>
    void OnEvent_Charge(object protocol, bool success)
    {
        // Runs for gold, stamina and server cash charges, and stops the circle that their
        // coroutines started, whether the charge succeeded or failed.
        StopLoadingCircle();

        // A failure only stops the circle; no displays are refreshed.
        if (success)
        {
            UI_AccountTopInfo.sUpdateMoveToCash(true);
            UI_AccountTopInfo.sUpdateMoveToGold(true);
            UI_AccountTopInfo.sUpdateStaminaAndRecharge(true);

            SetInfo();
        }
    }
    #endregion - Purchase Activation & Failure

    //! 충전 리스폰스
    public void OnCashChargeRes(bool success, int errorCode)
    {
        // On success SetInfo refreshes the VIP texts; on failure the error code is used as a
        // language string id for the message.
        if (success)
        {
            SetInfo();
        }
        else
        {
            UI_PopupManager.sOpenMessagePopup(10016, (uint)errorCode);
        }
    }

    /// <summary>
    /// Returns whether the item was placed; callers set up the item only when this is true, so a
    /// missing prefab or a missing root is skipped quietly.
    /// </summary>
    private bool SetRootTransform(UI_ChargeShopItem component, Transform rootTransform)
    {
        // Both the item and the root must exist; if either is null, nothing moves.
        bool hasSetRootTransfrom = (component != null && rootTransform != null);
        if (hasSetRootTransfrom)
        {
            component.transform.SetParent(rootTransform);
            component.transform.localScale = Vector3.one;
        }
        return hasSetRootTransfrom;
    }

    
    /// <summary>
    /// LuckyBox shares the Package list, so its request is mapped to the Package slot before
    /// indexing.
    /// </summary>
    private Transform GetRootTransform(eChargeShopList indexer)
    {
        // LuckyBox는 Package에 리스트에 들어간다.
        if (indexer == eChargeShopList.LuckyBox)
        {
            indexer = eChargeShopList.Package;
        }        

        Transform returnValue = null;
        // An empty or unassigned array returns null, and SetRootTransform then skips the item.
        if (itemListTransform != null && itemListTransform.Length > 0)
        {
            returnValue = itemListTransform[(int)indexer];
        }
        return returnValue;
    }

    /// <summary>
    /// Hands control to IAPManager's custom payment method.
    /// </summary>
    public void OnCustomPaymentButtonClick()
    {
        kSingletonPersistent<IAPManager>.Instance.ExecuteCustomPaymentMethod();
    }

    /// <summary>
    /// A non-null argument overrides the event check; null means follow the current cash discount
    /// event.
    /// </summary>
    private void UpdateDiscountEnabled(bool? forceIsEnabled = null)
    {
        bool isEnabled = false;

        // Gold, stamina and eco pass false so the panel is hidden on those tabs.
        if (forceIsEnabled != null)
        {
            isEnabled = (bool)forceIsEnabled;
        }
        else
        {
            // With no cash discount event registered, the panel stays hidden.
            Delta.Protocol.Event cashDiscountEvent = Global.eventManager.FindEventInfo(Delta.Protocol.Event.eType.CashDiscount);
            if (cashDiscountEvent != null)
            {
                isEnabled = cashDiscountEvent.IsEnabled();
            }
        }        

        // Only the panel's active state changes here; discountRateLabel and discountPeriodLabel
        // are not touched.
        UnityHelper.SetActive(discountPanel, isEnabled);
    }

    private delegate void OnRecv(string response);
    public delegate void OnPackageBuy(uint pkgIndex);
    /// <summary>
    /// Called by cChargePackage at its end with the table index it was given, on every platform and
    /// whether or not the purchase succeeded.
    /// </summary>
    public OnPackageBuy onPackageBuy;
}
