/*
 * Base component for UI depth, default 20, which is set at runtime and not serialized.
 */
using UnityEngine;

public class ISceneLayer : MonoBehaviour {

	[System.NonSerialized] public int myDepth = 20;
}
