using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
	public class VillageTests
	{
		readonly ITestOutputHelper output;
		public VillageTests(ITestOutputHelper o) { output = o; }

		[Fact]
		public void Scratch()
		{
			GameServer.Server server = Boot.Server();
			GameServer.User u = server.State.AddPlayer("kakao-v", "Villager");
			Engine.Boot(Boot.Assets);
			UserInfo user = GameInfo.Instance.mUserInfo;
			user.mKakaoId = u.KakaoId; user.mUserNo = (int)u.UserNo; user.mSession = u.Session;
			user.mGold = u.Gold; user.mStar = u.Star; user.mAp = u.Ap; user.mApMax = u.ApMax;
			Connector.Instance.Url = server.BaseUrl;
			Connector.Instance.Url4BossRaid = server.BaseUrl + GameServer.Server.RAID;
			Engine.LoadScene("village");
			Engine.RunSeconds(3f);
			foreach (var e in Engine.Exceptions) output.WriteLine(e.ToString());
			foreach (var r in server.Requests) output.WriteLine(r.Cmd + " " + r.Channel + " " + r.Text);
			output.WriteLine("errors " + Engine.ErrorCount);
		}
	}
}
