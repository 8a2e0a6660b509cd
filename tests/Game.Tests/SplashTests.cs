/*
 * Runs the logo scene, checking its internal strings are ready after two seconds while the intro
 * scene is requested only later.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SplashTests
	{
		[Fact]
		public void LogoLoadsInternalStringsAndRequestsIntro()
		{
			Boot.Engine("0_logo");
			Engine.RunSeconds(2f);
			Assert.DoesNotContain("intro", Engine.RequestedScenes);
			Assert.StartsWith("サーバーに接続できませんでした", DataString.GetInternalString("CONNECT_ERROR"));

			// Six seconds have now run in all, so the intro request comes between two and six
			// seconds in.
			Engine.RunSeconds(4f);
			Assert.Contains("intro", Engine.RequestedScenes);
		}
	}
}
