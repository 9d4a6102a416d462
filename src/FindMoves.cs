/*
 * Finds every swap that makes a line of three or more of one colour, plus every adjacent pair the
 * detonation core treats as a matching combo. The same scan runs twice, with Point.Horizontal and
 * then Point.Vertical as the coordinate modifier, so the row patterns in Process also cover
 * columns. Process keeps the current cell and colour and appends GameMove entries to a list it
 * shares with FindMoves. getAllPosibleMoves clears and returns that field, so a later call empties
 * and refills any list a caller still holds.
 */
using System.Collections.Generic;

public class GameMove
{
    public Point swipe;
    public Point to;
    public List<Point> detonate;
    public List<Point> highlight;
    public bool combo;
    public bool showArrow;
    public int score;
    public float scoreFloat;
    public GameMove()
    { }
    /// <summary>
    /// The default constructor leaves every list null; this one replaces a null detonate with an
    /// empty list but keeps highlight as given.
    /// </summary>
    public GameMove(Point swipe, Point to, List<Point> detonate = null, bool combo = false, bool showArrow = false, List<Point> highlight = null)
    {
        this.swipe = swipe;
        this.to = to;
        this.detonate = detonate;
        if (this.detonate == null)
            this.detonate = new List<Point>();
        this.highlight = highlight;
        this.combo = combo;
        this.showArrow = showArrow;
    }
}

public class FindMoves
{
    Table table;
    private List<GameMove> result = new List<GameMove>();
    private ShuffleMatch3Core core;

    public FindMoves(ShuffleMatch3Core core)
    {
        this.core = core;
    }

    /// <summary>
    /// State for one scan pass. x and y are in the modifier's coordinates, and mode turns them into
    /// table points.
    /// </summary>
    class Process
    {
        public int color;
        public int x;
        public int y;

        public Fruit fruit;
        public Cell cell;
        public Point.Modifier mode;
        public Table table;
        public List<GameMove> result;
        public ShuffleMatch3Core core;

        public Process(ShuffleMatch3Core core)
        {
            this.core = core;
        }

        private bool hasCellColor(Cell cell, int color)
        {
            // A null cell never matches.
            return cell != null && Cell.getCellColor(cell) == color;
        }

        private bool isSame(int x, int y)
        {
            return hasCellColor(table.getCell(mode(new Point(x, y))), color);
        }

        private bool isSwipeableCell(Point p)
        {
            var cell = table.getCell(p);
            return Cell.canSwipeCell(cell);
        }

        /// <summary>
        /// Builds a move that takes the same-coloured fruit at (x, y) into the cell (sw_x, sw_y);
        /// both cells must be swipeable.
        /// </summary>
        private void pushIfSame(int x, int y, int sw_x, int sw_y)
        {
            Point p = mode(new Point(x, y));
            Point q = mode(new Point(sw_x, sw_y));
            if (isSame(x, y) && isSwipeableCell(p) && isSwipeableCell(q))
            {
                List<Point> detonate = null;
                // Arguments go in destination first, so the lines are scanned around the cell the
                // fruit lands in, and the cell it leaves is skipped because the other fruit will
                // fill it.
                detonate = getDirectionInfo(sw_x, sw_y, x, y, Neighboors_horizontal);
                detonate.AddRange(getDirectionInfo(sw_x, sw_y, x, y, Neighboors_vertical));

                result.Add(new GameMove()
                {
                    swipe = p,
                    to = q,
                    combo = false,
                    detonate = detonate
                });
            }
        }

        List<Point> getDirectionInfo(int x, int y, int sw_x, int sw_y, Point[][] direction)
        {
            var result = new List<Point>();
            var line1 = getLineInfo(x, y, sw_x, sw_y, direction[0]);
            var line2 = getLineInfo(x, y, sw_x, sw_y, direction[1]);
            // Two matching neighbours plus the moved fruit make three. Example: one match on each
            // side gives 1 + 1 = 2, so both sides are kept; a single match on one side returns an
            // empty list.
            if (line1.Count + line2.Count >= 2)
            {
                result = line1;
                result.AddRange(line2);
            }

            return result;
        }

        List<Point> getLineInfo(int x, int y, int sw_x, int sw_y, Point[] line)
        {
            List<Point> result = new List<Point>();
            // Walks at most four steps out and stops at the first non-matching cell or at the
            // excluded point.
            foreach (Point nei in line)
            {
                int xx = x + nei.x;
                int yy = y + nei.y;
                bool the_point = (sw_x == xx && sw_y == yy);
                if (!the_point && isSame(x + nei.x, y + nei.y))
                {
                    result.Add(mode(new Point(xx, yy)));
                }
                else
                {
                    break;
                }
            }
            return result;
        }

        private void pushIfCombo(int x, int y, int sw_x, int sw_y)
        {
            Point p = mode(new Point(x, y));
            Point q = mode(new Point(sw_x, sw_y));
            if (isCombo(p, q) && isSwipeableCell(p) && isSwipeableCell(q))
            {
                result.Add(new GameMove()
                {
                    swipe = p,
                    to = q,
                    detonate = new List<Point>() { q },
                    combo = true
                });
            }
        }

        private bool isCombo(Point a, Point b)
        {
            return core.detonation.isMatchingCombo(a, b);
        }

        private bool hasColor(Point a)
        {
            Cell cell = table.getCell(a);
            return cell != null && Cell.getCellColor(cell) > 0;
        }

        public void process()
        {
            // Line patterns only apply when the cell has a colour above zero; the combo checks
            // below run for any cell with fruit.
            if (Cell.getCellColor(cell) > 0)
            {
                // With a pair at x and x+1, a matching fruit can complete it from a diagonal of
                // the cell at x-1 or x+2, or from two steps past either end.
                if (isSame(x + 1, y)) // $ $ $ c c $ 
                {
                    pushIfSame(x - 1, y + 1, x - 1, y);
                    pushIfSame(x - 1, y - 1, x - 1, y);
                    pushIfSame(x + 2, y + 1, x + 2, y);
                    pushIfSame(x + 2, y - 1, x + 2, y);
                    pushIfSame(x - 2, y, x - 1, y);
                    pushIfSame(x + 3, y, x + 2, y);
                }
                // With matching fruit at x and x+2, a matching fruit above or below the gap at x+1
                // fills it.
                if (isSame(x + 2, y)) // $ c $ c c $ 
                {
                    pushIfSame(x + 1, y - 1, x + 1, y);
                    pushIfSame(x + 1, y + 1, x + 1, y);
                }
            }

            // Only the next cell along each axis is tried, so each adjacent pair is tested from
            // its first cell.
            pushIfCombo(x, y, x + 1, y);
            pushIfCombo(x, y, x, y + 1);
        }
    }

    /// <summary>
    /// Offset rays used by getDirectionInfo. The first table steps along y and the second along x,
    /// each as two opposite rays of four steps.
    /// </summary>
    static Point[][] Neighboors_horizontal = new Point[][] {
    new Point[] { new Point(0, 1), new Point(0, 2), new Point(0, 3), new Point(0,4) },
    new Point[] { new Point(0, -1), new Point(0, -2), new Point(0, -3), new Point(0, -4) } 
    };

    static Point[][] Neighboors_vertical = new Point[][] {
    new Point[] { new Point(1, 0), new Point(2, 0), new Point(3, 0), new Point(4,0) }, 
    new Point[] { new Point(-1, 0), new Point(-2, 0), new Point(-3, 0), new Point(-4, 0) } 
    };

    public List<GameMove> getAllPosibleMoves(Table table)
    {
        this.table = table;
        result.Clear();
        findMoves(Point.Horizontal);
        findMoves(Point.Vertical);
        return result;
    }

    List<GameMove> findMoves(Point.Modifier mode)
    {
        Process process = new Process(core);
        process.mode = mode;
        process.table = table;
        process.result = result;
        // The bounds pass through the modifier too, so they match the modified coordinates.
        Point size = mode(new Point(table.width, table.height));
        int xmax = size.x;
        int ymax = size.y;
        for (int x = 0; x < xmax; ++x)
        {
            for (int y = 0; y < ymax; ++y)
            {
                var cell = table.getCell(mode(new Point(x, y)));
                // Only cells with fruit are scanned; the colour comes from the fruit itself.
                if (cell != null && cell.fruit != null)
                {
                    process.x = x;
                    process.y = y;
                    process.fruit = cell.fruit;
                    process.cell = cell;
                    process.color = cell.fruit.color;
                    process.process();
                }
            }
        }
        return process.result;
    }
}
