/*
 * Models a horizontal or vertical run of board points between two ends and finds where two such
 * runs cross. Intersection tests expect the ends ordered so begin is not greater than end, which
 * normalizeLine provides, while forEach accepts either order.
 */
using System;

public class Line
{
    public delegate void CallbackPoint(Point p);

    public Point begin;
    public Point end;
    protected Line()
    {
    }

    public Line(Point begin, Point end)
    {
        this.begin = begin;
        this.end = end;
    }

    public int size()
    {
        // Assumes ordered ends: (2,1)-(2,4) has size 4.
        int res = 0;
        // horisontal or vertical line
        if (begin.x == end.x) {
            res = end.y - begin.y + 1;
        } else {
            res = end.x - begin.x + 1;
        }

        return res;
    }

    public void forEach(CallbackPoint fn)
    {
        if (begin.x == end.x) {
            int x = begin.x;
            int min = Math.Min(begin.y, end.y);
            int max = Math.Max(begin.y, end.y);
            for (int y = min; y <= max; y++) {
                fn(new Point(x, y));
            }
        } else {
            int y = begin.y;
            int min = Math.Min(begin.x, end.x);
            int max = Math.Max(begin.x, end.x);

            for (int x = min; x <= max; x++) {
                fn(new Point(x, y));
            }
        }
    }

    public int getMinY()
    {
        return Math.Min(begin.y, end.y);
    }

    public static bool isLine(Line line)
    {
        return line.begin.x == line.end.x || line.begin.y == line.end.y;
    }

    public static Point getLineCenter(Line line)
    {
        // Integer division rounds toward zero, so (1,0)-(4,0) has center (2,0).
        return new Point((line.begin.x + line.end.x)/2, (line.begin.y + line.end.y)/2);
    }

    /// <summary>
    /// Gets the line intersection, if they are 'fully' horizontal or vertical either one of them.
    /// It will not get intersection when it's diagonal. Since rectangle lines are all horisontal and vertical
    /// this is enough for now.
    /// </summary>
    static PointPtr getIntersectionHV(Line l1, Line l2)
    {
        PointPtr res = null;
        // Two vertical lines, or two horizontal ones, never cross here. A one-point line passes
        // both tests, so it never crosses anything.
        if (l1.begin.x == l1.end.x && l2.begin.x == l2.end.x)
        {
            return res;
        }

        if (l1.begin.y == l1.end.y && l2.begin.y == l2.end.y)
        {
            return res;
        }

        Assert.assert(l1.begin.y == l1.end.y);
        // Here l1 is horizontal and l2 vertical. They cross when l2's x lies within l1's x range
        // and l1's y lies within l2's y range. Every branch gives (l2.x, l1.y), so (0,3)-(4,3) and
        // (2,1)-(2,5) give (2,3).
        if (l1.begin.y == l1.end.y &&
            l2.begin.x >= l1.begin.x && l2.begin.x <= l1.end.x &&
            l2.begin.y <= l1.begin.y && l2.end.y >= l1.begin.y)
        {
            if (l2.begin.y == l1.begin.y)
            {
                return new PointPtr(l2.begin.x, l2.begin.y);
            } else if (l1.begin.y == l2.end.y)
            {
                return new PointPtr(l2.begin.x, l2.end.y);
            }
            else
            {
                return new PointPtr(l2.begin.x, l1.end.y);
            }
        }
        return res;
    }

    public static PointPtr getIntersection(Line l1, Line l2)
    {
        // Puts the horizontal line first, since getIntersectionHV expects that order.
        if (l1.begin.y == l1.end.y)
        {
            return getIntersectionHV(l1, l2);
        }

        return getIntersectionHV(l2, l1);
    }

    public static Line normalizeLine(Line rectangle)
    {
        int x1 = rectangle.begin.x;
        int x2 = rectangle.end.x;
        int y1 = rectangle.begin.y;
        int y2 = rectangle.end.y;

        int t = 0;
        // Swaps each axis on its own, so (5,2)-(1,7) becomes (1,2)-(5,7).
        if (x1 > x2)
        {
            t = x1;
            x1 = x2;
            x2 = t;
        }

        if (y1 > y2)
        {
            t = y1;
            y1 = y2;
            y2 = t;
        }

        return new Line(new Point(x1, y1), new Point(x2, y2));
    }
}
