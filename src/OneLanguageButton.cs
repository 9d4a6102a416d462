/*
 * Each button stands for one language, and the static currentLanguage holds the button whose check
 * mark is shown. Start subscribes to clicks and shows the mark when the saved translation language
 * equals the enum name. A click moves the mark, saves and resets the language, then reopens the
 * active collection so its text is rebuilt.
 */
using UnityEngine;

public class OneLanguageButton : MonoBehaviour {

	public enum Language{ en, ru, de, es, pt, it, fr, ja, zh_CN }

	public static OneLanguageButton currentLanguage = null;

	public UI2DSprite checkMark;
	public Language languageToSet;

	// Use this for initialization
	void Start () {
		GetComponent<GGButton> ().signalOnClick.AddListener (onChooseLanguage);
		if (Translation.Instance.language.Equals (languageToSet.ToString ())) {
			showChechMark ();
		}
	}

	public void hideChechMark()
	{
		checkMark.gameObject.SetActive (false);
	}

	public void showChechMark()
	{
		checkMark.gameObject.SetActive (true);
		setCurrentThis ();
	}

	void onChooseLanguage()
	{
		// Assumes some button has already set currentLanguage through showChechMark.
		currentLanguage.hideChechMark();
		showChechMark ();
		// The enum name, such as zh_CN, is used as the saved language code.
		string language = languageToSet.ToString ();
		Translation.saveLanguage (language);
		Translation.resetLanguage ();
		LevelManager.Instance.openActiveCollection (new ChooseLevelScene.Params ());
	}



	void setCurrentThis()
	{
		currentLanguage = this;
	}



}
