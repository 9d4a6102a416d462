/*
 * Holds the heroes dictionary that MapConfig.init reads from the same GameObject.
 */
using UnityEngine;

public class MapConfig_Heroes : MonoBehaviour {

	public PrefabDictionaryGameObject heroes;
}
