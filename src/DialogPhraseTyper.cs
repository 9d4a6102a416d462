using UnityEngine;
using System;

using PhraseType = SerDialogPhrase;


public class DialogPhraseTyper : MonoBehaviour {
	public		UTweenManager			tween;
	public		CandyLabel				typeTo;

	private		MDialogPhraseParser		currentPhrase;
	private		CallbackVoid			currentCallback;
	private		bool					isTyping;
	private		int						currentLength;

	public int							minTextLength;
	public int							allowSkipSymbols	= 7;

	private const float					letterTime = 0.035f;
	private const float					pauseTime = 0.5f;

	[System.NonSerialized]
	public SignalVoid signalOnFinishedTyping = new SignalVoid();

	void Start() {
		typeTo.text = string.Empty;
	}

	public void typePhrase( PhraseType phrase, CallbackVoid callback ) {
		currentPhrase = new MDialogPhraseParser( phrase, MDialogPhraseParser.Mode.NGUI );
		currentCallback = callback;
		isTyping = true;
		currentLength = 0;

		typeNextLetter();
	}

	private void callCallback() {
		if( currentCallback != null ) {
			currentCallback.Invoke();
			currentCallback = null;
			currentPhrase = null;
		}
	}

	private string wrapString( string str ) {
		int length = currentPhrase.getLength();
		if( minTextLength== 0 || length > minTextLength )
			return str;

		int steps = (minTextLength - length)/2;
		str += "[00000000]";
		for( int i = 0; i < steps; ++i ) {
			str += " _";
		}
		return str;
	}

	private void showPhrase() {
		if( currentPhrase == null ) {
			typeTo.text = string.Empty;
			return;
		}

		try {
			if( isTyping ) {
				typeTo.text = wrapString( currentPhrase.getFormattedPhrase(currentLength) );
			}else{
				typeTo.text = wrapString( currentPhrase.getFullPhrase() );
			}
		}catch{}
	}

	private void typeNextLetter() {
		if( this == null )
			return;

		try {
			if( isTyping == false ) {
				showPhrase();
			}else if( currentLength >= currentPhrase.getLength() ) {
				finishTyping();
			}else{
				prepareForNextLetter();
			}
		}catch {
			onTypingError();
		}
	}
	private void onTypingError() {
		finishTyping();
	}

	private void finishTyping() {
		isTyping = false;
		showPhrase();
		signalOnFinishedTyping.Invoke();
	}

	private void prepareForNextLetter() {
		showPhrase();
		currentLength++;
		float interval = currentPhrase.getWaitLetter(currentLength) * letterTime + currentPhrase.getPause(currentLength) * pauseTime;
		tween.delayTime( interval, typeNextLetter );
	}

	public void clean() {
		currentPhrase = null;
		showPhrase();
	}

	public void skip() {
		if( isTyping ) {
			isTyping = false;
			showPhrase();

			signalOnFinishedTyping.Invoke();

			if( currentPhrase != null && currentLength + allowSkipSymbols >= currentPhrase.getLength() ) {
				callCallback();
			}
		}else{
			callCallback();
		}
	}
}
