/*
 * Makes fruits fall after cells empty: it moves each fruit in the table at once and queues its
 * animation with the algorithm's task planner. init reads the level's portals and builds per-point
 * maps of the next point straight down and diagonally, plus "move levels" that rank points by
 * their distance from the bottom of their fall chain, with portals joining chains. fallDown must
 * come after init; it walks those levels bottom-up, builds each fruit's path as straight segments
 * with Builder, times them with a free-fall formula and queues a MoveFruitDown change.
 * rebuildCache refreshes the resolved cells from the stored points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Core_FallDown
{
    public const float ACCELERATION = 40f; //ускорение падения фруктов
    public const int FinishFallingTime = 180; //Длительность конечной задержки в случае если предмет не спустился по диагонали (время падения + подтяжка к уровню)
    public const int PortalScaleTime = 100; //Длительность анимации сжатия и растяжения фрукта в портале
    private const int DelayBeforeNextAnimation = 36; //Задержка перед новой анимацией

    private const int Direction_None = 0;
    private const int Direction_Down = 1;
    private const int Direction_Left = 2;
    private const int Direction_Right = 4;
    private const int Direction_LeftRight = Direction_Left | Direction_Right;

    /// <summary>
    /// Duration for a drop of 0.4 cells, round(sqrt(0.8 / 40) * 1000) = 141 ms; it is added to the
    /// spawn point's frame when a fruit is created there.
    /// </summary>
    private static int FruitCreationTime = getFallDuration(0.4f);
    /// <summary>
    /// A drop of 1.5 cells, 274 ms; it is added to a point's frame each time a later segment of the
    /// same path passes that point again.
    /// </summary>
    private static int FruitChangeDirectionTime = getFallDuration(1.5f);

    private Algorithm algorithm;
    private ShuffleMatch3Core core;

    /// <summary>
    /// Maps the point a fruit leaves through to the point it comes out at; portalsInverted maps the
    /// other way, and when two portals share an exit the one enumerated last wins.
    /// </summary>
    private Dictionary<Point, Point> portals;
    private Dictionary<Point, Point> portalsInverted;

    /// <summary>
    /// Shared counter behind chooseDirection: each tie between left and right increments it, so
    /// ties alternate left, right, left across all movements.
    /// </summary>
    private int LeftRight = 0;

    /// <summary>
    /// Maps hold every point with x in the table's width and y from 0 to height inclusive; a null
    /// value means no showable cell lies that way.
    /// </summary>
    Dictionary<Point, PointPtr> nextDown = new Dictionary<Point, PointPtr>();
    Dictionary<Point, PointPtr> nextLeft = new Dictionary<Point, PointPtr>();
    Dictionary<Point, PointPtr> nextRight = new Dictionary<Point, PointPtr>();

    Dictionary<Point, Cell> leftNeighboor = new Dictionary<Point, Cell>();
    Dictionary<Point, Cell> rightNeighboor = new Dictionary<Point, Cell>();

    Dictionary<Point, Cell> nextDownCell = new Dictionary<Point, Cell>();
    Dictionary<Point, Cell> nextLeftCell = new Dictionary<Point, Cell>();
    Dictionary<Point, Cell> nextRightCell = new Dictionary<Point, Cell>();

    /// <summary>
    /// The level of each point, where 0 is the bottom of its chain; moveLevels lists the points of
    /// each level in order of y, then x.
    /// </summary>
    Dictionary<Point, int> pointsMoveLevels = new Dictionary<Point, int>();
    List<List<Point>> moveLevels = new List<List<Point>>();

    /// <summary>
    /// The entry at index i is the time in ms to fall i cells: 0, 224, 316, 387 for i = 0 to 3.
    /// </summary>
    List<int> fallDurationCache = new List<int>();

    /// <summary>
    /// With continue_portal false, a portal entrance gets null, so diagonal moves never pass
    /// through portals; with it true, the step leads to the portal's exit instead of point + diff.
    /// </summary>
    private void fillDirectionMap(Dictionary<Point, PointPtr> map, Point diff, bool continue_portal)
    {
        Table table = algorithm.table;
        for (int x = 0; x < table.width; x++)
        {
            for (int y = 0; y <= table.height; y++)
            {
                Point point = new Point(x, y);

                bool isPortal = portals.ContainsKey(point);
                if ((isPortal && continue_portal) || !isPortal)
                {
                    Point next = new Point(point.x + diff.x, point.y + diff.y);
                    if (isPortal)
                        next = portals[point];
                    Cell cell = table.getCell(next);
                    if (cell != null && cell.showable)
                        map[point] = new PointPtr(next);
                    else
                        map[point] = null;
                }
                else
                {
                    map[point] = null;
                }
            }
        }
    }

    /// <summary>
    /// Portal exits get no side neighbour; every other point gets the cell beside it, which may be
    /// null.
    /// </summary>
    private void fillNeighboorMap(Dictionary<Point, Cell> map, Point diff)
    {
        map.Clear();

        Table table = algorithm.table;
        for (int x = 0; x < table.width; x++)
        {
            for (int y = 0; y <= table.height; y++)
            {
                Point point = new Point(x, y);

                if (portalsInverted.ContainsKey(point))
                {
                    map[point] = null;
                    continue;
                }

                Point next = new Point(point.x + diff.x, point.y + diff.y);
                Cell cell = table.getCell(next);
                map[point] = cell;
            }
        }
    }

    /// <summary>
    /// Resolves each stored point to its current cell, so the direction checks only need dictionary
    /// lookups.
    /// </summary>
    private void fillCellMap(Dictionary<Point, Cell> map, Dictionary<Point, PointPtr> source)
    {
        map.Clear();
        Table table = algorithm.table;

        foreach (var item in source)
        {
            Point point = item.Key;
            PointPtr next = item.Value;
            if (next == null)
                map[point] = null;
            else
                map[point] = table.getCell(next);
        }
    }

    /// <summary>
    /// Only the cell maps are refreshed; the point maps and move levels stay as init built them.
    /// </summary>
    public void rebuildCache()
    {
        fillNeighboorMap(leftNeighboor, new Point(-1, 0));
        fillNeighboorMap(rightNeighboor, new Point(+1, 0));

        fillCellMap(nextLeftCell, nextLeft);
        fillCellMap(nextRightCell, nextRight);
        fillCellMap(nextDownCell, nextDown);
    }

    private void buildInvertedPortals()
    {
        portalsInverted = new Dictionary<Point, Point>();
        foreach (var item in portals)
        {
            Point key = item.Key;
            Point value = item.Value;
            portalsInverted[value] = key;
        }
    }


    /// <summary>
    /// Walks upward from first_point, giving consecutive levels; at a portal exit the walk jumps to
    /// the portal's entrance and carries on from there. Example: height 3 and no portals, starting
    /// at (x,0), the walk assigns levels 0 to 3 up to (x,3) and returns 4.
    /// </summary>
    private int fillUpperMoveLevels(Point first_point)
    {
        int level = 0;
        Point point = first_point;
        bool active = true;
        int max_y = algorithm.table.height;
        while (active)
        {
            pointsMoveLevels[point] = level;
            level++;
            if (portalsInverted.ContainsKey(point))
            {
                point = portalsInverted[point];
                continue;
            }
            if (point.y >= max_y)
            {
                active = false;
                continue;
            }

            point = new Point(point.x, point.y + 1);
        }
        return level;
    }

    /// <summary>
    /// Walks start only from points that are neither portal entrances nor already ranked, so in a
    /// plain column only y = 0 starts one; the number of levels is the longest walk.
    /// </summary>
    private void fillMoveLevels()
    {
        Table table = algorithm.table;
        int levels = 0;
        for (int x = 0; x < table.width; x++)
        {
            for (int y = 0; y <= table.height; y++)
            {
                Point point = new Point(x, y);
                if (!portals.ContainsKey(point) && !pointsMoveLevels.ContainsKey(point))
                {
                    int new_level = fillUpperMoveLevels(point);
                    if (new_level > levels)
                        levels = new_level;
                }
            }
        }
        moveLevels.Capacity = levels;
        for (int i = 0; i < levels; i++)
        {
            moveLevels.Add(new List<Point>());
        }

        for (int y = 0; y <= table.height; y++)
        {
            for (int x = 0; x < table.width; x++)
            {
                Point point = new Point(x, y);
                if (pointsMoveLevels.ContainsKey(point))
                {
                    int level = pointsMoveLevels[point];
                    moveLevels[level].Add(point);
                }
            }
        }
    }


    /// <summary>
    /// The cell maps read the point maps, so rebuildCache has to run after the fillDirectionMap
    /// calls. Everything here is appended and never cleared, so a second init on the same instance
    /// would add a second set of levels.
    /// </summary>
    private void initDirectionAndLevels()
    {
        fillMoveLevels();

        fillDirectionMap(nextLeft, new Point(-1, -1), false);
        fillDirectionMap(nextRight, new Point(+1, -1), false);
        fillDirectionMap(nextDown, new Point(0, -1), true);
        rebuildCache();

        // The cache runs to moveLevels.Count inclusive, because assignTiming looks it up with a
        // segment's point count.
        for (int i = 0; i <= moveLevels.Count; i++)
        {
            fallDurationCache.Add(getFallDuration(i));
        }
    }

    /// <summary>
    /// Free fall from rest: t = sqrt(2h / a) seconds, converted to milliseconds; with a = 40, one
    /// cell takes 224 ms.
    /// </summary>
    private static int getFallDuration(float height)
    {
        return Mathf.RoundToInt(Mathf.Sqrt((height * 2) / ACCELERATION) * 1000);
    }

    public void init(ShuffleMatch3Core core)
    {
        algorithm = core.algorithm;
        this.core = core;
        ShuffleMatch3Core_LevelInfo level_info = this.core.level_info.getExtensionInfo<ShuffleMatch3Core_LevelInfo>(ShuffleMatch3Core_LevelInfo.ID);
        portals = level_info.portals;
        buildInvertedPortals();
        initDirectionAndLevels();
    }

    private delegate int PossibleDirection(Point p);

    /// <summary>
    /// Falling straight down rules out every other option. A diagonal is allowed only where the
    /// side neighbour on the same row blocks falling, so nothing could drop into that diagonal cell
    /// from above it.
    /// </summary>
    private int getPossibleDirectionMoveDown(Point p)
    {
        if (Cell.canFallInto(nextDownCell[p]))
            return Direction_Down;

        int dir = Direction_None;
        if (Cell.canFallInto(nextLeftCell[p]) && Cell.isBlockingFalling(leftNeighboor[p]))
            dir |= Direction_Left;
        if (Cell.canFallInto(nextRightCell[p]) && Cell.isBlockingFalling(rightNeighboor[p]))
            dir |= Direction_Right;
        return dir;
    }


    /// <summary>
    /// The second phase of fallDown: diagonals are allowed whenever their target can be filled,
    /// with no check of the neighbour.
    /// </summary>
    private int getPossibleDirectionDiagonal(Point p)
    {
        if (Cell.canFallInto(nextDownCell[p]))
            return Direction_Down;

        int dir = Direction_None;
        if (Cell.canFallInto(nextLeftCell[p]))
            dir |= Direction_Left;
        if (Cell.canFallInto(nextRightCell[p]))
            dir |= Direction_Right;
        return dir;
    }

    /// <summary>
    /// A spawn cell keeps whatever it holds and makes a new fruit that starts from this point; any
    /// other cell hands over its fruit and is emptied at once. The final cell is filled only after
    /// that, which is why it must already be empty. Returns false when nothing is there to move.
    /// </summary>
    private bool prepairFruitForMovement(FallDownMovement info, Point p, Cell cell)
    {
        if (cell.fruitSpawn)
        {
            Fruit fruit = core.fruitSpawn.createFallDownFruit(cell, p);
            if (fruit != null)
            {
                info.newFruit = fruit;
                info.newFruitPoint = p;
                info.moveFruit = fruit;
                return true;
            }
            else
                return false;
        }
        else
        {
            if (cell.fruit != null)
            {
                info.moveFruit = cell.fruit;
                cell.fruit = null;
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// The directions functions return Down alone or only side flags, so every case other than a
    /// tie already holds a single direction.
    /// </summary>
    private int chooseDirection(int possible_directions)
    {
        if (possible_directions == Direction_Down)
            return Direction_Down;

        if (possible_directions == Direction_LeftRight)
        {
            int chosen = LeftRight++;
            if (chosen % 2 == 0)
                return Direction_Left;
            else
                return Direction_Right;
        }

        return possible_directions;
    }

    /// <summary>
    /// The path is extended one step at a time, with the directions checked again at each new
    /// point, until none is left. The fruit is then placed in the table at its final point right
    /// away, so later movements in the same fallDown see the cell as taken.
    /// </summary>
    private FallDownMovement createMovement(Point p, Cell cell, int possible_directions, PossibleDirection fn_getPossibleDirections)
    {
        FallDownMovement info = new FallDownMovement();
        if (!prepairFruitForMovement(info, p, cell))
            return null;

        Builder builder = new Builder(this, info, p);

        while (possible_directions != Direction_None)
        {
            int direction = chooseDirection(possible_directions);

            PointPtr next = builder.addDirection(direction);
            if (next != null)
            {
                possible_directions = fn_getPossibleDirections(next);
            }
            else
            {
                possible_directions = Direction_None;
            }
        }

        builder.finish();

        Point final_point = info.finalPoint;
        Cell final_cell = algorithm.table.getCell(final_point);
        Assert.assert(final_cell.fruit == null, "Final Cell should be empty");
        final_cell.fruit = info.moveFruit;
        return info;
    }


    /// <summary>
    /// Each point's frame opens when the fruit reaches the point before it, or when the segment
    /// starts for its first point. Example: a straight fall through p0, p1, p2 gives p0 and p1
    /// (0,0) and p2 (224,224); the segment takes cache[3] = 387, then +180 for not ending
    /// diagonally and +36, so p2 becomes (224,603) and fullTime becomes (0,603).
    /// </summary>
    private void assignTiming(FallDownMovement info)
    {
        int time = 0;

        time = 0;
        foreach (List<Point> segment in info.segments)
        {
            int last_finished_time = time;
            for (int si = 0; si < segment.Count; si++)
            {
                Point point = segment[si];
                int finish = time + fallDurationCache[si];
                if (!info.pointDelays.ContainsKey(point))
                {
                    info.pointDelays[point] = new Timeframe(last_finished_time, last_finished_time);
                }
                else
                {
                    Timeframe frame = info.pointDelays[point];
                    frame.to = frame.to + FruitChangeDirectionTime;
                    info.pointDelays[point] = frame;
                }
                last_finished_time = finish;
            }
            int moveTime = fallDurationCache[segment.Count];
            info.segmentsTiming.Add(new Timeframe(time, time + moveTime));
            time += moveTime;
        }

        // A path that ends on a diagonal gets no settling time at the end.
        if (!info.lastDiagonal)
            time += FinishFallingTime;

        time += DelayBeforeNextAnimation;

        Timeframe final_frame = info.pointDelays[info.finalPoint];
        final_frame.to = time;
        info.pointDelays[info.finalPoint] = final_frame;

        //add timing for the spawning fruit
        if (info.newFruit != null)
        {
            Timeframe frame = info.pointDelays[info.newFruitPoint];
            frame.to = frame.to + FruitCreationTime;
            info.pointDelays[info.newFruitPoint] = frame;
        }

        info.fullTime = new Timeframe(0, time);
    }

    private bool fallPointDown(Point p, FallDownMovement info)
    {

        if (info != null)
        {
            assignTiming(info);

            // The change lasts fullTime.to and starts after the planner's minimum delay for these
            // point frames.
            int delay = algorithm.taskPlanner.getMinStartDelayDictionary(info.pointDelays);
            StateChange change = StateChange.create(CoreStates.MoveFruitDown, p, info.fullTime.to, 0, 0, info, true);
            algorithm.taskPlanner.addTaskWidthDelayAndCustomTimeframes(delay, change, info.pointDelays);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// When the level holds a spawn cell, passes repeat until one moves nothing, so a spawn cell
    /// can send several fruits down in one call.
    /// </summary>
    private int fallFromLevel(int y, PossibleDirection directions)
    {
        int moved = 0;
        bool has_spawn = false;
        Table table = algorithm.table;
        List<Point> level = moveLevels[y];
        int moved_in_pass = 0;
        do
        {
            has_spawn = false;
            moved_in_pass = 0;
            foreach (Point point in level)
            {
                Cell cell = table.getCell(point);
                if (Cell.canFallDown(cell))
                {
                    int possible_directions = directions(point);
                    if (possible_directions != Direction_None)
                    {
                        FallDownMovement info = createMovement(point, cell, possible_directions, directions);
                        if (fallPointDown(point, info))
                        {
                            moved++;
                            moved_in_pass++;
                        }
                    }
                }
                if (cell.fruitSpawn)
                    has_spawn = true;
            }
        } while (has_spawn && moved_in_pass != 0);
        return moved;
    }

    /// <summary>
    /// Goes bottom-up, so lower fruits are already in place in the table when the paths above them
    /// are worked out.
    /// </summary>
    private int fallFromLevels(PossibleDirection directions, int start_from)
    {
        int moved = 0;
        for (int y = start_from; y < moveLevels.Count; y++)
        {
            moved += fallFromLevel(y, directions);
        }
        return moved;
    }

    /// <summary>
    /// Level 0 is skipped because its points have nowhere lower to go. Each diagonal slide can free
    /// cells above it, so the straight phase runs again from that level upward. Returns how many
    /// fruits moved, 0 when none did.
    /// </summary>
    public int fallDown()
    {
        int moved = 0;
        moved += fallFromLevels(getPossibleDirectionMoveDown, 1);
        for (int y = 1; y < moveLevels.Count; y++)
        {
            int diagonal_moved = fallFromLevel(y, getPossibleDirectionDiagonal);
            if (diagonal_moved > 0)
            {
                moved += diagonal_moved;
                moved += fallFromLevels(getPossibleDirectionMoveDown, y);
            }
        }
        return moved;
    }

    public class Builder
    {
        FallDownMovement info;
        List<Point> active_segment;
        Point active_point;
        Core_FallDown parent;
        int last_direction;

        public Builder(Core_FallDown parent, FallDownMovement info, Point start_point)
        {
            this.info = info;
            this.active_segment = new List<Point> { start_point };
            this.parent = parent;
            this.active_point = start_point;
            info.startPoint = start_point;
        }

        private PointPtr getNextPoint(int direction)
        {
            if (direction == Core_FallDown.Direction_Down)
                return parent.nextDown[active_point];

            if (direction == Core_FallDown.Direction_Left)
                return parent.nextLeft[active_point];

            if (direction == Core_FallDown.Direction_Right)
                return parent.nextRight[active_point];

            return null;
        }

        /// <summary>
        /// The new segment starts with the old segment's last point, so two segments in a row share
        /// the point where they join. lastDiagonal keeps the direction of the last step; finish
        /// sets its final value.
        /// </summary>
        private void finishActiveSegment()
        {
            List<Point> f = active_segment;
            info.segments.Add(active_segment);
            active_segment = new List<Point> { f[f.Count - 1] };
            info.lastDiagonal = last_direction != Core_FallDown.Direction_Down;
            // More than 1000 segments means the path keeps going round through portals; the last
            // segment's points are logged and an exception is thrown.
            if (info.segments.Count > 1000)
            {
                List<Point> segment = info.segments[info.segments.Count - 1];
                foreach (Point p in segment)
                {
                    UnityEngine.Debug.Log("Cycle: " + p);
                }
                throw new System.Exception("Portal Cycle Detected");
            }
        }

        public PointPtr addDirection(int direction)
        {
            PointPtr next = getNextPoint(direction);

            if (next != null)
            {
                // Any step down that lands on a portal exit closes the segment, and portalSegment
                // records the index of the segment just closed, the one ending where the jump
                // starts.
                if (direction == Core_FallDown.Direction_Down
                    && parent.portalsInverted.ContainsKey(next)
                    )
                {
                    finishActiveSegment();
                    active_segment.Add(next);
                    info.portalSegment.Add(info.segments.Count - 1);
                }
                else if (last_direction == Core_FallDown.Direction_None || last_direction == direction)
                {
                    active_segment.Add(next);
                }
                else
                {
                    // A turn closes the segment, so down, down, left gives the segments [p0,p1,p2]
                    // and [p2,p3].
                    finishActiveSegment();
                    active_segment.Add(next);
                }
                last_direction = direction;
                active_point = next;
            }

            return next;
        }

        /// <summary>
        /// When no step was taken, the only segment is [start] and the fruit goes back into its
        /// starting cell.
        /// </summary>
        public void finish()
        {
            finishActiveSegment();
            List<Point> f = info.segments[info.segments.Count - 1];
            info.finalPoint = f[f.Count - 1];
        }

    }

}
