/*
 * Shows one message popup and turns its button clicks into SendMessage calls on a receiver object.
 * Each Set method stores the popup type, the receiver, the method names and an optional parameter
 * in fields, shows the matching buttons and fills the labels. The Clicked handlers later read
 * those same fields. Without a receiver (or, for Yes, without a method name), the Ok, Yes and back
 * handlers close the most recent popup through UI_PopupManager instead. If HideLoadingCircle runs
 * before Start, Start and OnDestroy hide the manager's loading circle and then restore it as a
 * pair.
 */
using UnityEngine;

public class UI_MessagePopup : MonoBehaviour
{
	// OK 등록 함수명
	string OK_EventFunctionName = string.Empty;

	// YesOrNo 등록 함수명 (Yes/No)
	string YES_EventFunctionName = string.Empty;
	/// <summary>
	/// Both names start empty; the Yes and No handlers send nothing while the name they need is
	/// empty.
	/// </summary>
	string NO_EventFunctionName = string.Empty;

	// 서버점검 에러메세지팝업 버튼(ok버튼이 일단 사라짐)
	public UIButton Button_ErrorReport;
	/// <summary>
	/// Read only by Clicked_ErrorReportButton, which passes it to DebugLogFile.Send together with
	/// eventGameObject.
	/// </summary>
	string ERRORREPORT_EventFunctionName = string.Empty;

	// 스테미너 충전메세지 팝업 버튼(ok버튼이 일단 사라짐. 대신 요청하기 버튼이 생김)
	string requestChargeEventFunctionName = string.Empty;

    // 메세지 팝업 타입
    enum eMessageType
    {
        /// <summary>
        /// Clicked_BackButton treats only Type_Ok and Type_YesOrNo specially; every other type just
        /// closes the most recent popup.
        /// </summary>
        Type_Ok,
        Type_YesOrNo,
        Type_UnlockGoldOrCash,
		Type_ErrorReport,
		Type_StaminaCharge,
    }

    //
    // UI 정의
    //
    public Camera popupCamera;
    public UILabel title;
    public UILabel message;
    public UIButton Button_Ok;
    public UIButton Button_Yes;
    public UIButton Button_No;
    public UIButton Button_UnlockGold;
    public UIButton Button_UnlockCash;
    public UIButton Button_RequestStamina;
	public UIButton Button_BackButton;		//일반 백버튼

	public UIButton Button_Exit;			//점검메세지 나갈때  사용하는 버튼임
	public UIButton Button_Advertisement;
	public UIButton Button_Facebook;

    public UILabel  label_Ok;
    public UILabel  label_Yes;
    public UILabel  label_No;
    public UILabel  label_UnlockGold;
    public UILabel  label_UnlockCash;

    /// <summary>
    /// Only Set_ExpandBagMessagePopup activates this widget; no method here deactivates it.
    /// </summary>
    public GameObject   bagExpandCountRootWidget;
    public UILabel      bagExpandCurrCount;
    public UILabel      bagExpandNextCount;

    GameObject  eventGameObject;            // 이벤트 호출 오브젝트
    object      paramObject;                // 이벤트로 보낼 파라메터
    eMessageType currentMessageType;        // 현재 팝업타입

    bool        hideLoadingCircle = false;  // UI_PopupManager로 자동 생성되는 팝업일 때 하나의 팝업이 로딩중... 문구가 생성되는게 출력되지 않도록 설정합니다.

    /// <summary>
    /// Loads the default Ok, Yes and No captions from language table ids and skips any null label;
    /// the Set methods may overwrite these captions later.
    /// </summary>
    void Awake()
    {
        if (null != label_Ok)
        {
            label_Ok.text = kSingletonPersistent<TableManager>.Instance.GetLanguageString(10027);
        }
        if (null != label_Yes)
        {
            label_Yes.text = kSingletonPersistent<TableManager>.Instance.GetLanguageString(10028);
        }
        if (null != label_No)
        {
            label_No.text = kSingletonPersistent<TableManager>.Instance.GetLanguageString(10029);
        }
    }

    void Start()
    {
        //
        // 수동으로 생성되는 팝업은 카메라를 비활성화 시켜줍니다.
        //
        UI_PopupInfo uiPopupInfo = GetComponent<UI_PopupInfo>();
        if (null != uiPopupInfo)
        {
            // When usingUICamera is false, the popup's own camera is switched off, the same check
            // UI_PopupManager.Open makes.
            if (false == uiPopupInfo.usingUICamera && null != uiPopupInfo.uiCamera)
            {
                UnityHelper.SetActive(uiPopupInfo.uiCamera.gameObject, false);
            }
        }

        // UI_PopupManager.Open sends HideLoadingCircle right after Instantiate, before Start runs,
        // so the flag is already set here; this raises the manager's hide count, and OnDestroy
        // lowers it again.
        if (hideLoadingCircle)
        {
            UI_PopupManager.sShowLoadingCircle(false);
        }
    }

    //
    // 수동/자동 생성되는 팝업을 삭제할 때
    // 하나의 로딩 문구로 표시하기 위해서 갱신해둡니다. (Hide는 기존 로딩문구 Destory 시도)
    //
    void OnDestroy()
    {
        // The loading circle returns only when the hide count reaches zero and at least one
        // loading request is still open.
        if (hideLoadingCircle)
        {
            UI_PopupManager.sShowLoadingCircle(true);
        }
    }

    //
    // 확인 팝업 타입 설정
    //
    public void Set(string newTitle, string newMessage, GameObject newEventGameObject = null, string newOkEventFunctionName = "", object _paramObject = null, string ok = "")
    {
        currentMessageType = eMessageType.Type_Ok;
        // Overwritten on every call; when it is null, the Ok handler calls the receiver method
        // with no argument.
        paramObject = _paramObject;

        eventGameObject = newEventGameObject;
        OK_EventFunctionName = newOkEventFunctionName;

        // Only the Ok button is turned on among these five; other buttons such as error report,
        // request and ad are left as they are.
        UnityHelper.SetActive(Button_Ok, true);
        UnityHelper.SetActive(Button_Yes, false);
        UnityHelper.SetActive(Button_No, false);
        UnityHelper.SetActive(Button_UnlockCash, false);
        UnityHelper.SetActive(Button_UnlockGold, false);

        // A Unity object in a bool test is false when it is null or destroyed, so a missing label
        // is skipped.
        if(title)
            title.text = newTitle;

        if(message)
            message.text = newMessage;

		// An empty ok argument keeps the caption Awake loaded.
		if (label_Ok != null && false == string.IsNullOrEmpty(ok))
		{
			label_Ok.text = ok;
		}
    }

	//
	// Yes/No 팝업 타입 설정
	//
	public void Set_YesNo(string newTitle, string newMessage, GameObject newEventGameObject = null, string newYesEventFunctionName = "", string newNoEventFunctionName = "", object _paramObject = null , string yes="", string no="")
    {
        //
        // 타입 설정
        //
        currentMessageType = eMessageType.Type_YesOrNo;
        paramObject = _paramObject;

        //
        // Yes/No 설정
        //
        eventGameObject = newEventGameObject;
        // The Yes and No handlers look these names up when the button is clicked, not when they
        // are set.
        YES_EventFunctionName = newYesEventFunctionName;
        NO_EventFunctionName = newNoEventFunctionName;

        UnityHelper.SetActive(Button_Ok, false);
        UnityHelper.SetActive(Button_Yes, true);
        UnityHelper.SetActive(Button_No, true);
        UnityHelper.SetActive(Button_UnlockCash, false);
        UnityHelper.SetActive(Button_UnlockGold, false);

        //
        // 텍스트 설정
        //
        if(title)
            title.text = newTitle;

        if(message)
            message.text = newMessage;

		if (label_Yes != null && false == string.IsNullOrEmpty(yes))
		{
			label_Yes.text = yes;
		}

		// An empty no argument keeps the default caption from Awake; the same holds for yes above.
		if (label_No != null && false == string.IsNullOrEmpty(no))
        {
			label_No.text = no;
		}
    }

    //
    // Gold/Cash 언락 가능일 때 팝업타입 설정
    //
    public void Set_UnlockGoldOrCash(string newTitle, string newMessage, int gold, int cash, GameObject newEventGameObject = null, string newYesEventFunctionName = "", string newNoEventFunctionName = "", object _paramObject = null)
    {
        //
        // 타입 설정
        //
        currentMessageType = eMessageType.Type_UnlockGoldOrCash;
        paramObject = _paramObject;

        //
        // Yes/No 설정
        //
        eventGameObject = newEventGameObject;
        // In this type the Yes and No buttons are hidden; the Gold button sends the Yes name and
        // the Cash button sends the No name.
        YES_EventFunctionName = newYesEventFunctionName;
        NO_EventFunctionName = newNoEventFunctionName;

        UnityHelper.SetActive(Button_Ok, false);
        UnityHelper.SetActive(Button_Yes, false);
        UnityHelper.SetActive(Button_No, false);
        UnityHelper.SetActive(Button_UnlockCash, true);
        UnityHelper.SetActive(Button_UnlockGold, true);

        //
        // 텍스트 설정
        //
        if(title)
            title.text = newTitle;

        if(message)
            message.text = newMessage;

        // The cash amount goes to the cash label and the gold amount to the gold label, each
        // passed through UIUtility.ToStringWithComma.
        if (label_UnlockCash)
            label_UnlockCash.text = UIUtility.ToStringWithComma(cash);

        if(label_UnlockGold)
            label_UnlockGold.text = UIUtility.ToStringWithComma(gold);
    }

    //
    // 가방 확장 설정
    //
    public void Set_ExpandBagMessagePopup(int title, int message, int cost, int currBagSize, int nextBagSize, GameObject newEventGameObject = null, string newYesEventFunctionName = "", string newNoEventFunctionName = "", object _paramObject = null)
    {
        // Uses the Yes/No type, so the back button runs Button_No's onClick delegates.
        currentMessageType = eMessageType.Type_YesOrNo;
        paramObject = _paramObject;

        eventGameObject = newEventGameObject;

        YES_EventFunctionName = newYesEventFunctionName;
        NO_EventFunctionName = newNoEventFunctionName;

        UnityHelper.SetActive(Button_ErrorReport, false);
        UnityHelper.SetActive(Button_Ok, false);
        UnityHelper.SetActive(Button_UnlockCash, false);
        UnityHelper.SetActive(Button_UnlockGold, false);
        UnityHelper.SetActive(Button_Yes, true);
        UnityHelper.SetActive(Button_No, true);

        // The int parameters title and message hide the label fields, so this. is needed; the ints
        // are language table ids cast to uint.
        if(null != this.title)
            this.title.text = kSingletonPersistent<TableManager>.Instance.GetLanguageString((uint)title);
        
        if(null != this.message)
            this.message.text = string.Format( kSingletonPersistent<TableManager>.Instance.GetLanguageString((uint)message), cost);

        UnityHelper.SetActive(bagExpandCountRootWidget, true);
        if (null != bagExpandCurrCount)
            bagExpandCurrCount.text = UIUtility.ToStringWithComma(currBagSize);
        if (null != bagExpandNextCount)
            bagExpandNextCount.text = UIUtility.ToStringWithComma(nextBagSize);
    }

    //
    // 공용서버가 서버점검중일 때의 처리, 설정
    //
    public void SetAsErrorReport(string title, string msg, GameObject eventGameObject = null, string errorReportEventFunctionName = "", string yesEventFunctionName = "")
    {
        // paramObject is not reset here, so Yes sends whatever an earlier call on this instance
        // stored, which is null on a fresh popup.
        currentMessageType = eMessageType.Type_ErrorReport;
        
        this.eventGameObject = eventGameObject;
        ERRORREPORT_EventFunctionName = errorReportEventFunctionName;
        YES_EventFunctionName = yesEventFunctionName;

        // Yes gets the caption id that Awake gives the Ok label; the Ok button is hidden in this
        // type.
        label_Yes.text = kSingletonPersistent<TableManager>.Instance.GetLanguageString(10027);

        UnityHelper.SetActive(Button_Ok, false);
        UnityHelper.SetActive(Button_ErrorReport, true);
        UnityHelper.SetActive(Button_Yes, true);
        UnityHelper.SetActive(Button_No, false);
        UnityHelper.SetActive(Button_UnlockCash, false);
        UnityHelper.SetActive(Button_UnlockGold, false);

        if(this.title != null)
            this.title.text = title;

        if(message != null)
            message.text = msg;
    }

    //
    // 스테미너 충전확인 팝업 설정
    //
    public void SetAsStaminaCharge(string title, string message, GameObject eventGameObject = null, string requestEventFunctionName = "", string chargeEventFunctionName = "")
    {
        currentMessageType = eMessageType.Type_StaminaCharge;

        this.eventGameObject = eventGameObject;
        // The request button sends this name through Clicked_RequestStaminaButton, while the Yes
        // button sends the charge name through Clicked_Yes_Button.
        requestChargeEventFunctionName = requestEventFunctionName;
        YES_EventFunctionName = chargeEventFunctionName;

        string yes = kSingletonPersistent<TableManager>.Instance.GetLanguageString(28529);
        Util_NGUI.Label_SetText(label_Yes, yes);

        string request = kSingletonPersistent<TableManager>.Instance.GetLanguageString(28525);
        Util_NGUI.Label_SetText(label_Yes, yes);
        Util_NGUI.Label_SetText(label_requestStaminaToFriend, request);

        UnityHelper.SetActive(Button_Ok, false);
        UnityHelper.SetActive(Button_ErrorReport, false);
        UnityHelper.SetActive(Button_Yes, true);            // 충전하기       
        UnityHelper.SetActive(Button_No, false);
        UnityHelper.SetActive(Button_UnlockCash, false);
        UnityHelper.SetActive(Button_UnlockGold, false);

        UnityHelper.SetActive(Button_RequestStamina, true);

        // Label_SetText is used instead of a null check; the title and message parameters hide the
        // fields of the same name.
        Util_NGUI.Label_SetText(this.title, title);
        Util_NGUI.Label_SetText(this.message, message);
    }

	public UILabel label_requestStaminaToFriend;

	//
	// 광고 팝업 설정
	//
	public void SetAdvertisement(bool advertisementEnabled, string title, string message, GameObject gameObject = null, string yes = null, string no = null, string advertisement = null)
	{
		// The gameObject parameter hides the component's own gameObject property, so the receiver
		// here is the caller's object.
		this.eventGameObject = gameObject;
		this.YES_EventFunctionName = yes;
		this.NO_EventFunctionName = no;
		// Read by OnAdButtonClicked; paramObject is left as it was, so it stays null unless an
		// earlier Set call stored a value.
		this.advertisementMethodName = advertisement;

		// The Yes/No type makes the back button run Button_No's delegates.
		this.currentMessageType = eMessageType.Type_YesOrNo;

		Util_NGUI.Label_SetText(this.title, title);
		Util_NGUI.Label_SetText(this.message, message);

		UnityHelper.SetActive(Button_Advertisement, true);
		// The ad button is activated in every case; advertisementEnabled only goes to
		// Util_NGUI.Button_SetEnableWithCollider.
		Util_NGUI.Button_SetEnableWithCollider(Button_Advertisement, advertisementEnabled);

		UnityHelper.SetActive(Button_ErrorReport, false);
		UnityHelper.SetActive(Button_No, true);

		UnityHelper.SetActive(Button_Ok, false);
		UnityHelper.SetActive(Button_RequestStamina, false);
		UnityHelper.SetActive(Button_UnlockCash, false);
		UnityHelper.SetActive(Button_UnlockGold, false);
		UnityHelper.SetActive(Button_Yes, true);
	}

    //
    // UI 버튼에서 호출되는 Yes/No/Unlock/Cash 버튼 클릭 이벤트들
    //
    // [Ok] 버튼 클릭
    public void Clicked_OkButton()
    {
        if (null != eventGameObject)
        {
            // With a receiver but an empty name, nothing is sent and the popup stays open.
            if (false == string.IsNullOrEmpty(OK_EventFunctionName))
            {
                if (null == paramObject)
                {
                    // SendMessage with default options logs an error when no component on the
                    // receiver has this method.
                    eventGameObject.SendMessage(OK_EventFunctionName);
                }
                else
                {
                    // The receiver's method must take one parameter that can accept paramObject.
                    eventGameObject.SendMessage(OK_EventFunctionName, paramObject);
                }
            }
        }
        else
        {
            // Close removes the most recently opened popup in UI_PopupManager's list.
            UI_PopupManager.single.Close();
        }
    }
   
    // [Yes] 버튼 클릭
    public void Clicked_Yes_Button()
    {
        // A missing receiver or an empty Yes name closes the popup instead of sending.
        if (null != eventGameObject && false == string.IsNullOrEmpty(YES_EventFunctionName))
        {
            if (null == paramObject)
            {
                eventGameObject.SendMessage(YES_EventFunctionName);
            }
            else
            {
                eventGameObject.SendMessage(YES_EventFunctionName, paramObject);
            }
        }
        else
        {
            UI_PopupManager.single.Close();
        }
    }

    // [No] 버튼 클릭
    public void Clicked_No_Button()
    {
        // Unlike Yes, a missing receiver or name does nothing here, and the popup stays open.
        if (null != eventGameObject && false == string.IsNullOrEmpty(NO_EventFunctionName))
        {
            if (null == paramObject)
            {
                eventGameObject.SendMessage(NO_EventFunctionName);
            }
            else
            {
                eventGameObject.SendMessage(NO_EventFunctionName, paramObject);
            }
        }
    }

    // [Gold] 버튼 클릭
    public void Clicked_Gold_Button()
    {
        // The Gold button reuses the Yes name stored by Set_UnlockGoldOrCash.
        if (null != eventGameObject && false == string.IsNullOrEmpty(YES_EventFunctionName))
        {
            if (null == paramObject)
            {
                eventGameObject.SendMessage(YES_EventFunctionName);
            }
            else
            {
                eventGameObject.SendMessage(YES_EventFunctionName, paramObject);
            }
        }

    }

    // [Cash] 버튼 클릭
    public void Clicked_Cash_Button()
    {
        // The Cash button reuses the No name.
        if (null != eventGameObject && false == string.IsNullOrEmpty(NO_EventFunctionName))
        {
            if (null == paramObject)
            {
                eventGameObject.SendMessage(NO_EventFunctionName);
            }
            else
            {
                eventGameObject.SendMessage(NO_EventFunctionName, paramObject);
            }
        }
    }

    //
    // 백 버튼 클릭
    //
    public void Clicked_BackButton()
    {
        if (null != eventGameObject)
        {
            if (eMessageType.Type_Ok == currentMessageType)
            {
                if (null != Button_Ok)
                {
                    // Runs every NGUI onClick delegate registered on Ok, as if it were tapped, so
                    // the back key does whatever Ok does.
                    for (int count = 0; count < Button_Ok.onClick.Count; ++count)
                    {
                        Button_Ok.onClick[count].Execute();
                    }
                }
            }
            else if (eMessageType.Type_YesOrNo == currentMessageType)
            {
                if (null != Button_No)
                {
                    for (int count = 0; count < Button_No.onClick.Count; ++count)
                    {
                        Button_No.onClick[count].Execute();
                    }
                }
            }
            else
            {
                // The unlock, error report and stamina types close without running any button
                // delegates.
                UI_PopupManager.single.Close();
            }
        }
        else
        {
            UI_PopupManager.single.Close();
        }
    }
    
    /// <summary>
    /// Registers Clicked_Cancel by name on the back and exit buttons, so both close the most recent
    /// popup whatever the type.
    /// </summary>
    public void SetBackButtonDelegate()
    {
        if(null != Button_BackButton)
        {
            Util_NGUI.EventDelegate_Set(this, Button_BackButton.onClick, "Clicked_Cancel");
        }

        if(null != Button_Exit)
        {
            Util_NGUI.EventDelegate_Set(this, Button_Exit.onClick, "Clicked_Cancel");
        }
    }

    public void Clicked_Cancel()
    {
        UI_PopupManager.single.Close();
    }
    //
    // 서버점검메세지로 접근했을 때, 보고하기 버튼 클릭
    //
    public void Clicked_ErrorReportButton()
    {
        //
        // 팝업 제거
        //
        UI_PopupManager.single.Close();

        // The popup is already closed at this point; nothing is sent when DebugLogFile.instance is
        // null.
        if (null != DebugLogFile.instance)
		{
			DebugLogFile.instance.Send(eventGameObject, ERRORREPORT_EventFunctionName);
		}
    }

	public void Clicked_RequestStaminaButton()
	{
		UI_PopupManager.single.Close();

		// Sends through the request name, not the Yes name, and closes first in every case.
		if (null != eventGameObject && false == string.IsNullOrEmpty(requestChargeEventFunctionName))
		{
			if (null == paramObject)
			{
				eventGameObject.SendMessage(requestChargeEventFunctionName);
			}
			else
			{
				eventGameObject.SendMessage(requestChargeEventFunctionName, paramObject);
			}
		}

	}

    /// <summary>
    /// This must run before Start so that Start and OnDestroy stay paired; UI_PopupManager.Open
    /// calls it through SendMessage right after Instantiate.
    /// </summary>
    public void HideLoadingCircle()
    {
        hideLoadingCircle = true;
    }

	string advertisementMethodName = string.Empty;

	public void OnAdButtonClicked()
	{
		UI_PopupManager.single.Close();

		// An empty method name or a missing receiver sends nothing, but the popup has already been
		// closed.
		if (null != eventGameObject && false == string.IsNullOrEmpty(advertisementMethodName))
		{
			if (null == paramObject)
			{
				eventGameObject.SendMessage(advertisementMethodName);
			}
			else
			{
				eventGameObject.SendMessage(advertisementMethodName, paramObject);
			}
		}
	}
}
