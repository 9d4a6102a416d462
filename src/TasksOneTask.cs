/*
 * Inspector data for one task, one per GameObject; serverIds maps state names to numeric ids.
 */
using UnityEngine;
using System.Collections.Generic;

[DisallowMultipleComponent]
public class TasksOneTask : MonoBehaviour {
	public int taskId;
	[TextAreaAttribute(2, 10)]
	public string title;
	public Sprite icon;
	public Sprite timerHeroIcon;
	
	public bool isMultiPart;
	public int doneParts;
	
	public string groupId;
	
	public int stars = 1;
	public int totalParts = 2;
    public DictionaryStringInt serverIds = new DictionaryStringInt();

	public List<TasksOneTask> dependencies = new List<TasksOneTask>();
	
	public List<SerTaskAction> actions = new List<SerTaskAction>();

	/// <summary>
	/// Scans the map and returns the first key found whose value equals id, or null: with {"built":
	/// 1}, asking for 1 gives "built".
	/// </summary>
	public string getStateByServerId(int id) {
		foreach(KeyValuePair<string, int> entry in serverIds.dictionary) {
			if (entry.Value == id) {
				return entry.Key;
			}
		}
		return null;
	}
}
