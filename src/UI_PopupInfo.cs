using UnityEngine;
//
// UI_PopupManager에 의해 생성되는 팝업을 관리
//
public class UI_PopupInfo : MonoBehaviour {

    /// <summary>
    /// When false, UI_MessagePopup.Start deactivates uiCamera's object.
    /// </summary>
    public bool         usingUICamera = false;
    public Camera       uiCamera;
}
