/*
 * Loads the loading scenes through SceneManager and follows their progress bars in game time until
 * the next scene becomes active. The constructor registers every scene first. LoadLoadingScene
 * sets the selected stage before the load, because the scene reads it when it starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LoadingTests : EngineTest
{
	public LoadingTests() { Scenes.RegisterAll(); }

	// The GamePlay loading scene as the host builds it; the stage picks the background.
	static Loading LoadLoadingScene(int stageId)
	{
		Global.selectedStateTableId = stageId;
		SceneManager.LoadScene("Loading");
		Host.Step();
		return Object.FindObjectOfType<Loading>();
	}

	[Fact]
	public void Loading_FillsInTwoPhasesAndSwitchesSceneAtTheEnd()
	{
		UIProgressBar bar = LoadLoadingScene(1).loadingProgressBar;

		// The load reaches 0.9 within a few frames: the first phase ends at startProgressValue.
		Host.RunFor(0.5f, 0.1f);
		Assert.InRange(bar.value, 0.7f, 0.8f);

		Assert.True(Host.RunUntil(() => bar.value >= 0.95f, 2f, 0.1f));
		// The bar is nearly full, but the scene has not switched yet. The switch follows within
		// the next half second.
		Assert.Equal("Loading", SceneManager.GetActiveScene().name);
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "GamePlay", 0.5f, 0.1f));
	}

	[Fact]
	public void Loading_ContestStageSwapsBackgroundAndHidesTips()
	{
		uint contestStage = 0;
		// The loop keeps the last stage of type 2 it meets, and the assertion below fails the test
		// if the table has none.
		foreach (Table.delta_T_Stage.Data stage in TableManager.SafeInstance.fishStage.GetValues())
			if (stage.Type == 2) contestStage = stage.Idx;
		Assert.NotEqual(0u, contestStage);

		Loading loading = LoadLoadingScene((int)contestStage);
		Assert.Equal("LoadingContest", loading.bgTexture.mainTexture.name);
		Assert.False(loading.fishingTipPanel.gameObject.activeSelf);

		Loading normal = LoadLoadingScene(1);
		Assert.Null(normal.bgTexture.mainTexture);
		Assert.True(normal.fishingTipPanel.gameObject.activeSelf);
	}

	[Fact]
	public void LoadingGotoLobby_HoldsActivationUntilTheBarIsFull()
	{
		SceneManager.LoadScene(UI_LoadingCloud.LobbyLoadingScene);
		Host.Step();
		UIProgressBar bar = Object.FindObjectOfType<Loading_GotoLobby>().loadingProgressBar;

		Host.Step(0.1f);
		Assert.InRange(bar.value, 0f, 0.1f);
		Assert.True(Host.RunUntil(() => bar.value >= 0.95f, 3f, 0.1f));
		// The loader still exists once the bar is full, so the lobby is activated only after the
		// bar fills and not as soon as the load is ready.
		Assert.NotNull(Object.FindObjectOfType<Loading_GotoLobby>());
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "Lobby", 0.5f, 0.1f));
		Assert.Null(Object.FindObjectOfType<Loading_GotoLobby>());
	}
}
