/*
 * Runs the client scene against a server on a loopback port that the system picks, either the
 * recorded game's replay or a hand-written one, and drives it frame by frame with Engine.Frame.
 * The tests then check models, the flag, tombstones, the winner and camera switching, and one test
 * checks only how fast a label turns.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// The jobs through the example's scene and the manager stand-in replaying example/game.txt.
public class JobTests
{
	/// <summary>
	/// Set by StartGame; its result is what the client sent after the game's lines.
	/// </summary>
	Task<string> manager;

	ClientRender StartGame()
	{
		// Port 0 lets the system pick a free port, read back below for the client.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		// Serve blocks in AcceptSocket, so it runs on its own task while the scene is built and
		// the first frame's Start connects.
		manager = Task.Run(() => Manager.Serve(listener, File.ReadAllLines("game.txt")));
		return Scene.Build(((IPEndPoint)listener.LocalEndpoint).Port);
	}

	static void FrameUntil(Func<bool> done)
	{
		// At most 500 frames about 20 ms apart, roughly 10 s; on timeout it returns quietly, and
		// the asserts that follow fail instead.
		for (int i = 0; i < 500 && !done(); i++)
		{
			Engine.Frame();
			Thread.Sleep(20);
		}
	}

	[Fact]
	public void FollowsAGameToItsEnd()
	{
		ClientRender clientRender = StartGame();
		GameObject flag = null;
		// Waits for the flag clone to exist and to leave x = 30, which the test takes as the
		// moment a carrier holds it.
		FrameUntil(() => (flag = GameObject.Find("Flag(Clone)")) != null && flag.transform.position.x != 30);
		Assert.Equal(clientRender.SoldierAgents["Allied1"].transform.position, flag.transform.position);
		FrameUntil(() => clientRender.TeamWinner != null);
		Engine.Frame();
		// The replay ends only when the client closes, which closeConnection does right after
		// sending QUIT.
		Assert.True(manager.Wait(5000));
		Assert.Equal("QUIT", manager.Result);
		Assert.Equal("AXIS", clientRender.TeamWinner);

		Assert.Equal(new[] { "Allied1", "Axis2" }, clientRender.SoldierAgents.Keys);
		GameObject medic = Assert.Single(clientRender.MedicAgents).Value;
		Assert.Equal(new Vector3(10, 0, 6), medic.transform.position);
		// In LookRotation a heading with equal x and z gives a 45-degree yaw, so y is sin(22.5°),
		// about 0.383.
		Assert.Equal(0.383f, medic.transform.rotation.y, 3);
		Assert.Equal(new Vector3(29, 0, 29), clientRender.FieldOpsAgents["Axis1"].transform.position);

		// The medic pack's model was destroyed, so Find no longer sees it.
		Assert.Null(GameObject.Find("MedicPack(Clone)"));
		Assert.Equal(new Vector3(20, 0, 5), GameObject.Find("AmmoPack(Clone)").transform.position);

		Assert.False(clientRender.SoldierAgents["Allied1"].activeSelf);
		// Only the clone counts, since the inactive tombstone prefab is not an active object.
		GameObject tombstone = Assert.Single(Engine.ActiveObjects(), g => g.name == "Tombstone(Clone)");
		Assert.Equal(new Vector3(26, 0, 26), tombstone.transform.position);
		// Its carrier's death put the flag back at (30, 0, 30).
		Assert.Equal(new Vector3(30, 0, 30), flag.transform.position);
	}

	// Lines as TCP may deliver them: updates in the read that ends the handshake, one split over
	// two reads, two in one read; then the manager closes without FINISH.
	[Fact]
	public void FollowsUpdatesSplitOrMergedUntilTheManagerCloses()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		Task.Run(() =>
		{
			using (Socket viewer = listener.AcceptSocket())
			{
				viewer.Send(Encoding.ASCII.GetBytes("Render Engine Server v. 0.1.0\n"));
				// Takes the client's READY.
				viewer.Receive(new byte[16]);
				// The greeting's end, the map name and A2's first update come in one send, so the
				// update reaches the reading thread as pending text.
				viewer.Send(Encoding.ASCII.GetBytes("COM Server: Connection Accepted \nMAP NAME: map_01  \nAGL 1 A2 2 100 100 50 0 (8, 0, 8) (NaN, NaN, NaN) (1, 0, 1) 1 1 1003 (240, 0, 240) \n"));
				Thread.Sleep(200);
				// The line breaks inside a vector and ends in the next send.
				viewer.Send(Encoding.ASCII.GetBytes("AGL 1 A1 1 100 100 50 0 (8, "));
				Thread.Sleep(200);
				// The rest of the split line and a second whole line arrive in the same read.
				viewer.Send(Encoding.ASCII.GetBytes("0, 8) (NaN, NaN, NaN) (1, 0, 1) 1 1 1003 (240, 0, 240) \nAGL 1 A1 1 100 100 50 0 (16, 0, 8) (NaN, NaN, NaN) (1, 0, 1) 1 1 1003 (240, 0, 240) \n"));
			}
		});
		StringWriter log = new StringWriter();
		TextWriter stdout = Console.Out;
		Console.SetOut(log);
		ClientRender clientRender = Scene.Build(((IPEndPoint)listener.LocalEndpoint).Port);
		// Console.SetOut wraps the writer in a synchronized writer that locks itself, so locking
		// Console.Out keeps writes out while the log is read.
		FrameUntil(() => { lock (Console.Out) return log.ToString().Contains("Fin Hilo"); });
		Console.SetOut(stdout);
		// One more frame applies the last update to the models.
		Engine.Frame();
		Assert.Contains("Fin Hilo", log.ToString());
		// A1 took its last line, (16, 0, 8), divided by 8; A2 took (8, 0, 8) from the handshake
		// read.
		Assert.Equal(new Vector3(2, 0, 1), clientRender.SoldierAgents["A1"].transform.position);
		Assert.Equal(new Vector3(1, 0, 1), clientRender.MedicAgents["A2"].transform.position);
	}

	[Fact]
	public void MLooksThroughTheClickedAgentsCamera()
	{
		ClientRender clientRender = StartGame();
		Camera overview = clientRender.ActiveCamera;
		FrameUntil(() => clientRender.MedicAgents.Count > 0);
		Engine.Frame();
		// After one more frame the soldier model's own camera is off.
		Assert.False(GameObject.Find("SoldierCamera").GetComponent<Camera>().enabled);
		// With no agent clicked, pressing m keeps the overview camera.
		Engine.Press("m");
		Engine.Frame();
		Assert.Same(overview, clientRender.ActiveCamera);
		Assert.True(overview.enabled);

		// The click reaches the medic's MouseDetection, which makes Allied2 the controlled name
		// before m is pressed.
		Engine.Click(clientRender.MedicAgents["Allied2"]);
		Engine.Press("m");
		Engine.Frame();
		Camera agentCamera = GameObject.Find("MedicCamera").GetComponent<Camera>();
		Assert.Same(agentCamera, clientRender.ActiveCamera);
		// Camera.main finds the medic's camera only because the overview camera is now disabled.
		Assert.Same(agentCamera, Camera.main);
		Assert.True(agentCamera.GetComponent<AudioListener>().enabled);
		Assert.False(overview.enabled);
		Assert.False(overview.GetComponent<AudioListener>().enabled);
		// The game is run to its end so the replay finishes.
		FrameUntil(() => clientRender.TeamWinner != null);
	}

	[Fact]
	public void LabelTurnsAtMost100DegreesAFrameTowardTheCamera()
	{
		Engine.Clear();
		// The camera faces -z while the new label faces +z, 180 degrees apart.
		new GameObject("Camera").AddComponent<Camera>().transform.rotation = Quaternion.LookRotation(new Vector3(0, 0, -1));
		Transform label = new GameObject("Label").AddComponent<FacingCamera>().transform;
		Engine.Frame();
		// 2·acos(w) in degrees is the label's turn from identity: 100 of the 180 degrees in the
		// first frame.
		Assert.Equal(100, 2 * Math.Acos(label.rotation.w) * 180 / Math.PI, 3);
		Engine.Frame();
		// The 80 degrees left are within one frame's 100, so RotateTowards returns the camera's
		// rotation itself.
		Assert.Equal(Camera.main.transform.rotation, label.rotation);
	}
}
