/*
 * Inspector data: one visibility dictionary field with no logic.
 */
using UnityEngine;

public class MapVisibilityFolder : MonoBehaviour {
	public MapVisibilityDictionary visibleInStates;
}
