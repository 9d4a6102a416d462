/*
 * Fills one booster shop row from a BoosterPurchase and re-raises its price button's click as
 * signalBoosterClick, carrying the purchase's product. createRow must run before any click,
 * because it both stores the purchase the click handler reads and attaches that handler.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoosterPopUpOneRow : MonoBehaviour {
	public UI2DSprite boosterIcon;
	public CandyLabel Quantity;
	public CandyButton priceButton;
	public CandyLabel salePercentage;
	public List<Sprite> boostersSprites = new List<Sprite>();
	public Transform saleLabel;
	public CandyLabel offerTitle;
	public Transform offerLabel;

	private BoosterPurchase purchase_info;

	[System.NonSerialized]
	public SignalBoosterPuchase signalBoosterClick = new SignalBoosterPuchase();

	
	public void createRow(BoosterPurchase purchase_info) {
		this.purchase_info = purchase_info;
		
		Quantity.text = "x" + purchase_info.boosterQuantity;
		
		if (purchase_info.isPopular) {
			offerTitle.text = Translation._("Popular");	
		}else {
			offerLabel.gameObject.SetActive(false);
		}
		
		if (purchase_info.discount <= 0) {
			saleLabel.gameObject.SetActive(false);
		}else {
			salePercentage.text = "-" + purchase_info.discount + "%";	
		}
		
		priceButton.setCoinsQuantity(purchase_info.product.coinsPrice);
		
		// The booster enum value is used directly as a list index, so boostersSprites must be
		// ordered to match the enum.
		int boosterId = (int)purchase_info.boosterInfo.booster;
		
		boosterIcon.sprite2D = boostersSprites[boosterId];
		
		priceButton.signalOnClick.AddListener(onPriceButtonClick);
	}
	
	void onPriceButtonClick() {
		signalBoosterClick.Invoke(purchase_info.product);
	}
}
