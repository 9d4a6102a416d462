/*
 * Makes a dictionary storable by Unity by mirroring it into parallel key and value lists around
 * serialization. The sealed subclasses fix concrete type arguments. Runtime code uses the
 * dictionary field, and the two lists are only storage.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PrefabDictionarySprite : PrefabDictionary<string, Sprite> {	}

[System.Serializable]
public class PrefabDictionaryGameObject : PrefabDictionary<string, GameObject> { }

[System.Serializable]
public class PrefabDictionaryAudioClip : PrefabDictionary<string, AudioClip> { }

[System.Serializable]
public class MapVisibilityDictionary : PrefabDictionary<string, MapVisibilityFolderStyle> { }

[System.Serializable]
public class DictionaryStringInt : PrefabDictionary<string, int> {
}


[System.Serializable]
public class PrefabDictionary<TKey, TValue> : ISerializationCallbackReceiver
{
	[SerializeField]
	private	List<TKey>			keys				= new List<TKey>();
	[SerializeField]
	private	List<TValue>		values				= new List<TValue>();

	[System.NonSerialized]
	public	Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();

	/// <summary>
	/// Rebuilds both lists from the dictionary before Unity writes them, so their order follows the
	/// dictionary's enumeration order.
	/// </summary>
	public void OnBeforeSerialize()
	{
		keys.Clear();
		values.Clear();
		foreach (var kvp in dictionary)
		{
			keys.Add(kvp.Key);
			values.Add(kvp.Value);
		}
	}

	/// <summary>
	/// Rebuilds the dictionary after loading. Unequal list lengths throw, and a duplicate key makes
	/// Dictionary.Add throw an ArgumentException.
	/// </summary>
	public void OnAfterDeserialize()
	{
		dictionary.Clear();
		if (keys.Count != values.Count)
			throw new System.Exception(
				string.Format("there are {0} keys and {1} values after deserialization. " +
				              "Make sure that both key and value types are serializable.", keys.Count, values.Count)
				);
		
		for (int i = 0; i < keys.Count; i++) {
			dictionary.Add(keys[i], values[i]);
		}
	}
}
