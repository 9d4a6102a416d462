/*
 * The world's walk graph: numbered vertices at isometric points, each linked to its neighbours.
 * A link counts both ways even when only one end lists it. A vertex may open only from a given
 * day, so paths grow as the world is rebuilt. findPath runs a shortest-path search between the
 * open vertices nearest to the two ends.
 * JSON: {v: [{i: id, p: {x,y,z}, n: [neighbour ids], d: first open day (optional)}]}.
 */
using UnityEngine;
using System.Collections.Generic;

public class GraphVertex : JSONSupport {
	public int id;
	public Vector3 position;
	public List<int> neighbours = new List<int>();
	public int minDay;

	public Vector3 screenPosition {
		get { return Isometry.Isometric.IsoToScreen(position); }
	}

	public bool isOpen(int day_id) {
		return minDay <= day_id;
	}

	public override JSONObject toJSON() {
		JSONObject obj = new JSONObject();
		obj.set("i", id);
		obj.set("p", SerObject.vector3ToJson(position));
		obj.set("n", JSONArray.toArray(neighbours));
		if (minDay != 0) {
			obj.set("d", minDay);
		}
		return obj;
	}

	public override void fromJSON(JSONObject obj) {
		id = obj.getInt("i");
		position = SerObject.vector3FromJson(obj.getObject("p"));
		neighbours = JSONArray.readInt(obj.getArray("n"));
		minDay = obj.getInt("d");
	}
}

public class Graph : JSONSupport {
	private Dictionary<int, GraphVertex> _vertices = new Dictionary<int, GraphVertex>();

	public Graph() {
	}

	public Dictionary<int, GraphVertex> getAllVertex() {
		return _vertices;
	}

	/// <summary>
	/// The nearest vertex open on that day, or null when none is.
	/// </summary>
	public GraphVertex getNearestVertex(Vector3 point, int day_id) {
		GraphVertex result = null;
		float best = 0;
		foreach (GraphVertex vertex in _vertices.Values) {
			if (vertex.isOpen(day_id)) {
				float distance = Vector3.Distance(vertex.position, point);
				if (result == null || distance < best) {
					result = vertex;
					best = distance;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// The vertex points to pass, from the vertex nearest to `from` to the vertex nearest to `to`.
	/// Empty when the graph has no open vertex or the two are not linked by open vertices.
	/// </summary>
	public List<Vector3> findPath(Vector3 from, Vector3 to, int day_id) {
		List<Vector3> path = new List<Vector3>();
		GraphVertex start = getNearestVertex(from, day_id);
		GraphVertex end = getNearestVertex(to, day_id);
		if (start == null || end == null) {
			return path;
		}

		Dictionary<int, List<int>> links = new Dictionary<int, List<int>>();
		foreach (GraphVertex vertex in _vertices.Values) {
			foreach (int other in vertex.neighbours) {
				if (_vertices.ContainsKey(other)) {
					addLink(links, vertex.id, other);
					addLink(links, other, vertex.id);
				}
			}
		}

		// Dijkstra over the open vertices; the graph is small, so the nearest unvisited vertex is
		// found by a plain scan.
		Dictionary<int, float> distance = new Dictionary<int, float>();
		Dictionary<int, int> previous = new Dictionary<int, int>();
		HashSet<int> visited = new HashSet<int>();
		distance[start.id] = 0;
		while (true) {
			int current = 0;
			bool found = false;
			foreach (KeyValuePair<int, float> entry in distance) {
				if (!visited.Contains(entry.Key) && (!found || entry.Value < distance[current])) {
					current = entry.Key;
					found = true;
				}
			}
			if (!found || current == end.id) {
				break;
			}
			visited.Add(current);
			if (!links.ContainsKey(current)) {
				continue;
			}
			foreach (int next in links[current]) {
				GraphVertex next_vertex = _vertices[next];
				if (!next_vertex.isOpen(day_id) || visited.Contains(next)) {
					continue;
				}
				float length = distance[current] + Vector3.Distance(_vertices[current].position, next_vertex.position);
				if (!distance.ContainsKey(next) || length < distance[next]) {
					distance[next] = length;
					previous[next] = current;
				}
			}
		}

		if (!distance.ContainsKey(end.id)) {
			return path;
		}
		int step = end.id;
		path.Add(end.position);
		while (step != start.id) {
			step = previous[step];
			path.Insert(0, _vertices[step].position);
		}
		return path;
	}

	private static void addLink(Dictionary<int, List<int>> links, int from, int to) {
		if (!links.ContainsKey(from)) {
			links[from] = new List<int>();
		}
		if (!links[from].Contains(to)) {
			links[from].Add(to);
		}
	}

	public override JSONObject toJSON() {
		JSONObject obj = new JSONObject();
		obj.set<GraphVertex>("v", new List<GraphVertex>(_vertices.Values));
		return obj;
	}

	/// <summary>
	/// A missing graph leaves it empty.
	/// </summary>
	public override void fromJSON(JSONObject obj) {
		_vertices.Clear();
		if (obj == null) {
			return;
		}
		foreach (GraphVertex vertex in JSONArray.read<GraphVertex>(obj.getArray("v"))) {
			_vertices[vertex.id] = vertex;
		}
	}
}
