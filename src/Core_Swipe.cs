/*
 * Handles swapping two fruits. swipe checks for game end, prepares detonation, swaps the fruits
 * with an animation task and returns what startDetonation returns. swipeAction records each
 * accepted swap in lastSwipeInfo, which getLastSwipeInfo exposes and every new swipeAction clears.
 * swipeBack swaps again with a backward animation state and leaves that record alone.
 */
using System.Collections.Generic;

public class Core_Swipe
{
    private Algorithm algorithm;
    private ShuffleMatch3Core core;
    private SwipeInfo lastSwipeInfo = null;

    public Core_Swipe()
    {
    }

    public void init(ShuffleMatch3Core core)
    {
        this.algorithm = core.algorithm;
        this.core = core;
    }

    private void _swipeFruits(Cell cell1, Cell cell2)
    {
        // Both cells must hold fruit before they are exchanged.
        Assert.assert(cell1.fruit != null && cell2.fruit != null);
        
        Fruit tmp = cell2.fruit;
        cell2.fruit = cell1.fruit;
        cell1.fruit = tmp;
    }

    public void onAnimationCalculationEnded()
    {
    }

    void swipeAction(Point t1, Point t2, bool triggeredByUser)
    {
        // Cleared first, so a rejected swap leaves no record of an earlier one.
        clearLastSwipeInfo();
        Cell cell1 = algorithm.table.getCell(t1);
        Cell cell2 = algorithm.table.getCell(t2);

        if (Cell.canSwipeCell(cell1) && Cell.canSwipeCell(cell2))
        {
            // Planned before the swap because planSwipe reads each cell's current fruit ID; after
            // the swap each ID would be tied to the wrong starting point.
            planSwipe(CoreStates.SwipeForward, t1, t2, cell1, cell2);
            _swipeFruits(cell1, cell2);

            lastSwipeInfo = new SwipeInfo();
            lastSwipeInfo.swipe = t1;
            lastSwipeInfo.swipeCell = cell1;
            lastSwipeInfo.to = t2;
            lastSwipeInfo.toCell = cell2;
        }
    }

    public SwipeInfo getLastSwipeInfo()
    {
        return lastSwipeInfo;
    }

    public void clearLastSwipeInfo()
    {
        lastSwipeInfo = null;
    }

    void planSwipe(int state, Point t1, Point t2, Cell cell1, Cell cell2)
    {
        var states = new List<StateChange>();
        // Each state moves the fruit at one point toward the other point, so the pair animates as
        // a crossing.
        states.Add(StateChange.create(state, t1, CoreDurations.Swipe, 0, cell1.fruit.ID, new PointPtr(t2)));
        states.Add(StateChange.create(state, t2, CoreDurations.Swipe, 0, cell2.fruit.ID, new PointPtr(t1)));

        // Both states are scheduled together as the last timeframe, after the planner's minimum
        // start delay for them.
        int delay = algorithm.taskPlanner.getMinStartDelay(states);
        algorithm.taskPlanner.addTasksWithDelayAsLastTimeframe(delay, states);
    }

    public void swipeBack(Point t1, Point t2)
    {
        var cell1 = algorithm.table.getCell(t1);
        var cell2 = algorithm.table.getCell(t2);
        
        if (Cell.canSwipeCell(cell1) && Cell.canSwipeCell(cell2))
        {
            planSwipe(CoreStates.SwipeBackward, t1, t2, cell1, cell2);
            _swipeFruits(cell1, cell2);
        }
    }

    public bool swipe(Point table_first, Point table_second)
    {
        bool gameEnd = core.gameRunner.isGameEnd();
        // The click point is reset even when the game has already ended.
        core.input.setClickPoint(null);
        if (gameEnd == false)
        {
            // Booster flags are read before detonation is prepared, so they reflect the booster
            // active at swipe time.
            bool allow_not_matching = core.boosters.doesActiveBoosterAllowNotMatchingMoves;
            bool no_substract = core.boosters.doesActiveBoosterHasNoMoveSubtracting;
            core.detonation.prepareForDetonation();
            swipeAction(table_first, table_second, true);
            return core.detonation.startDetonation(allow_not_matching, no_substract, false, new PointPtr(table_first), new PointPtr(table_second), true);
        }

        return false;
    }


}
