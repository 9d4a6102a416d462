/*
 * A singleton that persists across scene loads and maps hero ids to MDialogHero components, taken
 * from a prefab dictionary loaded in Start, with the results memoized.
 */
using UnityEngine;
using System.Collections.Generic;

public class MDialogHerosHolder : MonoBehaviour {

	public static	MDialogHerosHolder		Instance;

	public			GameObject				heroesMap;

	private Dictionary<string, GameObject>	cache = new Dictionary<string, GameObject>();
	private Dictionary<string, MDialogHero>	heroes = new Dictionary<string, MDialogHero>();

	public MDialogHero getHero( string id ) {
		// Each id is resolved once, misses included: an id absent from cache is stored as null and
		// keeps returning null.
		if( heroes.ContainsKey(id) == false ) {
			MDialogHero	found_hero = null;
			if( cache.ContainsKey(id) ) {
				found_hero = cache[id].GetComponent<MDialogHero>();
			}

			heroes[id] = found_hero;
		}

		return heroes[id];
	}

	// Use this for initialization
	void Start () {
		// Instance is only set in Start, so any lookup through it before then sees null.
		Instance = this;
		cache = heroesMap.GetComponent<PrefabDictionaryBuilder_GameObject>().dictionary.dictionary;
		DontDestroyOnLoad( this.gameObject );
	}
}
