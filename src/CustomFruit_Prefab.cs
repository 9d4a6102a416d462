/*
 * Holds the sprites and sound clips for one custom fruit, picking an entry by the fruit's color
 * used as a list index. Sprite lookup falls back to the first entry when the color is past the end
 * of the list, while sound lookup returns null instead.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CustomFruit_Prefab : MonoBehaviour
{
    [Serializable]
    public class FruitDef
    {
        public int color;
        public Sprite texture;
    }

    public List<FruitDef> fruitSprites;
    public List<AudioClip> createSounds;
    public List<AudioClip> detonateSounds;

    public Sprite getFruitSprite(Fruit f)
    {
        int c = f.color;
        // For example, color 3 with two sprites fails this check and takes the fallback, returning
        // entry 0.
        if (fruitSprites != null && c < fruitSprites.Count)
        {
            return fruitSprites[c].texture;
        }
        else if (fruitSprites != null && fruitSprites.Count > 0)
        {
            return fruitSprites[0].texture;
        }
        return null;
    }

    private AudioClip getSound(List<AudioClip> list, Fruit f)
    {
        int c = f.color;
        // No fallback for sounds: with two clips, color 2 gives null, so no sound for that fruit.
        if (list != null && c < list.Count)
        {
            return list[c];
        }
        return null;
    }

    public AudioClip getCreateSound(Fruit f)
    {
        return getSound(createSounds, f);
    }

    public AudioClip getDetonateSound(Fruit f)
    {
        return getSound(detonateSounds, f);
    }
}
