/*
 * Makes a tutorial arrow that sizes its moving widget to the rotating widget, rotates it by angle
 * and, unless disabled, slides it back and forth forever. ExecuteInEditMode makes Start run in the
 * editor as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TutorialArrow : MonoBehaviour {

	/// <summary>
	/// Fraction of the move widget's width used as the slide distance; a width of 100 with 0.1
	/// slides 10 units.
	/// </summary>
	public float animateAmplitude = 0.1f;
	
	public UTweenManager tween;
	public UTweenable rotate;
	public UTweenable move;

	public bool disableAnimation;

	/// <summary>
	/// Read only in Start, so it must be set before Start runs to take effect.
	/// </summary>
	public float angle;

	private UIWidget _moveWidget;
	/// <summary>
	/// Looks up the move object's UIWidget once and caches it.
	/// </summary>
	private UIWidget moveWidget
	{
		get
		{
			if(_moveWidget == null)
			{
				_moveWidget = move.GetComponent<UIWidget>();
			}
			return _moveWidget;
		}
	}

	void fitSize()
	{
		// Copies the rotate widget's size onto the move widget, so the slide distance follows the
		// arrow's own size.
		UIWidget sizeWidget = moveWidget;
		UIWidget rotateWidget = rotate.GetComponent<UIWidget>();
		sizeWidget.width = rotateWidget.width;
		sizeWidget.height = rotateWidget.height;
	}

	void Start()
	{
		fitSize();

		if(!disableAnimation)
		{
			Vector2 widgetOffset = new Vector2( moveWidget.width * animateAmplitude, 0);
			// Each cycle moves to the offset for 0.8 s and back to the origin for 0.8 s.
			UTweenAction animateAction = UTweenAction.RepeatForever(UTweenAction.MoveTo(0.8f ,widgetOffset)
			                                                        .then(UTweenAction.MoveTo(0.8f ,new Vector2(0,0))));
			
			tween.runAction(move, animateAction);
		}
		
		rotate.setRotation(angle);
	}
}
