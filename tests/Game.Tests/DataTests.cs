using System;
using System.IO;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
	public class DataTests
	{
		readonly ITestOutputHelper mOut;
		public DataTests(ITestOutputHelper o) { mOut = o; }

		[Fact]
		public void Scratch()
		{
			GameServer.Server server = Boot.Server();
			Engine.Boot(Boot.Assets);
			Patcher.mUrlRoot = "http://" + WWW.ServerAddress + "/";
			Patcher.mUrl = Patcher.mUrlRoot + "android/assets/" + Version.resVersion + "/";
			Patcher p = new GameObject("patch").AddComponent<Patcher>();
			p.StartCoroutine(p.StartPatch());
			Engine.RunUntil(() => p.mState == Patcher.PatchState.COMPLETE || p.mState == Patcher.PatchState.CHECK_ERROR || p.mState == Patcher.PatchState.PATCH_ERROR, 500);
			mOut.WriteLine("state " + p.mState + " " + p.GetPatchCount() + " frames " + Time.frameCount);
			bool done = false;
			GameData.Instance.Load();
			Engine.RunUntil(() => GameData.Instance.isLoaded, 200);
			mOut.WriteLine("loaded " + GameData.Instance.isLoaded + " frames " + Time.frameCount);
			foreach (Exception e in Engine.Exceptions) mOut.WriteLine(e.ToString());
			mOut.WriteLine("errors " + Engine.ErrorCount);
			GameData.Instance.SwapLanguage(GameData.Language.english);
			Engine.RunUntil(() => GameData.Instance.isLoaded, 200);
			mOut.WriteLine("loaded " + GameData.Instance.isLoaded + " frames " + Time.frameCount);
			foreach (Exception e in Engine.Exceptions) mOut.WriteLine(e.ToString());
			mOut.WriteLine("errors " + Engine.ErrorCount);
		}
	}
}
