/*
 * Measures what one move would do without touching the live game. startSimulation saves the live
 * table, game status, animation and input, then puts in clones, a console animation and an empty
 * input; finishSimulation puts the originals back. While the statistics flag is on, the on-hooks
 * count created fruit, layer changes and move-down data into dictionaries made fresh each run.
 * getMoveStatistics runs start, swipe, collect and finish in that order and compares the cloned
 * aims with the originals.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One aim's progress in a simulated move: collectedByMove is the change the move caused, while
/// remaining and total describe the aim after it.
/// </summary>
public class AimStats
{
    public AimPart aim;
    public int collectedByMove;
    public int remaining;
    public int total;
}

public class MoveDownStats
{
    public MoveDownInfo info;

    public float averageHeight;
    public float averageBlocked;
    public float averageNotMovable;
}

public class SolverMoveStatistics
{
    public AimList tasks;
    public List<AimStats> aimStats = new List<AimStats>();
    public List<AimPart> finishedOrders = new List<AimPart>();

    /// <summary>
    /// Counts of created fruit keyed by fruit type.
    /// </summary>
    public Dictionary<int, int> fruitCreated = new Dictionary<int, int>();

    public Dictionary<int, LayerStats> layersStats = new Dictionary<int, LayerStats>();
    public Dictionary<string, MoveDownStats> moveDownStats = new Dictionary<string, MoveDownStats>();
}

/// <summary>
/// Per-layer totals; added and removed are both kept as non-negative counts, see onLayerChanged.
/// </summary>
public class LayerStats
{
    public LayerInfo layerInfo;
    public int added;
    public int removed;
}

public class Core_Solver
{
    private Algorithm algorithm;
    private ShuffleMatch3Core core;
	public bool isSolverStatisticsMode;

	/// <summary>
	/// Live objects saved by startSimulation and restored by finishSimulation; they only hold
	/// meaning between those two calls.
	/// </summary>
	private Table original_table = null;
    private AnimationInterface original_animation = null;
    private ShuffleMatch3Input original_user_input = null;
    private GameStatus original_game_status = null;

    private Dictionary<int, int> fruitCreatedByType;
    private Dictionary<int, LayerStats> layersStats;
    private Dictionary<string, MoveDownStats> moveDownStats;

    public Core_Solver()
    { }

    public void init(ShuffleMatch3Core core)
    {
        this.algorithm = core.algorithm;
        this.core = core;
    }

    /// <summary>
    /// Static, so one hidden GameObject is created lazily and carries the console animation and the
    /// empty input for every solver.
    /// </summary>
    private static EmptyInput _empty_input;
    private static GameObject _holder;

    private static GameObject getHolder()
    {
        if (_holder == null)
            _holder = new GameObject();

        return _holder;
    }

    private static ConsoleAnimation _console_animation = null;
    private static AnimationInterface getConsoleAnimation()
    {
        if (_console_animation == null)
        {
            _console_animation = getHolder().AddComponent<ConsoleAnimation>();
            // An empty end callback is set once, when the component is first created.
            _console_animation.setAnimationEndCallback(() => { });
        }

        return _console_animation;
    }

    private static ShuffleMatch3Input getEmptyInput()
    {
        if (_empty_input == null)
        {
            _empty_input = getHolder().AddComponent<EmptyInput>();
        }

        return _empty_input;
    }

    public void startSimulation()
    {
        algorithm.taskPlanner.noAnimationMode = true;

        isSolverStatisticsMode = true;
        // The live references are saved before anything is replaced, since finishSimulation
        // restores from these fields.
        original_table = algorithm.table;
        original_animation = algorithm.animation;
        original_user_input = core.input.user_input;
        original_game_status = core.game_status;

        // New dictionaries each run, so a result returned earlier keeps its own counts instead of
        // being refilled.
        fruitCreatedByType = new Dictionary<int, int>();
        layersStats = new Dictionary<int, LayerStats>();
        moveDownStats = new Dictionary<string, MoveDownStats>();

        algorithm.animation = Core_Solver.getConsoleAnimation();
        core.input.user_input = getEmptyInput();
        // The swipe mutates these copies, not the live objects; the fall-down cache is rebuilt
        // after the table swap, here and in finishSimulation, so it matches the table in use.
        algorithm.table = original_table.clone();
        core.game_status = original_game_status.clone();
        core.fallDown.rebuildCache();
    }

    public void finishSimulation()
    {
        algorithm.taskPlanner.noAnimationMode = false;
        isSolverStatisticsMode = false;
        algorithm.table = original_table;
        algorithm.animation = original_animation;
        core.input.user_input = original_user_input;
        core.game_status = original_game_status;
        core.fallDown.rebuildCache();
    }

    void getAimStats(SolverMoveStatistics result, AimList new_tasks, AimList old_tasks)
    {
        // Multitask aims give one combined entry from score totals. Example: totalScore 100, 30
        // collected before and 45 after gives remaining 55 and collectedByMove 15. finishedOrders
        // is not filled in this branch.
        if (new_tasks.multitask)
        {
            var aim = new AimStats();

			var aimPart = new_tasks.createBossAimsInfo();
			aim.aim = aimPart;
			aim.total = new_tasks.totalScore;
			aim.remaining = new_tasks.totalScore - new_tasks.scoreCollected;
			aim.collectedByMove = new_tasks.scoreCollected - old_tasks.scoreCollected;
			result.aimStats.Add(aim);

			result.tasks = new_tasks;
        }
        else
        {
            var new_aims = new_tasks.aimParts;
            var old_aims = old_tasks.aimParts;
            // Old and new parts are matched by index, so both lists must be in the same order and
            // the old list at least as long. Only parts whose remaining count changed are
            // reported, and a part that reaches zero is also added to finishedOrders.
            for (int i = 0; i < new_aims.Count; ++i)
            {
                var new_task = new_aims[i];
                var old_task = old_aims[i];
                if (new_task.remaining != old_task.remaining)
                {
                    var aim = new AimStats();
                    aim.aim = new_task;
                    aim.collectedByMove = new_task.collected - old_task.collected;
                    aim.remaining = new_task.remaining;
                    aim.total = new_task.totalOriginal;
                    result.aimStats.Add(aim);

                    if (new_task.remaining == 0)
                    {
                        result.finishedOrders.Add(new_task);
                    }
                }
            }
            result.tasks = new_tasks;
        }
    }

    SolverMoveStatistics getLastMoveStatistics()
    {
        var result = new SolverMoveStatistics();

        // The cloned status holds the state after the move and the saved original the state
        // before, so this must run before finishSimulation swaps the original back.
        getAimStats(result, core.game_status.tasks, original_game_status.tasks);

        result.fruitCreated = fruitCreatedByType;
        result.layersStats = layersStats;
        result.moveDownStats = moveDownStats;

        return result;
    }

    public void onFruitCreated(Fruit f)
    {
        if (isSolverStatisticsMode)
        {
            var type = f.type;
            // The first fruit of a type sets its count to 1; later ones add to it.
            if (fruitCreatedByType.ContainsKey(type) == false)
                fruitCreatedByType[type] = 1;
            else
                fruitCreatedByType[type]++;
        }
    }

    public void addMoveDownStats(MoveDownStats stats)
    {
        if (isSolverStatisticsMode && stats != null)
        {
            // Keyed by feature name, so a later stats object for the same feature replaces the
            // earlier one; null stats are ignored.
            moveDownStats[stats.info.featureName] = stats;
        }
    }
    public void onLayerChanged(LayerInfo info, int diff)
    {
        if (isSolverStatisticsMode)
        {
            int id = info.layerId;
            if (layersStats.ContainsKey(id) == false)
            {
                var stat = new LayerStats();
                stat.layerInfo = info;
                layersStats[id] = stat;
            }

            // A negative diff is negated into removed, so diff -3 adds 3 to removed; a zero diff
            // goes to added and changes nothing.
            if (diff < 0)
            {
                layersStats[id].removed -= diff;
            }
            else
            {
                layersStats[id].added += diff;
            }
        }
    }

    public SolverMoveStatistics getMoveStatistics(GameMove move)
    {
        startSimulation();
        // The move runs through the normal swipe path, but against the clones and with the console
        // animation.
        core.swipe.swipe(move.swipe, move.to);

        var result = getLastMoveStatistics();
        finishSimulation();

        return result;
    }
}
