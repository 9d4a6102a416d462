/// <summary>
/// Describes one timed state change on the board, either at a point or without one, with start and
/// duration counted in milliseconds.
/// </summary>
public class CoreDurations{
    public const int Swipe = 200;
}

public class StateChange
{
    /// <summary>
    /// Set by FigureDetonation.addAnimationAction to tie the change to its detonation.
    /// </summary>
    public int detonationId;
    public int newState;
    public int startTime;
    public int duration;
    public Point point;
    /// <summary>
    /// Set only by createNoPoint, which leaves point at its default (0,0).
    /// </summary>
    public bool noPoint;
    public int textureId;
    public object argument;

    /// <summary>
    /// This is extension feature. Whether the state 'blocks' other sequencing or not.
    /// </summary>
    public bool isBlockingTask = true;

    /// <summary>
    /// Common time duration of each state. The time is stored as
    /// integer, but it is taken by each millisecond.
    /// </summary>
    public const int FPS = 1000;
    public const float FrameTime = 0.001f;

    StateChange()
    {
    }

    /// <summary>
    /// state has to be built by StateId.createState for StateRouter to find its listeners.
    /// </summary>
    public static StateChange create(int state, Point point, int duration = 0, int startTime = 0, 
        int textureId = 0, object argument = null, bool isBlockingTask = true)
    {
        return new StateChange {
            newState = state,
            point = point,
            duration = duration,
            startTime = startTime,
            textureId = textureId,
            argument = argument,
            isBlockingTask = isBlockingTask
        };
    }

    public static StateChange createNoPoint(int state, int duration = 0, int startTime = 0, 
        int textureId = 0, object argument = null, bool isBlockingTask = true)
    {
        return new StateChange {
            newState = state,
            noPoint = true,
            duration = duration,
            startTime = startTime,
            textureId = textureId,
            argument = argument,
            isBlockingTask = isBlockingTask
        };
    }

    /// <summary>
    /// Ending time calculated.
    /// </summary>
    public int endTime
    {
        get
        {
            // A change that starts at 100 with duration 200 ends at 300.
            return this.startTime + this.duration;
        }
    }

    public float durationTime
    {
        get
        {
            // Converts milliseconds to seconds: 250 gives 0.25.
            return this.duration * FrameTime;
        }
    }
}
