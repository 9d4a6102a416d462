/*
 * Spins its object a full 360 every 4, without end. AddMissingComponent reuses a UTweenManager and
 * UTweenable already on the object and adds them otherwise.
 */
using UnityEngine;

public class RotateForever : MonoBehaviour {
	UTweenManager _tween;
	UTweenManager tween {
		get {
			if (_tween == null) {
				_tween = NGUITools.AddMissingComponent<UTweenManager>(gameObject);
			}
			return _tween;
		}
	}
	
	UTweenable _node;
	UTweenable node {
		get {
			if (_node == null) {
				_node = NGUITools.AddMissingComponent<UTweenable>(gameObject);
			}
			return _node;
		}
	}
	
	// Use this for initialization
	void Start () {
		tween.runAction(
		    node,
			UTweenAction.RepeatForever(
				UTweenAction.RotateBy(4, 360)
			),
			0
		);
	}
}
