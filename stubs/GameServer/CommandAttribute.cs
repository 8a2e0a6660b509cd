// Part of the game-server stand-in: marks a static method JsonObject M(Request) as the handler of
// one command; Server's constructor registers every marked method of the stubs assembly.
using System;

namespace GameServer
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class CommandAttribute : Attribute
	{
		public readonly int Cmd;
		/// <summary>Server.GAME (default), Server.RAID or Server.CHAT.</summary>
		public string Channel = Server.GAME;

		public CommandAttribute(int cmd) { Cmd = cmd; }
	}
}
