/*
 * Each frame, turns this object toward the main camera's rotation.
 */
using UnityEngine;

public class FacingCamera : MonoBehaviour
{
	private void Update()
	{
		if (Camera.main)
		{
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Camera.main.transform.rotation, 100f);
		}
	}
}
