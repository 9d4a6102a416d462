/*
 * Shows a sale button with a title and a countdown to time_end. Clicks on the GGButton of the same
 * object are forwarded as signalSaleClick.
 */
using UnityEngine;

public class SaleButton : MonoBehaviour {	
	public CandyLabel titleLabel;
	public BackwardTimer timerScript;
	public Transform button;
	
	public SignalVoid signalSaleClick = new SignalVoid();

	public void createSaleButton(string title, long time_end) {
		button.gameObject.SetActive(true);
		titleLabel.text = title;
		timerScript.startTimer(time_end);
		GetComponent<GGButton>().signalOnClick.AddListener(buttonClick);
	}

	void buttonClick() {
		signalSaleClick.Invoke();
	}
}
