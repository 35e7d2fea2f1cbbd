// The splash, title and lobby-loading scenes, built as the host would load them.
using UnityEngine;
using Wenzil.Console;

public static partial class Scenes
{
	static UIButton Button(string name, Transform parent, MonoBehaviour target, string method)
	{
		UIButton button = Node(name, parent, typeof(UIButton)).GetComponent<UIButton>();
		Util_NGUI.EventDelegate_Set(target, button, method);
		return button;
	}

	// The scene's music (a Sound table id): a kSoundPlayer that starts it and stops it with the scene.
	static void Music(int soundTableId)
	{
		kSoundPlayer music = Node("Music", null, typeof(kSoundPlayer)).GetComponent<kSoundPlayer>();
		music.playType = SoundManager.PlayType.BGM;
		music.startPlay = music.loop = true;
		music.soundTableId = soundTableId;
	}

	// The game's first scene: its image shows for a while, then the title opens.
	static void BuildSplashImage()
	{
		UIRoot root = BuildUIRoot();
		Node("SplashImage", root.transform, typeof(UITexture), typeof(SplashImage));
	}

	// The title and its sign-in sequence; the review log-in button shows only after a failed login.
	static void BuildTitle()
	{
		UIRoot root = BuildUIRoot();
		GameObject go = new GameObject("Title");
		go.SetActive(false);
		Title title = go.AddComponent<Title>();
		title.uiLoadingCheckPrefab = "UI/UI_LoadingCheck";
		title.uiContractPopupPrefab = "UI/UI_ContractPopup";
		title.uiLoadingCloudPrefab = "UI/UI_LoadingCloud";
		title.uiRoot = root;
		title.loadingCheckRoot = Node("LoadingCheckRoot", root.transform).transform;
		title.contractPopupRoot = Node("ContractPopupRoot", root.transform).transform;
		title.versionText = Node("Version", root.transform, typeof(UILabel)).GetComponent<UILabel>();
		title.copyRight = Node("CopyRight", root.transform, typeof(UILabel)).GetComponent<UILabel>();
		title.developButton = Button("DevelopButton", root.transform, title, "OnOpenDevelopPopup");
		title.reviewLogInButton = Button("ReviewLogInButton", root.transform, title, "OnClick_ReviewLogIn").gameObject;
		title.reviewLogInButton.SetActive(false);
		Music(1);
		GameObject console = Node("Console", null, typeof(ConsoleController), typeof(ConsoleUI));
		console.GetComponent<ConsoleController>().ui = console.GetComponent<ConsoleUI>();
		go.SetActive(true);
	}

	// The loading bar on the way from the title into the lobby.
	static void BuildLoadingGotoLobby()
	{
		UIRoot root = BuildUIRoot();
		GameObject go = Node("Loading_GotoLobby", root.transform, typeof(UIProgressBar));
		go.AddComponent<Loading_GotoLobby>().loadingProgressBar = go.GetComponent<UIProgressBar>();
	}
}
