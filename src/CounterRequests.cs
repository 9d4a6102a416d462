/*
 * Shows the pending request count from RequestsManager, refreshing once at Start and on each
 * update signal received while the component is enabled.
 */
using UnityEngine;

public class CounterRequests : MonoBehaviour {

	public Transform counterParent;
	public UILabel counterLabel;

	void Start () {
		onRequestsUpdated();
	}

	void OnEnable() {
		RequestsManager.Instance.signalOnRequestUpdated.AddListener(onRequestsUpdated);
	}

	void OnDisable() {
		RequestsManager.Instance.signalOnRequestUpdated.RemoveListener(onRequestsUpdated);
	}

	void onRequestsUpdated() {
		int count = RequestsManager.Instance.getRequestQuantity();
		setCount(count);	
	}

	/// <summary>
	/// A zero or negative count hides the whole counter rather than showing "0".
	/// </summary>
	void setCount(int count) {
		if (count <= 0) {
			counterParent.gameObject.SetActive(false);
		}else {
			counterParent.gameObject.SetActive(true);
			counterLabel.text = count.ToString();
		}
	}
	
}
