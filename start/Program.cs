// The host's part: registers the scene builders, loads the first scene and runs the engine loop
// in real time with console commands.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static void Main(string[] args)
	{
		UIConsoleCommands.Register();
		Scenes.RegisterAll();
		SceneManager.LoadScene(Scenes.First);
		Host.Run();
	}
}
