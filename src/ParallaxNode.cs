/*
 * Base for map nodes; exposes the widget that placement sizes and moves.
 */
using UnityEngine;

public class ParallaxNode : MonoBehaviour {

	public UIWidget widget;

}
