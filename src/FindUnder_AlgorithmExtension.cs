/*
 * Places a level's starting FindUnder fruits once predefined fruits are on the board, and collects
 * them as aims when they detonate, shifted by DelayBeforeCollect. The fruit type, level-info id
 * and layer id come from static fields of the feature classes, so those features must be
 * initialised first. Drawing reuses CustomFruit_BasicAnimation with its prefab looked up as
 * "FindUnder".
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class FindUnder_AlgorithmExtension : AlgorithmExtension
{
    /// <summary>
    /// Milliseconds added to aim collection, fruit removal and the result, so all three happen
    /// together after the detonation.
    /// </summary>
    public const int DelayBeforeCollect = 300;

    public ShuffleMatch3Core core;
    public DefaultSwipeCombos standartCombinations;

    int fruitType;
    int layerId;
    FindUnder_LevelInfo info;
    AimInfo task;

    public override void init()
    {
        fruitType = FindUnderFeature.fruitType;
        info = algorithm.level_info.getExtensionInfo<FindUnder_LevelInfo>(FindUnderFeature.LevelInfoId);
        layerId = FindUnderLayerFeature.LayerId;
        task = FeatureManager.Instance.getTaskTypeByName("FindUnder");

        core = algorithm.getExtension<ShuffleMatch3Core>(ShuffleMatch3Core.ID);
        standartCombinations = algorithm.getExtension<DefaultSwipeCombos>(DefaultSwipeCombos.ID);
    }

    /// <summary>
    /// A cell qualifies only if it exists, is showable, has a positive FindUnder layer value, and
    /// is empty or holds a normal fruit.
    /// </summary>
    bool canPlaceBear(Cell cell)
    {
        if (cell == null)
        {
            return false;
        }

        if (cell.showable == false)
        {
            return false;
        }

        var backgroud = cell.getLayer(layerId);

        if (backgroud <= 0)
        {
            return false;
        }

        if (cell.fruit != null && cell.fruit.type != FruitType.Normal)
        {
            return false;
        }

        return true;
    }

    private void placeStartingFruits()
    {

        var on_start = info.on_start;
        int _bears_given = 0;

        Table table = algorithm.table;
        var eligible_points = new List<Point>();

        // fruit array position
        table.forEach((Cell cell, Point point) =>
        {
            // Fruits of this type already on the board count toward on_start instead of being
            // placed again.
            if (cell != null && cell.fruit != null && cell.fruit.type == fruitType)
            {
                _bears_given++;
            }
            else if (canPlaceBear(cell))
            {
                eligible_points.Add(point);
            }
        });

        // Shuffling makes taking the first N entries below a random choice.
        URandom.shuffleArray<Point>(eligible_points);


        // For example, on_start 5 with 2 already placed gives 3; with only 2 eligible cells just 2
        // are placed, and 0 or less places none.
        var spawn = on_start - _bears_given;

        if (spawn > 0)
        {
            eligible_points = eligible_points.GetRange(0, Math.Min(spawn, eligible_points.Count));
            foreach (var cell_point in eligible_points)
            {
                var cell = table.getCell(cell_point);
                // This replaces any normal fruit in the chosen cell with a color-0 FindUnder
                // fruit.
                cell.fruit = new Fruit(algorithm.NextID, 0, fruitType, 0);
            }
        }
    }

    FruitDetonationResult detonateFindUnder(int delay, FigureDetonation info, Point point, Cell cell, bool is_neighboor)
    {
        // detonate fruit
        if (cell.fruit.type == fruitType)
        {
            // Add animation when fruit is detonated, so fruit detonate
            if (info == null)
            {
                // A detonation without info gets one built from the point, so removal and
                // collection still have a detonation to attach to.
                info = FigureDetonation.createFromPoint(point);
            }

            var fruit = cell.fruit;
            // All three steps use the same shifted delay, e.g. a 200 ms detonation collects at 500
            // ms.
            core.aims.onAimIsCollected(delay + DelayBeforeCollect, info, point, task.taskType, 0);
            standartCombinations.removePointFruit(delay + DelayBeforeCollect, info, point);
            var result = standartCombinations.createFruitNormalResult(fruit, delay + DelayBeforeCollect);
            result.info = info;
            return result;
        }
        return null;
    }

    //-------------------------------
    //FAST_FRUIT Algorithm Interface-
    //-------------------------------

    public override List<FruitDetonationCalculator> getCalculatorConditionFruits()
    {
        var list = new List<FruitDetonationCalculator>();
        list.Add(detonateFindUnder);
        return list;
    }

    public override List<CallbackVoid> hooksPredefinedFruitsAdded()
    {
        var list = new List<CallbackVoid>();
        list.Add(placeStartingFruits);

        return list;
    }
    //--------------------------------
    // FAST_FRUIT Animation Interface--
    //--------------------------------

    public override List<AnimationExtension> getAnimationExtensions()
    {
        // Other config fields keep their defaults, such as the fruit-layer z-index; only the
        // prefab name and type are set.
        var prefab_info = new CustomFruit_Config();
        prefab_info.featureName = "FindUnder";
        prefab_info.fruitType = fruitType;

        var list = new List<AnimationExtension>();
        list.Add(new CustomFruit_BasicAnimation(prefab_info));
        return list;
    }
}
