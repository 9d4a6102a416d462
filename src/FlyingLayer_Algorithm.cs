/*
 * Makes a board layer fly: a user-initiated detonation arms a flag, and the next detonation step
 * moves every cell with the layer to a random free cell. Flight time grows with distance.
 * FlyingLayerFeature creates the fly tag and state ids in init; the algorithm extension sends that
 * state in its StateChange, and a flying animation is paired with the layer's normal animation.
 * The step callback returns true only on the step that performed the flight.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class FlyingLayerFeature : StandartLayers
{
    public class FlyConfig : Config
    {
        public int StateFlyTag, StateFlyPerformFly;
    }

    protected FlyingLayerFeature(FlyingLayerFeature.FlyConfig config) : base(config)
    {

    }

    public override void init()
    {
        base.init();
        var my_config = config as FlyingLayerFeature.FlyConfig;

        // The tag and state must be created here, before the algorithm extension builds
        // StateChanges with StateFlyPerformFly.
        my_config.StateFlyTag = my_config.stateId.createTag();
        my_config.StateFlyPerformFly = my_config.stateId.createState(my_config.StateFlyTag);
    }
}

public class FlyingLayer_Task
{
    public Point from, to;
}

public class FlyingLayer_AlgorithmExtension : Layers_AlgorithmExtension
{
    const int StartDelay = 100;

    /// <summary>
    /// Milliseconds per cell of straight-line distance.
    /// </summary>
    const int OneCellFlyTime = 300;
    protected int layerId;

    FlyingLayerFeature.FlyConfig flyConfig;

    protected FlyingLayer_AlgorithmExtension(StandartLayers.Config config) : base(config)
    {
        layerId = this.config.layerInfo.layerId;
        this.flyConfig = config as FlyingLayerFeature.FlyConfig;
    }

    Dictionary<Point, int> getLadybirdsPosition()
    {
        // Used as a set of occupied points; the stored value is always 1.
        var ladybirds_position = new Dictionary<Point, int>();

        algorithm.table.forEach((Cell cell, Point point) =>
        {
            if (cell.getLayer(layerId) > 0)
            {
                ladybirds_position[point] = 1;
            }
        });
        return ladybirds_position;
    }

    /// <summary>
    /// Set by the start callback and cleared by the first step that sees it, so the layer flies
    /// once per user-initiated detonation.
    /// </summary>
    bool is_going_to_fly = false;

    protected virtual void hook_detonateEverything_start(bool user_iniated)
    {
        if (user_iniated)
        {
            is_going_to_fly = true;
        }
    }

    protected virtual bool canFlyToCell(Cell cell)
    {
        return true;
    }

    protected virtual void onLayerStartingFlying(int delay, FigureDetonation info, Point point, Cell cell)
    {

    }

    float getPointDistance(Point a, Point b)
    {
        return Vector2.Distance(a, b);
    }

    protected virtual bool hook_detonateEverything_step(int iteration)
    {
        if (is_going_to_fly)
        {
            is_going_to_fly = false;
            var old_positions = getLadybirdsPosition();
            var candidates = new List<Point>();
            algorithm.table.forEach((Cell cell, Point p) =>
            {
                // Destinations are cells without the layer that canFlyToCell accepts; the base
                // version accepts every cell.
                if (!(old_positions.ContainsKey(p)) && canFlyToCell(cell))
                {
                    candidates.Add(p);
                }
            });
            URandom.shuffleArray(candidates);
            var index = 0;
            // Occupied points are paired with shuffled candidates by position; once candidates run
            // out the remaining layers stay where they are.
            foreach (var old_position in old_positions)
            {
                if (index < candidates.Count)
                {
                    var a = old_position.Key;
                    var b = candidates[index];

                    var cell_a = algorithm.table.getCell(a);
                    var cell_b = algorithm.table.getCell(b);

                    var detonation = FigureDetonation.createFromPoint(a);
                    // For example, from (0,0) to (3,4) is distance 5, giving 1500 ms.
                    var fly_time = (int)(getPointDistance(a, b) * OneCellFlyTime);
                    var task = new FlyingLayer_Task();
                    task.from = a;
                    task.to = b;
                    detonation.addAnimationAction(a, StateChange.create(flyConfig.StateFlyPerformFly, a, fly_time, 0, 0, task, false));
                    var delay = 0;

                    // The layer leaves its origin at once and only appears at the destination once
                    // the flight time has passed.
                    removeLayerSinglePoint(delay, detonation, a, cell_a, 1, false);
                    addLayerSinglePoint(delay + fly_time, detonation, b, cell_b, 1, false, false);

                    onLayerStartingFlying(delay, detonation, a, cell_a);
                    // Each flight is sent as its own detonation, starting after StartDelay.
                    core.calculateDetonation.sendToAnimation(detonation, StartDelay);
                }
                index++;
            }
            return true;
        }
        return false;
    }

    public override List<DetonationStartCallback> getDetonationStartCallbacks()
    {
        var infos = base.getDetonationStartCallbacks();
        // The base may return null, so a list is created before adding this hook.
        if (infos == null)
        {
            infos = new List<DetonationStartCallback>();
        }

        infos.Add(hook_detonateEverything_start);
        return infos;
    }

    public override List<DetonationStepCallback> getDetonationStepCallbacks()
    {
        var infos = base.getDetonationStepCallbacks();
        if (infos == null)
        {
            infos = new List<DetonationStepCallback>();
        }

        infos.Add(hook_detonateEverything_step);
        return infos;
    }

    public override List<AnimationExtension> getAnimationExtensions()
    {
        var infos = base.getAnimationExtensions();

        foreach (var info in infos)
        {
            var normalLayer = info as Layers_BasicAnimationExtension;
            if (normalLayer != null)
            {
                infos.Add(new FlyingLayer_BasicAnimation(flyConfig, normalLayer));
                // Breaking right after Add is required, because continuing a foreach over a List
                // that was just modified throws.
                break;
            }
        }

        return infos;
    }
}
