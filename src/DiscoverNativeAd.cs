/*
 * Ad icon that hides itself when hideForPaying is set and the player has any payment history, or
 * when BannerAds has no Facebook banner for zone. Otherwise it retains the banner, wobbles, opens
 * DiscoverAdPopUp on click, and releases the banner when disabled.
 */
using UnityEngine;

public class DiscoverNativeAd : MonoBehaviour {
	public bool hideForPaying = true;
	public GGButton clickButton;
	public UTweenable node;
	public UTweenManager tween;
	public UI2DSprite adIcon;

	public BannerAds.ProviderId zone;
	
	FacebookNativeBanner banner;

	bool canShowAds() {
		if(hideForPaying) {
			return Api.Instance.currentPlayer.paymentHistory.Count == 0;
		}
		return true;
	}

	//если ничего нет, то скрываем
	void hideAds() {
		gameObject.SetActive(false);
	}

	//показывает иконку и анимацию
	void showIcon() {
		banner.retain();
		adIcon.sprite2D = banner.nativeAd.IconImage;
		
		clickButton.signalOnClick.AddListener(onClick); //подписываемся на кнопку
		
		//поворот иконки получился какой-то странный =(
		float duration_multiplicator = 2;
		// With a multiplicator of 2, one cycle turns to -5 in 0.6, to 5 in 1.2 and back to 0 in
		// 0.6, which is 2.4 in all.
		tween.runAction(
            node,
            UTweenAction.RepeatForever(
                UTweenAction.Ease(Easing.EaseOut, UTweenAction.RotateTo(0.3f * duration_multiplicator, -5))
                .then(UTweenAction.Ease(Easing.EaseInOut, UTweenAction.RotateTo(0.6f * duration_multiplicator, 5)))
                .then(UTweenAction.Ease(Easing.EaseIn, UTweenAction.RotateTo(0.3f * duration_multiplicator, 0)))
            ),
            0
        );
	}

	static PopUp.Callback<DiscoverAdPopUp> pq;
	void onClick () {
		if(banner != null) {
			DiscoverAdPopUp.createPopUp(GameScene.activeScene, banner, delegate(DiscoverAdPopUp popup) {});
		}
	}

	void Awake() {	
		//пользователь-плательщик?
		if(!canShowAds()) {
			hideAds(); return;
		}

		//достаем баннер из BannerAds.
		banner = BannerAds.Instance.getBanner(zone) as FacebookNativeBanner;

		//если баннер не загружен, то скрываем
		if(banner != null) {
			showIcon();
		} else {
			hideAds();
		}
	}

	void OnEnable() {
		if(banner != null) return;
		if(canShowAds()) {
			banner = BannerAds.Instance.getBanner(zone) as FacebookNativeBanner;
		}
		if(banner != null) {
			banner.retain();
			adIcon.sprite2D = banner.nativeAd.IconImage;
		} else {
			hideAds();
		}
	}

	void OnDisable() {
		if(banner != null) {
			// Clearing the field means each retain from showIcon or OnEnable is released once. When hideAds
			// runs from Awake, banner is still null, so nothing is released.
			banner.release();
			banner = null;
		}
	}
}
