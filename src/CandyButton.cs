/*
 * Styled button whose label comes from labelText, translated when translateLabel is set, and is
 * refilled on each enable, in the editor too. Text assigned through buttonText stays, because that
 * setter switches translation off and blocks the refill.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CandyButton : GGButton {
	[Header("Pointers (do not change)")]
	public UI2DSprite background;
	public UI2DSprite leftIconPlace;
	public UI2DSprite rightIconPlace;
	public UILabel label;
	public UILabel rightLabel;

	[Header("Main")]
	public Background backgroundStyle;
	public bool translateLabel;

	[Header("Icons")]
	public bool hasLeftIcon;
	public bool hasRightIcon;
	public Sprite leftIcon;
	public Sprite rightIcon;
	public float additionalLeftPadding;
	public float additionalRightPadding;

	[Header("Right Label")]
	public bool hasRightLabel;

	[Header("Coins")]
	public bool hasCoins;
	public bool isStarMode;

	[Header("Project config (change on empty prefab)")]
	public Sprite primaryColor;
	public Sprite secondaryColor;
	public Sprite socialColor;	
	public Sprite socialIcon;
	public Sprite coinsIcon;
	public Sprite starIcon;

	[Header("Auto (do not change)")]
	public float labelLeftPadding;
	public float labelRightPadding;
	
	//fields
	bool labelTextFromScript;
	
	[Header("Label")]
	public string labelText = "Label";
	public int labelMaxFontSize = 50;

	public enum Background {
		PrimaryColor,
		SecondaryColor,
		SocialColor,
		ThirdColor,
	};

	void prepareLabel() {
		// Skipped once buttonText has been set, so script text survives disabling and re-enabling.
		if (!labelTextFromScript) {
			string text = labelText;
			if(translateLabel) {
				text = Translation._(text);
			}
			label.text = text;
		}
	}
	
	public string buttonText {
		get { return label.text; }
		set {
			translateLabel = false;
			labelTextFromScript = true;
			label.text = value;
		}
	}
	
	public void setCoinsQuantity(int quantity) {
		// Writing through CandyLabel, when the right label has one, also marks that label as
		// assigned, so its Awake won't replace the count with its inspector text.
		CandyLabel candy_label = rightLabel.GetComponent<CandyLabel>();
		if(candy_label != null) {
			candy_label.text = quantity.ToString();
		} else {
			rightLabel.text = quantity.ToString();
		}
	}

	void OnEnable() {
		prepareLabel();
	}
}
