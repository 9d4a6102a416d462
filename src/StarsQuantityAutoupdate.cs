/*
 * Keeps a label in sync with the star total: set at Start and updated through TaskManager's signal
 * while the component is enabled.
 */
using UnityEngine;

public class StarsQuantityAutoupdate : MonoBehaviour {
	public UILabel starsLabel;

	void Start() {
		updateCount(TaskManager.Instance.getStarsQuantity());
	}

	void OnEnable() {
		TaskManager.Instance.signalStarsChanged.AddListener(updateCount);
	}

	void OnDisable() {
		TaskManager.Instance.signalStarsChanged.RemoveListener(updateCount);
	}

	void updateCount(int count) {
		if (!starsLabel) {
			return;
		}
		starsLabel.text = count.ToString();
	}
}
