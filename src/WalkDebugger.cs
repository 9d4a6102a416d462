/*
 * Debug tool. When the left mouse button is released, it turns the click into a world point and
 * takes the z of the graph vertex nearest on screen. It then converts that point to iso
 * coordinates and makes the first Hero3D found walk there, using dayId as the task manager's day
 * override. The first click loads the world and connects the hero to the graph and input.
 */
using UnityEngine;

public class WalkDebugger : MonoBehaviour {
	public WorldRoot root;
	public int dayId;

	private Graph graph;
	private Hero3D _hero;
	
	/// <summary>
	/// Runs the lookup and setup only while no hero is cached.
	/// </summary>
	private Hero3D getHero() {
		if (_hero == null) {
			_hero = FindObjectOfType<Hero3D>();
			WorldHolder.Instance.loadWorld();
			graph = WorldHolder.Instance.world.graph;
			_hero.walkContorller.setGraph(graph);
			_hero.walkContorller.input = FindObjectOfType<IsoInput>();
		}
		return _hero;
	}
	/// <summary>
	/// Finds the vertex with the least 2D distance to the point (both z set to 0) and returns the
	/// click's x and y with that vertex's z.
	/// </summary>
	private Vector3 getIsoCoordinated(Vector3 point) {
		point.z = 0;
		GraphVertex selected = null;
		float minDistance = 0;
		foreach(System.Collections.Generic.KeyValuePair<int, GraphVertex> val in graph.getAllVertex())
		{
			GraphVertex check = val.Value;
			Vector3 another = check.screenPosition;
			another.z = 0;
			float distance = Vector3.Distance(another, point);
			if (distance < minDistance || selected == null) {
				selected = check;
				minDistance = distance;
				Debug.Log("Pos: " + another + "/" + point + "/" + distance);
			}
		}
		point.z = selected.screenPosition.z;
		return point;
	}
	private void Update() {
		if (Input.GetMouseButtonUp(0)) {
			Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			point.z = 0;
			Hero3D hero = getHero();
			Vector3 iso_pos = Isometry.Isometric.ScreenToIso(getIsoCoordinated(point));
			Debug.Log("Click point=" + point + "/" + iso_pos);
			// The override is set before walking, so the walk uses this day.
			TaskManager.Instance.overrideDayId = dayId;
			hero.walkContorller.walkStrictToPoint(iso_pos, WalkTargetAction.Auto, delegate(bool success) {} );
		}
	}
}
