// Plain stand-in of the game's server: starts it on 127.0.0.1 and keeps running.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		/// <summary>
		/// GameServer [--port N] [--data DIR]: port 8080 and the data folder beside the program
		/// unless given.
		/// </summary>
		public static int Main(string[] args)
		{
			int port = 8080;
			string data = Path.Combine(AppContext.BaseDirectory, "data");
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--port")
					port = int.Parse(args[i + 1]);
				else if (args[i] == "--data")
					data = args[i + 1];
				else
				{
					Console.Error.WriteLine("usage: GameServer [--port N] [--data DIR]");
					return 2;
				}
			}
			Server server = new Server();
			server.Start(port, data);
			Console.WriteLine("Game server stand-in on http://127.0.0.1:" + server.Port + "/, state in " + Path.Combine(data, "state.json"));
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
