/*
 * Keeps a BoosterButton's quantity equal to BoosterManager's count for its booster. It subscribes
 * while enabled and syncs once on each enable.
 */
using UnityEngine;

public class BoosterButtonAutoupdate : MonoBehaviour {
	BoosterButton _button;
	
	void Awake() {
		_button = GetComponent<BoosterButton>();
	}
	
	void OnEnable() {
		BoosterManager.Instance.signalBoosterQuantityChanged.AddListener(updateCount);
		updateCount(_button.booster, BoosterManager.Instance.getBoosterQuantity(_button.booster));
	}
	
	void OnDisable() {
		BoosterManager.Instance.signalBoosterQuantityChanged.RemoveListener(updateCount);
	}
	
	void updateCount(Booster booster, int quantity) {
		// The signal carries changes for every booster.
		if (booster == _button.booster) {
			_button.quantity = quantity;
		}
	}
}
