/*
 * Fades in an arrow and fills its progress bar every frame. The bar fills over duration seconds
 * while alpha climbs 1.25 times as fast, so with 0.5 the arrow is opaque after 0.4 seconds.
 */
using UnityEngine;

public class EditingArrow : MonoBehaviour {
	public  UI2DSprite background;
	public UI2DSprite hover;
	public UIProgressBar progress;

	public float duration = 0.5f;

	void Start () {
		progress.value = 0;
		setAlpha (0);
	}

	void setAlpha(float val){
		if (val > 1)
			val = 1;
		background.alpha = val;
		hover.alpha = val;
	}

	void Update () {
		float val = progress.value + Time.deltaTime * (1f / duration);
		if (val > 1) {
			val = 1;
		}
		progress.value = val;
		setAlpha (background.alpha + Time.deltaTime * (1f / (duration * 0.8f)));
	}
}
