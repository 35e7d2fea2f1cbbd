using System.Collections.Generic;
using UnityEngine;

//
// UI_PopupManager는 
// 화면에 팝업이 열렸을 때 버튼 클릭을 막아주는 편리한 기능을 가진,
// 팝업 전용 Manger입니다.
//
// 팝업을 열 때는 UI_PopupManager.sOpen(프리팹 정보) 를 이용하면 됩니다.
// 만약 특정 코드에서 팝업을 생성 및 이벤트 처리를 하고싶다면, 팝업 오브젝트에
// ManualPopupObject 를 붙이고, 팝업을 닫아줄 때 UI_PopupManager에게 
// 닫았음을 알려주면됩니다.
// 1) UI_PopupManager.IncManualPopupCount();   ---> 팝업 새로 생성됨을 알려줌
// 2) UI_PopupManager.DecManualPopupCount();	---> 팝업 제거됨을 알려줌
// 

public class UI_PopupManager : kSingletonPersistent<UI_PopupManager>
{
	const string MessagePopupPath = "UI/UI_MessagePopup";
	const string LoadingCirclePath = "UI/UI_LoadingCircle";
	const string ChargeShopPath = "UI/UI_ChargeShopPopup";
	const int FirstPopupDepth = 100;		// 씬의 UI 위, 로딩 서클(1000) 아래
	const int PopupDepthStep = 10;
	const uint ChargeCashContinueTextId = 21530;
	const uint KakaoErrorTextId = 26101;

	static int manualPopupCount = 0;

	List<GameObject> popups = new List<GameObject>();

	GameObject loadingCircle;
	int loadingCount = 0;			// sStart/sStopLoadingCircle 의 짝이 열려 있는 수
	int loadingHideCount = 0;		// 로딩 서클을 가리고 있는 메세지 팝업 수

	// 보석 부족 팝업의 답을 전해 받을 곳
	GameObject chargeReceiver;
	string chargeYesFunctionName;
	string chargeNoFunctionName;

	public static UI_PopupManager single
	{
		get { return Instance; }
	}

	void Awake()
	{
		DebugLogFile.Init();
	}

	//
	// 팝업 열기/닫기
	//
	public static GameObject sOpen(string path, bool hideLoadingCircle = false)
	{
		return Instance.Open(path, hideLoadingCircle);
	}

	public static void sClose()
	{
		Instance.Close();
	}

	public static bool sHasPopup()
	{
		return Instance.HasPopup();
	}

	public static int sGetPopupCount()
	{
		return Instance.GetPopupCount();
	}

	public static void IncManualPopupCount()
	{
		++manualPopupCount;
	}

	public static void DecManualPopupCount()
	{
		--manualPopupCount;
	}

	// 현재 씬의 UIRoot 아래에 열고, 앞의 팝업보다 높은 depth 와 화면 전체를 덮는 콜라이더로 아래쪽 터치를 막습니다.
	public GameObject Open(string path, bool hideLoadingCircle = false)
	{
		GameObject prefab = Resources.Load<GameObject>(path);
		if (null == prefab)
		{
			Debug.LogWarning("[UI_PopupManager] prefab not found : " + path);
			return null;
		}

		popups.RemoveAll(p => null == p);
		int depth = (popups.Count > 0) ? popups[popups.Count - 1].GetComponent<UIPanel>().depth + PopupDepthStep : FirstPopupDepth;

		UIRoot root = FindObjectOfType<UIRoot>();
		GameObject popup = Instantiate(prefab, (null != root) ? root.transform : null);
		if (null == popup.GetComponent<UIPanel>())
		{
			popup.AddComponent<UIPanel>();
		}
		foreach (UIPanel panel in popup.GetComponentsInChildren<UIPanel>(true))
		{
			panel.depth += depth;
		}

		GameObject blocker = new GameObject("PopupBlocker");
		blocker.transform.SetParent(popup.transform, false);
		blocker.AddComponent<UIPanel>().depth = depth - 1;
		blocker.AddComponent<BoxCollider>().size = new Vector3(100000f, 100000f, 1f);

		UI_PopupInfo popupInfo = popup.GetComponent<UI_PopupInfo>();
		if (null != popupInfo && false == popupInfo.usingUICamera && null != popupInfo.uiCamera)
		{
			UnityHelper.SetActive(popupInfo.uiCamera.gameObject, false);
		}

		if (hideLoadingCircle)
		{
			popup.SendMessage("HideLoadingCircle", SendMessageOptions.DontRequireReceiver);
		}

		popups.Add(popup);
		return popup;
	}

	// 가장 나중에 열린 팝업을 닫습니다. 제거는 프레임 끝이지만 바로 감춰서 터치를 막지 않게 합니다.
	public void Close()
	{
		popups.RemoveAll(p => null == p);
		if (popups.Count > 0)
		{
			GameObject popup = popups[popups.Count - 1];
			popups.RemoveAt(popups.Count - 1);
			popup.SetActive(false);
			Destroy(popup);
		}
	}

	public bool HasPopup()
	{
		return GetPopupCount() > 0;
	}

	public int GetPopupCount()
	{
		popups.RemoveAll(p => null == p);
		return popups.Count + manualPopupCount;
	}

	//
	// 로딩 서클
	//
	public static void sStartLoadingCircle()
	{
		++Instance.loadingCount;
		Instance.UpdateLoadingCircle();
	}

	public static void sStopLoadingCircle()
	{
		if (HasInstance())
		{
			Instance.loadingCount = Mathf.Max(0, Instance.loadingCount - 1);
			Instance.UpdateLoadingCircle();
		}
	}

	// false 로 가리고 true 로 되돌립니다. 가리는 팝업이 여럿이면 모두 닫혀야 다시 보입니다.
	public static void sShowLoadingCircle(bool show)
	{
		if (HasInstance())
		{
			Instance.loadingHideCount = Mathf.Max(0, Instance.loadingHideCount + (show ? -1 : 1));
			Instance.UpdateLoadingCircle();
		}
	}

	void UpdateLoadingCircle()
	{
		bool show = loadingCount > 0 && 0 == loadingHideCount;
		if (show && null == loadingCircle)
		{
			loadingCircle = ResourcesManager.Instantiate(LoadingCirclePath);
			if (null != loadingCircle)
			{
				loadingCircle.transform.SetParent(transform, false);
			}
		}
		UnityHelper.SetActive(loadingCircle, show);
	}

	//
	// 메세지 팝업
	//
	static string Text(uint id, params object[] args)
	{
		return kSingletonPersistent<TableManager>.Instance.GetLanguageString(id, args);
	}

	static UI_MessagePopup OpenMessagePopup(bool hideLoadingCircle)
	{
		return sOpen(MessagePopupPath, hideLoadingCircle).GetComponent<UI_MessagePopup>();
	}

	public static UI_MessagePopup sOpenMessagePopup(string title, string message, GameObject receiver = null, string method = "", object param = null)
	{
		return sOpenMessagePopup(title, message, receiver, method, false, param);
	}

	public static UI_MessagePopup sOpenMessagePopup(string title, string message, GameObject receiver, string method, bool hideLoadingCircle, object param = null)
	{
		UI_MessagePopup popup = OpenMessagePopup(hideLoadingCircle);
		popup.Set(title, message, receiver, method, param);
		return popup;
	}

	public static UI_MessagePopup sOpenMessagePopup(uint title, uint message, GameObject receiver = null, string method = "", bool hideLoadingCircle = false, object param = null)
	{
		return sOpenMessagePopup(Text(title), Text(message), receiver, method, hideLoadingCircle, param);
	}

	// 타이틀 화면용
	public static UI_MessagePopup sOpenMessagePopupInTitle(string title, string message, GameObject receiver, string method, object param)
	{
		return sOpenMessagePopup(title, message, receiver, method, false, param);
	}

	public static UI_MessagePopup sOpenMessagePopupInTitle(string title, string message, GameObject receiver, string method, bool hideLoadingCircle)
	{
		return sOpenMessagePopup(title, message, receiver, method, hideLoadingCircle);
	}

	// ok : 확인 버튼 문구 (비어 있으면 기본 문구)
	public static UI_MessagePopup sOpenMessagePopupInTitle(uint title, uint message, GameObject receiver, string ok, string method)
	{
		UI_MessagePopup popup = OpenMessagePopup(false);
		popup.Set(Text(title), Text(message), receiver, method, null, ok);
		return popup;
	}

	public static UI_MessagePopup sOpen_YesNoMessagePopup(string title, string message, GameObject receiver = null, string yes = "", string no = "", bool hideLoadingCircle = false, object param = null)
	{
		UI_MessagePopup popup = OpenMessagePopup(hideLoadingCircle);
		popup.Set_YesNo(title, message, receiver, yes, no, param);
		return popup;
	}

	public static UI_MessagePopup sOpen_YesNoMessagePopup(uint title, uint message, GameObject receiver = null, string yes = "", string no = "", bool hideLoadingCircle = false, object param = null)
	{
		return sOpen_YesNoMessagePopup(Text(title), Text(message), receiver, yes, no, hideLoadingCircle, param);
	}

	public static UI_MessagePopup sOpen_YesNoMessagePopupInTitle(string title, string message, GameObject receiver, string yes, string no, bool hideLoadingCircle)
	{
		return sOpen_YesNoMessagePopup(title, message, receiver, yes, no, hideLoadingCircle);
	}

	public static UI_MessagePopup sOpen_YesNoMessagePopupInTitle(string title, string message, GameObject receiver, string yes, string no, object param)
	{
		return sOpen_YesNoMessagePopup(title, message, receiver, yes, no, false, param);
	}

	// Yes 자리에 페이스북 연결 버튼이 나옵니다.
	public static UI_MessagePopup sOpen_FacebookYesNoPopup(string title, string message, GameObject receiver, string yes, string no, object param)
	{
		UI_MessagePopup popup = sOpen_YesNoMessagePopup(title, message, receiver, yes, no, false, param);
		UnityHelper.SetActive(popup.Button_Yes, false);
		UnityHelper.SetActive(popup.Button_Facebook, true);
		return popup;
	}

	// 로딩 중에 뜨는 경우가 많아 로딩 서클을 가립니다.
	public static UI_MessagePopup sOpenErrorReportMessagePopup(uint title, uint message, GameObject receiver, string reportMethod, string yesMethod)
	{
		UI_MessagePopup popup = OpenMessagePopup(true);
		popup.SetAsErrorReport(Text(title), Text(message), receiver, reportMethod, yesMethod);
		return popup;
	}

	public static UI_MessagePopup sOpenKakaoMessagePopup(int errorCode, GameObject receiver = null, string method = "")
	{
		return sOpenMessagePopup(Text(10016), Text(KakaoErrorTextId, errorCode), receiver, method);
	}

	public static UI_MessagePopup Advertisement(bool advertisementEnabled, string title, string message, GameObject receiver, string yes, string no, string advertisement)
	{
		UI_MessagePopup popup = OpenMessagePopup(false);
		popup.SetAdvertisement(advertisementEnabled, title, message, receiver, yes, no, advertisement);
		return popup;
	}

	// 보석이 모자랄 때: 충전 상점의 보석 탭으로 갈지 묻고, receiver 가 있으면 답을 전합니다.
	public static UI_MessagePopup sCreateChargeCashContinue(GameObject receiver = null, string yes = null, string no = null)
	{
		UI_PopupManager manager = Instance;
		manager.chargeReceiver = receiver;
		manager.chargeYesFunctionName = yes;
		manager.chargeNoFunctionName = no;
		return sOpen_YesNoMessagePopup(10016, ChargeCashContinueTextId, manager.gameObject, "OnChargeCashYes", "OnChargeCashNo");
	}

	void OnChargeCashYes()
	{
		Close();
		// 열린 충전 상점이 있으면 그 상점의 보석 탭으로 (두 번째 상점은 탭의 토글 그룹을 같이 씁니다)
		GameObject shop = null != UI_ChargeShopPopup.Instance ? UI_ChargeShopPopup.Instance.gameObject : Open(ChargeShopPath);
		if (null != shop)
		{
			// UI_ChargeShopPopup.SetActiveTap(eChargeShopList.Cash)
			shop.SendMessage("SetActiveTap", 0);
		}
		SendChargeAnswer(chargeYesFunctionName);
	}

	void OnChargeCashNo()
	{
		Close();
		SendChargeAnswer(chargeNoFunctionName);
	}

	void SendChargeAnswer(string functionName)
	{
		if (null != chargeReceiver && false == string.IsNullOrEmpty(functionName))
		{
			chargeReceiver.SendMessage(functionName);
		}
	}
}

// 각종 팝업을 포함하는 게임오브젝트에 부착, 수동으로 팝업이 추가되는 것에 대응하기 위한 클래스입니다.
public class ManualPopupObject : MonoBehaviour
{
	/// <summary>
	/// Counts in Awake and uncounts in OnDestroy so the manager tracks popups created outside
	/// sOpen; the two must stay paired.
	/// </summary>
	void Awake()
	{
        UI_PopupManager.IncManualPopupCount();
    }
    
    void OnDestroy()
	{
        UI_PopupManager.DecManualPopupCount();
    }
}

//// 팝업이 완전히 제거 될 때까지 대기합니다.
// yield return new UIPopupCloseYield()
public class UIPopupCloseYield : CustomYieldInstruction
{
    public UIPopupCloseYield()
    {
        // The count is captured when the yield instruction is constructed, not when waiting
        // starts.
        this.prevPopupCount = UI_PopupManager.sGetPopupCount();
    }

    public override bool keepWaiting
    {
        // Keeps waiting until the popup count falls below the captured value, e.g. from 2 to 1; a
        // new popup opening in the meantime prolongs the wait.
        get { return prevPopupCount <= UI_PopupManager.sGetPopupCount();  }
    }

    int prevPopupCount;
}
