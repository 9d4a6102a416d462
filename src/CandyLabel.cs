/*
 * Wrapper over a UILabel that fills it on Awake from labelText, translated when translateLabel is
 * set, unless text was already assigned through the text property.
 */
using UnityEngine;

public class CandyLabel : MonoBehaviour {
	[Header("Label")]
	[SerializeField]
	LabelColor labelColor;
	[SerializeField]
	public bool translateLabel = false;

	[Header("Pointers (do not change)")]
	[SerializeField]
	UILabel label;
	
	//fields
	bool _has_assigned;
	
	[SerializeField]
	public string labelText = "Label";
	[SerializeField]
	int labelMaxFontSize = 30;
	//end fields

	public string text {
		get { return label.text; }
		set {
			label.text = value;
			_has_assigned = true;
		}
	}

	public UILabel uilabel {
		get { return label; }
	}

	void prepareLabel() {
		// Runs at most once: this call, or any text assignment, sets _has_assigned, and every
		// later call returns here.
		if(_has_assigned) {
			return;
		}
		_has_assigned = true;
		string text = labelText;
		if(translateLabel) {
			text = Translation._(text);
		}
		label.text = text;
	}
	
	void Awake() {
		prepareLabel();
	}
	
	/// <summary>
	/// Explicit numbers keep serialized choices stable when members are added. The groups sit at 0,
	/// 100, 150, 160 and 301.
	/// </summary>
	public enum LabelColor {
		PopUpLabelColor = 0,
		SceneLabelColor = 1,
		PopUpHighlightColor = 2,
		PopUpLightColor = 3,
		CoinsPopUpColorHelper = 4,
		CoinsPopUpColor = 5,
		ColorWin = 6,
		ColorLose = 7,

		ScorePanelColor = 100,
		ScorePanel_ScoreColor = 101,

		OpenLevelLight = 150,
		OpenLevelDark = 151,
		OpenLevelMeLight = 152,
		OpeneLevelMeDark = 153,
		
		CandyLabelCoins = 160,

		Dialog_HeroName = 301,
		Dialog_Text = 302,
		Dialog_Skip = 303
	};
}
