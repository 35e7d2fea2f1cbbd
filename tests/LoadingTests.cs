using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LoadingTests : EngineTest
{
	static UIProgressBar bar;

	// The GamePlay loading scene as the host builds it; the stage picks the background.
	static Loading BuildLoadingScene(int stageId)
	{
		Global.selectedStateTableId = stageId;
		var root = new GameObject("Loading");
		root.SetActive(false);
		bar = Scenes.Node("Bar", root.transform, typeof(UIProgressBar)).GetComponent<UIProgressBar>();
		var loading = root.AddComponent<Loading>();
		loading.loadingProgressBar = bar;
		loading.bgTexture = Scenes.Node("Bg", root.transform, typeof(UITexture)).GetComponent<UITexture>();
		loading.fishingTipPanel = Scenes.Node("Tip", root.transform, typeof(UIPanel)).GetComponent<UIPanel>();
		root.SetActive(true);
		return loading;
	}

	[Fact]
	public void Loading_FillsInTwoPhasesAndSwitchesSceneAtTheEnd()
	{
		Host.RegisterScene("GamePlay", () => new GameObject("GamePlayRoot"));
		Host.RegisterScene("Loading", () => BuildLoadingScene(1));
		SceneManager.LoadScene("Loading");

		// The load reaches 0.9 within a few frames: the first phase ends at startProgressValue.
		Host.RunFor(0.6f, 0.1f);
		Assert.InRange(bar.value, 0.7f, 0.8f);

		Assert.True(Host.RunUntil(() => bar.value >= 0.95f, 2f, 0.1f));
		Assert.Equal("Loading", SceneManager.GetActiveScene().name);
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "GamePlay", 0.5f, 0.1f));
		Assert.NotNull(GameObject.Find("GamePlayRoot"));
	}

	[Fact]
	public void Loading_ContestStageSwapsBackgroundAndHidesTips()
	{
		Host.RegisterScene("GamePlay", () => { });
		uint contestStage = 0;
		foreach (Table.delta_T_Stage.Data stage in TableManager.SafeInstance.fishStage.GetValues())
			if (stage.Type == 2) contestStage = stage.Idx;
		Assert.NotEqual(0u, contestStage);

		Loading loading = BuildLoadingScene((int)contestStage);
		Assert.Equal("LoadingContest", loading.bgTexture.mainTexture.name);
		Assert.False(loading.fishingTipPanel.gameObject.activeSelf);

		Loading normal = BuildLoadingScene(1);
		Assert.Null(normal.bgTexture.mainTexture);
		Assert.True(normal.fishingTipPanel.gameObject.activeSelf);
	}

	[Fact]
	public void LoadingGotoLobby_HoldsActivationUntilTheBarIsFull()
	{
		Host.RegisterScene("Lobby", () => new GameObject("LobbyRoot"));
		var root = new GameObject("LoadingLobby");
		var lobbyBar = Scenes.Node("Bar", root.transform, typeof(UIProgressBar)).GetComponent<UIProgressBar>();
		root.AddComponent<Loading_GotoLobby>().loadingProgressBar = lobbyBar;

		Host.Step(0.1f);
		Assert.InRange(lobbyBar.value, 0f, 0.1f);
		Assert.True(Host.RunUntil(() => lobbyBar.value >= 0.95f, 3f, 0.1f));
		Assert.NotNull(GameObject.Find("LoadingLobby"));
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "Lobby", 0.5f, 0.1f));
		Assert.Null(GameObject.Find("LoadingLobby"));
		Assert.NotNull(GameObject.Find("LobbyRoot"));
	}
}
