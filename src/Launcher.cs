/*
 * The start object of the launch scene. It starts the game, unless a scene opened in its place
 * (such as the tasks editor) says it must not start from the launch.
 */
using UnityEngine;

public class Launcher : MonoBehaviour
{
	public static bool disableCameras = false;

	void Start()
	{
		GameScene scene = FindObjectOfType<GameScene>();
		if (scene != null && !scene.shouldStartFromLaunch())
		{
			return;
		}
		LoadGame.loadGame();
	}
}
