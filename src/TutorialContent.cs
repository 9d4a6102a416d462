/*
 * Holds the skip button and tutorial girl for one tutorial, creating each from its prefab the
 * first time it is read. On Start the skip button pops from scale 0.02 to 1 and the arrow is shown
 * or hidden by showTutorialArrow. hide shrinks the girl and the skip button and calls back when
 * the skip button's shrink ends.
 */
using UnityEngine;

public class TutorialContent : MonoBehaviour
{
	public AnchorFullScreen anchor;
	
	public ChildPrefab skipPrefab;
	public ChildPrefab girlPrefab;
	
	public bool showTutorialArrow;
	public UIWidget tutorialArrow;
	
	/// <summary>
	/// Variant of the girl used when noContinuePrefab is set.
	/// </summary>
	public ChildPrefab girlNoContinuePrefab;
	[System.NonSerialized]
	public bool noContinuePrefab;
	
	private TutorialGirl _girl;
	private CandyButton _skipButton;
	
	private UTweenable _skip_node;

	public CandyButton skipButton
	{
		get
		{
			if(_skipButton == null)
			{
				_skipButton = skipPrefab.create<CandyButton>();
			}
			return _skipButton;
		}
	}
	
	public TutorialGirl girl
	{
		get
		{
			if(_girl == null)
			{
				if(noContinuePrefab)
				{
					_girl = girlNoContinuePrefab.create<TutorialGirl>();
				} else
				{
					_girl = girlPrefab.create<TutorialGirl>();
				}
			}
			return _girl;
		}
	}

	public UTweenable skipNode
	{
		get
		{
			if(_skip_node == null)
			{
				// Adds a UTweenable to the skip button if it has none, so it can be scaled.
				_skip_node = skipButton.gameObject.AddMissingComponent<UTweenable>();
			}
			return _skip_node;
		}
	}

	public void setDepth(int depth)
	{
		GetComponent<UIPanel>().depth = depth;
	}

	public void hide(CallbackVoid callback)
	{
		girl.hide();

		// The callback waits only for the 0.2 s skip-button shrink, not for the girl's own hide.
		girl.tween.runAction(skipNode, UTweenAction.ScaleTo(0.2f, 0.02f)
		                     .then(UTweenAction.CallFunc(callback)));
	}
	
	/// <summary>
	/// Moves the arrow and sets its height to the rounded size; the angle reaches the rotation only
	/// if this runs before TutorialArrow.Start.
	/// </summary>
	public void positionTutorialArrow(Vector2 postion, float angle, float size)
	{
		if(tutorialArrow != null)
		{
		    Vector3 pos = tutorialArrow.transform.localPosition;
		    pos.x = postion.x;
		    pos.y = postion.y;
			tutorialArrow.transform.localPosition = pos;
			tutorialArrow.height = Mathf.RoundToInt(size);
			TutorialArrow arrow = tutorialArrow.gameObject.GetComponent<TutorialArrow>();
			arrow.angle = angle;
		}
	}

	void Start()
	{
		UTweenable skip_node_tweenable = skipNode;
		skip_node_tweenable.setScale(new Vector2(0.02f, 0.02f));
		
		// The skip button's pop-in runs on the girl's tween manager, so reading girl here also
		// creates the girl.
		girl.tween.runAction(skip_node_tweenable, UTweenAction.Ease(Easing.EaseOutBack, UTweenAction.ScaleTo(0.7f, 1f)));

		if(tutorialArrow != null)
		{
			tutorialArrow.gameObject.SetActive(showTutorialArrow);
		}
	}
}
