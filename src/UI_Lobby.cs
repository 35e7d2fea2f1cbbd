using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using Delta.Protocol;

/// <summary>
/// Lobby screen. It routes icon taps to popups, keeps "new" badges in sync with
/// LobbyNewActiveDataManager, and shows the free-draw hint and Play Games buttons.
/// </summary>
public class UI_Lobby : MonoBehaviour
{
	/// <summary>
	/// 획득 랭킹 보상 버튼 
	/// </summary>
	public UIButton	rankingRewardButton;
	/// <summary>
	/// 친구 팝업 
	/// </summary>
	public UIButton friendsButton;
	/// <summary>
	/// 오퍼월 팝업 
	/// </summary>
	public UIButton offerwallButton;
	/// <summary>
	/// 생산 팝업 
	/// </summary>
	public UIButton productionButton;
	/// <summary>
	/// 물고기 도감 팝업
	/// </summary>
	public UIButton fishBookButton;
	/// <summary>
	/// 대회 팝업
	/// </summary>
	public UIButton contestButton;

	/// <summary>
	/// 가챠 설명 라벨
	/// </summary>
	public UILabel gachaAlertLabel;

	/// <summary>
	/// 패키지 생성 오브젝트
	/// </summary>
	public GameObject pkgAlertLabel;
	/// <summary>
	/// 할인 안내 게임 오브젝트
	/// </summary>
	public GameObject discountGameObject;

	/// <summary>
	/// Play Games sign-in, achievement and leaderboard buttons start hidden.
	/// UpdatePlayGamesAuthenticateStatus shows either the sign-in button or the other two.
	/// </summary>
	[SerializeField]
	GameObject playGamesSignIn;
	[SerializeField]
	GameObject playGamesAchievement;
	[SerializeField]
	GameObject playGamesLeaderboard;

	/// <summary>
	/// 로비 아이콘 
	/// </summary>
	public System.Collections.Generic.Dictionary<int, UI_LobbyIcon>	lobbyIconList = new System.Collections.Generic.Dictionary<int, UI_LobbyIcon>();

	/// <summary>
	/// togle advertising / offer-wall
	/// </summary>
	bool adToggle;

	void Awake()
	{
		UnityHelper.SetActive(playGamesSignIn, false);
		UnityHelper.SetActive(playGamesAchievement, false);
		UnityHelper.SetActive(playGamesLeaderboard, false);

		// These subscriptions are removed in OnDestroy; the manager is persistent and would
		// otherwise keep calling a destroyed lobby.
		kSingletonPersistent<PlayGamesManager>.Instance.onSignIn += OnPlayGamesSignIn;
		kSingletonPersistent<PlayGamesManager>.Instance.onSignOut += OnPlayGamesSignOut;

		lobbyIconList.Clear();
		// Only direct children are scanned. Icons are keyed by their type, and a later child with
		// the same type replaces an earlier one.
		for ( int i = 0; i < transform.childCount; ++i )
		{
			Transform childTransform = transform.GetChild(i);
			if (null != childTransform)
			{
				UI_LobbyIcon lobbyIcon = childTransform.GetComponent<UI_LobbyIcon>();
				if (null != lobbyIcon)
				{
					lobbyIconList[(int)lobbyIcon.lobbyIconType] = lobbyIcon;
				}
			}
		}

		Global.eventItemBuy.onEventInfoUpdate += OnItemBuyEventInfoUpdate;
		// Called once at start so the shop badge matches the current event state before any update
		// event fires.
		OnItemBuyEventInfoUpdate();
	}

	void Start()
	{
		if (null != NetworkManager.single)
		{
			NetworkManager.single.SendMailState();
		}

		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// iOS는 캐시성 오퍼월은 금지, 혜택 대리 지급 후 오퍼월 개방
			UnityHelper.SetActive(offerwallButton, false);
		}

		if (Global.isReviewServer)
		{
			// 심사용 서버에서는 비활성화
			UnityHelper.SetActive(friendsButton, false);
			UnityHelper.SetActive(productionButton, false);
			UnityHelper.SetActive(fishBookButton, false);
		}

		UnityHelper.SetActive(contestButton, true);	// 컨텐츠 오픈안하게 되어 가챠 버튼 대신 콘테스트 메뉴 활성화 이야기한 뒤 수정


		UnityHelper.SetActive(pkgAlertLabel, true);
		StartCoroutine(UpdateGachaInfo());

		this.UpdatePlayGamesAuthenticateStatus();

		UnityHelper.SetActive(discountGameObject, Global.eventManager.IsEnabled());
	}

	void OnDestroy()
	{
		kSingletonPersistent<PlayGamesManager>.Instance.onSignIn -= OnPlayGamesSignIn;
		kSingletonPersistent<PlayGamesManager>.Instance.onSignOut -= OnPlayGamesSignOut;

		Global.eventItemBuy.onEventInfoUpdate -= OnItemBuyEventInfoUpdate;
	}

	/// <summary>
	/// 우편함 아이콘 업데이트
	/// </summary>
	void SetNewIconActiveToAll()
	{
		// 서버 업데이트 된 시간 확인
		int updatedMailTimes = Global.accountPrefs.MailLastUpdateTime;
		if (0 < updatedMailTimes)
		{
			// A saved time that differs from the server's mail time means mail arrived since the
			// list was last seen. A saved value of 0 or less is treated as first run and adds no
			// badge.
			if (0 != updatedMailTimes.CompareTo(	kSingleton<LobbyNewActiveDataManager>.Instance.serverMailUpdateTime))
			{
				// 우편이 업데이트 되었지만 우편 리스트를 보지 않았을 경우 NEW 액티브 활성화
				kSingleton<LobbyNewActiveDataManager>.Instance.AddLobbyNewActiveData(LobbyNewActiveDataManager.eLobbyIconType.Lobby_Mail);
			}
		}
		// 우편 시간이 변경 되었을 때 저장
		Global.accountPrefs.MailLastUpdateTime = kSingleton<LobbyNewActiveDataManager>.Instance.serverMailUpdateTime;
		Global.accountPrefs.Save();

		LobbyNewActiveDataManager.LobbyNewActiveData lobbyNewActiveData = null;
		for ( int i = 0; i < kSingleton<LobbyNewActiveDataManager>.Instance.lobbyNewActiveDataList.Count; ++i )
		{
			lobbyNewActiveData = kSingleton<LobbyNewActiveDataManager>.Instance.lobbyNewActiveDataList[i];
			if (null != lobbyNewActiveData)
			{
				if (lobbyIconList.ContainsKey(lobbyNewActiveData.lobbyIconType))
				{
					// isActive is stored as an int; any non-zero value shows the badge.
					bool isActive = (0 == lobbyNewActiveData.isActive) ? false : true;
					lobbyIconList[lobbyNewActiveData.lobbyIconType].SetActiveNewIcon(isActive);
				}
			}
		}
	}

	/// <summary>
	/// 우편함 아이콘 업데이트
	/// </summary>
	public void SetNewIconActiveToType(LobbyNewActiveDataManager.eLobbyIconType _type, bool _active)
	{
		if (lobbyIconList.ContainsKey((int)_type))
		{
			lobbyIconList[(int)_type].SetActiveNewIcon(_active);
		}
	}

	void Update()
	{
		// Icons are refreshed only when catcher, tuning and mail info have all arrived (all three
		// flags, and no others). The state is then reset so the refresh runs once.
		if (kSingleton<LobbyNewActiveDataManager>.Instance.currentState == (LobbyNewActiveDataManager.eInfoCompleteState.CatcherInfo |
																			LobbyNewActiveDataManager.eInfoCompleteState.TuningInfo |
																			LobbyNewActiveDataManager.eInfoCompleteState.MailInfo))
		{
			// activeAll
			SetNewIconActiveToAll();

			// clear
			kSingleton<LobbyNewActiveDataManager>.Instance.currentState = LobbyNewActiveDataManager.eInfoCompleteState.None;
		}

		// Polled every frame because the ranking manager raises no event when reward eligibility
		// changes.
		UnityHelper.SetActive(rankingRewardButton, kSingletonPersistent<RankingDataManager>.Instance.IsRankingRewardButtonEnabled());
	}

	/// <summary>
	/// 일정 마리 이상 잡으면 활성화 되는 도감 팝업 버튼 이벤트 핸들러
	/// </summary>
	public void OpenFishBookPopup()
	{
		// UI 팝업 우회 생성 메서드 호출
		UI_PopupManager.sOpen("UI/UI_FishBook_Popup");
	}

	public void OpenOfferWall()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			// 광고 API 사용자 설정
			TnkAd.Plugin.Instance.setUserName(Global.account.userInfo.UID.ToString());
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// On iOS, tapping the offerwall only flips adToggle.
			adToggle = !adToggle;
		}
	}

	/// <summary>
	/// 랭킹 팝업 생성
	/// </summary>
	public void OpenRankingPopup()
	{
		if (null != Lobby.singletone)
		{
			Lobby.singletone.OpenRankingMainPopup();
		}

		kSingleton<LobbyNewActiveDataManager>.Instance.RemoveLobbyNewActiveData(LobbyNewActiveDataManager.eLobbyIconType.Lobby_Ranking);
		SetNewIconActiveToType(LobbyNewActiveDataManager.eLobbyIconType.Lobby_Ranking, false);
	}

	/// <summary>
	/// 업적 팝업 생성
	/// </summary>
	public void OpenAchievementPopup()
	{
		if (null != Lobby.singletone)
		{
			Lobby.singletone.OpenAchievementPopup();
		}

		kSingleton<LobbyNewActiveDataManager>.Instance.RemoveLobbyNewActiveData(LobbyNewActiveDataManager.eLobbyIconType.Lobby_Achievement);
		SetNewIconActiveToType(LobbyNewActiveDataManager.eLobbyIconType.Lobby_Achievement, false);
	}

	/// <summary>
	/// 미션 팝업 생성
	/// </summary>
	public void OpenMissionPopup()
	{
		if (null != Lobby.singletone)
		{
			Lobby.singletone.OpenMissionPopup();
		}

		kSingleton<LobbyNewActiveDataManager>.Instance.RemoveLobbyNewActiveData(LobbyNewActiveDataManager.eLobbyIconType.Lobby_Mission);
		SetNewIconActiveToType(LobbyNewActiveDataManager.eLobbyIconType.Lobby_Mission, false);
	}

	/// <summary>
	/// 일일 출석 팝업 생성
	/// </summary>
	public void OpenDailyMissionPopup()
	{
		if (null != Lobby.singletone)
		{
			Lobby.singletone.OpenDailyMissionPopup();
		}

		kSingleton<LobbyNewActiveDataManager>.Instance.RemoveLobbyNewActiveData(LobbyNewActiveDataManager.eLobbyIconType.Lobby_DailyMission);
		SetNewIconActiveToType(LobbyNewActiveDataManager.eLobbyIconType.Lobby_DailyMission, false);
	}

	/// <summary>
	/// 친구 팝업 생성
	/// </summary>
	public void OpenFriendPopup()
	{
		if (null != Lobby.singletone)
		{
			Lobby.singletone.OpenFriendsPopup();
		}
	}

	/// <summary>
	/// 우편함 팝업 생성
	/// </summary>
	public void OpenMailPopup()
	{
		if (null != Lobby.singletone)
		{
			Lobby.singletone.OpenMailPopup();
		}

		kSingleton<LobbyNewActiveDataManager>.Instance.RemoveLobbyNewActiveData(LobbyNewActiveDataManager.eLobbyIconType.Lobby_Mail);
		SetNewIconActiveToType(LobbyNewActiveDataManager.eLobbyIconType.Lobby_Mail, false);
	}

	/// <summary>
	/// 가챠 팝업 생성
	/// </summary>
	public void OpenGachaPopup()
	{
		if (null != gachaAlertLabel)
		{
			UnityHelper.SetActive(gachaAlertLabel, false);
		}

		if (null != Lobby.singletone)
		{
			Lobby.singletone.OpenGachaPopup();
		}
	}

	/// <summary>
	/// 일반 샵 팝업 생성
	/// </summary>
	public void OpenNormalShopPopup()
	{
		if (null != Lobby.singletone)
		{
			Lobby.singletone.OpenNormalShopPopup();
		}
	}

	/// <summary>
	/// My bag 팝업 생성
	/// </summary>
	public void OpenMyBagPopup()
	{		
		if (null != Lobby.singletone)
		{
			Lobby.singletone.OpenMyBagPopup();
		}

		kSingleton<LobbyNewActiveDataManager>.Instance.RemoveLobbyNewActiveData(LobbyNewActiveDataManager.eLobbyIconType.Lobby_MyBag);
		SetNewIconActiveToType(LobbyNewActiveDataManager.eLobbyIconType.Lobby_MyBag, false);
	}

	/// <summary>
	/// My pond
	/// </summary>
	public void OpenMyPond()
	{
		if (null != Lobby.singletone)
		{
			Lobby.singletone.OnGotoMyPond();
		}

		// The pond has no badge icon to clear, so only the data entry is removed.
		kSingleton<LobbyNewActiveDataManager>.Instance.RemoveLobbyNewActiveData(LobbyNewActiveDataManager.eLobbyIconType.Lobby_Pond);
	}

	/// <summary>
	/// 낚시꾼 팝업 생성
	/// </summary>
	public void OpenCatcherPopup()
	{
		if (null != Lobby.singletone)
		{
			Lobby.singletone.OpenCatcherListPopup();
		}

		kSingleton<LobbyNewActiveDataManager>.Instance.RemoveLobbyNewActiveData(LobbyNewActiveDataManager.eLobbyIconType.Lobby_Catcher);
		SetNewIconActiveToType(LobbyNewActiveDataManager.eLobbyIconType.Lobby_Catcher, false);
	}

	/// <summary>
	/// 튜닝 팝업 생성
	/// </summary>
	public void OpenTuningPopup()
	{
		if (null != Lobby.singletone)
		{
			Lobby.singletone.OpenTuningPopup();
		}

		kSingleton<LobbyNewActiveDataManager>.Instance.RemoveLobbyNewActiveData(LobbyNewActiveDataManager.eLobbyIconType.Lobby_Tuning);
		SetNewIconActiveToType(LobbyNewActiveDataManager.eLobbyIconType.Lobby_Tuning, false);
	}

	/// <summary>
	/// 제작 팝업 생성
	/// </summary>
	public void OpenProductionPopup()
	{
		// Production 팝업 우회 생성
		UI_PopupManager.sOpen("UI/UI_CraftPopup");
	}

	/// <summary>
	/// 대회 메인 팝업 생성
	/// </summary>
	public void OpenContestPopup()
	{
		UI_PopupManager.sOpen("UI/UI_Contest_MainPopup");

		kSingleton<LobbyNewActiveDataManager>.Instance.RemoveLobbyNewActiveData(LobbyNewActiveDataManager.eLobbyIconType.Lobby_Contest);
		SetNewIconActiveToType(LobbyNewActiveDataManager.eLobbyIconType.Lobby_Contest, false);
	}

	/// <summary>
	/// 패키지 팝업 생성
	/// </summary>
	public void OpenPackagePopup()
	{
		if (null != pkgAlertLabel)
		{
			UnityHelper.SetActive(pkgAlertLabel, false);
		}

		if (null != Lobby.singletone && null != Lobby.singletone.accountTopInfo)
		{
			Lobby.singletone.accountTopInfo.OpenChargeShopPopupToPackage();
		}
	}

	/// <summary>
	/// 랭킹 보상 팝업 생성
	/// </summary>
	public void OpenRankingRewardPopup()
	{
		kSingletonPersistent<RankingDataManager>.Instance.SendRankingReward(true);
	}

	/// <summary>
	/// 일일 출석 팝업 생성
	/// </summary>
	public void OpenAttendanceEventPopup()
	{
		if (null != Lobby.singletone)
		{
			Lobby.singletone.OpenDailyEventPopup();
		}
	}

	/// <summary>
	/// 로비에서 월드맵으로 나가기
	/// </summary>
	public void OnReturnToWorldMap()
	{
		if (null != Lobby.singletone)
		{
			Lobby.singletone.ReturnToWorldMap();
		}
	}

	/// <summary>
	/// item buy event info update
	/// </summary>
	void OnItemBuyEventInfoUpdate()
	{
		if (Global.eventItemBuy.isAvailableTime)
		{
			kSingleton<LobbyNewActiveDataManager>.Instance.AddLobbyNewActiveData(LobbyNewActiveDataManager.eLobbyIconType.Lobby_NormalShop);
		}
		else
		{
			kSingleton<LobbyNewActiveDataManager>.Instance.RemoveLobbyNewActiveData(LobbyNewActiveDataManager.eLobbyIconType.Lobby_NormalShop);
		}
	}

	/// <summary>
	/// 가챠 정보 갱신
	/// </summary>
	IEnumerator UpdateGachaInfo()
	{
		ServerRequest<GachaInfoReq, GachaInfoRes> protocol = new ServerRequest<GachaInfoReq, GachaInfoRes>();
		// 아래 두줄은 실패 에러 메시지 박스를 띄우지 않기 위한 설정.
		// 예외 발생시에만 로비에서 생성하는 에러 메시지 박스를 띄우지 않고
		// 여기서 우회로 재접속 팝업을 띄우기 때문에 설정해 둔 것임.
		protocol.openErrorMsgBoxWhenReqFailed = false;
		protocol.showLoadingCircle = false;
		yield return protocol.Send();

		string alert = string.Empty;
		if (protocol.IsSuccess())
		{
			// 광고 모니터링 관리자 광고 재생 가능 횟수 갱신
			kSingletonPersistent<AdsManager>.Instance.UpdatePlayableCount(GetAdUserTagReq.eType.TreasureBoxOpen, protocol.res.AdTodayRewardCount);
			kSingletonPersistent<AdsManager>.Instance.UpdatePlayableTime(GetAdUserTagReq.eType.TreasureBoxOpen, TimeUtility.FromUnixTimeToDateTime(protocol.res.AdFreeOpenNextUnixTime));

			int goldFreeTime = protocol.res.FreeSpecialNormalOpenUTime;
			// Seconds left until each free draw. A negative value means the free draw is already
			// open.
			double remainGoldFreeTime = (TimeUtility.FromUnixTimeToDateTime(protocol.res.FreeSpecialNormalOpenUTime) - DateTime.UtcNow).TotalSeconds;
			int freeTime = protocol.res.FreeNormalOpenUTime;
			double remainFreeTime = (TimeUtility.FromUnixTimeToDateTime(protocol.res.FreeNormalOpenUTime) - DateTime.UtcNow).TotalSeconds;
			// The gold free draw takes priority in the hint. A time of 0 or less, or a time
			// already passed, means the draw is available now.
			if (0 >= goldFreeTime || 0 >= remainGoldFreeTime)
			{
				alert = kSingletonPersistent<TableManager>.Instance.GetLanguageString(101002);//재료 : 무료 가챠 안내 : 황금 열쇠
			}
			else if (0 >= freeTime || 0 >= remainFreeTime)
			{
				alert = kSingletonPersistent<TableManager>.Instance.GetLanguageString(101001);//재료 : 무료 가챠 안내 : 삼각 열쇠
			}
			else
			{
				// Neither free draw is ready, so the hint shows the countdown to the normal free
				// draw. The cast is safe because this branch requires the remaining time to be
				// positive.
				alert = GlobalFunction.TimeToString2Times((uint)remainFreeTime);
			}
		}

		Util_NGUI.Label_SetText(gachaAlertLabel, alert);
		// An empty alert, as on request failure, hides the label.
		UnityHelper.SetActive(gachaAlertLabel, !(string.IsNullOrEmpty(alert)));
	}

	/// <summary>
	/// PlayGames의 로그인에 성공하였을 때 호출됩니다.
	/// </summary>
	/// <param name="isAuthenticated">PlayGames의 인증이 완료되었는지 여부</param>
	void OnPlayGamesSignIn(bool isAuthenticated)
	{
		Debug.LogFormat("[UI_Lobby] OnPlayGamesSignIn (Authenticated : {0})", isAuthenticated);

		this.UpdatePlayGamesAuthenticateStatus();

		if (isAuthenticated == true) {
			// 플레이 게임즈 API를 통해 현재 유저의 ID를 가져와 GameID로 설정합니다.
			kSingletonPersistent<PlayGamesManager>.Instance.SetGameId();
		}
	}

	/// <summary>
	/// PlayGames의 로그아웃 시 호출됩니다.
	/// </summary>
	void OnPlayGamesSignOut()
	{
		Debug.Log("[UI_Lobby] OnPlayGamesSignOut.");

		// Forced to false so the buttons update at once, without relying on localUser, which may
		// still report the old state.
		this.UpdatePlayGamesAuthenticateStatus(forcedValue: false);
	}

	/// <summary>
	/// PlayGames의 로그인 상태를 새로고침합니다.
	/// </summary>
	/// <param name="forcedValue">강제할 인증 상태</param>
	void UpdatePlayGamesAuthenticateStatus(bool? forcedValue = null)
	{
		bool isAuthenticated = false;
		bool isActivateAttempted = kSingletonPersistent<PlayGamesManager>.Instance.isActivateAttempted;

		// 강제 값이 정의돼있다면 우선적으로 강제값에 따릅니다.
		// 예를 들어, 로그 아웃과 같이 interval의 갱신을 기다리지 않고 즉시 UI를 갱신해야하는 경우
		if (forcedValue.HasValue == true) {
			isAuthenticated = forcedValue.Value;
		}
		else if (isActivateAttempted == true) {
			// Play Games is queried only after activation was attempted; before that, the status
			// counts as signed out.
			var currentUser = GooglePlayGames.PlayGamesPlatform.Instance.localUser;
			// localUser가 null이라는것은 현재 인증되지 않은 상태라고 생각할 수 있습니다.
			// 그러나, 플레이 게임즈 API의 정책에 따라 localUser는 항상 null을 반환할 수 있으므로
			// 다른 방식으로 상태를 체크해주어야 합니다.
			if (currentUser != null) {
				isAuthenticated = currentUser.authenticated;
			}
		}

		Debug.LogFormat("[UI_Lobby] UpdatePlayGamesAuthenticateStatus (Forced Value : {2}, Activate Attempted : {0} Authenticated : {1})",
			isActivateAttempted,
			isAuthenticated,
			forcedValue
		);

		UnityHelper.SetActive(playGamesSignIn, !isAuthenticated);
		UnityHelper.SetActive(playGamesAchievement, isAuthenticated);
		UnityHelper.SetActive(playGamesLeaderboard, isAuthenticated);
	}

	/// <summary>
	/// PlayGames 로그인 버튼 클릭시 호출되는 콜백 메서드입니다.
	/// </summary>
	public void OnPlayGamesSignInButtonClicked()
	{
		kSingletonPersistent<PlayGamesManager>.Instance.SignIn();
	}

	/// <summary>
	/// PlayGames 업적 버튼 클릭시 호출되는 콜백 메서드입니다.
	/// </summary>
	public void OnPlayGamesAchievementClicked()
	{
		kSingletonPersistent<PlayGamesManager>.Instance.ShowAchievementsUI();
	}

	/// <summary>
	/// PlayGames 리더보드 버튼 클릭시 호출되는 콜백 메서드입니다.
	/// </summary>
	public void OnPlayGamesLeaderboardClicked()
	{
		kSingletonPersistent<PlayGamesManager>.Instance.ShowLeaderboardUI();
	}

	/// <summary>
	/// 네이버 카페 버튼 클릭시 호출되는 콜백 메서드입니다.
	/// </summary>
	public void OnNaverCafeButtonClicked()
	{
		switch (Application.platform)
		{
			case RuntimePlatform.Android:
				{
					// 네이버 카페 활성화 버튼
					GLink.sharedInstance().setWidgetStartPosition(false, 80);
					// 네이버 카페 홈 이동
					GLink.sharedInstance().executeHome();
					break;
				}
		}
	}//public void OnNaverCafeButtonClicked()
}//public class UI_Lobby : MonoBehaviour
