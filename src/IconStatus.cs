/*
 * Shows a "+quantity" label with either the star marker or the experience marker visible, chosen
 * by mode in create.
 */
using UnityEngine;

public class IconStatus : MonoBehaviour
{
	public enum IconStatusMode
	{
		StarLabel,
		ExperienceLavel
	}

	public CandyLabel quantityLabel;

	public Transform starLabel;

	public Transform experienceLabel;

	public void create(int quantity, IconStatus.IconStatusMode mode)
	{
		// For example, quantity 5 shows "+5".
		this.quantityLabel.text = "+" + quantity;
		if (mode == IconStatus.IconStatusMode.StarLabel)
		{
			this.starLabel.gameObject.SetActive(true);
			this.experienceLabel.gameObject.SetActive(false);
		}
		else
		{
			// Any mode other than StarLabel shows the experience marker.
			this.starLabel.gameObject.SetActive(false);
			this.experienceLabel.gameObject.SetActive(true);
		}
	}
}
