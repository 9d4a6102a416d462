/*
 * Holds the working state of one detonation: the figure's points and center, per-point scores,
 * delays for nearby points, replacement pieces, point locks and the animation steps to play. Each
 * instance takes a unique id from a static counter. That id is stamped onto every StateChange
 * added through addAnimationAction, so the animations can be matched to this detonation.
 */
using System;
using System.Collections.Generic;

public class FigureDetonation
{
    /// <summary>
    /// Shared by all instances and never reset, so ids start at 1 and keep rising for the whole
    /// run.
    /// </summary>
    static int _id = 1;

    /// <summary>
    /// Detonations must have their own unique id,
    /// so that animations and new states can be connected.
    /// </summary>
    public int detonationId;
    public Figure figure;
    public List<Point> processedPoints = new List<Point>();
    public List<Point> processedNeigboors = new List<Point>();
    public Dictionary<Point, ScorePoint> scores = new Dictionary<Point, ScorePoint>();
    /// <summary>
    /// Computed once in the constructor, like figureCenter, so later changes to figure do not show
    /// up here.
    /// </summary>
    public List<Point> figurePoints;
    public Point figureCenter;
    public int figureScore;
    public Fruit figureCenterFruit;
    public Dictionary<Point, List<StateChange>> animationActions = new Dictionary<Point, List<StateChange>>();
    /// <summary>
    /// Holds the smallest delay set for each nearby point; a point with a delay counts as part of
    /// the detonation.
    /// </summary>
    public Dictionary<Point, int> nearbyDelay = new Dictionary<Point, int>();
    public Dictionary<Point, Fruit> replaceFruitsDuringDetonation = new Dictionary<Point, Fruit>();
    /// <summary>
    /// Maps a point to the expansion id that locked it first.
    /// </summary>
    public Dictionary<Point, int> pointLocks = new Dictionary<Point, int>();

    int NextExpansionId = 1;

    public FigureDetonation(Figure figure)
    {
        detonationId = _id++;
        this.figure = figure;
        figurePoints = Figure.getPointsInFigure(figure);
        figureCenter = Figure.getFigureCenter(figure);
    }

    public static FigureDetonation createFromPoint(Point p)
    {
        return new FigureDetonation(Figure.createFromPoint(p));
    }

    public static FigureDetonation createEmpty()
    {
        // Gives a detonation whose only figure point is (-1000, -1000), with no intersections.
        return createFromPoint(new Point(-1000, -1000));
    }

    public bool isPointLocked(Point p, int lock_id)
    {
        // A point counts as locked only for other expansions: a point locked by id 2 is free for
        // lock id 2 and locked for id 3. Points with no lock are never locked.
        if (pointLocks.ContainsKey(p))
        {
            return pointLocks[p] != lock_id;
        }

        return false;
    }

    public bool isPointInDetonation(Point p)
    {
        if (nearbyDelay.ContainsKey(p))
        {
            return true;
        }

        if (isProcessed(p))
        {
            return true;
        }

        if (figurePoints.Contains(p))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Adds the animation action and sets the detonation ID collection.
    /// </summary>
    public void addAnimationAction(Point p, StateChange action)
    {
        action.detonationId = this.detonationId;
        if (!animationActions.ContainsKey(p)){
            animationActions[p] = new List<StateChange>();
        }
        animationActions[p].Add(action);
    }

    public ScorePoint getPointScore(Point p)
    {
        if (scores.ContainsKey(p))
        {
            return scores[p];
        }
        return null;
    }

    public Fruit getReplacementFruit(Point p)
    {
        if (replaceFruitsDuringDetonation.ContainsKey(p))
        {
            return replaceFruitsDuringDetonation[p];
        }
        return null;
    }

    public void addPointScore(Point p, int score, Fruit color)
    {
        var scrPoint = getPointScore(p);
        if (scrPoint == null)
        {
            scrPoint = new ScorePoint();
            scrPoint.point = p;
        }
        // Scores add up across calls for the same point, while the colour stays the first non-null
        // one given.
        scrPoint.score += score;
        if (scrPoint.colorFromFruit == null)
        {
            scrPoint.colorFromFruit = color;
        }
        scores[p] = scrPoint;
    }

    public void addFigureScore(int score)
    {
        figureScore += score;
    }

    public float getNearbyDelay(Point p)
    {
        if (nearbyDelay.ContainsKey(p))
        {
            return nearbyDelay[p];
        }
        // Points without a delay report 90000000, so any smaller delay passed to
        // setNearbyDelayPoint replaces it.
        return 90000000;
    }

    public void setNearbyDelayPoint(Point p, int delay)
    {
        float currentDelay = getNearbyDelay(p);
        // Keeps the minimum: setting 300 and then 100 stores 100, and a later 200 leaves it at
        // 100.
        if (delay < currentDelay)
        {
            nearbyDelay[p] = delay;
        }
    }

    public bool isProcessed(Point p)
    {
        return processedPoints.Contains(p);
    }

    public void markProcessed(Point p)
    {
        processedPoints.Add(p);
    }

    public void setNearbyDelay(List<Point> points, int delay)
    {
        foreach (Point p in points)
        {
            setNearbyDelayPoint(p, delay);
        }
    }

    public List<StateChange> getAllAnimationTasks()
    {
        var result = new List<StateChange>();
        foreach (var item in animationActions.Values)
        {
            result.AddRange(item);
        }

        return result;
    }

    public int lockExpansionPoints(IEnumerable<Point> points)
    {
        // Each call gets a fresh id starting at 1, and points already locked by an earlier call
        // keep their old id.
        int id = NextExpansionId++;

        foreach (var p in points)
        {
            if (!pointLocks.ContainsKey(p))
            {
                pointLocks[p] = id;
            }
        }

        return id;
    }
}
