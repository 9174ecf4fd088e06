using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

// The host's part: the engine's frame loop over the scene, about every 50 ms, until the game ends.
// Usage: Example [port]; standard input: `click NAME`, `show`, or a key to press.
public static class Program
{
	public static void Main(string[] args)
	{
		ClientRender clientRender = Scene.Build(args.Length > 0 ? int.Parse(args[0]) : 8072);
		ConcurrentQueue<string> commands = new ConcurrentQueue<string>();
		new Thread(() => { string line; while ((line = Console.ReadLine()) != null) commands.Enqueue(line.Trim()); }) { IsBackground = true }.Start();
		while (true)
		{
			bool finished = clientRender.TeamWinner != null;
			string command;
			while (commands.TryDequeue(out command))
			{
				if (command == "show") Show();
				else if (command.StartsWith("click ")) Click(command.Substring(6));
				else if (command != "") Engine.Press(command);
			}
			Engine.Frame();
			if (finished)
			{
				Show();
				return;
			}
			Thread.Sleep(50);
		}
	}

	static void Click(string name)
	{
		GameObject target = GameObject.Find(name);
		if (target) Engine.Click(target);
		else Console.WriteLine("No active object named " + name);
	}

	// Each active object's path and position, and the camera in use.
	static void Show()
	{
		foreach (GameObject gameObject in Engine.ActiveObjects())
		{
			Console.WriteLine(Path(gameObject) + " " + gameObject.transform.position);
		}
		Console.WriteLine("Camera.main: " + (Camera.main ? Path(Camera.main.gameObject) : "none"));
	}

	static string Path(GameObject gameObject)
	{
		Transform parent = gameObject.transform.parent;
		return (parent == null ? "" : Path(parent.gameObject) + "/") + gameObject.name;
	}
}
