/*
 * Holds inspector-configured sprites per fruit color, particle sprites, sound clips and score
 * colors, and maps a fruit to its sprite or color. getFruitSprite picks the color's definition and
 * then the variant by fruit type and line direction.
 */
using System.Collections.Generic;
using UnityEngine;

//sprites for fruits
public class FruitSprites : MonoBehaviour {
    [System.Serializable]
    public class FruitDef
    {
        public int color;
        public Sprite Normal;
        public Sprite Bomb;
        public Sprite LineHorizontal;
        public Sprite LineVertical;
    }
    //colors
    public List<FruitDef> fruitSprites;

    public Sprite ParticleBlink;
    public Sprite ParticleBomb;
    public Sprite ParticleFire;

    [HeaderAttribute("Audio")]
    public AudioClip Sound_DetonateSpecial_Explode;
    public AudioClip Sound_DetonateBomb;
    public AudioClip Sound_DetonateSpecial_Appear;
    public AudioClip Sound_DetonateStripes;

    public AudioClip Sound_CreateStripes;
    public AudioClip Sound_CreateBomb;
    public AudioClip Sound_CreateSpecial;
    public List<AudioClip> Sound_Pop;

    [HeaderAttribute("Colors")]
    public List<ScoreColor> ColorFruits;

    //get color config for given fruit
    public ScoreColor getFruitColor(Fruit f) {
        // A negative or out-of-range color gives null rather than an exception.
        int index = f.color;
        if(index >= 0 && index < ColorFruits.Count) {
            return ColorFruits[index];
        }
        return null;
    }

    //<name>_{h,v,b}_{0..7}
    public Sprite getFruitSprite(Fruit fruit) {
        int color = fruit.color;
        int dir = fruit.lineDirection;
        int type = fruit.type;
        // The last definition is the fallback; a later matching color replaces it, so with
        // duplicate colors the last match wins, and an empty list throws here.
        FruitDef defaultDef =  fruitSprites[fruitSprites.Count-1];
        foreach(var f in fruitSprites)
        {
            if(f.color == color)
            {
                defaultDef = f;
            }
        }

        // Bomb type takes precedence over line direction; a fruit with neither gets the Normal
        // sprite.
        if (type == StandartFruitType.Bomb) {
            return defaultDef.Bomb;
        } else if (dir == StandartFruitLineDirection.Horizontal) {
            return defaultDef.LineHorizontal;
        } else if (dir == StandartFruitLineDirection.Vertical) {
            return defaultDef.LineVertical;
        }

        return defaultDef.Normal;
    }
}
