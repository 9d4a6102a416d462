/*
 * Keeps a label showing the life count: on each enable it subscribes to the life manager's change
 * signal and draws the current value. With unlimited lives it shows an infinity sign instead.
 */
using UnityEngine;

public class LivesQuantityAutoupdate : MonoBehaviour
{
	public UILabel countLabel;

	private void OnEnable()
	{
		LifeManager.Instance.signalOnLifeQuantityChanged.AddListener(new UnityEngine.Events.UnityAction<int>(this.updateCount));
		this.updateCount(LifeManager.Instance.lifeQuantity);
	}

	private void OnDisable()
	{
		LifeManager.Instance.signalOnLifeQuantityChanged.RemoveListener(new UnityEngine.Events.UnityAction<int>(this.updateCount));
	}

	private void updateCount(int count)
	{
		if (!this.countLabel)
		{
			return;
		}
		// Unlimited lives override whatever count was passed in.
		if (LifeManager.Instance.isUnlimitedLives())
		{
			this.countLabel.text = "∞";
			return;
		}
		this.countLabel.text = count.ToString();
	}
}
