/*
 * Animates a tutorial speech widget: Start pops it from scale 0.02 to 1 with ease-out-back over
 * 0.7 s, and hide scales it to 0 over 0.15 s and then runs the optional callback. The tween
 * manager and the node are added to the GameObject on first use.
 */
using UnityEngine;

public class TutorialGirl : MonoBehaviour
{
	public UILabel label;
	public CandyButton continueButton;
	public UI2DSprite heroSprite;

	private UTweenManager _tween;
	private UTweenable _node;
	
	/// <summary>
	/// Adds a UTweenManager to this object if it has none, and caches it.
	/// </summary>
	public UTweenManager tween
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
	
	public UTweenable node
	{
		get
		{
			if(_node == null)
			{
				_node = gameObject.AddMissingComponent<UTweenable>();
			}
			return _node;
		}
	}
	
	public void hide(CallbackVoid callback = null)
	{
		// Scales to zero rather than deactivating; the object stays alive for the caller to
		// remove.
		UTweenAction action = UTweenAction.ScaleTo(0.15f, 0);
		if(callback != null)
		{
			action = action.then(UTweenAction.CallFunc(callback));
		}
		tween.runAction(node, action);
	}

	void Start()
	{
		node.setScale(new Vector2(0.02f, 0.02f));
		tween.runAction(node, UTweenAction.Ease(Easing.EaseOutBack, UTweenAction.ScaleTo(0.7f, 1f)));
	}
}
