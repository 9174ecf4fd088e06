/*
 * Connects to the manager over TCP when the engine first starts this script, logs the greeting,
 * answers READY and reads until the map's name line is complete. Whatever followed that line goes
 * to an InfoThread on its own thread, together with the shared GameData. On a frame where that
 * data is flagged as updated, Update holds the lock on the GameData, makes a model for each agent
 * name not seen before and one flag model, lets the data apply the update, and clears the flag.
 * The other public methods change models on request and close the connection.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class ClientRender : MonoBehaviour {
	public string ServerAddress = "localhost";
	public int ServerPort = 8072;
	public GameObject SoldierPrefab;
	public GameObject MedicPrefab;
	public GameObject FieldOpsPrefab;
	public GameObject MedicPackPrefab;
	public GameObject AmmoPackPrefab;
	public GameObject FlagPrefab;
	public GameObject TombstonePrefab;
	public Camera ActiveCamera;
	/// <summary>
	/// Keyed by agent name; each value is the model made for that agent, which stays in the
	/// dictionary even after it is hidden on death.
	/// </summary>
	public Dictionary<string, GameObject> SoldierAgents = new Dictionary<string, GameObject>();
	public Dictionary<string, GameObject> MedicAgents = new Dictionary<string, GameObject>();
	public Dictionary<string, GameObject> FieldOpsAgents = new Dictionary<string, GameObject>();
	public string NameControlled;
	public Socket ClientSocket;
	public string TeamWinner;
	private GameData gameData;
	private InfoThread infoThread;
	private GameObject flagModel;
	/// <summary>
	/// Keyed by object id, so destroyPackModel can find the model to remove.
	/// </summary>
	private Dictionary<int, GameObject> packModels = new Dictionary<int, GameObject>();
	private bool winnerShown;

	// Use this for initialization
	void Start () {
		gameData = new GameData(this);
		ClientSocket = new Socket(SocketType.Stream, ProtocolType.Tcp);
		// Connect blocks until the manager accepts, so the manager must already be listening when
		// the first frame runs.
		ClientSocket.Connect(ServerAddress, ServerPort);
		Debug.Log(Receive().Trim());
		ClientSocket.Send(Encoding.ASCII.GetBytes("READY\n"));
		// The manager answers with the acceptance line, then the map's name; what follows its line
		// in the same read goes on to the InfoThread.
		string handshake = string.Empty;
		// Reads until the text holds "MAP NAME:" and a newline after it, however the reads split
		// it; a single read of "COM Server: Connection Accepted \nMAP NAME: map_01  \nAGL ..."
		// ends the loop at once.
		while (!handshake.Contains("MAP NAME:") || !handshake.Substring(handshake.IndexOf("MAP NAME:")).Contains("\n"))
		{
			handshake += Receive();
		}
		// The 9 skips "MAP NAME:"; with the text above, rest is " map_01  \nAGL ...", the map name
		// is "map_01" and the pending text handed on is "AGL ...".
		string rest = handshake.Substring(handshake.IndexOf("MAP NAME:") + 9);
		gameData.MapName = rest.Substring(0, rest.IndexOf('\n')).Trim();
		Debug.Log("Map: " + gameData.MapName);
		infoThread = new InfoThread();
		infoThread.pending = rest.Substring(rest.IndexOf('\n') + 1);
		infoThread.gameData = gameData;
		infoThread.clientRender = this;
		new Thread(infoThread.run).Start();
	}

	/// <summary>
	/// One call, up to 1024 bytes, so a message may come split over reads or several in one read,
	/// and a closed connection gives an empty string.
	/// </summary>
	private string Receive () {
		byte[] bytes = new byte[1024];
		int read = ClientSocket.Receive(bytes);
		return Encoding.ASCII.GetString(bytes, 0, read);
	}

	// Update is called once per frame
	void Update () {
		// The flag is tested without the lock, and the lock is taken only when there is something
		// to apply.
		if (gameData.InfoUpdated)
		{
			lock (gameData)
			{
				foreach (Agent agent in gameData.Agents.Values)
				{
					// An unknown type code gives a null prefab, so the line below can pick
					// FieldOpsAgents for it without a model ever being made.
					GameObject prefab = agent.Type == 1 ? SoldierPrefab : agent.Type == 2 ? MedicPrefab : agent.Type == 4 ? FieldOpsPrefab : null;
					Dictionary<string, GameObject> models = agent.Type == 1 ? SoldierAgents : agent.Type == 2 ? MedicAgents : FieldOpsAgents;
					// Each name gets a model once, at first sight; later updates only move it.
					if (prefab != null && !models.ContainsKey(agent.Name))
					{
						// The model takes the agent's name, so it can be found by name and
						// ObjectClicked's lookup returns that name.
						GameObject model = Instantiate(prefab, agent.Position, Quaternion.LookRotation(agent.Heading));
						model.name = agent.Name;
						models.Add(agent.Name, model);
					}
				}
				foreach (DynObject dynObject in gameData.DynObjects.Values)
				{
					// Only the first FLAG object seen makes a model, and its position is kept as
					// the flag's starting point.
					if (flagModel == null && dynObject.Type == DynObject.FLAG)
					{
						gameData.initialFlagPosition = dynObject.Position;
						flagModel = Instantiate(FlagPrefab, dynObject.Position, Quaternion.identity);
					}
				}
				// The new models exist before the data applies the update, and InfoUpdated is
				// cleared only after, still inside the lock.
				gameData.updateAgents();
				gameData.updateObjects();
				gameData.InfoUpdated = false;
			}
		}
		// winnerShown makes the winner's line appear once, however many frames follow.
		if (TeamWinner != null && !winnerShown)
		{
			Debug.Log("Winner team: " + TeamWinner);
			winnerShown = true;
		}
	}

	public void updateModel (Agent agent, GameObject model) {
		model.transform.position = agent.Position;
		model.transform.rotation = Quaternion.LookRotation(agent.Heading);
		// A carried flag is put at its carrier's position on each move, so it follows the carrier.
		if (agent.IsObjectiveCarried && flagModel != null)
		{
			flagModel.transform.position = agent.Position;
		}
	}

	// Buries a dead agent: a tombstone where it fell, its model hidden, and the flag it carried
	// back at flagPosition.
	public void enterrar (string name, Vector3 position, Vector3 flagPosition, bool carried, GameObject model, int team, Vector3 heading) {
		// The model is hidden, not destroyed, so its entry in the agent dictionaries stays.
		Instantiate(TombstonePrefab, position, Quaternion.LookRotation(heading));
		model.SetActive(false);
		if (carried && flagModel != null)
		{
			flagModel.transform.position = flagPosition;
		}
	}

	public void createObjectInstance (int id, int type, Vector3 position) {
		// Any type other than the two packs gets the flag prefab.
		GameObject prefab = type == DynObject.MEDIC_PACK ? MedicPackPrefab : type == DynObject.AMMO_PACK ? AmmoPackPrefab : FlagPrefab;
		packModels[id] = Instantiate(prefab, position, Quaternion.identity);
		gameData.PendingToRender[id] = false;
	}

	public void destroyPackModel (int id) {
		GameObject model;
		// An id without a model is ignored.
		if (packModels.TryGetValue(id, out model))
		{
			Destroy(model);
			packModels.Remove(id);
		}
	}

	// MouseDetection sends the clicked model here.
	public void ObjectClicked (GameObject obj) {
		// An object found in no dictionary leaves NameControlled unchanged.
		foreach (Dictionary<string, GameObject> models in new Dictionary<string, GameObject>[] { SoldierAgents, MedicAgents, FieldOpsAgents })
		{
			foreach (KeyValuePair<string, GameObject> entry in models)
			{
				if (entry.Value == obj) NameControlled = entry.Key;
			}
		}
	}

	// Runs on the socket thread, so it makes no engine calls.
	public void closeConnection () {
		ClientSocket.Send(Encoding.ASCII.GetBytes("QUIT\n"));
		infoThread.RequestStop();
		gameData.stop();
		ClientSocket.Close();
	}
}
