/*
 * Shows a dialog as a speech bubble next to a followed isometric object and types its phrases one
 * at a time. startDialog stores the dialog and callback, and showDialog fades the panel in and
 * starts the phrase chain. Each phrase moves on to the next when its typing callback fires, or two
 * seconds after the typer's finished signal. When no phrase is left, hideDialog fades the panel
 * out and reports success. Update re-places the bubble every frame, clamped into an allowed zone,
 * and the delayed callbacks compare activeDialog and activePhrase to drop continuations that are
 * out of date.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using DialogType = SerDialog;
using PhraseType = SerDialogPhrase;

public class FloatingDialogViewer : MonoBehaviour {
	public											IsoInput					input;
	public											UIWidget					dialogBackground;
	public											List<UIWidget>				bubbles;
	public											DialogPhraseTyper			dialogText;
	public											UIWidget					dialogAllowedZone;
	public											UIWidget					fullScreen;
	public											GGButton					skipButton;

	public											UTweenManager				tween;
	public											UTweenable					panel;
 
	private											DialogType					activeDialog;
	private											int							activePhrase;
	private											CallbackSuccess				dialogCallback;
	private											bool						isShown;
	private											Isometry.IsoTransform		followTransform;

	[NonSerialized]
	public											SignalVoid					signalOnDialogStarted = new SignalVoid();
	[NonSerialized]
	public											SignalVoid					signalOnDialogFinished = new SignalVoid();

	public void startDialog( DialogType dialog, Isometry.IsoTransform follow, CallbackSuccess callback ) {
		gameObject.SetActive( true );

		// A second start while a dialog runs is answered with false, and the running dialog keeps
		// its own callback; note the object has already been activated above.
		if( activeDialog != null ) {
			Debug.LogWarning( "The dialog is running" );
			callback( false );
			return;
		}

		activePhrase			= 0;
		activeDialog			= dialog;
		dialogCallback			= callback;
		followTransform			= follow;
		// isShown must be true before showDialog, because updatePosition inside it deactivates the
		// object when isShown is false.
		isShown					= true;
		showDialog();
	}

	private void showBorder( CallbackVoid callback ) {
		tween.stopAllActions( panel );
		tween.runAction( panel, UTweenAction.FadeToWidget(0.2f, 1f).then( UTweenAction.CallFunc(callback) ) );//we don't use sequences cause panel will be deleted
	}

	private void showDialog() {
		signalOnDialogStarted.Invoke();
		dialogText.clean();
		updatePosition();
		showBorder( () => {
			showNextPhrase();
		});
	}

	/// <summary>
	/// Returns null with no active dialog or past the last phrase, which showNextPhrase treats as
	/// the end of the dialog.
	/// </summary>
	private PhraseType getActivePhrase() {
		if( activeDialog != null ) {
			if( activePhrase < activeDialog.phrases.Count ) {
				return activeDialog.phrases[activePhrase];
			}
		}
		return null;
	}

	private void showNextPhrase() {
		var phrase = getActivePhrase();
		if( phrase == null ) {
			hideDialog();
		}else{
			showPhrase( phrase );
			// The index is advanced after showPhrase schedules its delayed typing, so the lambda
			// there reads the already advanced value.
			activePhrase ++;
		}
	}

	private void showPhrase( PhraseType phrase ) {
		dialogText.clean();
		tween.delayTime( 0.1f, () =>{
			// Both this check and the one in onFinishedTyping compare against the same advanced
			// index, so whichever path calls showNextPhrase first makes the other do nothing.
			var active_phrase = activePhrase;
			dialogText.typePhrase( phrase, () => {
				if( activePhrase == active_phrase ) {
					showNextPhrase();
				}
			} );
		});
	}

	private void hideDialog() {
		tween.stopAllActions( panel );
		// When the fade-out completes, isShown becomes false, so the next updatePosition
		// deactivates the object, and the caller's callback fires.
		tween.runAction( panel, UTweenAction.FadeToWidget(0.2f,0f).then(UTweenAction.CallFunc(()=>{
											signalOnDialogFinished.Invoke();
											isShown = false;
											callCallback();
										} ))		//the panel gets deleted
							);
	}

	private void callCallback() {
		// Cleared even without a callback, so startDialog accepts a new dialog afterwards.
		activeDialog = null;
		if( dialogCallback != null ) {
			// The field is cleared before invoking, so a callback that starts a new dialog keeps
			// the callback it just stored.
			var c = dialogCallback;
			dialogCallback = null;
			c(true);
		}
	}

	public int depth {
		set{
			GetComponent<UIPanel>().depth = value;
		}
	}

	/// <summary>
	/// The gap shrinks as the camera zoom grows: zoom 1 gives 80+150 = 230, zoom 2 gives 155. The
	/// background is then pushed a further half its size along the angle, and the first bubble sits
	/// halfway along the gap, so bubbles must not be empty.
	/// </summary>
	private Vector2 getDialogPosition( Vector2 screen_pos, Vector2 dialog_angle ) {
		float distance = (80.0f + 150.0f/input.getCameraZoom());
		Vector2 answer = screen_pos + dialog_angle * distance;
		
		// For the normalized diagonals used here the angle is ±45° or ±135°, so each offset is
		// about 0.707 of half the width or height.
		float dialog_angle_rad = Mathf.Atan2(dialog_angle.y,dialog_angle.x);
		answer.x += Mathf.Cos(dialog_angle_rad) * dialogBackground.width * 0.5f;
		answer.y += Mathf.Sin(dialog_angle_rad) * dialogBackground.height * 0.5f;
		dialogBackground.transform.localPosition = new Vector3( answer.x, answer.y, 0 );

		var bubble_pos = screen_pos + dialog_angle * distance * 0.5f;
		bubbles[0].transform.localPosition = new Vector3(bubble_pos.x, bubble_pos.y, 0);
		return answer;
	}

	private void updatePosition() {
		if( isShown ) {
			gameObject.SetActive( true );
			var pos			= dialogAllowedZone.transform.localPosition;
			var start_pos	= new Vector2( pos.x, pos.y );

			// The follow position is multiplied by the full-screen widget's width and height
			// before it is compared with the zone's coordinates.
			var follow_pos	= input.getScreenPosition(followTransform);
			follow_pos.x *= fullScreen.width;
			follow_pos.y *= fullScreen.height;
			var s			= start_pos;
			var e			= s + new Vector2( dialogAllowedZone.width, dialogAllowedZone.height );
			var hs			= new Vector2( dialogBackground.width, dialogBackground.height );
			// lt and rb bound where the background's center may lie while staying inside the zone.
			// For example, a 400x300 zone at (0,0) with a 100x50 background gives x in [50,350]
			// and y in [25,275].
			var lt			= s + hs*0.5f;
			var rb			= e - hs*0.5f;

			var center		= (s+e)*0.5f;
			// The bubble goes diagonally from the followed point toward the zone's center: a point
			// right of center flips x to -1.
			var dialog_angle	= new Vector2( +1, +1 );
			if( follow_pos.x > center.x ) {
				dialog_angle.x *= -1;
			}
			if( follow_pos.y > center.y ) {
				dialog_angle.y *= -1;
			}
			var current_center = getDialogPosition( follow_pos, dialog_angle.normalized );
			bool set_center = false;
			if( current_center.x < lt.x ) {
				current_center.x = lt.x;
				set_center = true;
			}
			if( current_center.x > rb.x ) {
				current_center.x = rb.x;
				set_center = true;
			}
			if( current_center.y < lt.y ) {
				current_center.y = lt.y;
				set_center = true;
			}
			if( current_center.y > rb.y ) {
				current_center.y = rb.y;
				set_center = true;
			}
			// The position is rewritten only when it was clamped, since getDialogPosition already
			// placed it otherwise; the small bubble is never clamped.
			if( set_center ) {
				dialogBackground.transform.localPosition = new Vector3(current_center.x, current_center.y, 0);
			}
		}else{
			gameObject.SetActive( false );
		}
	}

	private void onSkip() {
		dialogText.skip();
	}

	/// <summary>
	/// After typing ends, waits two seconds and advances only if the same dialog and phrase are
	/// still current.
	/// </summary>
	private void onFinishedTyping() {
		if( activeDialog != null ) {
			var shown_dialog = activeDialog;
			var shown_phrase = activePhrase;
			tween.delayTime( 2, () =>{
				if( activeDialog == shown_dialog && activePhrase == shown_phrase ) {
					showNextPhrase();
				}
			} );
		}
	}

	void Start() {
		panel.setAlphaWidget(0f);
		updatePosition();
		dialogText.signalOnFinishedTyping.AddListener( onFinishedTyping );
		skipButton.signalOnClick.AddListener( onSkip );
		
		dialogAllowedZone.UpdateAnchors();
	}

	void Update() {
		updatePosition();
	}

	/// <summary>
	/// activeDialog is cleared first, so pending delayed advances see a different dialog. The typer
	/// is then skipped and the panel fades out, and the stored callback still receives true.
	/// </summary>
	public void stopDialogs() {
		activeDialog = null;
		dialogText.skip();
		hideDialog();
	}
}
