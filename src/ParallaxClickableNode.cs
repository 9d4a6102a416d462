/*
 * A map node with a button that also drags the given scroll view.
 */
using UnityEngine;

public class ParallaxClickableNode : ParallaxNode {
	public GGButton button;

    public void dragScrollView(UIScrollView scroll) {
        NGUITools.AddMissingComponent<UIDragScrollView>(gameObject).scrollView = scroll;
    }
}
