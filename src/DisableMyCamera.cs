using UnityEngine;

public class DisableMyCamera : MonoBehaviour {

	public Camera  MyCamera;
	public GameObject TheFather;
	// Use this for initialization
	void Start () {
		// Every agent camera starts off so that only the camera later chosen through
		// ClientRender.ActiveCamera renders and plays audio.
		MyCamera.enabled=false;
		MyCamera.GetComponent<AudioListener>().enabled=false;

	}
	
	// Update is called once per frame
	void Update () {
	}
}
