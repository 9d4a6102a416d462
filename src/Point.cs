/*
 * Integer board coordinate used as a value and as a dictionary key, and convertible to and from
 * Unity vectors.
 */
using System;
using UnityEngine;

public struct Point : IEquatable<Point>
{
    public int x;
    public int y;

    public override int GetHashCode()
    {
        // Equal points always hash equally; (2,5) gives 2000005.
        return x * 1000000 + y;
    }

    public override bool Equals(object other){
        return Equals ((Point)other);
    }

    public bool Equals(Point obj){
        return x == obj.x && y == obj.y;
    }

    public Point(int x = 0, int y = 0)
    {
        this.x = x;
        this.y = y;
    }

    public Point(Vector2 vec)
    {
        // Rounds each component, so (2.6, -0.4) becomes (3, 0).
        x = Mathf.RoundToInt(vec.x);
        y = Mathf.RoundToInt(vec.y);
    }

    public delegate Point Modifier(Point p);

    public static Point Horizontal(Point p)
    {
        return p;
    }

    public static Point Vertical(Point p)
    {
        // Swaps the axes: (2,5) becomes (5,2).
        return new Point(p.y, p.x);
    }

    public override string ToString()
    {
        return "(" + x + " " + y + ")";
    }

    public static implicit operator Vector2(Point p)
    {
        return new Vector2(p.x, p.y);
    }
}
