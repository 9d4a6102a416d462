/*
 * Gathers the icon and prefab storages on one object that survives scene loads and is published
 * through the static Instance when Start runs.
 */
using System;
using UnityEngine;

public class GlobalIconStorage : MonoBehaviour
{
	public static GlobalIconStorage Instance = null;

	public IconStorage aimIcons;
	public IconStorage heroIcons;
	public IconStorage aimFlyIcons;
	public IconStorage levelIcons;
	public PrefabStorage extensions;

	private void Start()
	{
		GlobalIconStorage.Instance = this;
		// Keeps the object across scene loads so Instance stays valid.
		UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
	}
}
