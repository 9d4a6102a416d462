/*
 * Scene component holding a layer's sprites per count, its sounds and its detonation particle.
 */
using UnityEngine;
using System.Collections.Generic;

public class Layers_Prefab : MonoBehaviour {
    public List<Sprite> layers;
    public AudioClip soundRemoveLayer;
    public AudioClip soundAddLayer;

    public Sprite detonateParticles;
    public Color detonateParticlesColor = Color.white;

    /// <summary>
    /// Counts above the list clamp to the last sprite, and counts of zero or less give null. With 4
    /// sprites, 7 gives index 3; an empty list always yields null.
    /// </summary>
    public Sprite getSprite( int layer_number ) {
        if (layer_number >= layers.Count) {
            layer_number = layers.Count - 1;
        }

        if (layer_number <= 0) {
            return null;
        }

        return layers[layer_number];
    }
}
