/*
 * Fills one coin-pack row from a CoinsPurchase: amount, offer badge, discount badge,
 * unlimited-lives badge and price. Price-button clicks are forwarded as signalCoinsClick with the
 * whole purchase record, so createRow must run first to store it.
 */
using UnityEngine;

public class CoinsPopUpOneRow : MonoBehaviour {
	public CandyLabel coinsQuantity;
	public CandyButton priceButton;
	public CandyLabel salePercentage;
	public Transform saleLabel;
	public CandyLabel offerTitle;
	public Transform offerLabel;
	public Transform ulivesLabel;
	public CandyLabel ulivesTitle;
	
	private CoinsPurchase purchase_info;
	
	[System.NonSerialized]
	public SignalCoinsPuchase signalCoinsClick = new SignalCoinsPuchase();
	
	public void createRow(CoinsPurchase purchase_info) {
		this.purchase_info = purchase_info;
		
		coinsQuantity.text = purchase_info.coinsQuantity.ToString();

		// Only BestOffer and MostPopular get a badge title; any other offer value hides the badge.
		if (purchase_info.offer == CoinsPurchase.Offer.BestOffer) {
			offerTitle.text = Translation._("Best value");	
		}
		else if (purchase_info.offer == CoinsPurchase.Offer.MostPopular) {
			offerTitle.text = Translation._("Popular");	
		}
		else {
			offerLabel.gameObject.SetActive(false);
		}

		if (purchase_info.discount <= 0) {
			saleLabel.gameObject.SetActive(false);
		}else {
			salePercentage.text = "-" + purchase_info.discount + "%";	
		}

		// Hours of unlimited lives, e.g. 24 is shown as "24" followed by the translated "h"; zero
		// or less hides the badge.
		if (purchase_info.ulives > 0) {
			ulivesTitle.text = purchase_info.ulives + Translation._("h");
			ulivesLabel.gameObject.SetActive(true);
		}
		else {
			ulivesLabel.gameObject.SetActive(false);
		}
		
		priceButton.buttonText = purchase_info.product.price.ToString();
		priceButton.signalOnClick.AddListener(onPriceButtonClick);
	}
	
	void onPriceButtonClick() {
		signalCoinsClick.Invoke(purchase_info);
	}
}
