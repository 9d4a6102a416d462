/*
 * Walks a hero over the world's graph. A walk goes from the hero's spot through the open vertices
 * of the current day to the target, a little each frame (the hero's Update calls update), by
 * moving the IsoTransform's Position. On arrival the hero turns as the WalkTargetAction says and
 * the callback gets true; a walk that is stopped or replaced gets false. With canCutCorners the
 * hero skips the first vertex and heads straight for the second one. Turning is stored as the
 * IsoTransform's Rotation in degrees: 0 looks along +z, 90 along +x.
 */
using UnityEngine;
using System.Collections.Generic;
using Isometry;

[System.Serializable]
public class HeroWalkController {
	public Animator animator;
	public IsoTransform isoTr;
	public bool canCutCorners = true;
	[System.NonSerialized]
	public IsoInput input;

	/// <summary>
	/// The camera looks at the world from the low x and low z side.
	/// </summary>
	private const float CameraAngle = 225.0f;
	/// <summary>
	/// Iso units per second.
	/// </summary>
	private const float Speed = 2.0f;

	private Graph _graph;
	private List<Vector3> _path;
	private int _next;
	private WalkTargetAction _targetAction;
	private Vector3 _faceTo;
	private CallbackSuccess _callback;

	public void setGraph(Graph graph) {
		_graph = graph;
	}

	public bool isWalking {
		get { return _path != null; }
	}

	/// <summary>
	/// Walks onto the object's spot, e.g. a path point named in a task.
	/// </summary>
	public void walkTo(SerObject target, WalkTargetAction action, CallbackSuccess callback) {
		if (target == null) {
			stop();
			if (callback != null) {
				callback(false);
			}
			return;
		}
		startWalk(target.position, target.position, action, callback);
	}

	public void walkStrictToPoint(Vector3 point, WalkTargetAction action, CallbackSuccess callback) {
		startWalk(point, point, action, callback);
	}

	/// <summary>
	/// Walks to the open vertex nearest to the object, e.g. next to a bush, and faces it from
	/// there.
	/// </summary>
	public void walkNear(IsoTransform target, WalkTargetAction action, CallbackSuccess callback) {
		Vector3 point = target.Position;
		GraphVertex vertex = _graph != null ? _graph.getNearestVertex(point, TaskManager.Instance.getCurrentDayId()) : null;
		startWalk(vertex != null ? vertex.position : point, point, action, callback);
	}

	/// <summary>
	/// Puts the hero on the object's spot at once.
	/// </summary>
	public void walkToImmediate(SerObject target, WalkTargetAction action) {
		stop();
		if (target != null) {
			isoTr.Position = target.position;
			turn(action, target.position);
		}
	}

	public void turn(WalkTargetAction action, Vector3 face_to) {
		if (action == WalkTargetAction.RotateToCamera) {
			isoTr.Rotation = CameraAngle;
		} else if (action == WalkTargetAction.FaceTarget) {
			turnTowards(face_to - isoTr.Position);
		} else if (action == WalkTargetAction.Angle270) {
			isoTr.Rotation = 270.0f;
		} else if (action == WalkTargetAction.Angle180) {
			isoTr.Rotation = 180.0f;
		}
	}

	/// <summary>
	/// Ends the walk where the hero stands; its callback gets false.
	/// </summary>
	public void stop() {
		_path = null;
		CallbackSuccess callback = _callback;
		_callback = null;
		if (callback != null) {
			callback(false);
		}
	}

	private void startWalk(Vector3 point, Vector3 face_to, WalkTargetAction action, CallbackSuccess callback) {
		stop();
		List<Vector3> path = new List<Vector3>();
		if (_graph != null) {
			path = _graph.findPath(isoTr.Position, point, TaskManager.Instance.getCurrentDayId());
		}
		if (canCutCorners && path.Count > 1) {
			path.RemoveAt(0);
		}
		path.Add(point);
		_path = path;
		_next = 0;
		_targetAction = action;
		_faceTo = face_to;
		_callback = callback;
	}

	private void turnTowards(Vector3 direction) {
		if (direction.x != 0 || direction.z != 0) {
			float angle = Mathf.Atan2(direction.x, direction.z) * 180.0f / Mathf.PI;
			isoTr.Rotation = angle < 0 ? angle + 360.0f : angle;
		}
	}

	public void update(float delta_time) {
		if (_path == null) {
			return;
		}
		Vector3 position = isoTr.Position;
		float step = Speed * delta_time;
		while (step > 0 && _next < _path.Count) {
			Vector3 diff = _path[_next] - position;
			float distance = diff.magnitude;
			turnTowards(diff);
			if (distance <= step) {
				position = _path[_next];
				step -= distance;
				_next++;
			} else {
				position = position + diff * (step / distance);
				step = 0;
			}
		}
		isoTr.Position = position;

		if (_next >= _path.Count) {
			_path = null;
			turn(_targetAction, _faceTo);
			CallbackSuccess callback = _callback;
			_callback = null;
			if (callback != null) {
				callback(true);
			}
		}
	}
}
