/*
 * Fades a full-screen tutorial backdrop: Start records the node's alpha, sets it to 0 and fades
 * back to that alpha over 0.15 s, and hide fades to 0 over 0.15 s without destroying the object.
 */
using UnityEngine;

public class TutorialOverlay : MonoBehaviour
{
	public UTweenable node;
	public AnchorFullScreen anchor;
	
	private UTweenManager _tween;
	
	/// <summary>
	/// Replaced by the node's own alpha in Start whenever a node is set.
	/// </summary>
	private float targetAlpha = 0.8f;
	
	private UTweenManager tween
	{
		get
		{
			if(_tween == null)
			{
				_tween = gameObject.AddMissingComponent<UTweenManager>();
			}
			return _tween;
		}
	}

	public UIPanel uipanel
	{
		get
		{
			// Fetched on each access rather than cached.
			return GetComponent<UIPanel>();
		}
	}

	public void setDepth(int depth)
	{
		uipanel.depth = depth;
	}

	public void hide()
	{
		tween.runAction(node, UTweenAction.FadeToWidget(0.15f, 0));
	}

	void Start()
	{
		if(node != null)
		{
			targetAlpha = node.getAlphaWidget();
			node.setAlphaWidget(0f);

			tween.runAction(node, UTweenAction.FadeToWidget(0.15f, targetAlpha));
		}
	}
}
