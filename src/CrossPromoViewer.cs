/*
 * Cross-promotion tile. init loads both images from the game's URLs and creates a translated
 * "Play" button, which opens the game's package or its install page.
 */
using UnityEngine;

public class CrossPromoViewer : MonoBehaviour {
	public WebSprite background;
	public WebSprite icon;
	public ChildPrefab prefabButton;
	CandyButton button;

	PromoGame game;

	public void init (PromoGame promo_game) {
		game = promo_game;
		background.spriteUrl = promo_game.bigIcon;
		icon.spriteUrl = promo_game.smallIcon;
		button = prefabButton.create<CandyButton>();
		button.buttonText = Translation._("Play");
		button.signalOnClick.AddListener(onPlayClick);
	}

	void onPlayClick() {
		IsPackageInstalled.openPackageOrInstall(game.package);
	}
}
