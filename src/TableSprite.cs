using UnityEngine;

//used to encapsulate game feel and convert from fruit to sprite
public class TableSprite : MonoBehaviour {
    public UTweenable node;
    public UI2DSprite sprite;
    public bool no_scale;
    //used to calculate animations
    [System.NonSerialized]
    public Fruit fruit;
}
