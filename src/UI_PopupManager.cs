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
