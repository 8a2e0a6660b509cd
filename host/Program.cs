// The start: does Unity's part and no more. Starts the game-server stand-in, boots the engine
// stand-in on scene 0_logo (or the scene named after the frame limit, such as the debug scenes
// TestProtocol and Tester) and runs frames until the game quits or the frame limit is reached.
using System;
using System.IO;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		int maxFrames = args.Length > 0 ? int.Parse(args[0]) : int.MaxValue;
		string startScene = args.Length > 1 ? args[1] : "0_logo";
		string assets = FindAssets();

		int port = 18080;
		foreach (string line in File.ReadAllLines(Path.Combine(assets, "settings.txt"))) {
			string[] kv = line.Split('=', 2);
			if (kv.Length == 2 && kv[0].Trim() == "server_port")
				port = int.Parse(kv[1].Trim());
		}
		GameServer.Server server = new GameServer.Server(assets);
		string address = server.Start(port);
		Console.WriteLine("[host] game server stand-in on " + address);

		Engine.Boot(assets);
		Engine.SceneLoaded += scene => Console.WriteLine("[host] scene " + scene);
		WWW.ServerAddress = address;
		Engine.LoadScene(startScene);
		for (int i = 0; i < maxFrames && !Engine.QuitRequested; i++)
			Engine.Frame();
		server.Stop();
		return 0;
	}

	static string FindAssets()
	{
		string dir = AppContext.BaseDirectory;
		while (dir != null && !File.Exists(Path.Combine(dir, "assets", "scenes.txt")))
			dir = Path.GetDirectoryName(dir);
		return Path.Combine(dir ?? Directory.GetCurrentDirectory(), "assets");
	}
}
