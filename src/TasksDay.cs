/*
 * Inspector data for a day: id, icon, flags and spawn points; one per GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

[DisallowMultipleComponent]
public class TasksDay : MonoBehaviour {
	public int dayId;
	public Sprite dayIcon;
	public bool isDebug;
	public bool isBackendDone;
	public List<SerTaskSpawningPoint> spawningPoints = new List<SerTaskSpawningPoint>();
}
