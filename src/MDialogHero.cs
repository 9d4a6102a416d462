/*
 * A dialog speaker: a display name and a portrait chosen per phrase by emoji key.
 */
using UnityEngine;

public class MDialogHero : MonoBehaviour {
	public PrefabDictionarySprite	emojiImages;
	public Sprite					defaultImage;
	public string					heroName;

	public Sprite getSpriteForPhrase( SerDialogPhrase phrase ) {
		// Falls back to defaultImage when the phrase has no emoji, the dictionary is null or the
		// key is missing.
		if( phrase.heroEmoji != null )
			if( emojiImages.dictionary != null )
				if( emojiImages.dictionary.ContainsKey(phrase.heroEmoji) )
					return emojiImages.dictionary[phrase.heroEmoji];
		return defaultImage;
	}
}
