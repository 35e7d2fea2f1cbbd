/*
 * Opens the prefab path through UI_PopupManager, at most once while that popup exists.
 */
using UnityEngine;

public class UI_OpenPopup : MonoBehaviour {
    public string prefab = string.Empty;
    public UIRoot uiRoot;

    private GameObject popup;

    public void Open() {
        if (null == popup) {
            popup = UI_PopupManager.sOpen(prefab, false);
        }
    }
}
