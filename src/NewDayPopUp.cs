/*
 * Shows a short greeting pop-up: the title grows from zero scale after a 0.1 second delay, and the
 * pop-up hides itself 2.5 seconds after init.
 */
using UnityEngine;



public class NewDayPopUp : PopUp {
	[Header("Components")]
	public UTweenable titleItem;
	[SerializeField]
	private UTweenManager tween;

	private void init()
	{
		titleItem.setScale(Vector2.zero);

		tween.runAction(titleItem,
			UTweenAction.DelayTime(0.1f).then(UTweenAction.Ease(Easing.EaseOutBack,UTweenAction.ScaleTo(1.4f, 1.0f)))
		);

		EachSecond.waitSeconds(2.5f, new CallbackVoid(closeSelf));
	}

	private void closeSelf()
	{
		// Skips hiding if the player already closed the pop-up before the timer fired.
		if (hideStarted == false) {
			hideInitiated ();
		}
	}

	
	public static void create(GameScene parent, Callback<NewDayPopUp> callback = null)
	{
		PopUp.openPopUp<NewDayPopUp>(parent, "NewDayPopUp", popup => {
			popup.init();
			if (callback != null)
				callback.Invoke(popup);
		});
	}
}
