/*
 * Schedules animation state changes on a frame timeline before passing them to the view. For each
 * board point it remembers the end frame of the last blocking task there, and it also tracks the
 * latest end frame of any task. Callers ask getMinStartDelay how far new tasks must be pushed
 * back, then add them with that delay. startAnimation closes the timeline with an end state,
 * starts playback and clears all timing for the next round. In noAnimationMode the delay queries
 * return 0 and the add methods send nothing to the view.
 */
using System.Collections.Generic;

public struct Timeframe
{
    public int from, to;

    public Timeframe(int from, int to)
    {
        this.from   = from;
        this.to     = to;
    }

    public int duration
    {
        get
        {
            return to - from;
        }
    }
}

public class TaskPlanner
{
    public bool noAnimationMode;
    private class CellTime
    {
        public int maxFrame;

        public CellTime() {}

        public void applyLastTimeframe(Timeframe time)
        {
            // Replaces the stored frame with this timeframe's end rather than taking the larger of
            // the two.
            maxFrame = time.to;
        }
    }

    const int animationEndAfterLast = 50;

    Dictionary<Point, CellTime>     _cells_wait = new Dictionary<Point, CellTime>();
    int                             lastTaskEndFrame;
    public Algorithm                algorithm;

    CellTime getTime(Point p)
    {
        if (! _cells_wait.ContainsKey(p))
        {
            _cells_wait[p] = new CellTime();
        }

        return _cells_wait[p];
    }

    void applyLastTimeframe(Point p, Timeframe timeframe, bool is_blocking_task) {

        // Non-blocking tasks don't hold their point, but they still extend the overall end frame.
        if (is_blocking_task) {
            getTime(p).applyLastTimeframe(timeframe);
        }
        if (timeframe.to > lastTaskEndFrame) {
            lastTaskEndFrame = timeframe.to;
        }
    }

    public int getLastTaskEndTime() {

        return lastTaskEndFrame;
    }

    public void startAnimation()
    {
        // For example, a last task ending at frame 120 puts the end state at frame 170.
        int end_frame	= lastTaskEndFrame + animationEndAfterLast;
        algorithm.animation.addStateChange( StateChange.createNoPoint( SystemStates.AnimationEnd, 0, end_frame, 0, null, true));
        algorithm.animation.startAnimation();
        algorithm.onAnimationCalculationEnded ();

        // The reset comes after the hand-off, so Algorithm reads getLastTaskEndTime before calling
        // this.
        lastTaskEndFrame    = 0;
        _cells_wait.Clear();
    }

    /// <summary>
    /// Returns the delay that makes a task starting at start_delay begin after the point is free.
    /// If the point is busy until frame 30, a start of 10 gives 20 and a start of 40 gives 0.
    /// Looking up a point adds an empty entry for it.
    /// </summary>
    int getMinStartDelay(Point p, int start_delay) {

        CellTime time = getTime (p);
        int max_frame = time.maxFrame;

        if (start_delay >= max_frame) {

            return 0;
        }

        return max_frame - start_delay;
    }

    int getMinStartDelay(StateChange task)
    {
        if (task.noPoint)
        {
            return 0;
        }

        int start_time = task.startTime;

        return getMinStartDelay(task.point, start_time);
    }

    public int getMinStartDelay(List<StateChange> tasks, int pause_before_start = 0)
    {
        if (noAnimationMode)
        {
            return 0;
        }

        // With no tasks, only the requested pause is returned; otherwise the result is the largest
        // per-task delay plus the pause, so delays 0, 15 and 5 with a pause of 3 give 18.
        if (tasks.Count == 0)
        {
            return pause_before_start;
        }

        int result = getMinStartDelay(tasks[0]);

        for (int i = 1; i < tasks.Count; i++)
        {
            int delay = getMinStartDelay(tasks[i]);

            if (delay > result) {

                result = delay;
            }
        }

        return result + pause_before_start;
    }

    public int getMinStartDelayDictionary(Dictionary<Point, Timeframe> active_points)
    {
        if (noAnimationMode)
            return 0;

        if (active_points.Count == 0)
            return 0;

        int result = 0;
        foreach (var kvp in active_points)
        {
            int delay = getMinStartDelay(kvp.Key, kvp.Value.from);

            if (delay > result) {

                result = delay;
            }
        }

        return result;
    }

    public void addTasksWithDelayAsLastTimeframe(int start_delay, List<StateChange> tasks) {

        if (noAnimationMode)
            return;

        foreach (StateChange task in tasks) {

            task.startTime  = task.startTime + start_delay;

            Timeframe timeframe = new Timeframe(task.startTime, task.endTime);

            if (! task.noPoint) {

                applyLastTimeframe(task.point, timeframe, task.isBlockingTask);
            }

            algorithm.animation.addStateChange (task);
        }
    }

    public void addTaskWidthDelayAndCustomTimeframes(int start_delay, StateChange task, Dictionary<Point, Timeframe> custom_timeframes) {

        if (noAnimationMode)
            return;

        task.startTime    = task.startTime + start_delay;

        foreach (KeyValuePair<Point, Timeframe> kvp in custom_timeframes) {

            Point p     = kvp.Key;
            Timeframe t = kvp.Value;

            // t is a copy of the struct value, so this shift does not change the caller's
            // dictionary.
            t.from      = t.from + start_delay;
            t.to        = t.to + start_delay;

            // Only the custom timeframes are recorded; the task's own point is not.
            applyLastTimeframe (p, t, task.isBlockingTask);
        }

        algorithm.animation.addStateChange(task);
    }
}
