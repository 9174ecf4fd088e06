// Stand-in for the game manager: it replays a recorded game to one viewer and has no game logic.
// Usage: Manager GAMEFILE [port]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class Manager
{
	public static void Main(string[] args)
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, args.Length > 1 ? int.Parse(args[1]) : 8072);
		listener.Start();
		Console.WriteLine("Waiting for the viewer on " + listener.LocalEndpoint);
		Serve(listener, File.ReadAllLines(args[0]));
		listener.Stop();
	}

	// Takes one viewer and plays it the game's lines about 200 ms apart; returns what the viewer
	// said after them, up to its close.
	public static string Serve(TcpListener listener, string[] game)
	{
		using (Socket viewer = listener.AcceptSocket())
		{
			Send(viewer, "Render Engine Server v. 0.1.0, " + DateTime.Now);
			Console.WriteLine("Viewer: " + Receive(viewer).Trim());
			foreach (string line in game)
			{
				Thread.Sleep(200);
				Send(viewer, line);
			}
			string said = string.Empty, part;
			while ((part = Receive(viewer)) != string.Empty) said += part;
			Console.WriteLine("Viewer: " + said.Trim() + " (closed)");
			return said.Trim();
		}
	}

	static void Send(Socket viewer, string line)
	{
		viewer.Send(Encoding.ASCII.GetBytes(line + "\n"));
	}

	static string Receive(Socket viewer)
	{
		byte[] bytes = new byte[1024];
		return Encoding.ASCII.GetString(bytes, 0, viewer.Receive(bytes));
	}
}
