using UnityEngine;

// The host's part: the scene and prefabs that the Unity project holds, each piece of art a blank
// object. Prefabs are kept as inactive objects.
public static class Scene
{
	public static ClientRender Build(int port)
	{
		Engine.Clear();
		GameObject overview = new GameObject("Main Camera");
		ClientRender clientRender = new GameObject("ClientRender").AddComponent<ClientRender>();
		clientRender.ServerPort = port;
		clientRender.ActiveCamera = overview.AddComponent<Camera>();
		overview.AddComponent<AudioListener>();
		clientRender.SoldierPrefab = AgentPrefab("Soldier", "soldier");
		clientRender.MedicPrefab = AgentPrefab("Medic", "medic");
		clientRender.FieldOpsPrefab = AgentPrefab("FieldOps", "fieldops");
		clientRender.MedicPackPrefab = Prefab("MedicPack");
		clientRender.AmmoPackPrefab = Prefab("AmmoPack");
		clientRender.FlagPrefab = Prefab("Flag");
		clientRender.TombstonePrefab = Prefab("Tombstone");
		return clientRender;
	}

	static GameObject Prefab(string name)
	{
		GameObject prefab = new GameObject(name);
		prefab.SetActive(false);
		return prefab;
	}

	// The agent's model: clickable, with its own camera and a label that faces the camera in use.
	static GameObject AgentPrefab(string name, string type)
	{
		GameObject prefab = Prefab(name);
		prefab.AddComponent<MouseDetection>();
		GameObject view = new GameObject(name + "Camera");
		view.transform.parent = prefab.transform;
		Camera camera = view.AddComponent<Camera>();
		view.AddComponent<AudioListener>();
		DisableMyCamera disable = view.AddComponent<DisableMyCamera>();
		disable.MyCamera = camera;
		disable.TheFather = prefab;
		EnableMyCamera enable = view.AddComponent<EnableMyCamera>();
		enable.MyCamera = camera;
		enable.TheFather = prefab;
		enable.MyType = type;
		GameObject label = new GameObject(name + "Label");
		label.transform.parent = prefab.transform;
		label.AddComponent<FacingCamera>();
		return prefab;
	}
}
