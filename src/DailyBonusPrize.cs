/*
 * Displays one daily-bonus reward and can fly a copy of its icon toward a target transform.
 */
using UnityEngine;

public class DailyBonusPrize : MonoBehaviour {

	public CandyLabel quantity;

	public UI2DSprite icon;

	public Transform flyTo;
	public UTweenable iconNode;

	public UI2DSprite iconFly;

	void Start() {
		iconFly.gameObject.SetActive(false);
	}

	public void setIcon(Sprite icon, string quantity) {
		this.icon.sprite2D = icon;
		iconFly.sprite2D = icon;

		this.quantity.text = quantity;
	}

	public void showFlyAnimation(UTweenManager tween, float duration) {
		if (flyTo == null) {
			return;
		}

		iconFly.gameObject.SetActive(true);

		// Both actions run together on iconNode: with duration 1, it moves for 1 second and, after
		// 0.8 seconds, shrinks to zero over the last 0.2 seconds, then is removed from its parent.
		float full_duration = duration;
		float remaining_size = 0.8f;

		Vector3 position = transform.InverseTransformPoint(flyTo.position);
		
		tween.runAction(iconNode, UTweenAction.MoveTo(full_duration, position));
		tween.runAction(iconNode, UTweenAction.DelayTime(full_duration * remaining_size).then(UTweenAction.ScaleTo(full_duration * (1 - remaining_size), 0f)).then(UTweenAction.RemoveFromParent()));
	}
}
