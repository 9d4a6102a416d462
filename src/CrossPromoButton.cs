/*
 * Holds a reference to a GGButton set in the inspector.
 */
using UnityEngine;

public class CrossPromoButton : MonoBehaviour {
	public GGButton button;
}
