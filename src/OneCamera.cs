/*
 * Destroys its object on Awake when Launcher disables cameras, unless it is marked as the main
 * camera.
 */
using UnityEngine;

public class OneCamera : MonoBehaviour {


	public bool mainCamera;

	void Awake()
	{
		if (Launcher.disableCameras && !mainCamera)
		{
			Destroy (gameObject);
		}
	}

}
