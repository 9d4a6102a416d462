/*
 * Keeps a label showing the current coin count: it draws the count on Start and then follows the
 * coin manager's update signal while enabled.
 */
using UnityEngine;

public class CoinsQuantityAutoupdate : MonoBehaviour
{
	public UILabel coinsLabel;

	private void Start ()
	{
		this.updateCount (CoinsManager.Instance.coinsQuantity);
	}

	private void OnEnable ()
	{
		CoinsManager.Instance.signalOnCoinsUpdated.AddListener (new UnityEngine.Events.UnityAction<int> (this.updateCount));
	}

	private void OnDisable ()
	{
		CoinsManager.Instance.signalOnCoinsUpdated.RemoveListener (new UnityEngine.Events.UnityAction<int> (this.updateCount));
	}

	private void updateCount (int count)
	{
		// If no label is assigned, updates are ignored.
		if (!this.coinsLabel) {
			return;
		}
		this.coinsLabel.text = count.ToString ();
	}
}
