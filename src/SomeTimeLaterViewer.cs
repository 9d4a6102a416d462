/*
 * Fades a background widget in and out around a time skip. show activates the object, fades to
 * full alpha over 0.4 s, waits 0.5 s and then calls back. hide fades to zero over 0.3 s, waits 0.1
 * s, deactivates the object and then calls back.
 */
using UnityEngine;

public class SomeTimeLaterViewer : MonoBehaviour 
{
	public UTweenManager tween;
	public UTweenable background;

	private void Awake()
	{
		background.setAlphaWidget(0f);
	}

	public void show(CallbackVoid callback)
	{
		gameObject.SetActive(true);

		tween.stopAllActions(background);
		tween.runAction(background,
            UTweenAction.FadeToWidget(0.4f, 1f)
                .then(UTweenAction.DelayTime(0.5f))
                .then(UTweenAction.CallFunc(callback)));
	}

	public void hide(CallbackVoid callback)
	{
		tween.stopAllActions(background);
		tween.runAction(background,
		    UTweenAction.FadeToWidget(0.3f, 0f)
                .then(UTweenAction.DelayTime(0.1f))
		        .then(UTweenAction.CallFunc(() => 
		                              {
		            gameObject.SetActive(false);
		            callback();
		        })));
	}
}
