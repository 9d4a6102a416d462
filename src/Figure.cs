/*
 * Builds a figure out of horizontal and vertical board lines and records where they cross. A
 * detonation then takes its center from the first crossing and lists every covered point once.
 * Lines are added one at a time, and each new line is tested against all the earlier ones. Merging
 * another figure replays those additions line by line.
 */
using System;
using System.Collections.Generic;

public class Figure
{
    public List<Line> lines = new List<Line>();
    public List<Point> intersections = new List<Point>();

    public Figure(Line line)
    {
        lines.Add(line);
    }

    public void addLine(Line line)
    {
        Assert.assert(Line.isLine(line));
        // The new line is tested against every earlier line before it is appended, so it is never
        // tested against itself.
        for(int i=0;i< lines.Count;i++)
        {
            PointPtr ptr = Line.getIntersection(lines[i], line);
            if (ptr != null)
            {
                intersections.Add(ptr);
            }
        }
        lines.Add(line);
    }

    public void forEach(Line.CallbackPoint fn)
    {
        foreach (Line l in lines)
        {
            l.forEach(fn);
        }
    }

    public void addFigure(Figure figure)
    {
        foreach (Line l in figure.lines)
        {
            addLine(l);
        }
    }

    /// <summary>
    /// Gets minimal 'y' position of these lines.
    /// </summary>
    public int getMinY()
    {
        if (lines.Count == 0)
        {
            // An empty figure reports 100 instead of reading a missing first line.
            return 100;
        }

        int y = lines[0].getMinY();
        for (int i = 1; i < lines.Count; i++)
        {
            int minY = lines[i].getMinY();
            if (minY < y)
            {
                y = minY;
            }
        }
        return y;
    }

    public void clear()
    {
        lines.Clear();
        intersections.Clear();
    }

    public static Point getFigureCenter(Figure figure)
    {
        // The figure needs at least one line here. With a crossing, the first recorded crossing is
        // the center; otherwise it is the first line's middle, so (2,5)-(6,5) gives (4,5).
        if (figure.intersections.Count > 0)
        {
            return figure.intersections[0];
        }
        return Line.getLineCenter(figure.lines[0]);
    }

    public static Figure createFromPoint(Point p)
    {
        // A one-point line crosses nothing in Line.getIntersection, so this figure has no
        // intersections and its center is the point itself.
        return new Figure(new Line(p, p));
    }

    public static bool hasIntersection(Figure a, Figure b)
    {
        bool res = false;
        List<Line> lines1 = a.lines;
        List<Line> lines2 = b.lines;
        if (lines1.Count == 0 || lines2.Count == 0)
        {
            return res;
        }

        for (int i = 0; i < lines1.Count; i++)
        {
            for (int j = 0; j < lines2.Count; j++)
            {
                PointPtr ptr = Line.getIntersection(lines1[i], lines2[j]);
                if (ptr != null)
                {
                    return true;
                }
            }
        }

        return res;
    }

    public static List<Point> getPointsInFigure(Figure f)
    {
        var result = new List<Point>();
        // Intersections come first, and the Contains check stops a crossing point from being added
        // again when both of its lines walk over it.
        result.AddRange(f.intersections);
        f.forEach(delegate (Point p)
        {
            if (!f.intersections.Contains(p))
            {
                result.Add(p);
            }
            return;
        });

        return result;
    }
}
