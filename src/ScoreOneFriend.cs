/*
 * Fills one score row with the place counted from 1, the name, the formatted score and the photo
 * URL. The player's own row shows the translated "Me" and uses meColors, and other rows show the
 * player name and use opponentColors. The score and place labels share the digit color.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoreOneFriend : MonoBehaviour {

	public CandyLabel placeLabel;
	public CandyLabel nameLabel;
	public CandyLabel scoreLabel;
	public WebSprite photoSprite;

	/** 0 - name color, 1 - digit color. */
	public List<Color> meColors = new List<Color> ();
	public List<Color> opponentColors = new List<Color> ();

	public void createRow(FriendScore info, int place)
	{
		// Place 0 shows as "1.".
		placeLabel.text = (place + 1) + ".";
		if (info.is_me) {
			nameLabel.text = Translation._("Me");
			// Each color list needs at least two entries.
			nameLabel.uilabel.color = meColors [0];
			scoreLabel.uilabel.color = meColors[1];
			placeLabel.uilabel.color = meColors[1];
		} else {
			nameLabel.text = info.player.name;
			nameLabel.uilabel.color = opponentColors [0];
			scoreLabel.uilabel.color = opponentColors[1];
			placeLabel.uilabel.color = opponentColors[1];
		}

		scoreLabel.text = getNormalizedScore (info.score);
		photoSprite.spriteUrl = info.player.photo;
	}

	string getNormalizedScore(int score)
	{
		return LevelManager.formatScore (score);
	}
}
