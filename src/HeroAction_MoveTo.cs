/*
 * Walks the hero to a point, or next to an object and turns to it. The flag is the walk
 * controller's canCutCorners for this walk.
 */
using UnityEngine;
using Isometry;

public class HeroAction_MoveTo : HeroAction {
	private Vector3 _point;
	private IsoTransform _target;
	private WalkTargetAction _targetAction;
	private bool _canCutCorners;

	public HeroAction_MoveTo(Vector3 point, WalkTargetAction target_action, bool can_cut_corners) {
		_point = point;
		_targetAction = target_action;
		_canCutCorners = can_cut_corners;
	}

	public HeroAction_MoveTo(IsoTransform target, WalkTargetAction target_action, bool can_cut_corners) {
		_target = target;
		_targetAction = target_action;
		_canCutCorners = can_cut_corners;
	}

	protected override void onStart() {
		HeroWalkController walker = hero.walkContorller;
		walker.canCutCorners = _canCutCorners;
		if (_target != null) {
			walker.walkNear(_target, _targetAction, finish);
		} else {
			walker.walkStrictToPoint(_point, _targetAction, finish);
		}
	}

	protected override void onCancel() {
		hero.walkContorller.stop();
	}
}
