// Stand-in for the game server: the console program (port as the argument, 30100 by default).
using System;
using System.Threading;

static class Program
{
	static void Main(string[] args)
	{
		GameServer server = new GameServer(args.Length > 0 ? int.Parse(args[0]) : 30100);
		server.Start();
		Console.WriteLine("Game server stand-in listening on 127.0.0.1:" + server.Port);
		Thread.Sleep(Timeout.Infinite);
	}
}
