using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
	public class NetworkTests
	{
		readonly ITestOutputHelper o;
		public NetworkTests(ITestOutputHelper o) { this.o = o; }

		void Dump(GameServer.Server s)
		{
			foreach (Exception e in Engine.Exceptions) o.WriteLine("EXC: " + e);
			if (s != null) foreach (var r in s.Requests) o.WriteLine("REQ " + r.Path + " " + r.Text + " -> " + (r.Reply == null ? "null" : r.Reply.ToJsonString()));
			o.WriteLine("scenes: " + string.Join(",", Engine.SceneHistory) + " req: " + string.Join(",", Engine.RequestedScenes));
		}

		[Fact]
		public void ProbeProtocol()
		{
			var s = Boot.Server();
			s.State.AddPlayer("kid1", "nick1");
			Boot.Engine("TestProtocol");
			PlayerPrefs.SetString(PlayerPrefsString.GetLastUserID(), Security.Crypto.AES_encrypt("kid1", ""));
			Engine.RunSeconds(2f);
			GUILayout.Click = "[ 800 ] 인벤토리 ";
			Engine.RunSeconds(1f);
			var tp = UnityEngine.Object.FindObjectOfType<TestProtocol>();
			o.WriteLine("result: " + tp.resultLabel.text);
			o.WriteLine("send: " + tp.sendLabel.text);
			Dump(s);
		}
	}
}
