/*
 * Reshuffles the board's normal fruit into a layout that has at least one move, by trying random
 * permutations. Each trial writes the fruit into shuffled positions, asks the core's move finder
 * for moves, then puts every fruit back, so the table is unchanged until shuffle commits the
 * chosen permutation. shuffle then plans the animation and starts detonation, or reports no more
 * moves when every trial fails.
 */
using System.Collections.Generic;

public class Core_Shuffle
{
    public const int ShuffleTime = 1000;

    private Algorithm algorithm;
    private ShuffleMatch3Core core;

    public Core_Shuffle()
    {
    }

    public void init(ShuffleMatch3Core core)
    {
        this.algorithm = core.algorithm;
        this.core = core;
    }

    private List<ShuffleReplacement> shufflePrivate()
    {
        List<ShuffleReplacement> result = null;
        // The increment runs the trial, so the loop makes at most ten trials and stops at the
        // first that finds a move; null means all ten failed.
        for (int i = 0; result == null && i < 10; result = this.shuffleIteration(), ++i)
        {
            ;
        }

        return result;
    }

    private List<ShuffleReplacement> shuffleIteration()
    {
        List<ShuffleReplacement> replacements = new List<ShuffleReplacement>();
        List<Point> points = new List<Point>();

        // Eligible cells are emptied as they are collected, so applying the permutation below only
        // writes into cells that are already cleared and no fruit is lost.
        algorithm.table.forEach((cell, p) =>
        {
            if (Cell.canSwipeCell(cell) && cell.showable && cell.fruit != null 
            && cell.fruit.type == FruitType.Normal)
            {
                var replacement = new ShuffleReplacement();
                replacement.fruit = cell.fruit;
                replacement.oldPoint = p;
                replacements.Add(replacement);
                points.Add(p);
                cell.fruit = null;
            }
        });
        // Only the point list is shuffled. Pairing it by index with the replacements gives each
        // fruit a new point drawn from the same set of cells.
        URandom.shuffleArray(points);
        for (int i = 0; i < points.Count; ++i)
        {
            var replacement = replacements[i];
            replacement.newPoint = points[i];
        }

        // Apply, search, revert: the search needs the trial layout, and the revert puts every
        // fruit back at its old point whether or not the trial found a move.
        applyReplacements(replacements, false);
        List<GameMove> moves = core.findMoves.getAllPossibleMoves();
        applyReplacements(replacements, true);
        if (moves.Count > 0)
            return replacements;
        else
            return null;
    }

    private void applyReplacements(List<ShuffleReplacement> replacements, bool revert)
    {
        foreach (var replacement in replacements)
        {
            Point t = replacement.newPoint;
            if (revert)
                t = replacement.oldPoint;

            Cell c = algorithm.table.getCell(t);
            c.fruit = replacement.fruit;
        }
    }

    private void planShuffleAnimation(int delay, FigureDetonation info, List<ShuffleReplacement> replacements)
    {
        foreach (var replacement in replacements)
        {
            info.addAnimationAction(replacement.oldPoint,
                                  StateChange.create(CoreStates.ShufflePoint, replacement.oldPoint, ShuffleTime, delay, replacement.fruit.ID, replacement, true));
        }

        // Reads the first entry, so the list must not be empty; shuffle only calls this after
        // checking Count.
        var first = replacements[0];
        info.addAnimationAction(first.oldPoint,
                                StateChange.create(CoreStates.ShuffleInfo, first.oldPoint, ShuffleTime, delay, 0, null, false));
    }

    public void shuffle(bool subtractMove, bool startAnimation)
    {
        var replacements = this.shufflePrivate();
        if (replacements != null && replacements.Count > 0)
        {
            this.applyReplacements(replacements, false);
            core.detonation.prepareForDetonation(1);

			FigureDetonation info = FigureDetonation.createEmpty();
			planShuffleAnimation(0, info, replacements);

			core.calculateDetonation.sendToAnimation(info, 0);
			core.detonation.startDetonation(false, !subtractMove, !startAnimation, null, null, false, false, 0);
        }
        else
        {
            // Also reached when there is no eligible fruit at all, since an empty list fails the
            // Count check.
            core.gameRunner.onNoMoreMoves();
        }
    }

}
