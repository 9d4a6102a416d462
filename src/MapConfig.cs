/*
 * A singleton that keeps lookup tables for task sprites, click sounds, particle prefabs and map
 * sprites. Each table is loaded from a prefab carrying a dictionary builder component, and a
 * heroes dictionary is taken from a MapConfig_Heroes on the same object. init does its work once,
 * whether called from Awake or earlier by other code. Lookups return a configured default for null
 * or unknown keys.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapConfig : MonoBehaviour {
	public static	MapConfig	Instance;

	public						ConfigSprite		tasks				= new ConfigSprite();
	public						ConfigAudioClip		clickSounds			= new ConfigAudioClip();
	public						ConfigGameObject	particleSystems		= new ConfigGameObject();
	public						ConfigSprite		mapSprites			= new ConfigSprite();
	[System.NonSerialized]
	public						PrefabDictionaryGameObject			heroes;

	private bool inited = false;


	/// <summary>
	/// load must run before getValue, otherwise dic is null and any non-null key throws a
	/// NullReferenceException.
	/// </summary>
	public class ConfigViewer<PrefabType, DictionaryType, ValueType>
		where PrefabType : PrefabDictionaryBuilder<DictionaryType, ValueType>
		where DictionaryType : PrefabDictionary<string, ValueType>
	{
		public GameObject					prefab;
		public ValueType					defaultValue;
		private Dictionary<string, ValueType> dic;

		public ValueType getValue( string key ) {
			if( key == null )
				return defaultValue;
			
			if( dic.ContainsKey(key) ) 
				return dic[key];

			//hack, QuestType and other Locations types are not configure yet
			return defaultValue;
		}

		public void load() {
			PrefabType prefab_type = prefab.GetComponent<PrefabType>();
			// A prefab without a builder of type PrefabType gets an empty table and a logged
			// error, so every lookup returns defaultValue.
			if (prefab_type == null) {
				dic = new Dictionary<string, ValueType>();
				Debug.LogError( "Wrong dictionary type MapConfig" );
			}else
				dic = prefab_type.dictionary.dictionary;
		}
	}

	[System.Serializable]
	public class ConfigGameObject : ConfigViewer<PrefabDictionaryBuilder_GameObject, PrefabDictionaryGameObject, GameObject> {

	}

	[System.Serializable]
	public class ConfigSprite : ConfigViewer<PrefabDictionaryBuilder_Sprite, PrefabDictionarySprite, Sprite> {

	}

	[System.Serializable]
	public class ConfigAudioClip : ConfigViewer<PrefabDictionaryBuilder_AudioClip, PrefabDictionaryAudioClip, AudioClip> {

	}

	private void Awake() {
		// The first instance becomes Instance and survives scene loads; later ones still load
		// their own tables but don't replace Instance.
		if( Instance == null ) {
			Instance = this;
			GameObject.DontDestroyOnLoad( this );
		}
		init();
	}

	public void init() {
		if( inited == false ) {

			inited = true;

			clickSounds.load();
			particleSystems.load();
			mapSprites.load();
			tasks.load();
			// Heroes are fetched only if not already assigned, which needs a MapConfig_Heroes on
			// this object.
			if( heroes == null ) {
				heroes = GetComponent<MapConfig_Heroes>().heroes;
			}
		}
	}
}
