/*
 * A full-screen dialog: top and bottom borders grow, a text panel slides in, and each phrase shows
 * a speaker portrait on its side, an optional task icon and typed text. startDialog stores the
 * dialog, and showDialog runs the border animation, then after a fixed two seconds starts
 * showNextPhrase. Each phrase's typing completion calls showNextPhrase, and running out of phrases
 * leads to hideDialog. hideDialog animates everything out, then fires the finished signal and the
 * callback. Three buttons all skip the current typing, and the click eater widget stays active
 * while a dialog runs.
 */
using UnityEngine;
using System;

using DialogType = SerDialog;
using PhraseType = SerDialogPhrase;

public class MainDialogViewer : MonoBehaviour {
	public	UTweenManager			tween;
	
	public	UTweenable				topBorder;
	public	UTweenable				bottomBorder;

	[Header("Dialog section")]
	public	UIWidget				dialogBackground;
	public	UTweenable				dialogBackgroundNode;

	[Header("Heroes")]
	public	Hero					leftHero;
	public	Hero					rightHero;

	[Header("Text")]
	public	DialogPhraseTyper		textViewer;

	[Header("Buttons")]
	public	GGButton					buttonDialogBackground;
	public	GGButton					buttonClickEater;
	public	GGButton					buttonSkip;
	public	UIWidget					clickEater;
	public	ChildPrefab					taskIconPlace;
			/// <summary>
			/// At most one task icon is tracked; it is hidden before the next phrase and when the
			/// dialog ends.
			/// </summary>
			MapNewTask					currentTaskIcon;


			DialogType					activeDialog;
			int							activePhrase;
			CallbackSuccess				dialogCallback;
			Vector2						dialogShownPosition;
			Vector2						dialogHiddenPosition;


	[NonSerialized]
	public SignalVoid signalOnDialogStarted = new SignalVoid();
	[NonSerialized]
	public SignalVoid signalOnDialogFinished = new SignalVoid();

	private PhraseType getActivePhrase() {
		if( activeDialog != null ) {
			if( activePhrase < activeDialog.phrases.Count ) {
				return activeDialog.phrases[activePhrase];
			}
		}
		return null;
	}

	/// <summary>
	/// Deactivates itself and computes the hidden panel position from the shown one, lowered by the
	/// panel height plus 20. For example, shown y = 0 and height 200 give hidden y = -220.
	/// </summary>
	void Awake() {
		gameObject.SetActive(false);

		dialogShownPosition = dialogBackgroundNode.getPosition();
		dialogHiddenPosition = dialogShownPosition;
		dialogHiddenPosition.y -= (dialogBackground.height + 20);
		dialogBackgroundNode.setPosition( dialogHiddenPosition );

		initHero(leftHero);
		initHero(rightHero);

		clickEater.gameObject.SetActive(false);
	}

	/// <summary>
	/// Start runs only once the object is active, and startDialog activates it, so the button
	/// listeners are added then.
	/// </summary>
	void Start() {
		buttonDialogBackground.signalOnClick.AddListener( skipPhrase );
		buttonClickEater.signalOnClick.AddListener( skipPhrase );
		buttonSkip.signalOnClick.AddListener( skipPhrase );
	}

	public int depth {
		set {
			GetComponent<UIPanel>().depth = value;
		}
	}

	/// <summary>
	/// Only finishes the current typing; moving on happens through typePhrase's completion
	/// callback.
	/// </summary>
	private void skipPhrase() {
		textViewer.skip();
	}


	private void initHero( Hero hero ) {
		// isVisible records whether the portrait is shown, so showHero and hideHero animate only
		// on a change of state.
		hero.isVisible = false;
		hero.nameNode.setScale( Vector2.zero );
		hero.spriteNode.setScale( Vector2.zero );
	}

	[Serializable]
	public class Hero {
		public UTweenable		spriteNode;
		public	UTweenable		nameNode;
		public	CandyLabel		nameLabel;
		public	UI2DSprite		sprite;
		[NonSerialized]
		public	bool			isVisible;
	}

	/// <summary>
	/// Timeline: top border grows over 0–0.4s, bottom border over 0.4–1.0s, and the panel slides in
	/// with overshoot over 1.0–1.6s. The callback fires at 2.0s, on a separate timer.
	/// </summary>
	private void showBorder( CallbackVoid callback ) {
		gameObject.SetActive(true);

		tween.stopAllActionsByField( topBorder, UTweenAction.Field.Scale );
		tween.stopAllActionsByField( bottomBorder, UTweenAction.Field.Scale );

		// A scale of (1,0) collapses each border vertically before it grows to full size.
		topBorder.setScale( Vector2.right );
		bottomBorder.setScale( Vector2.right );

		float duration = 1.0f;
		tween.runAction( topBorder, UTweenAction.ScaleTo( duration *0.4f, Vector2.one ) );
		tween.runAction( bottomBorder, UTweenAction.DelayTime(duration*0.4f).then(UTweenAction.ScaleTo( duration *0.6f, Vector2.one ) ) );

		tween.stopAllActionsByField( dialogBackgroundNode, UTweenAction.Field.Position );
		tween.runAction( dialogBackgroundNode,
							UTweenAction.DelayTime( duration ).then(
											UTweenAction.Ease(Easing.EaseOutBack, UTweenAction.MoveTo( 0.6f, dialogShownPosition ) )
							));
		tween.delayTime( 2.0f, callback );
	}

	private void showNextPhrase() {
		var phrase = getActivePhrase();
		if( phrase == null ) {
			hideDialog();
		}else{
			showPhrase( phrase );
			// Unlike the floating viewer there is no stale check, so every typing completion
			// advances.
			activePhrase ++;
		}
	}

	private void stopHero( Hero hero ) {
		tween.stopAllActions( hero.nameNode );
		tween.stopAllActions( hero.spriteNode );
	}

	private void hideHero( Hero hero ) {
		if( hero.isVisible ) {
			stopHero(hero);
			
			tween.runAction( hero.spriteNode, UTweenAction.ScaleTo(0.1f, 0) );
			tween.runAction( hero.nameNode, 
							UTweenAction.DelayTime(0.05f).then(
								UTweenAction.Ease(Easing.EaseInBack, UTweenAction.ScaleTo( 0.1f, 0 ))
							));

			hero.isVisible = false;
		}
	}

	/// <summary>
	/// Returns null when the phrase names no hero; MDialogHerosHolder.Instance must already be set
	/// for any phrase that names one.
	/// </summary>
	private MDialogHero getHeroForPhrase( PhraseType phrase ) {
		if( phrase.hero != null )
			return MDialogHerosHolder.Instance.getHero( phrase.hero );
		return null;
	}

	private void showHero( Hero hero, PhraseType phrase ) {
		var hero_info = getHeroForPhrase( phrase );
		if( hero_info != null ) {
			// Name and sprite are updated on every phrase, so a speaker change on an already
			// visible side is not animated.
			hero.nameLabel.text = Translation._( hero_info.heroName );
			hero.sprite.sprite2D = hero_info.getSpriteForPhrase( phrase ); 
			
			// Right-side portraits are mirrored horizontally.
			if( phrase.heroPosition == MDialogPhrase.HeroPosition.Right )
				hero.sprite.flip = UIBasicSprite.Flip.Horizontally;
			else
				hero.sprite.flip = UIBasicSprite.Flip.Nothing;

			if( hero.isVisible == false ) {
				stopHero( hero );

				float d = 0.3f;
				tween.runAction( hero.spriteNode, UTweenAction.ScaleTo( d*0.5f, 1 ) );
				tween.runAction( hero.nameNode,
								UTweenAction.DelayTime(d/3).then(
									UTweenAction.Ease(Easing.EaseOutBack, UTweenAction.ScaleTo( d, 1 ))
								));

				hero.isVisible = true;
			}
		}else{
			// A phrase with no hero, or with an id the holder can't resolve, hides the portrait on
			// that side.
			hideHero( hero );
		}
	}

	void hideCurrentTaskIcon() {
		if( currentTaskIcon != null ) {
			currentTaskIcon.hide();
			currentTaskIcon = null;
		}
	}

	void showPhrase( PhraseType phrase ) {
		hideCurrentTaskIcon();

		// A taskId of zero, or an id with no matching task, shows no icon.
		if( phrase.taskId != 0 ) {
			var task = WorldHolder.Instance.tasks.getTaskById( phrase.taskId );
			if( task != null ) {
				currentTaskIcon = taskIconPlace.create<MapNewTask>();
				currentTaskIcon.tween = tween;
				currentTaskIcon.setTaskInfo( task );
				currentTaskIcon.show();
			}
		}

		if( phrase.heroPosition == MDialogPhrase.HeroPosition.Left ) {
			showHero( leftHero, phrase );
			hideHero( rightHero );
		}else{
			showHero( rightHero, phrase );
			hideHero( leftHero );
		}
		textViewer.clean();
		// Typing starts 0.1s after the text is cleared.
		tween.delayTime( 0.1f, () =>{
			textViewer.typePhrase( phrase, () => {
				showNextPhrase();
			} );
		});
	}

	private void showDialog() {
		signalOnDialogStarted.Invoke();

		clickEater.gameObject.SetActive(true);

		showBorder( () => {
			showNextPhrase();
		});
	}

	/// <summary>
	/// Timeline: the panel slides out over 0–0.3s, both borders collapse over 0.3–0.6s, and the
	/// finished signal and callback come at 0.6s.
	/// </summary>
	private void hideDialog() {
		hideHero( leftHero );
		hideHero( rightHero );
		hideCurrentTaskIcon();
		textViewer.clean();
		tween.stopAllActions( dialogBackgroundNode );
		tween.runAction( dialogBackgroundNode, UTweenAction.Ease(Easing.EaseInBack, UTweenAction.MoveTo( 0.3f, dialogHiddenPosition ) ) );

		float wait = 0.3f;
		tween.stopAllActions( topBorder );
		tween.stopAllActions( bottomBorder );

		float duration = 0.3f;
		tween.runAction( topBorder, UTweenAction.DelayTime(wait).then(UTweenAction.ScaleTo( duration, Vector2.right ) ) );
		tween.runAction( bottomBorder, UTweenAction.DelayTime(wait).then(UTweenAction.ScaleTo( duration, Vector2.right ) ) );

		tween.delayTime( wait + duration, () => {
			signalOnDialogFinished.Invoke();
			clickEater.gameObject.SetActive(false);
			callCallback();
		} );
	}


	private void callCallback() {
		if( dialogCallback != null ) {
			activeDialog = null;		//block reentrance
			// The field is cleared before invoking, so a dialog started from inside the callback
			// keeps its own callback.
			var callback = dialogCallback;
			dialogCallback = null;
			callback(true);
		}
	}

	public void startDialog( DialogType dialog, CallbackSuccess callback ) {
		gameObject.SetActive( true );

		// A start while a dialog runs is answered with false and leaves the running dialog
		// untouched.
		if( activeDialog != null ) {
			Debug.LogWarning( "The dialog is running" );
			callback( false );
			return;
		}

		activePhrase			= 0;
		activeDialog			= dialog;
		dialogCallback			= callback;
		showDialog();
	}
}
