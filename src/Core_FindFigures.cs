/*
 * Finds matched groups on the board. prepairForSearch snapshots each cell's color into colorCache.
 * findLines then scans every row and every column for runs of three or more of one positive color,
 * storing each run as a figure under its color. Runs of one color that intersect are merged into
 * single figures. When allow2by2 is set, cells already used in those figures are zeroed in the
 * cache, and 2x2 squares of one color are collected from the remaining cells.
 */
using System.Collections.Generic;
using UnityEngine;


public class Core_FindFigures
{
    private Algorithm algorithm;

    private Dictionary<int, List<Figure>> conteiners = new Dictionary<int, List<Figure>>();

    /// <summary>
    /// Points missing from this cache read as color 0 during line scans.
    /// </summary>
    private Dictionary<Point, int> colorCache = new Dictionary<Point, int>();

    public void init(ShuffleMatch3Core core)
    {
        algorithm = core.algorithm;
    }

    private void prepairForSearch()
    {
        conteiners.Clear();
        colorCache.Clear();

        algorithm.table.forEach((Cell cell, Point point) =>
        {
            int color = Cell.getCellColor(cell);
            colorCache[point] = color;
        });
    }

    /// <summary>
    /// x runs to size.x inclusive, and that last step reads a point outside the table, which has
    /// color 0 and so closes a run that reaches the edge. Example: colors 2,2,2,5 store a Line from
    /// x=0 to x=2 under color 2 when the 5 is read.
    /// </summary>
    private void findLinesInRows(int y, Point.Modifier mode, Point size)
    {
        Point start_point = new Point();
        Point last_point = new Point();
        int last_color = 0;
        int color_count = 0;

        for (int x = 0; x <= size.x; x++)
        {
            Point p = mode(new Point(x, y));

            int c_color = 0;
            if (colorCache.ContainsKey(p))
                c_color = colorCache[p];

            if (c_color != last_color)
            {
                if (color_count >= 3)
                {
                    if (!conteiners.ContainsKey(last_color))
                    {
                        conteiners[last_color] = new List<Figure>();
                    }

                    Line l = new Line(start_point, last_point);
                    Figure f = new Figure(l);
                    conteiners[last_color].Add(f);
                }

                last_color = c_color;
                if (c_color > 0)
                {
                    color_count = 1;
                    start_point = p;
                }
                else
                {
                    color_count = 0;
                }
            }
            else if (c_color > 0)
            {
                color_count++;
                last_point = p;
            }
        }
    }

    private void findLines(Point.Modifier mode)
    {
        // mode maps scan coordinates to table points, and mapping width and height the same way
        // gives the bounds, so one routine covers both rows and columns.
        Point size = mode(new Point(algorithm.table.width, algorithm.table.height));

        for (int i = 0; i < size.y; i++)
            findLinesInRows(i, mode, size);
    }

    private List<Figure> createFiguresFromLines()
    {
        List<Figure> result = new List<Figure>();
        foreach (var pair in conteiners)
        {
            List<Figure> list = pair.Value;

            // When two non-empty figures of one color intersect, the second's lines are added to
            // the first and the second is emptied. Emptied figures are left out of the result
            // below.
            for (int i = 0; i < list.Count; i++)
            {
                for (int j = 0; j < list.Count; j++)
                {
                    Figure first = list[i];
                    Figure second = list[j];
                    if (
                        i != j
                        && first.lines.Count > 0 && second.lines.Count > 0
                        && Figure.hasIntersection(first, second)
                        )
                    {
                        first.addFigure(second);
                        second.clear();
                    }
                }
            }
            foreach (var figure in list)
            {
                if (figure.lines.Count > 0)
                    result.Add(figure);
            }
        }
        return result;
    }

    private void eraseUsedFigure(Figure f)
    {
        f.forEach((Point p) =>
        {
            colorCache[p] = 0;
        });
    }

    private void eraseUsedFigures(List<Figure> figure)
    {
        foreach (var f in figure)
        {
            eraseUsedFigure(f);
        }
    }

    private List<Figure> find2by2Figures()
    {
        List<Figure> result = new List<Figure>();

        // (x, y) is each square's bottom-right corner. A square that is found is erased from the
        // cache at once, so overlapping squares cannot share cells.
        for (int x = 1; x < algorithm.table.width; x++)
        {
            for (int y = 1; y < algorithm.table.height; y++)
            {
                Point p_tl = new Point(x - 1, y - 1);
                Point p_tr = new Point(x - 0, y - 1);
                Point p_bl = new Point(x - 1, y - 0);
                Point p_br = new Point(x - 0, y - 0);

                int st_tl = colorCache[p_tl];
                int st_tr = colorCache[p_tr];
                int st_bl = colorCache[p_bl];
                int st_br = colorCache[p_br];

                if (st_tl > 0 && st_tl == st_tr && st_tr == st_bl && st_bl == st_br)
                {
                    Figure r = new Figure(new Line(p_tl, p_tr));
                    r.lines.Add(new Line(p_bl, p_br));
                    eraseUsedFigure(r);
                    result.Add(r);
                }

                // The next square down uses this bottom pair as its top pair, so unless the pair
                // is one positive color, that square cannot match and is skipped.
                if (st_bl <= 0 || st_br <= 0 || st_bl != st_br)
                    y++;
            }
        }

        return result;
    }

    public bool allow2by2 = false;

    public List<Figure> findFigures()
    {
        prepairForSearch();
        findLines(Point.Horizontal);
        findLines(Point.Vertical);

        List<Figure> figures = createFiguresFromLines();

        // Erasing first keeps cells already in line figures out of the squares.
        if (allow2by2)
        {
            eraseUsedFigures(figures);
            figures.AddRange(find2by2Figures());
        }

        return figures;
    }
}
