/*
 * Reference-counted loading spinner. Only the first show activates the object, raises the panel to
 * the top depth, starts the spin and pop-in tweens and shows the black overlay; later shows only
 * increment the counter. Each hide decrements it, and only when it reaches zero is the overlay
 * hidden and the outer node shrunk, with cooldown deactivating everything after that tween.
 */
using UnityEngine;

public class LoadingOverlay : MonoBehaviour {
	const float FadeOut_Time = 0.2f;

	[SerializeField] UTweenManager tween;
	[SerializeField] UTweenable loadingInner;
	[SerializeField] UTweenable loadingOuter;
	[SerializeField] UIPanel panel;
	[SerializeField] BlackOverlay overlay;

	void Awake() {
		if (shown == 0) {
			gameObject.SetActive(false);
		}
		// The outer ring starts at scale zero so the ScaleTo in show pops it in from nothing.
		loadingOuter.setScale(new Vector2(0,0));
	}

	int shown;
	public void show () {

		// With a reference missing, show returns without counting, so a matching hide finds zero
		// and does nothing.
		if (loadingOuter == null || tween == null || panel == null || overlay == null) {
			return;
		}

		if (shown == 0) {
			gameObject.SetActive(true);
			loadingOuter.gameObject.SetActive(true);

			tween.stopAllActions(loadingInner);
			tween.stopAllActions(loadingOuter);

			panel.depth = GameScene.TopMostDepth;
			tween.runAction(loadingInner, UTweenAction.RepeatForever(
				UTweenAction.Ease(Easing.EaseInOut,
				                  UTweenAction.RotateBy(2f, 360*2.25f))));
			tween.runAction(loadingOuter, UTweenAction.Ease(Easing.EaseOutBack, 
			                                                UTweenAction.ScaleTo(0.8f, 1f)));

			overlay.show();
		}

		shown++;
	}

	public void hide() {

		if (shown == 0) {
			return;
		}
		shown--;

		if (shown < 0) {
			shown = 0;
		}

		if (shown == 0) {
			overlay.hide();

			tween.stopAllActions(loadingOuter);
			tween.runAction(loadingOuter, 
			                UTweenAction.Ease(Easing.EaseOutBack, 
				                              UTweenAction.ScaleTo(0.3f, 0f))
			                .then(UTweenAction.CallFunc(cooldown)));
		}
	}

	/// <summary>
	/// Skips the teardown if the counter is no longer zero by the time the shrink tween ends.
	/// </summary>
	void cooldown() {
		if (shown == 0) {
			tween.stopAllActions(loadingInner);
			tween.stopAllActions(loadingOuter);

			loadingOuter.setScale(new Vector2(0,0));

			gameObject.SetActive(false);
			loadingOuter.gameObject.SetActive(false);
		} 
	}

}
