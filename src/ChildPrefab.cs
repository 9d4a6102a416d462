/*
 * A prefab paired with the object its copies go under, set up in the inspector. create adds a new
 * copy of the prefab as a child of parent and returns the component of type T it carries.
 */
using System;
using UnityEngine;

[Serializable]
public class ChildPrefab
{
	public GameObject prefab;
	public GameObject parent;

	public T create<T>() where T : Component
	{
		return NGUITools.AddChild(parent, prefab).GetComponent<T>();
	}
}
