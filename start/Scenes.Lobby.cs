// The lobby scene (the lobby screen, the top bar, the world map's points and its camera), and the
// Loading and GamePlay scenes that fishing goes through.
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds the lobby under an inactive object and activates it last, so Lobby and its parts wake
	/// only after every field below is set.
	/// </summary>
	static void BuildLobby()
	{
		UIRoot root = BuildUIRoot();
		// The camera is moved back so the points map, built at z = 0, lies in front of it.
		Camera.main.transform.position = new Vector3(0f, 0f, -10f);
		GameObject go = Node("Lobby", root.transform);
		go.SetActive(false);
		Lobby lobby = go.AddComponent<Lobby>();
		// The world map input goes on the main camera itself, not under the lobby object.
		lobby.mapCamera = Camera.main.gameObject.AddComponent<UI_WorldmapCameraInput>();
		UI_AccountTopInfo top = lobby.accountTopInfo = Node("TopInfo", go.transform, typeof(UI_AccountTopInfo)).GetComponent<UI_AccountTopInfo>();
		top.cashLabel = Label("Cash", top.transform);
		top.goldLabel = Label("Gold", top.transform);
		top.ecoPointLabel = Label("EcoPoint", top.transform);
		top.staminaLabel = Label("Stamina", top.transform);
		top.staminaRechargeLabel = Label("Recharge", top.transform);
		lobby.lobbyScreen = BuildLobbyScreen(go.transform);
		Button("LobbyButton", go.transform, lobby, "ReturnToLobby");
		lobby.localPointManager = BuildPointsMap();
		Music(2);
		go.SetActive(true);
	}

	static UILabel Label(string name, Transform parent)
	{
		return Node(name, parent, typeof(UILabel)).GetComponent<UILabel>();
	}

	// The icons are the lobby's direct children, each with its "new" badge.
	static GameObject BuildLobbyScreen(Transform parent)
	{
		GameObject go = Node("UI_Lobby", parent);
		// Kept inactive while it is built, so UI_Lobby's Awake waits until the references below
		// are assigned.
		go.SetActive(false);
		UI_Lobby ui = go.AddComponent<UI_Lobby>();
		// Each entry is a name with an optional handler after a colon. Without one, the handler is
		// Open plus the name plus Popup, so Mail calls OpenMailPopup, while Pond calls OpenMyPond.
		foreach (string icon in new[] { "Mail", "Ranking", "Achievement", "Mission", "DailyMission", "MyBag", "Pond:OpenMyPond", "Catcher", "Tuning", "Contest", "NormalShop" })
		{
			string[] parts = icon.Split(':');
			UI_LobbyIcon lobbyIcon = Button(parts[0], go.transform, ui, parts.Length > 1 ? parts[1] : "Open" + parts[0] + "Popup").gameObject.AddComponent<UI_LobbyIcon>();
			// The icon type is parsed from Lobby_ plus the name, so every name here needs a
			// matching eLobbyIconType member, or Enum.Parse throws and the build stops.
			lobbyIcon.lobbyIconType = (LobbyNewActiveDataManager.eLobbyIconType)System.Enum.Parse(typeof(LobbyNewActiveDataManager.eLobbyIconType), "Lobby_" + parts[0]);
			lobbyIcon.newIcon = Node("New", lobbyIcon.transform);
			lobbyIcon.newIcon.SetActive(false);
		}
		// Contest was created in the loop above, so its button is looked up by name rather than
		// made again.
		ui.contestButton = go.transform.Find("Contest").GetComponent<UIButton>();
		ui.friendsButton = Button("Friends", go.transform, ui, "OpenFriendPopup");
		ui.offerwallButton = Button("Offerwall", go.transform, ui, "OpenOfferWall");
		ui.productionButton = Button("Production", go.transform, ui, "OpenProductionPopup");
		ui.fishBookButton = Button("FishBook", go.transform, ui, "OpenFishBookPopup");
		ui.rankingRewardButton = Button("RankingReward", go.transform, ui, "OpenRankingRewardPopup");
		ui.gachaAlertLabel = Label("GachaAlert", Button("Gacha", go.transform, ui, "OpenGachaPopup").transform);
		ui.pkgAlertLabel = Node("PackageAlert", Button("Package", go.transform, ui, "OpenPackagePopup").transform);
		ui.discountGameObject = Node("Discount", go.transform);
		Button("Attendance", go.transform, ui, "OpenAttendanceEventPopup");
		Button("WorldMap", go.transform, ui, "OnReturnToWorldMap");
		Button("NaverCafe", go.transform, ui, "OnNaverCafeButtonClicked");
		foreach (string name in new[] { "SignIn:OnPlayGamesSignInButtonClicked", "Achievement:OnPlayGamesAchievementClicked", "Leaderboard:OnPlayGamesLeaderboardClicked" })
		{
			string[] parts = name.Split(':');
			// [SerializeField] private fields, as the scene file would set them.
			typeof(UI_Lobby).GetField("playGames" + parts[0], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ui, Button("PlayGames" + parts[0], go.transform, ui, parts[1]).gameObject);
		}
		go.SetActive(true);
		return go;
	}

	// The points of the selected local point spread in front of the camera, each with a collider for
	// the camera's ray, its labels, its record holder's picture and a go button.
	static UI_LocalPointManager BuildPointsMap()
	{
		// A root object with no parent, outside the UI root.
		GameObject map = Node("WorldMap", null);
		map.SetActive(false);
		var points = new System.Collections.Generic.List<UI_Point>();
		foreach (Table.delta_T_Stage.Data stage in TableManager.SafeInstance.fishStage.GetValues())
		{
			UI_Point point = Node("Point" + stage.Idx, map.transform, typeof(SphereCollider), typeof(UI_Point)).GetComponent<UI_Point>();
			// Points go left to right 2 apart from x = -5, alternating between y = -1 and y = 1.
			// The third point (Count 2) lands at (-1, -1) and the fourth at (1, 1).
			point.transform.position = new Vector3(-5f + 2f * points.Count, (points.Count % 2) * 2f - 1f, 0f);
			point.pointTableId = (int)stage.Idx;
			point.pointName = Label("Name", point.transform);
			point.pointName.text = TableManager.Instance.GetLanguageString(stage.NameStringID);
			point.unlockLevel = Label("UnlockLevel", point.transform);
			point.fishLength = Label("FishLength", point.transform);
			point.nicknameOverflow = Label("NickName", point.transform).gameObject.AddComponent<kUILabelOverflow>();
			point.nicknameOverflow.label = point.nicknameOverflow.GetComponent<UILabel>();
			point.newPoint = Node("New", point.transform);
			point.topUserPic = Button("TopUserPic", point.transform, point, "OnClickedUserPic").gameObject.AddComponent<UI_UserPicture>();
			point.topUserPic.picture = point.topUserPic.gameObject.AddComponent<UITexture>();
			Button("Go", point.transform, point, "Goto_GamePlay");
			points.Add(point);
		}
		UI_LocalPointManager manager = map.AddComponent<UI_LocalPointManager>();
		// The array is assigned only after every point exists, and the map is activated after
		// that, so the manager starts with the full list.
		manager.points = points.ToArray();
		map.SetActive(true);
		return manager;
	}

	static void BuildLoading()
	{
		// Same pattern as the lobby: inactive while its references are set, activated last.
		GameObject go = Node("Loading", BuildUIRoot().transform);
		go.SetActive(false);
		Loading loading = go.AddComponent<Loading>();
		loading.loadingProgressBar = Node("Bar", go.transform, typeof(UIProgressBar)).GetComponent<UIProgressBar>();
		loading.bgTexture = Node("Background", go.transform, typeof(UITexture)).GetComponent<UITexture>();
		loading.fishingTipPanel = Node("FishingTip", go.transform, typeof(UIPanel)).GetComponent<UIPanel>();
		go.SetActive(true);
	}

	// Fishing itself is not part of these scripts: an empty scene.
	static void BuildGamePlay()
	{
		BuildUIRoot();
	}
}
