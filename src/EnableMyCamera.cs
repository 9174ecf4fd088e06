/*
 * Switches the view to this object's camera when M is pressed, but only if its agent is the one
 * ClientRender names as controlled. Start picks the agent dictionary by MyType and records the
 * name whose model is TheFather. Each press compares that name with NameControlled; on a match it
 * turns off the current ActiveCamera and its AudioListener, then makes MyCamera active and turns
 * it and its listener on.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnableMyCamera : MonoBehaviour {
	public Camera MyCamera;
	public GameObject TheFather;
	private GameObject clientR;
	private ClientRender scriptCR;
	/// <summary>
	/// Stays empty when no entry in the chosen dictionary holds TheFather.
	/// </summary>
	private string my_name=string.Empty;
	private string agent_name;
	public string MyType;
	private GameObject MyAgent;
	private Dictionary<string, GameObject> MyAgents;
	private Camera ACamera;

	// Use this for initialization
	void Start () {
		clientR = GameObject.Find("ClientRender");
		scriptCR = clientR.GetComponent<ClientRender>();
		switch(MyType)
		{
		case "fieldops":
			MyAgents = scriptCR.FieldOpsAgents;
			break;
		case "medic":
			MyAgents = scriptCR.MedicAgents;
			break;
		case "soldier":
			MyAgents = scriptCR.SoldierAgents;
			break;
		default:
			Debug.Log("Tipo incorrecto");
			break;
		}


		foreach(KeyValuePair<string, GameObject> entry in MyAgents)
		{
			if(entry.Value==TheFather)
			{
				my_name=entry.Key;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown("m"))
		{

			agent_name = scriptCR.NameControlled;
			if(agent_name!=null)
			{
				if(agent_name==my_name)
				{
					Debug.Log("Es "+agent_name+" y  "+my_name);
					scriptCR.ActiveCamera.enabled=false;
					scriptCR.ActiveCamera.GetComponent<AudioListener>().enabled=false;
					scriptCR.ActiveCamera=MyCamera;
					scriptCR.ActiveCamera.enabled=true;
					scriptCR.ActiveCamera.GetComponent<AudioListener>().enabled=true;

				}
			}
		}
	}


}
