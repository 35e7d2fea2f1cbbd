using UnityEngine;
using System.Collections.Generic;
using Table;
using Delta;
using Delta.Protocol;


/// <summary>
/// One fishing spot in the lobby: it shows the unlock level, the "new" mark and the player holding
/// the biggest catch.
/// </summary>
public class UI_Point : MonoBehaviour
{
	// point 테이블 아이디 저장
	public int localPointTableId;
	public int 				pointTableId;
	public UILabel			pointName;
	public kUILabelOverflow nicknameOverflow;
	public UILabel			fishLength;
	public UI_UserPicture	topUserPic;				// 포인트에 해당하는 가장 큰 낚시대 유저
	public UILabel			unlockLevel;
	public GameObject		newPoint;
	public UITweener		uiTweenEffect;

	// 테이블 정보
	private Table.delta_T_Stage.Data	pointData;

	// 가장 큰 낚시 유저(유저 정보)
	private UserInfoBrief bigFishRankerData;

	private UI_LocalPointManager.PointInfo pointInfo;

	// 가장 큰 낚시대의 키
	private float bigFishSize;

	/// <summary>
	/// Maps each spot table id to its live UI. Set re-keys the entry and OnDestroy removes it, so a
	/// lookup returns null for a destroyed spot.
	/// </summary>
	private static Dictionary<int, UI_Point>	uiPointDictionary = new Dictionary<int, UI_Point>();
	public static UI_Point GetUIPoint(int pointTableId)
	{
		UI_Point item;
		if (uiPointDictionary.TryGetValue(pointTableId, out item) == true)
			return item;
		return null;
	}

	void Awake()
	{
		localPointTableId = Global.accountPrefs.UI_SelectedLocalPointId;
		UnityHelper.SetActive(nicknameOverflow, true);
		UnityHelper.SetActive(fishLength, true);
		UnityHelper.SetActive(newPoint, false);

 		// These subscriptions must be released in OnDestroy; otherwise destroyed spots keep
 		// receiving events.
 		kSingletonPersistent<EventMan>.Instance.eventString_Delegate += Event_UpdateUserInfo_Brief;
		EventMan.sAddEvent(Global.EvMan_UpdateLocalPointInfo, Event_UpdateLocalPointInfo);
	}
	//----------------------------------------------------------------------------
	void OnDestroy()
	{
		// On shutdown EventMan may already be gone, so it is only touched if it still exists.
		if(kSingletonPersistent<EventMan>.HasInstance())
		{
			kSingletonPersistent<EventMan>.Instance.eventString_Delegate -= Event_UpdateUserInfo_Brief;
		}
		EventMan.sRemoveEvent(Global.EvMan_UpdateLocalPointInfo, Event_UpdateLocalPointInfo);
		uiPointDictionary.Remove(pointTableId);
	}
	//----------------------------------------------------------------------------
	/**
	 * @brief Refreshes on enable.
	 */
	void OnEnable()
	{
		// A spot above the player's level hides itself every time it is enabled.
		if(pointData != null && (int)pointData.unlockLevel > Global.account.userInfo.Level)
		{
			UnityHelper.SetActive(gameObject, false);
		}
		else
		{
			if (null != uiTweenEffect)
			{
				uiTweenEffect.ResetToBeginning();
				uiTweenEffect.PlayForward();
			}

			//점수 랭커 요청
			string bigFishUid = string.Empty;
			if(pointInfo != null)
			{
				// Before any local point info arrives, the uid is empty and the default "first
				// record" display is shown.
				bigFishUid = pointInfo.big_fish_uid;
			}

			// 포인트에 해당하는 가장 큰 낚시대 유저에 대한 정보 요청
			UpdateFishSizeTopInfo(bigFishUid);
		}
	}

	//----------------------------------------------------------------------------
	/**
	 * @brief Sets the given tableId.
	 *
	 * @param 	tableId	   	Identifier for the table.
	 * @param 	usingTutorial	연속 낚시 튜토리얼 타겟 찾기 위해 사용
	 */
	public void Set(int tableId, bool usingTutorial) {
		if (usingTutorial && null != Lobby.singletone)
		{
			Lobby.singletone.tutorialPoint	= this;
		}
		// The old id is dropped before re-keying, so reusing this UI for another spot leaves no
		// stale entry.
		uiPointDictionary.Remove(pointTableId);
		pointTableId = tableId;
		pointData = TableManager.SafeInstance.fishStage.GetData((uint)pointTableId);
		// The id is registered even when the table has no data for it.
		uiPointDictionary[tableId] = this;

		if (pointData != null)
		{
			if ((int)pointData.unlockLevel > Global.account.userInfo.Level)
			{
				UnityHelper.SetActive(gameObject, false);
			}
			else
			{
				UpdateUnlockLevel();
				UpdateNewMark();
			}
		}
	}

	//----------------------------------------------------------------------------

	


	/**
	 * @brief Sets the top fish length.
	 *
	 * @param 	length	The length.
	 */
	void SetTopFishLength(float length)
	{
		this.bigFishSize = length;
		UnityHelper.SetActive(fishLength, true);
		if (null != fishLength) {
			fishLength.text = string.Format(TableManager.Instance.GetLanguageString(10015), length);
		}
	}
	//----------------------------------------------------------------------------

	/**
	 * @brief Updates the unlock level.
	 */
	private void UpdateUnlockLevel()
	{
		// A level below 1 means the account is not loaded yet, so the label is left unchanged.
		if (Global.account.userInfo.Level < 1)
		{
			return ;
		}

		if (null != unlockLevel && null != pointData)
		{
			string levelFormat	= TableManager.Instance.GetLanguageString(10001);
			// An empty localized format falls back to "Lv {0}", for example "Lv 12".
			if (levelFormat.Length > 0)
			{
				unlockLevel.text	= string.Format(levelFormat, pointData.unlockLevel);
			}
			else
			{
				unlockLevel.text	= string.Format("Lv {0}", pointData.unlockLevel);
			}
		}
	}
	//
	private void UpdateNewMark()
	{
		UnityHelper.SetActive(newPoint, false);
		if (kSingleton<PointNewActiveDataManager>.Instance.newStageList != null) {
			for (int i = 0; i < kSingleton<PointNewActiveDataManager>.Instance.newStageList.Count; ++i) {
				int tableId = kSingleton<PointNewActiveDataManager>.Instance.newStageList [i];
				if (pointTableId == tableId) {
					UnityHelper.SetActive (newPoint, true);
					break;
				}
			}
		}
	}
	//----------------------------------------------------------------------------
	/**
	 * @brief Event UpdateUserInfo Brief
	 *
	 * @param  sendId	
	 */
	void Event_UpdateUserInfo_Brief(string sendId)
	{
		// Inactive spots ignore profile updates; OnEnable refreshes them later.
		if (gameObject.activeSelf)
		{
			UpdateFishSizeTopInfo(sendId);
		}
	}
	void Event_UpdateLocalPointInfo(Object param, Object param2)
	{
		// The point info is looked up by the current season, the selected local point and this
		// spot.
		pointInfo = Lobby.singletone.localPointManager.GetPoint ((uint)Global.account.userInfo.SeasonNum, (uint)localPointTableId, (uint)pointTableId);
		if( pointInfo != null )
		{
			UpdateFishSizeTopInfo(pointInfo.big_fish_uid);
		}
	}
	/**
	 * @brief Clicked local point button
	 *
	 */
	public void ClickedLocal()
	{
		OpenLocalPointPopup();
	}


	public void OnClickedUserPic()
	{
		if(pointInfo == null) return;

		if(string.IsNullOrEmpty(pointInfo.big_fish_uid))
		{
			// 1등이 없는 상태, 유저 프로필 정보가 없으므로 nothing !!!
			UI_PopupManager.sOpenMessagePopup(10016, 20514, null);
		}
		else
		{
			// 프로필 보여주기 !!!
			var popup = UI_PopupManager.sOpen("UI/UI_UserInfo_Popup");
			if(popup != null)
			{
				var popup_comp = popup.GetComponent<UI_UserInfo_Popup>();
				// 포인트에 해당하는 가장 큰 낚시대 유저 아이디
				if(popup_comp != null)
					popup_comp.SetPointInfo(pointInfo.big_fish_uid, this.pointTableId);
			}
		}
	}

	/**
	 * @brief Goto_s the game play.
	 */
	public void Goto_GamePlay()
	{
		Lobby.singletone.Goto_GamePlay(pointTableId);
	}

	/**
	 * @brief Opens the local point popup.
	 */
	public void OpenLocalPointPopup()
	{
		if (null != Lobby.singletone)
		{
			Lobby.singletone.OnOpenLocalPointPopup(pointTableId);
		}

		// 신규 hotspot clear
		kSingleton<PointNewActiveDataManager>.Instance.RemoveNewStageInfo(pointTableId);

		UnityHelper.SetActive(newPoint, false);
	}
	//----------------------------------------------------------------------------

	/**
	 * @brief  가장 큰 낚싯대 유저 아이디로 유저의 정보를 요청
	 *
	 * @param sendId	가장 큰 낚시대 유저 아이디
	 */
	private void UpdateFishSizeTopInfo(string sendId)
	{
		if(pointInfo == null)
		{
			DefaultFishSizeTopInfo();
			return;
		}

		// A profile is only requested when the event's uid matches this spot's current record
		// holder; other users' updates are ignored.
		if(string.IsNullOrEmpty(pointInfo.big_fish_uid) == false && sendId == pointInfo.big_fish_uid)
		{
			var request = kSingletonPersistent<UserDataManager>.Instance.Request(pointInfo.big_fish_uid, OnFishSizeTableRequest, false);
			// Until the profile arrives, the default display stays up; OnFishSizeTableRequest
			// replaces it later.
			if (request != null && !request.IsRecved())
			{
				DefaultFishSizeTopInfo();
			}
		}
		else if (string.IsNullOrEmpty(pointInfo.big_fish_uid))
		{
			// No record holder now, so a holder shown before gives way to the default.
			DefaultFishSizeTopInfo();
		}
	}
	
	/**
	 * @brief  가장 큰 낚시대 유저 아이디로 요청했던 유저 정보를 UI에 적용
	 *
	 * @param  RequestData	
	 */		
	private void OnFishSizeTableRequest( RequestData<string, Delta.Protocol.UserInfoBrief> req )
	{
		if (req.IsRequestSucceed())
		{
			// 요청 성공
			bigFishRankerData = req.GetInfo();

			// The size comes from pointInfo, so it must still be set when the response arrives.
			this.bigFishSize = pointInfo.big_fish_size;
			
			if (null != nicknameOverflow) {
				nicknameOverflow.SetShrinkText(ProtocolExtensions.GetNickName(this.bigFishRankerData));
            }

			if (null != fishLength) {
				fishLength.text = string.Format(TableManager.Instance.GetLanguageString(10015), pointInfo.big_fish_size);
			}
			
			string pic_url = ProtocolExtensions.GetProfileImageUrl(this.bigFishRankerData);
			// Without a profile image URL, the previous picture is kept.
			if (null != topUserPic && !string.IsNullOrEmpty(pic_url))
			{
				// 가장 큰 물고기를 잡은 유저의 프로필 이미지 적용
				topUserPic.Set(pic_url, null, true);
			}
		}
	}
	
	private void DefaultFishSizeTopInfo()
	{
		// Zero means no record holder.
		this.bigFishSize = 0;
		
		if (null != nicknameOverflow) {
			nicknameOverflow.SetDefaultText(TableManager.Instance.GetLanguageString(10037));	// 첫 기록
		}

		if (null != topUserPic) {
			topUserPic.Set("Default", null, true);
		}

		if (null != fishLength) {
			fishLength.text = TableManager.Instance.GetLanguageString(25505);	// 첫 기록 갱신
		}
	}
}
