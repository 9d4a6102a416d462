/*
 * Play button for one level: it shows the level number, optionally a tutorial arrow, and reports
 * the level id on click.
 */
using UnityEngine;

public class PlayButton : MonoBehaviour {

	public UILabel labelLevelNumber;
	public GGButton button;
	public TutorialArrow arrow;
	public CallbackVoid hookOnClick;

	[System.NonSerialized]
	public SignalInt signalOnLevelClick = new SignalInt();

	private int id;

	/// <summary>
	/// hookOnClick is a one-shot callback that is cleared after its first call; the arrow is hidden
	/// once the button is clicked.
	/// </summary>
	void onClick() {
		signalOnLevelClick.Invoke(id);
		if (hookOnClick != null) {
			hookOnClick();
			hookOnClick = null;
		}

		if (arrow != null) {
			arrow.gameObject.SetActive(false);
		}
	}

	public void init(int level_id) {
		id = level_id;
		button.signalOnClick.AddListener(onClick);

		labelLevelNumber.text = level_id.ToString();

		if (arrow != null) {
			if (TutorialManager.isTimeToShowPlayArrow()) {
				arrow.gameObject.SetActive(true);
			}
			else {
				arrow.gameObject.SetActive(false);
			}
		}
	}
}
