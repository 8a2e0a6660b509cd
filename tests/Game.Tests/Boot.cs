using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>Boots the engine stand-in on the repo's assets, as the host does.</summary>
	public static class Boot
	{
		static string sAssets;

		public static string Assets {
			get {
				if (sAssets == null) {
					foreach (AssemblyMetadataAttribute a in typeof(Boot).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>())
						if (a.Key == "AssetsPath")
							sAssets = Path.GetFullPath(a.Value);
				}
				return sAssets;
			}
		}

		static GameServer.Server sServer;

		/// <summary>A fresh game-server stand-in on a free port, as the host starts it.</summary>
		public static GameServer.Server Server()
		{
			if (sServer != null)
				sServer.Stop();
			sServer = new GameServer.Server(Assets);
			WWW.ServerAddress = sServer.Start(0);
			return sServer;
		}

		/// <summary>Boots the engine stand-in (all state reset) and loads the scene.</summary>
		public static void Engine(string scene)
		{
			UnityEngine.Engine.Boot(Assets);
			UnityEngine.Engine.LoadScene(scene);
		}
	}
}
