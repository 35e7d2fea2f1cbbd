// The host's part: starts the server stand-in, registers the scene builders, loads the first scene
// and runs the engine loop in real time with console commands.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static void Main(string[] args)
	{
		int port;
		GameServer.GameServerHost.Start(int.TryParse(System.Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out port) ? port : 5080);
		UIConsoleCommands.Register();
		Scenes.RegisterAll();
		SceneManager.LoadScene(Scenes.First);
		Host.Run();
	}
}
