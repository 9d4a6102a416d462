/*
 * Wraps a serialized prefab dictionary in a component and exposes its keys through
 * IPrefabDictionaryBuilder. The non-generic subclasses fix the value type to audio clips, game
 * objects or sprites. PrefabDictionaryPicker holds just a string ID.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class PrefabDictionaryBuilder<T, ValueType> : MonoBehaviour, IPrefabDictionaryBuilder
	where T : PrefabDictionary<string, ValueType>
{
	[SerializeField]
	public T dictionary;

	public IEnumerable<string> getKeys()
	{
		return dictionary.dictionary.Keys;
	}
}

[System.Serializable]
public class PrefabDictionaryBuilder_AudioClip : PrefabDictionaryBuilder<PrefabDictionaryAudioClip, AudioClip> {}

[System.Serializable]
public class PrefabDictionaryBuilder_GameObject : PrefabDictionaryBuilder<PrefabDictionaryGameObject, GameObject> {}

[System.Serializable]
public class PrefabDictionaryBuilder_Sprite : PrefabDictionaryBuilder<PrefabDictionarySprite, Sprite> {}

[System.Serializable]
public class PrefabDictionaryPicker
{
	public string ID;
}
