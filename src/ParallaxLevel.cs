/*
 * A single level tile: init reads the level's state, difficulty and stars from LevelManager to
 * pick the background, aim icon, star sprite and number label, and wires its button to report the
 * level id.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParallaxLevel : ParallaxClickableNode {

	const string IconDefault = "Default";
	const string IconBoss = "Boss";

	public UI2DSprite spriteBackground;
	public UI2DSprite spriteAim;
	public UI2DSprite spriteStars;
	[Header("Sprite Background")]
	public Sprite textureOpenNormal;
	public Sprite textureClosedNormal;
	public Sprite textureOpenHard;
	public Sprite textureClosedHard;
	
	public List<Sprite> textureStars;

	public UILabel labelLevelNumber;

	[System.NonSerialized]
	public bool isOpened = false;
	[System.NonSerialized]
	public SignalInt signalOnLevelClick = new SignalInt();

	private int id;
	
	void onClick() {
		signalOnLevelClick.Invoke(id);
	}

	/// <summary>
	/// Levels without tasks use the default icon, multitask levels the boss icon, and others the
	/// task type name of their first aim part; a name with no stored sprite falls back to the
	/// default.
	/// </summary>
	Sprite getIcon(LevelInfo level) {
		string iconName = IconDefault;

		if (level.tasks != null) {
			if (level.tasks.multitask) {
				iconName = IconBoss;
			}else {
				iconName = level.tasks.aimParts[0].aimInfo.taskTypeName;
			}
		}
		

		Sprite sprite = GlobalIconStorage.Instance.levelIcons.getIcon(iconName);

        if (sprite == null) {
            sprite = GlobalIconStorage.Instance.levelIcons.getIcon(IconDefault);
        }

        return sprite;
	}
	
	public void init(LevelInfo level) {
		this.id = level.levelId;

		button.signalOnClick.AddListener(onClick);

		LevelState state = LevelManager.Instance.getLevelState(id);
		bool isHardLevel = LevelManager.Instance.isHardLevel(id);

		// Every state other than Closed counts as opened and enables the button.
		if (state == LevelState.Closed) {
			if (isHardLevel) {
				spriteBackground.sprite2D = textureClosedHard;
			} else {
				spriteBackground.sprite2D = textureClosedNormal;
			}
			button.isEnabled = false; 
		}
		else {
			isOpened = true;

			if (isHardLevel) {
				spriteBackground.sprite2D = textureOpenHard;
			} else {
				spriteBackground.sprite2D = textureOpenNormal;
			}
			button.isEnabled = true;				
		}

		spriteAim.sprite2D = getIcon(level);
		// The star count is used directly as an index, so textureStars needs an entry for every
		// count, zero included.
		spriteStars.sprite2D = textureStars[LevelManager.Instance.getLevelStars(level.levelId)];
		labelLevelNumber.text = level.levelId.ToString();
	}
}
