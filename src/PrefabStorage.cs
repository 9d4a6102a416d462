/*
 * Maps names to prefabs from a serialized list, building the lookup dictionary on first use;
 * unknown names log an error and return null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PrefabStorage
{
	[Serializable]
	public class Prefabs
	{
		public string name;
		public GameObject prefab;
	}

	public List<PrefabStorage.Prefabs> prefabs;

	private Dictionary<string, GameObject> _dic;

	private Dictionary<string, GameObject> dictionary
	{
		get
		{
			if (this._dic == null)
			{
				// Filled once from prefabs, so later list changes are not picked up; a duplicate
				// name keeps the last prefab.
				this._dic = new Dictionary<string, GameObject>();
				foreach (PrefabStorage.Prefabs current in this.prefabs)
				{
					this._dic[current.name] = current.prefab;
				}
			}
			return this._dic;
		}
	}

	public GameObject getExtensionPrefabObject(string name)
	{
		Dictionary<string, GameObject> prefabObjects = this.dictionary;
		if (prefabObjects.ContainsKey(name))
		{
			return prefabObjects[name];
		}
		Debug.LogError("Feature prefab not found: " + name);
		return null;
	}
}
