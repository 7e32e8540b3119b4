// Stand-in for the game server: the console program. Not the real server; written from what the
// client sends and reads.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		/// <summary>
		/// GameServer [port]: serves on http://127.0.0.1:port/ (default 8642, the port in
		/// src/Resources/AppInfo.json) until Ctrl-C, logging each request.
		/// </summary>
		public static int Main(string[] args)
		{
			int port = Server.DefaultPort;
			if (args.Length > 0 && !int.TryParse(args[0], out port))
			{
				Console.Error.WriteLine("usage: GameServer [port]");
				return 2;
			}

			Server server = new Server { Log = Console.WriteLine };
			server.Start(port);
			Console.WriteLine("game server stand-in on " + server.Url + " (data: " + server.DataRoot + "); Ctrl-C stops it");

			ManualResetEventSlim stop = new ManualResetEventSlim();
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			stop.Wait();
			server.Stop();
			return 0;
		}
	}
}
