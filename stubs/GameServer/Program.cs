// Stand-in of the game's server (not the game's code): runs Server on 127.0.0.1, port PSA_SERVER_PORT (default 8089),
// until standard input closes or reads "quit"; "reply USER TEXT" mails TEXT to USER as customer service.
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
			while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
			{
				// reply USER TEXT: customer service mails TEXT to USER.
				string[] words = line.Trim().Split(' ', 3);
				if (words.Length == 3 && words[0] == "reply")
					server.MailFromCustomerService(words[1], words[2]);
			}
			server.Stop();
			return 0;
		}
	}
}
