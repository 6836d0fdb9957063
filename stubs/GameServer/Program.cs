// Stand-in of the game's server (not the game's code): runs Server on 127.0.0.1, port PSA_SERVER_PORT (default 8089),
// until standard input closes or reads "quit".
using System;

namespace GameServer
{
	public static class Program
	{
		public static int Main()
		{
			string port = Environment.GetEnvironmentVariable("PSA_SERVER_PORT");
			Server server = Server.Start(string.IsNullOrEmpty(port) ? 8089 : int.Parse(port));
			Console.WriteLine("game server stand-in on " + server.url);
			string line;
			while ((line = Console.ReadLine()) != null && line.Trim() != "quit") { }
			server.Stop();
			return 0;
		}
	}
}
