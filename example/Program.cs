using System;
using System.Threading;
using UnityEngine;

// The host's part: the engine's frame loop over the scene, about every 50 ms, until the game ends.
// Usage: Example [port]
public static class Program
{
	public static void Main(string[] args)
	{
		ClientRender clientRender = Scene.Build(args.Length > 0 ? int.Parse(args[0]) : 8072);
		while (true)
		{
			bool finished = clientRender.TeamWinner != null;
			Engine.Frame();
			if (finished)
			{
				Show();
				return;
			}
			Thread.Sleep(50);
		}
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
