/*
 * Reference form of a point, so intersection tests can return null when nothing crosses and
 * convert the result to Point otherwise.
 */
using UnityEngine;

public class PointPtr
{
    public int x;
    public int y;

    public PointPtr(int x = 0, int y = 0)
    {
        this.x = x;
        this.y = y;
    }

    public PointPtr(Point p)
    {
        this.x = p.x;
        this.y = p.y;
    }

    public static implicit operator Point(PointPtr p)
    {
        return new Point(p.x, p.y);
    }
}
