using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 로비 씬의 뿌리: 로비 화면(UI_Lobby)과 포인트 지도 사이를 오가고, 로비의 팝업을 열고, 고른 포인트로 낚시하러 보냅니다.
/// </summary>
public class Lobby : MonoBehaviour
{
	public static Lobby singletone;
	// 포인트 지도를 보고 있는지. 게임 플레이에서 돌아오면 지도로 바로 들어옵니다 (타이틀이 false 로 돌립니다).
	public static bool inPointsMap;

	public UI_AccountTopInfo accountTopInfo;
	public UI_LocalPointManager localPointManager;
	public UI_Point tutorialPoint;
	public GameObject lobbyScreen;
	public UI_WorldmapCameraInput mapCamera;

	void Awake()
	{
		singletone = this;
	}

	void OnDestroy()
	{
		if (singletone == this)
		{
			singletone = null;
		}
	}

	void Start()
	{
		ShowPointsMap(inPointsMap);
		// 채집 포인트와 튜닝 정보가 오면 UI_Lobby 가 NEW 표시를 갱신합니다 (우편 정보와 함께).
		StartCoroutine(CatcherDataManager.kInstance.cSendCatcherInfo());
		StartCoroutine(TuningDataManager.kInstance.cSendTuningInfo());
		kSingletonPersistent<RankingDataManager>.Instance.SendRankingReward(false);
		OpenPromotions();
	}

	// 패키지 정보를 받았으면, 이 플랫폼에서 팔고 오늘 그만 보기를 누르지 않은 프로모션(패키지가 여럿이면 그룹 팝업)과 부스터 묶음을 띄웁니다.
	void OpenPromotions()
	{
		if (!PackageStatus.Instance.IsLoaded()) return;
		foreach (Table.delta_T_PackagePromotion.Data promotion in TableManager.Instance.packagePromotion.GetValues())
		{
			int index = (int)promotion.Idx, packages = 0;
			foreach (Table.delta_T_Package.Data package in TableManager.Instance.package.GetValues()) if (package.PromotionIdx == index) ++packages;
			if (PackageStatus.IsAvailablePromotionForCurrentPlatform(promotion) && PackageStatus.Instance.IsAvailablePromotion(index) && Global.accountPrefs.GetLastPromotionDeniedTime(index).Date != System.DateTime.UtcNow.Date)
			{
				UI_PopupManager.sOpen(packages > 1 ? "UI/UI_PackageGroupPopup" : "UI/UI_Package_Popup").GetComponent<UI_PackagePromotionPopupBase>().SetPackagePromotionIndex(index);
			}
		}
		if (UI_BoosterBundlePromotionPopup.GetLastPromotionDeniedTime().Date != System.DateTime.Now.Date)
		{
			UI_PopupManager.sOpen("UI/UI_BoosterBundlePromotionPopup");
		}
	}

	// 지도에서는 로비 화면을 감추고 지도 카메라를 씁니다. 로비 화면에 있는 동안 카메라는 자세를 기억해 둡니다.
	void ShowPointsMap(bool show)
	{
		inPointsMap = show;
		UnityHelper.SetActive(lobbyScreen, !show);
		if (null != mapCamera)
		{
			mapCamera.SetUse(show);
		}
	}

	public void ReturnToWorldMap()
	{
		ShowPointsMap(true);
	}

	public void ReturnToLobby()
	{
		ShowPointsMap(false);
	}

	public void OpenRankingMainPopup() { UI_PopupManager.sOpen("UI/UI_RankingMainPopup"); }
	public void OpenAchievementPopup() { UI_PopupManager.sOpen("UI/UI_AchievementPopup"); }
	public void OpenMissionPopup() { UI_PopupManager.sOpen("UI/UI_MissionPopup"); }
	public void OpenDailyMissionPopup() { UI_PopupManager.sOpen("UI/UI_DailyMissionPopup"); }
	public void OpenFriendsPopup() { UI_PopupManager.sOpen("UI/UI_FriendsPopup"); }
	public void OpenMailPopup() { UI_PopupManager.sOpen("UI/UI_MailPopup"); }
	public void OpenGachaPopup() { UI_PopupManager.sOpen("UI/UI_GachaPopup"); }
	public void OpenNormalShopPopup() { UI_PopupManager.sOpen("UI/UI_NormalShopPopup"); }
	// 가방을 열면 튜닝 슬롯을 맞추고, 튜닝 정보가 채운 슬롯마다 그 아이템을 놓습니다.
	public void OpenMyBagPopup()
	{
		UI_BagTuningSlot bag = UI_PopupManager.sOpen("UI/UI_MyBagPopup").GetComponentInChildren<UI_BagTuningSlot>();
		bag.OpenBagTuningSlot();
		for (int slotIndex = 1; slotIndex <= (int)UI_BagTuningSlot.eTuningSlot.Type_End; ++slotIndex)
		{
			Delta.Protocol.TuningInfoRes.Slot slot = TuningDataManager.kInstance.GetTuningInfoToSlotIndex(slotIndex);
			if (null != slot)
			{
				UI_Item item = new GameObject("UI_Item").AddComponent<UI_Item>();
				item.item.ID = slot.ItemUID;
				bag.SetPositionTuningItem(item);
			}
		}
	}
	public void OpenCatcherListPopup() { UI_PopupManager.sOpen("UI/UI_CatcherListPopup"); }
	public void OpenTuningPopup() { UI_PopupManager.sOpen("UI/UI_TuningPopup"); }
	public void OpenDailyEventPopup() { UI_PopupManager.sOpen("UI/UI_DailyEventPopup"); }
	public void OnGotoMyPond() { UI_PopupManager.sOpen("UI/UI_MyPondPopup"); }
	public void OnOpenLocalPointPopup(int pointTableId) { UI_PopupManager.sOpen("UI/UI_LocalPointPopup"); }

	/// <summary>
	/// 포인트를 스테이지로 골라 로딩 씬을 거쳐 게임 플레이로 갑니다. 돌아오면 포인트 지도에서 시작합니다.
	/// </summary>
	public void Goto_GamePlay(int pointTableId)
	{
		Global.selectedStateTableId = pointTableId;
		inPointsMap = true;
		SceneManager.LoadScene("Loading");
	}
}
