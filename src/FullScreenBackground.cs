/*
 * Scales a sprite to cover the background widget at the screen's aspect ratio, using the larger
 * axis factor. Start reapplies the sprite already assigned.
 */
using UnityEngine;

public class FullScreenBackground : MonoBehaviour
{
	public UI2DSprite background;

	public void setBackground(Sprite sprite)
	{
		if (background != null && sprite != null) {
			float scene_height = background.height;
			float screen_width = Screen.width;

			float screen_height = Screen.height;
			// For example, with widget height 1000, a 2000x1000 screen and a 500x500 sprite,
			// scene_width is 2000 and pixelSize is max(2, 4) = 4.
			float scene_width = background.height / screen_height * screen_width;

			float ky = scene_height / sprite.rect.height;
			float kx = scene_width / sprite.rect.width;

			float koef = Mathf.Max (ky, kx);
			background.pixelSize = koef;
			background.sprite2D = sprite;
		}
	}

	void refresh()
	{
		if (background != null) {
			setBackground (background.sprite2D);
		}
	}

	void Start()
	{
		refresh();
	}
}
