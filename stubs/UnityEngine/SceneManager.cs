// Stand-in for the Unity engine: scene loading by name through the builders the host registers.
using System;

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Loads are queued by name once the host confirms the scene exists, and they run in
	/// EndOfFrame, async first. Each load replaces the active scene and has the host build it.
	/// </summary>
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		static Scene active;
		static string pendingScene;
		static SceneLoadOperation pendingAsync;

		public static Scene GetActiveScene() { return active; }

		public static void LoadScene(string sceneName)
		{
			if (!Check(sceneName)) return;
			pendingScene = sceneName;
		}
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			if (!Check(sceneName)) return null;
			pendingAsync = new SceneLoadOperation(sceneName);
			return pendingAsync;
		}

		static bool Check(string sceneName)
		{
			if (Host.HasScene(sceneName)) return true;
			Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
			return false;
		}

		// Loading finishes at the end of a frame, as in Unity.
		internal static void EndOfFrame()
		{
			if (pendingAsync != null && pendingAsync.Tick())
			{
				SceneLoadOperation op = pendingAsync;
				pendingAsync = null;
				Load(op.sceneName);
				op.Finish();
			}
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				Load(name);
			}
		}

		static void Load(string name)
		{
			Host.Print("[Scene] " + name);
			active = new Scene { name = name };
			Host.BuildScene(name);
		}

		internal static void Reset() { active = default(Scene); pendingScene = null; pendingAsync = null; }

		// Loads over a few frames; progress holds at 0.9 while allowSceneActivation is false.
		sealed class SceneLoadOperation : AsyncOperation
		{
			internal readonly string sceneName;
			float loaded;
			internal SceneLoadOperation(string sceneName) { this.sceneName = sceneName; allowSceneActivation = true; }
			internal bool Tick()
			{
				loaded = Math.Min(0.9f, loaded + 0.3f);
				progress = loaded;
				return loaded >= 0.9f && allowSceneActivation;
			}
			internal void Finish()
			{
				progress = 1f;
				isDone = true;
			}
		}
	}
}
