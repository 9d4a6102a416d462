/*
 * On Start, animates six items of a stars panel in sequence. It also opens that panel as a message
 * pop-up whose close and button click both run one handler.
 */
using UnityEngine;


public class StarsPopUp : MonoBehaviour {

	[Header("Components")]
	public UTweenable item1;
	public UTweenable item2;
	public UTweenable item3;
	public UTweenable arrow1;
	public UTweenable arrow2;
	public UTweenable arrow3;
	[SerializeField]
	private UTweenManager tween;


	void Start () {
		// Every item starts at zero scale and pops in on a staggered schedule: item1 at once,
		// arrow1 after 0.1 s, item2 after 1 s, arrow2 after 1.7 s, item3 after 2.6 s and arrow3
		// after 3.3 s.
		item1.setScale (Vector2.zero);
		item2.setScale (Vector2.zero);
		item3.setScale (Vector2.zero);
		arrow1.setScale (Vector2.zero);
		arrow2.setScale (Vector2.zero);
		arrow3.setScale (Vector2.zero);

		tween.runAction(item1, 
		                       UTweenAction.Ease(Easing.EaseOutBack, UTweenAction.ScaleTo(0.1f, 1.0f))
		);

		tween.runAction(arrow1, 
		                              UTweenAction.DelayTime(0.1f).then(UTweenAction.Ease(Easing.EaseOutBack, UTweenAction.ScaleTo(0.9f, 1.0f)))
		);

		tween.runAction(item2, 
		                          UTweenAction.DelayTime(1f).then(UTweenAction.Ease(Easing.EaseOutBack, UTweenAction.ScaleTo(0.7f, 1.0f)))
		);

		tween.runAction(arrow2, 
		                              UTweenAction.DelayTime(1.7f).then(UTweenAction.Ease(Easing.EaseOutBack, UTweenAction.ScaleTo(0.9f, 1.0f)))
		);

		tween.runAction(item3, 
		                          UTweenAction.DelayTime(2.6f).then(UTweenAction.Ease(Easing.EaseOutBack, UTweenAction.ScaleTo(0.7f, 1.0f)))
		);

		tween.runAction(arrow3, 
		                              UTweenAction.DelayTime(3.3f).then(UTweenAction.Ease(Easing.EaseOutBack, UTweenAction.ScaleTo(0.9f, 1.0f)))
		);
	}

	public static void create(GameScene parent, CallbackVoid on_close, PopUp.Callback<MessagePopUp> callback = null)
	{
		// on_close serves as both handlers, so it runs whether the player closes the pop-up or
		// presses its button.
		MessagePopUp.Params args = new MessagePopUp.Params();
		args.onClose = on_close;
		args.onButtonClick = on_close;
		
		MessagePopUp.createPopUp(parent, "StarsPopUp", args, callback);
	}

}
