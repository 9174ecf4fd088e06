/*
 * On a mouse click, sends this object to ClientRender's ObjectClicked handler.
 */
using UnityEngine;

public class MouseDetection : MonoBehaviour {

	void OnMouseDown()
	{
		GameObject otherGameObject = GameObject.Find ("ClientRender");
		otherGameObject.SendMessage ("ObjectClicked", this.gameObject);
	}
}
