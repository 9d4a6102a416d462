/*
 * Pulses its object's scale up to 1.05 and back to 1.0 forever, 0.9 per step, and adds
 * UTweenManager and UTweenable when they are missing.
 */
using UnityEngine;


//анимация увеличения-уменьшения
public class AnimationPulseBigSmall : MonoBehaviour {	
	UTweenManager _tween;
	UTweenManager tween {
		get {
			if (_tween == null) {
				_tween = GetComponent<UTweenManager>();
				//если нет, то тоже не беда
				if (_tween == null) {
					_tween = gameObject.AddComponent<UTweenManager>();
				}
			}
			return _tween;
		}
	}
	
	UTweenable _node;
	UTweenable node {
		get {
			if (_node == null) {
				_node = GetComponent<UTweenable>();
				//если нет, то не беда 
				if (_node == null) {
					_node = gameObject.AddComponent<UTweenable>();
				}
			}
			return _node;
		}
	}

	void Start () {
		// RepeatForever loops both ScaleTo steps, so one cycle takes 1.8.
		tween.runAction(
			node,
			UTweenAction.RepeatForever(UTweenAction.ScaleTo(0.9f, 1.05f).then(UTweenAction.ScaleTo(0.9f, 1.0f))),
			0
		);
	}
}
