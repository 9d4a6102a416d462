/*
 * Decorative map node holding the sprite that receives its texture.
 */
using UnityEngine;

public class ParallaxSprite : ParallaxNode {

	public UI2DSprite sprite;

}
