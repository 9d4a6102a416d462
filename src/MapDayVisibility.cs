/*
 * Inspector data: two day numbers with no logic of their own.
 */
using UnityEngine;

public class MapDayVisibility : MonoBehaviour {
	public int blackUntilDay;
	public int hideOnDay;
}
