/*
 * Layers prefab with an optional sound played when a creator's fruit flies out.
 */
using UnityEngine;

public class FruitCreatorPrefab : Layers_Prefab 
{

    public AudioClip soundFruitCreate;
}
