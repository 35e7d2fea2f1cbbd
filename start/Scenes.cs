// The scenes the game loads by name, built in code as the host would load them.
using UnityEngine;

public static partial class Scenes
{
	public const string First = SceneSplashImage.SceneName;

	public static void RegisterAll()
	{
		Host.RegisterScene("Title", BuildTitle);
		Host.RegisterScene("Lobby", BuildLobby);
		Host.RegisterScene("Loading", BuildLoading);
		Host.RegisterScene("GamePlay", BuildGamePlay);
		Host.RegisterScene(SceneSplashImage.SceneName, BuildSplashImage);
		Host.RegisterScene(UI_LoadingCloud.LobbyLoadingScene, BuildLoadingGotoLobby);
	}

	/// <summary>A new object under parent (or at the root) with the given components.</summary>
	public static GameObject Node(string name, Transform parent, params System.Type[] components)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		foreach (System.Type t in components) go.AddComponent(t);
		return go;
	}

	/// <summary>The NGUI root every scene's interface hangs under, with its UI camera, and the
	/// scene's main camera.</summary>
	public static UIRoot BuildUIRoot()
	{
		GameObject main = Node("Main Camera", null, typeof(Camera));
		main.tag = "MainCamera";
		GameObject rootObject = Node("UI Root", null, typeof(UIRoot));
		Camera ui = Node("Camera", rootObject.transform, typeof(Camera), typeof(UICamera)).GetComponent<Camera>();
		ui.orthographic = true;
		ui.orthographicSize = 1f;
		rootObject.transform.localScale = Vector3.one * (2f / Screen.height);
		return rootObject.GetComponent<UIRoot>();
	}
}
