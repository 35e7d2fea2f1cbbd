/*
 * Contract for a tutorial overlay that blinds the screen around a focus, blocks input, shows
 * speech boxes, characters and a pointing finger, and brings up UI. Methods that return Coroutine
 * let a tutorial coroutine yield on them. Steps then run in sequence, each one waiting for a time,
 * a touch, a collection or another coroutine to finish.
 */
using System.Collections.Generic;
using UnityEngine;

public interface TutorialScreen {
	// Blind
	void BlindFullscreen 			(bool isOn = true);	// 주어진 UI 제외하고 화면 전체를 블라인드 처리함
	/// <summary>
	/// A bare null focus matches both the UIWidget and the GameObject overloads, so pass a typed
	/// reference.
	/// </summary>
	void BlindFocused 				(bool isOn = true, UIWidget focusAt = null, float scale = 1.5f);
	void BlindFocused 				(bool isOn = true, GameObject focusAt = null, float scale = 1.5f);
	/// <summary>
	/// Every focus variant defaults its scale to 1.5; this one takes separate X and Y factors.
	/// </summary>
	void BlindFocusedSquare			(bool isOn = true, GameObject focusAt = null, float scaleX = 1.5f, float scaleY = 1.5f);
	void BlindFocused 				(bool isOn = true, float x = 0f, float y = 0f, float scale = 1.5f);
	void BlindFocusedInWorldPosition(bool isOn, Vector3 worldPos, float scale = 1.5f);

	// Enable Touch
	void BlockInputFullScreen		(bool isOn = true);
	void BlockInputInGame			(bool isOn = true);
	void EnableScreenTouch			(bool isOn = true);

	// Speech Bubble
	void SetSpeech					(uint languageTableIdx);	// Set Speech string
	void SpeechBoxUp				();							// Move Speech Box up (next scene)
	void SpeechBoxDown				(bool atOnce = true);		// Move Speech Box down (to middle)
	void ShowSpeechBox				(bool isShow = true, bool isSmall = false);	// Speech Box Show/Hide

	// Other UI
	void BringUIToFront				(GameObject ui, bool enableButton = true, bool blink = false);

	// Waits
	Coroutine WaitForSeconds		(float seconds);

	Coroutine WaitForShowLeftGirl	(bool isShow = true);
	Coroutine WaitForShowLeftMan	(bool isShow = true);
	Coroutine WaitForShowRightMan	(bool isShow = true);

	Coroutine WaitForTouchAnywhere	(uint languageTableIdx);
	Coroutine WaitForTouchButton	(uint languageTableIdx, UIButton button);

	Coroutine WaitForTrashCollected	();
	Coroutine WaitForFishPointClicked();
	Coroutine WaitForFishPointClicked(FishPoint point);

	/// <summary>
	/// Wraps a plain IEnumerator so it can be waited on like the other waits.
	/// </summary>
	Coroutine WaitForCoroutine		(System.Collections.IEnumerator coroutine);

	// Ready to Next
	void SetReadyToNextText			(uint languageTableIdx);

	// Finger
	void ShowFingerOn				(UIWidget pointed, float rotation);
	void ShowFingerOn				(GameObject ui, float rotation);

	/// <summary>
	/// Besides widget and object targets, the finger can point at a raw position or, on the next
	/// line, a world position.
	/// </summary>
	void ShowFingerOn				(Vector3 pos, float rotation);
	void ShowFingerOnWorldPosition	(Vector3 worldPos, float rotation);

	void HideFinger					();

	// Utils
	T FindUI<T>();
	UI_LocalPoint FindUILocalPoint	(uint localPointIndex);
	UI_Point FindUIPoint			(uint localPointIndex, uint pointIndex);

	// UI
	GameObject ShowUI				(string path);
	void HideUI						(GameObject ui);


	// Etc
	void EnableLobbyAccountTopInfoUpdate(bool enabled = true);
	void ShowInGameAccountTopInfo	(bool isShow = true);

	void EnableExitButton			(bool enabled = true);

	void SetSkipable				(bool skipable, bool active);
}
