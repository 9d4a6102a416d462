/*
 * Inspector data: a sprite dictionary, two transforms and a file name.
 */
using UnityEngine;

public class WorldRoot : MonoBehaviour {
	public GameObject spritesDictionary;

    public Transform tracksRoot;
	public Transform cameraRoot;
	
	public string saveToFile = string.Empty;
}
