/*
 * Holds the world model loaded from JSON: a root group tree, a walk graph and a list of camera
 * borders. After a load or a clone, it walks the root's stateGroups and idObjects lists to build
 * lookup maps by id. The renderer fills the transform, renderer, state and spawn fields later, and
 * toJSON never writes them.
 */
using UnityEngine;
using System.Collections.Generic;

public class SerWorld : JSONSupport {
	public SerGroup root;
	public Graph graph;
	public List<SerCameraBorderInfo> cameraBorder;
	public Transform worldTransform;
	public WorldRenderer worldRenderer;
	public Dictionary<string, string> worldState;
	public Dictionary<string, string> heroSpawningPoints;
	public Dictionary<string, SerGroup> stateGroups = new Dictionary<string, SerGroup>();
	public Dictionary<string, SerObject> idObjects = new Dictionary<string, SerObject>();

	public SerWorld() {

	}
	/// <summary>
	/// The copy gets its own root from root.clone() but shares the graph and camera border list,
	/// and the runtime fields stay empty.
	/// </summary>
	public SerWorld clone() {
		SerWorld newWorld = new SerWorld();
		newWorld.root = root.clone();
		newWorld.graph = graph;
		newWorld.cameraBorder = cameraBorder;
		// Must run after root is replaced so the id maps point into the copy and not into the
		// source world.
		newWorld.rebuildReferences();
		return newWorld;
	}
	public override JSONObject toJSON() {
		JSONObject obj = new JSONObject();
		obj.set("root", root.toJSON());
		obj.set("graph", graph.toJSON());
		obj.set("camera", JSONArray.toArray<SerCameraBorderInfo>(cameraBorder));
		return obj;
	}
	private void rebuildReferences() {
		root.parentWorld = this;
		foreach(SerGroup group in root.stateGroups) {
			// Groups without a statesGroupId are left out; with a repeated id the later group
			// wins.
			if (group.statesGroupId != null) {
				stateGroups[group.statesGroupId] = group;
			}
		}
		foreach(SerObject iso in root.idObjects) {
			// A repeated object id keeps the last object seen.
			idObjects[iso.id] = iso;
		}
	}
	public override void fromJSON(JSONObject obj) {
		root = JSONObject.read<SerGroup>(obj.getObject("root"));
		graph = JSONObject.read<Graph>(obj.getObject("graph"));
		cameraBorder = JSONArray.read<SerCameraBorderInfo>(obj.getArray("camera"));
		rebuildReferences();
	}
}
