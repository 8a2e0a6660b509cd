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

		/// <summary>
		/// The player starts the game and logs in with LINE; the post-login load ends at its banner,
		/// which the player taps, and the village opens. The player must be in the server's state.
		/// </summary>
		public static Villiage Village()
		{
			// Kept in statics for the whole run of the game; a test run is one process.
			VilliageMsgBtn.Reset();
			VilliageFriendBtn.Reset();
			Message.msgList = null;
			GameInfo.mStartShowHelper = false;
			ZALVAZO.EcolShop.itemType4Sort = 0;
			UserInfo.hiStageNo = 0;

			Engine("0_logo");
			Xunit.Assert.True(UnityEngine.Engine.RunUntil(() => UnityEngine.Engine.CurrentScene == "loading", 3000));
			LoadingManager loading = UnityEngine.Object.FindObjectOfType<LoadingManager>();
			Xunit.Assert.True(UnityEngine.Engine.RunUntil(() => {
				if (loading) loading.SendMessage("OnTouchScreen");
				return UnityEngine.Engine.CurrentScene == "village";
			}, 1000));
			UnityEngine.Engine.RunSeconds(1f);
			return UnityEngine.Object.FindObjectOfType<Villiage>();
		}
	}
}
