/*
 * Paints one day cell of a daily-bonus calendar according to its DayStatus.
 */
using UnityEngine;
using System;

public class OneDay : MonoBehaviour {
	
	public enum DayStatus {Open, Current, Closed};

	public CandyLabel quantity;

	public CandyLabel dayNumer;

	public Transform checkBox;

	public UI2DSprite backSprite;
	public Sprite currentDaySprite;
	public Sprite pastDaySprite;
	public Sprite futureDaySprite;

	public UI2DSprite dayIcon;

	private DayStatus day_status = DayStatus.Closed;

	[System.NonSerialized]
	public SignalBoosterPuchase signalBoosterClick = new SignalBoosterPuchase();
	
	/// <summary>
	/// Open days get the past-day background and a visible check box. Current days get the
	/// current-day background and Closed days the future-day one, both without a check box.
	/// </summary>
	public void createDay(DayStatus day_status) {
		this.day_status = day_status;
		
		if (this.day_status == DayStatus.Open) {
			backSprite.sprite2D = pastDaySprite;
			checkBox.gameObject.SetActive(true);
		}
		else if (this.day_status == DayStatus.Current) {
			backSprite.sprite2D = currentDaySprite;
			checkBox.gameObject.SetActive(false);
		}
		else {
			backSprite.sprite2D = futureDaySprite;
			checkBox.gameObject.SetActive(false);
		}
	}
}
