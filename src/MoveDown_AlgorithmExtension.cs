/*
 * Spawns and collects a custom fruit type whose limits come from the level's MoveDown_LevelInfo.
 * init hooks createFruit into falling-fruit spawning. Once predefined fruits are placed, the
 * existing ones are counted and more are added on the row at table.height - 1, up to on_start.
 * Before each animation, onBeforeAnimation decides whether this move may spawn and clears the
 * per-column record; createFruit then spawns at most one fruit per column with chance
 * newProbability. During detonation, a fruit of this type on a cell with the detonateOnLayerId
 * layer is collected as an aim. In solver statistics mode, createFruit spawns nothing and position
 * stats are reported instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoveDown_AlgorithmExtension : AlgorithmExtension
{
    private const int DelayBeforeCollect = 150;
    

    /// <summary>
    /// Per-fruit record for solver stats: height is the row y, and blocked and notMovable count
    /// cells with smaller y in the same column.
    /// </summary>
    private class MovePointInfo
    {
        public Point point;
        public int blocked;
        public int notMovable;
        public int height;

        public MovePointInfo(Point p)
        {
            point = p;
            height = p.y;
        }
    }

    public ShuffleMatch3Core core;
    public DefaultSwipeCombos standartCombinations;

    public MoveDownFeature.Config config;
    private int fruitType;

    /// <summary>
    /// fruit_on_table drops when a fruit is collected, while fruit_on_level only rises, so it
    /// counts every fruit placed in this level for the max_on_level cap.
    /// </summary>
    private int fruit_on_table;
    private int fruit_on_level;
    private MoveDown_LevelInfo info;
    
    private bool add_fruits_on_next_move;
    /// <summary>
    /// Columns that already had a spawn attempt during the current move.
    /// </summary>
    private List<int> added_on_x = new List<int>();

    public MoveDown_AlgorithmExtension(MoveDownFeature.Config config)
    {
        this.config = config;
        fruitType = config.fruitType;
        fruit_on_table = 0;
    }

    private Fruit createFruit(Point p)
    {
        if (core.solver.isSolverStatisticsMode) return null;
        
        // shouldAddFruits is checked again on each call, because earlier spawns in this move raise
        // the counts.
        if (add_fruits_on_next_move && shouldAddFruits())
        {
            if (added_on_x.Contains(p.x)) return null;
            // The column is recorded before the random roll, so a failed roll also uses up that
            // column's attempt for this move. With newProbability 0.4, each column's first call
            // spawns with 40% chance.
            added_on_x.Add(p.x);
            
            var val = UnityEngine.Random.value;
            if (val <= config.newProbability)
            {
                fruit_on_table++;
                fruit_on_level++;

                return new Fruit(algorithm.NextID, 0, fruitType, 0);
            }
        }
        return null;
    }

    private FruitDetonationResult detonateMoveDown(int delay, FigureDetonation info, Point point, Cell cell, bool is_neighboor)
    {
        // Nothing is collected on detonation iteration 1.
        if (core.detonation.currentIteration == 1) return null;

        if (cell.fruit.type == fruitType)
        {
            var layer = cell.getLayer(config.detonateOnLayerId);
            if (layer > 0)
            {
                // A detonation without a figure gets one built from this point, so the aim and the
                // removal have something to attach to.
                if (info == null)
                {
                    info = FigureDetonation.createFromPoint(point);
                }
                
                Fruit fruit = cell.fruit;
                
                // Collection, removal and the returned result all use the same delay,
                // DelayBeforeCollect after the detonation.
                core.aims.onAimIsCollected(delay + DelayBeforeCollect, info, point, config.aim.taskType, 0);
                standartCombinations.removePointFruit(delay + DelayBeforeCollect, info, point);
                
                fruit_on_table--;
                
                var result = standartCombinations.createFruitNormalResult(fruit, delay + DelayBeforeCollect);
                result.info = info;
                return result;
            }
        }
        return null;
    }

    private int getAnimalsOnTableQuantity()
    {
        int quantity = 0;

        var table = algorithm.table;
        table.forEach((cell, point) =>
        {
            if (cell != null && cell.fruit != null && cell.fruit.type == fruitType)
            {
                quantity++;
            }
        });

        return quantity;
    }

    private void onPredefinedFruitsAdded()
    {
        // Counts fruits already placed by the level, so the caps and on_start include them.
        fruit_on_table = getAnimalsOnTableQuantity();
        fruit_on_level = fruit_on_table;
        addStartingAnimals();
    }

    private void addStartingAnimals()
    {
	    var table = algorithm.table;
	    // Only the shortfall is added: on_start 3 with 1 already present places 2, and zero or a
	    // negative count places none.
	    int count = info.on_start - fruit_on_table;

        if (count > 0)
        {
            var bottomCells = new List<Point>();
            int y = table.height - 1;

            for (int i = 0; i < table.width; ++i)
            {
                Point point = new Point(i, y);
                Cell cell = table.getCell(point);

                // Because && binds tighter than ||, a cell qualifies if it has a Normal fruit,
                // which gets replaced, or if it is empty, movable and showable.
                if (Cell.hasFruit(cell) && cell.fruit.type == StandartFruitType.Normal ||
                    cell.fruit == null && !cell.blockMovement && cell.showable)
                {
                    bottomCells.Add(point);
                }
            }

            // Shuffling picks random cells. If fewer cells qualify than are needed, fewer fruits
            // are placed.
            URandom.shuffleArray(bottomCells);

            int creates = Math.Min(count, bottomCells.Count);
            for (int i = 0; i < creates; i++)
            {
                Point point = bottomCells[i];
                Cell cell = table.getCell(point);

                cell.fruit = new Fruit(algorithm.NextID, 0, fruitType, 0);

                fruit_on_table++;
                fruit_on_level++;
            }
        }
    }

    public override List<FruitDetonationCalculator> getCalculatorConditionFruits()
    {
        var list = new List<FruitDetonationCalculator>();
        list.Add(detonateMoveDown);
        return list;
    }

    public override List<AnimationExtension> getAnimationExtensions()
    {
        // The fruit is drawn with the generic custom-fruit animation, using this feature's name
        // and type.
        var custom_fruit_config = new CustomFruit_Config
        {
	        featureName = config.featureName,
            fruitType = config.fruitType
        };

        var list = new List<AnimationExtension>();
        list.Add(new CustomFruit_BasicAnimation(custom_fruit_config));
        return list;
    }

    public override void init()
    {
        core = algorithm.getExtension<ShuffleMatch3Core>(ShuffleMatch3Core.ID);
        standartCombinations = algorithm.getExtension<DefaultSwipeCombos>(DefaultSwipeCombos.ID);
        info = algorithm.level_info.getExtensionInfo<MoveDown_LevelInfo>(config.levelInfoId);

        // init also reads info, which createFruit and both hooks depend on, so it must run before
        // any spawning or move.
        core.fruitSpawn.addFallingFruitCreator(new RandomFruitCreator(createFruit));
    }

    private bool shouldAddFruits()
    {
        // max_on_level 0 means no level cap, while max_on_level 5 stops spawning after 5 in total.
        // The table cap is strict: max_on_table 2 with 2 present returns false.
        if (info.max_on_level != 0 && fruit_on_level >= info.max_on_level) return false;
        return fruit_on_table < info.max_on_table;
    }

    private void onBeforeAnimation(int delay)
    {
        added_on_x.Clear();
        // This is decided once per move, and createFruit still rechecks the caps on every spawn.
        add_fruits_on_next_move = shouldAddFruits();
        
        if (core.solver.isSolverStatisticsMode)
        {
            core.solver.addMoveDownStats(getSolverStats());
        }
    }

    private MoveDownStats getSolverStats()
    {
        var animals = new List<MovePointInfo>();
        algorithm.table.forEach((cell, point) =>
        {
            if (cell != null && cell.fruit != null && cell.fruit.type == fruitType)
            {
                var stat = new MovePointInfo(point);
                // Scans the same column toward y 0, counting null or hidden cells as blocked and
                // cells that cannot fall as not movable. For example, a fruit at y 3 with a hidden
                // cell at y 2 and a fixed cell at y 1 gets blocked 1, notMovable 1 and height 3.
                for (int y = point.y - 1; y >= 0; y--)
                {
                    var cell_under = algorithm.table.getCell(new Point(point.x, y));
                    if (cell_under == null || !cell_under.showable)
                    {
                        stat.blocked++;
                    }
                    else if (!Cell.canFallDown(cell_under))
                    {
                        stat.notMovable++;
                    }
                }

                animals.Add(stat);
            }
        });

        float sumHeight = 0;
        float sumBlocked = 0;
        float sumNotMov = 0;

        foreach (var animal in animals)
        {
            sumHeight += animal.height;
            sumBlocked += animal.blocked;
            sumNotMov += animal.notMovable;
        }

        var quantity = animals.Count;
        if (quantity > 0)
        {
            return new MoveDownStats
            {
                info = config,
                averageBlocked = sumBlocked / quantity,
                averageHeight = sumHeight / quantity,
                averageNotMovable = sumNotMov / quantity,
            };
        }

        // Returns null when no fruit of this type is on the table, so the averages never divide by
        // zero.
        return null;
    }

    public override List<CallbackVoid> hooksPredefinedFruitsAdded()
    {
        var list = new List<CallbackVoid>();
        list.Add(onPredefinedFruitsAdded);
        return list;
    }

    public override List<TimedCallback> hooksBeforeAnimationStart()
    {
        var list = new List<TimedCallback>();
        list.Add(onBeforeAnimation);
        return list;
    }

    public override int getId()
    {
        return config.extensionId;
    }
}
