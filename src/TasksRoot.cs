/*
 * Inspector data: a file name and a sprite dictionary object.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class TasksRoot : MonoBehaviour {
	public string saveToFile;
	
	public GameObject spritesDictionary;
}
