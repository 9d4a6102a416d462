/*
 * Records a piece moving from one board point to another.
 */
using UnityEngine;

public class ShuffleReplacement
{
    public Point oldPoint;
    public Fruit fruit;
    public Point newPoint;
}
