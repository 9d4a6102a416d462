/*
 * Turns the hero to face the camera at once.
 */
using UnityEngine;

public class HeroAction_RotateToCamera : HeroAction {
	protected override void onStart() {
		hero.walkContorller.turn(WalkTargetAction.RotateToCamera, Vector3.zero);
		finish(true);
	}
}
