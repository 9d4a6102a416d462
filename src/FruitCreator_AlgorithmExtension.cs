/*
 * Turns a layer into a fruit creator. Each hit on a cell holding the layer makes
 * onLayerUnderDetonation add one layer until the count reaches stepsBeforeCreation. At that count,
 * createFruits puts template fruits on random normal-fruit cells elsewhere and queues a flight
 * from the creator cell to each one, and the layers are then reduced. Placement and animation
 * share one FigureDetonation, so the delays computed here make each fruit land when its flight
 * ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using CreatorConfig = FruitCreatorFeature.CreatorConfig;

public class FruitCreator_AlgorithmExtension : Layers_AlgorithmExtension
{
    /// <summary>
    /// Both are added to the incoming detonation delay: StartDelay once before any flight, and
    /// OneCellFlyTime for each cell of distance.
    /// </summary>
    private const int StartDelay = 100;
    private const int OneCellFlyTime = 200;

    private int layerId;
    private int stepsBeforeCreation;
    
    private CreatorConfig creatorConfig;
    private Fruit template;

    public FruitCreator_AlgorithmExtension(StandartLayers.Config config)
    :base(config)
    {
	    layerId = this.config.layerInfo.layerId;
        creatorConfig = config as FruitCreatorFeature.CreatorConfig;
        template = creatorConfig.fruitTemplate;
        stepsBeforeCreation = creatorConfig.stepsBeforeCreation;
    }

    private float getPointDistance(Point a, Point b)
    {
        return Vector2.Distance(a, b);
    }
    
    
    /// <summary>
    /// Only a cell with a Normal fruit that does not already equal the template qualifies, so a
    /// created fruit is never replaced by another copy.
    /// </summary>
    protected bool canPlaceNewFruit(Cell cell)
    {
        if (Cell.hasFruit(cell) && cell.fruit.type == StandartFruitType.Normal)
        {
            return !Fruit.equals(cell.fruit, creatorConfig.fruitTemplate);
        }
        
        return false;
    }
    
    private List<Point> getCandidates(FigureDetonation info)
    {
        List<Point> candidates = new List<Point>();
        algorithm.table.forEach((cell, point) =>
        {
            if (!info.isPointInDetonation(point) && canPlaceNewFruit(cell))
            {
                candidates.Add(point);
            }
        });
        return candidates;
    }
    
    
    private Fruit createByTemplate()
    {
        return new Fruit(algorithm.NextID, template.color, template.type, template.lineDirection);
    }
    
    private void createFruits(int delay, FigureDetonation info, Point point, Cell cell)
    {
        List<Point> candidates = getCandidates(info);
        // Spawns at most createFruits fruits. With fewer candidates, each candidate gets one, and
        // with none, nothing happens. Shuffling first makes the chosen targets random.
        int fruits = Mathf.Min(candidates.Count, creatorConfig.createFruits);
        if (fruits > 0)
        {
            URandom.shuffleArray(candidates);
            
            for (int i = 0; i < fruits; i++)
            {
                var fruit = createByTemplate();
                core.solver.onFruitCreated(fruit);

                var candidate = candidates[i];
                
                int totalDelay = delay + StartDelay;
                // Flight length grows with straight-line distance. From (0,0) to (3,4) the
                // distance is 5, so flyDelay is 1000, and the fruit is placed at totalDelay +
                // 1000, when its flight ends.
                int flyDelay = (int) (getPointDistance(point, candidate) * OneCellFlyTime);
                
                standartCombinations.addCustomFruit(fruit, totalDelay + flyDelay, info, candidate, algorithm.table.getCell(candidate));

                // The flying sprite gets its own Fruit with a new ID, separate from the fruit
                // placed on the board.
                info.addAnimationAction(point, 
                    StateChange.create(creatorConfig.StateFlyPerformFly, point, flyDelay, totalDelay, 0,
                    new FruitCreator_Task {from = point, to = candidate, flyingFruit = createByTemplate()}, false));
                
                // Marks the target so the rest of this detonation does not handle it again.
                info.markProcessed(candidate);
            }
        }
    }
    
    
    protected override void onLayerUnderDetonation(int delay, FigureDetonation info, Point point, Cell cell, bool is_neighboor)
    {
        if (core.gameRunner.mainLevelFinished)
        {
            return;
        }

        // A layer count of 0 means the cell holds no creator.
        if (cell.getLayer(layerId) > 0)
        {
            var currentLayer = cell.getLayer(layerId);

            // Example with stepsBeforeCreation 3: hits raise the count 1→2→3, and the hit at 3
            // spawns fruits and asks removeLayerSinglePoint for 3 - 1 = 2 layers. Counts above the
            // threshold do nothing.
            var needLayersToCreate = stepsBeforeCreation;

            if (currentLayer < needLayersToCreate)
            {
                addLayerSinglePoint(delay, info, point, cell, 1, false, true);
            }
            else if (currentLayer == needLayersToCreate)
            {
                createFruits(delay, info, point, cell);
                
                //точка прошла через слой, создала фрукты и потом детонировала слои
                removeLayerSinglePoint(delay + StartDelay, info, point, cell, needLayersToCreate - 1, false);
            }
        }
    }
    

    public override List<AnimationExtension> getAnimationExtensions()
    {
        var list = base.getAnimationExtensions();
        // Adds the creator's fly animation to the base layer animations.
        list.Add(new FruitCreator_BasicAnimation(creatorConfig));
        return list;
    }
}
