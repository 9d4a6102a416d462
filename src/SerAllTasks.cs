/*
 * Models a schedule of tasks grouped into days, read from and written to JSON objects with short
 * keys. SerAllTasks.fromJSON reads the day list, removes days flagged as debug when isDebugMode
 * returns false, then indexes each remaining task by taskId (to the task and to its day) and each
 * variation task by groupId. SerTask holds a task's header fields, pairs of state id and server
 * id, dependency ids and an ordered action list. SerTaskAction packs every action kind into a few
 * generic slots that named properties alias. Each toJSON writes the keys its fromJSON reads,
 * leaving out optional keys whose value is null, empty or zero.
 */
using System.Collections.Generic;
using System;

public class SerAllTasks : JSONSupport 
{
    /// <summary>
    /// Days in the order they were read. Assigning this list directly does not rebuild the lookup
    /// maps below; only fromJSON fills them.
    /// </summary>
    public List<SerTaskDay> days = new List<SerTaskDay>();
    /// <summary>
    /// Lookup from taskId to task. If two tasks share an id, the one read later replaces the
    /// earlier one.
    /// </summary>
    private Dictionary<int, SerTask> tasks = new Dictionary<int, SerTask>();
    /// <summary>
    /// Lookup from taskId to the day whose task list contains it, filled alongside tasks.
    /// </summary>
    private Dictionary<int, SerTaskDay> tasksDays = new Dictionary<int, SerTaskDay>();
    /// <summary>
    /// Lookup from groupId to a task that has a ChangeStateChoose action. If several such tasks
    /// share a group, the last one read wins.
    /// </summary>
    private Dictionary<string, SerTask> variationTasks = new Dictionary<string, SerTask>();

    public SerAllTasks() 
    {
    }

    /// <summary>
    /// Returns null for an unknown id rather than throwing, because ContainsKey is checked before
    /// the indexer.
    /// </summary>
    public SerTask getTaskById(int id)
    {
        if (tasks.ContainsKey(id))
        {
            return tasks[id];
        }
        return null;
    }

    public SerTaskDay getTaskDay(int id)
    {
        if (tasksDays.ContainsKey(id))
        {
            return tasksDays[id];
        }
        return null;
    }

    public SerTask getVariationTaskForGroup(string group_id)
    {
        if (variationTasks.ContainsKey(group_id))
        {
            return variationTasks[group_id];
        }
        return null;
    }

    public override void fromJSON(JSONObject obj)
    {
        days = JSONArray.read<SerTaskDay>(obj.getArray("d"));

        // Removes in place and steps i back so the element that shifted into slot i is also
        // checked. For [A(debug), B(debug), C]: i=0 removes A, i becomes -1 then 0 and removes B,
        // and C is kept.
        if (!isDebugMode())
        {
            for (int i = 0; i < days.Count; i++)
            {
                if (days[i].isDebug)
                {
                    days.RemoveAt(i);
                    i--;
                }
            }
        }

        // Empties the task lookup so it holds only tasks from the days kept above.
        tasks.Clear();

        foreach (var day in days)
        {
            foreach (var task in day.tasks)
            {
                tasks[task.taskId] = task;
                tasksDays[task.taskId] = day;
                // isVariationTask is set by SerTask.fromJSON. A variation task with no groupId is
                // left out of this lookup.
                if (task.isVariationTask && task.groupId != null)
                {
                    variationTasks[task.groupId] = task;
                }
            }
        }
    }

    public override JSONObject toJSON()
    {
        var obj = new JSONObject();
        // Only the day list is written; the lookups are rebuilt from it by fromJSON.
        obj.set("d", days);
        return obj;
    }

    /// <summary>
    /// Returns false, so fromJSON drops every day flagged as debug.
    /// </summary>
    public static bool isDebugMode()
    {
        return false;
    }
}

public class SerTask : JSONSupport
{
    /// <summary>
    /// Pairs a state id with a numeric server id, written under "st" and "se".
    /// SerTask.getStateByServerId looks states up through these pairs.
    /// </summary>
    public class Pair : JSONSupport
    {
        public string stateId;
        public int serverId;

        public Pair()
        {
        }

        public override JSONObject toJSON()
        {
            JSONObject obj = new JSONObject();
            obj.set("st", stateId);
            obj.set("se", serverId);
            return obj;
        }

        public override void fromJSON(JSONObject obj)
        {
            stateId = obj.getString("st");
            serverId = obj.getInt("se");
        }
    }

    public int taskId;
    public int stars;
    public string title;
    public string icon;
    public string timerHeroIcon;
    public bool isMultiPart;
    public int doneParts;
    /// <summary>
    /// Defaults to 2 and is replaced only when "tp" is present. It is written back only when
    /// isMultiPart is set.
    /// </summary>
    public int totalParts = 2;
    public string groupId;
    /// <summary>
    /// Not serialized. fromJSON sets it when any action is of type ChangeStateChoose.
    /// </summary>
    public bool isVariationTask;
    public List<Pair> serverIds;
    public List<int> dependencies;
    public List<SerTaskAction> actions;

    public SerTask()
    {
    }

    /// <summary>
    /// Scans serverIds in order and returns the first matching state. It returns null when
    /// serverIds is null or no pair matches.
    /// </summary>
    public string getStateByServerId(int server_id)
    {
        if (serverIds != null)
        {
            foreach (var pair in serverIds)
            {
                if (pair.serverId == server_id)
                {
                    return pair.stateId;
                }
            }
        }
        return null;
    }

    public override JSONObject toJSON()
    {
        var obj = new JSONObject();
        obj.set("ti", taskId);
        obj.set("t", SerDialogPhrase.removeLines(title));
        obj.set("i", icon);
        obj.set("s", stars);

        if (timerHeroIcon != null)
        {
            obj.set("thi", timerHeroIcon);
        }

        // isMultiPart is not written as a key of its own; on read, the presence of "tp" restores
        // it.
        if (isMultiPart)
        {
            obj.set("tp", totalParts);
            obj.set("dp", doneParts);
        }

        if (groupId != null)
        {
            obj.set("gi", groupId);
        }

        // Empty lists are skipped just like null ones, so after a round trip an empty serverIds
        // list comes back as null.
        if (serverIds != null && serverIds.Count > 0)
        {
            obj.set("si", serverIds);
        }

        if (dependencies != null && dependencies.Count > 0)
        {
            obj.set("d", JSONArray.toArray(dependencies));
        }

        if (actions != null && actions.Count > 0)
        {
            obj.set("a", actions);
        }

        return obj;
    }

    public override void fromJSON(JSONObject obj)
    {
        taskId = obj.getInt("ti");
        title = obj.getString("t");
        icon = obj.getString("i");
        stars = obj.getInt("s");

        if (obj.hasKey("thi"))
        {
            timerHeroIcon = obj.getString("thi");
        }

        // The presence of "tp" marks the task as multi-part, and "dp" is then read as well.
        if (obj.hasKey("tp"))
        {
            isMultiPart = true;
            doneParts = obj.getInt("dp");
            totalParts = obj.getInt("tp");
        }

        if (obj.hasKey("gi"))
        {
            groupId = obj.getString("gi");
        }

        if (obj.hasKey("si"))
        {
            serverIds = JSONArray.read<Pair>(obj.getArray("si"));
        }

        if (obj.hasKey("d"))
        {
            dependencies = JSONArray.readInt(obj.getArray("d"));
        }

        if (obj.hasKey("a"))
        {
            actions = JSONArray.read<SerTaskAction>(obj.getArray("a"));
        }

        // After fromJSON, actions is never null, even when "a" is absent, so loops over it need no
        // null check.
        if (actions == null)
        {
            actions = new List<SerTaskAction>();
        }

        // The flag is only ever set to true here and never reset. A single ChangeStateChoose
        // action anywhere in the list is enough to set it.
        foreach (var action in actions)
        {
            if (action.type == TaskActionType.ChangeStateChoose)
            {
                isVariationTask = true;
            }
        }
    }

    /// <summary>
    /// Uses the first ChangeStateWithTimer action only. For example, timerTime 90 gives 90000. The
    /// product is computed as an int before it widens to long, so it stays exact only up to
    /// 2,147,483 seconds. Returns 0 when there is no such action.
    /// </summary>
    public long getTimerTime()
    {
        if (actions != null)
        {
            foreach (var action in actions)
            {
                if (action.type == TaskActionType.ChangeStateWithTimer)
                {
                    return action.timerTime * 1000; // return milliseconds
                }
            }
        }
        return 0L;
    }

    /// <summary>
    /// Returns the first ChangeStateChoose action, or null if there is none.
    /// </summary>
    public SerTaskAction getVariationTask() 
    {
        foreach (var action in actions)
        {
            if (action.type == TaskActionType.ChangeStateChoose)
            {
                return action;
            }
        }
        return null;
    }
}

/// <summary>
/// Every action kind shares one float, three ints, one bool and two string slots. Which aliases are
/// meaningful depends on type: dialogId, isoId and stateId all read valString1; actionId,
/// walkTargetAction, prizeCoins and serverId1 share valInt1; serverId3 and timerTime share valInt3;
/// blocked and animated share valBool1.
/// </summary>
[System.Serializable]
public class SerTaskAction : JSONSupport
{
    public TaskActionType type;

    [UnityEngine.SerializeField] private float valFloat1;
    [UnityEngine.SerializeField] private int valInt1;
    [UnityEngine.SerializeField] private int valInt2;
    [UnityEngine.SerializeField] private int valInt3;
    [UnityEngine.SerializeField] private bool valBool1;

    /// <summary>
    /// Strings default to empty so that toJSON's length check skips them and unset aliases read as
    /// "" rather than null.
    /// </summary>
    [UnityEngine.SerializeField] private string valString1 = string.Empty;
    [UnityEngine.SerializeField] private string valString2 = string.Empty;
	
	public string dialogId { set { valString1 = value; } get { return valString1; } }
    public string heroId { set { valString2 = value; } get { return valString2; } }
    public string isoId { set { valString1 = value; } get { return valString1; } }
	public string stateId { set { valString1 = value; } get { return valString1; } }
    public Hero3D.Action actionId { set { valInt1 = (int)value; } get { return (Hero3D.Action)valInt1;} }
    public WalkTargetAction walkTargetAction { set { valInt1 = (int)value; } get { return (WalkTargetAction)valInt1;} }
    public int prizeCoins { set { valInt1 = value; } get { return valInt1;} }

    public int serverId1 { set { valInt1 = value; } get { return valInt1; } }
    public int serverId2 { set { valInt2 = value; } get { return valInt2; } }
    public int serverId3 { set { valInt3 = value; } get { return valInt3; } }
    public int timerTime { set { valInt3 = value; } get { return valInt3; } }

    public bool blocked { set { valBool1 = value; } get { return valBool1; } }
    public bool animated { set { valBool1 = value; } get { return valBool1; } }

    public float time { set { valFloat1 = value; } get { return valFloat1; } }

    public SerTaskAction()
    {
    }

    public override JSONObject toJSON()
    {
        var obj = new JSONObject();
        obj.set("t", (int)type);

        // Slots left at zero, false or empty are not written. fromJSON leaves an absent slot at
        // its current value, which for a new instance is that same default, so a round trip keeps
        // the values.
        if (valFloat1 != 0)
        {
            obj.set("f1", valFloat1);
        }

        if (valInt1 != 0)
        {
            obj.set("i1", valInt1);
        }

        if (valInt2 != 0)
        {
            obj.set("i2", valInt2);
        }

        if (valInt3 != 0)
        {
            obj.set("i3", valInt3);
        }

        if (valString1 != null && valString1.Length > 0)
        {
            obj.set("s1", valString1);
        }

        if (valString2 != null && valString2.Length > 0)
        {
            obj.set("s2", valString2);
        }

        if (valBool1)
        {
            // The flag is written as 1, and only the key's presence matters on read.
            obj.set("b1", 1);
        }

        return obj;
    }

    public override void fromJSON(JSONObject obj)
    {
        // The type is stored as an int and cast back. The cast accepts any number, including one
        // that matches no named member.
        type = (TaskActionType)obj.getInt("t");

        if (obj.hasKey("f1"))
        {
            valFloat1 = obj.getFloat("f1");
        }

        if (obj.hasKey("i1"))
        {
            valInt1 = obj.getInt("i1");
        }

        if (obj.hasKey("i2"))
        {
            valInt2 = obj.getInt("i2");
        }

        if (obj.hasKey("i3"))
        {
            valInt3 = obj.getInt("i3");
        }

        if (obj.hasKey("s1"))
        {
            valString1 = obj.getString("s1");
        }

        if (obj.hasKey("s2"))
        {
            valString2 = obj.getString("s2");
        }

        // The presence of "b1" alone means true; its value is not read.
        if (obj.hasKey("b1"))
        {
            valBool1 = true;
        }
    }
}

/// <summary>
/// Links an iso id and a hero id to a task id, stored under "i", "h" and "t".
/// </summary>
[System.Serializable]
public class SerTaskSpawningPoint : JSONSupport
{
    public string isoId;
    public string heroId;
    public int taskId;

    public SerTaskSpawningPoint()
    {
    }

    public override JSONObject toJSON()
    {
        var obj = new JSONObject();
        obj.set("i", isoId);
        obj.set("h", heroId);
        obj.set("t", taskId);
        return obj;
    }

    public override void fromJSON(JSONObject obj)
    {
        isoId = obj.getString("i");
        heroId = obj.getString("h");
        taskId = obj.getInt("t");
    }
}

public class SerTaskDay : JSONSupport
{
    public int dayId;
    public string dayIcon;
    /// <summary>
    /// Days flagged true are removed by SerAllTasks.fromJSON unless isDebugMode returns true.
    /// </summary>
    public bool isDebug;
    public List<SerTask> tasks = new List<SerTask>();
    public List<SerTaskSpawningPoint> spawningPoints = new List<SerTaskSpawningPoint>();

    public SerTaskDay()
    {
    }

    public override JSONObject toJSON()
    {
        var obj = new JSONObject();
        obj.set("di", dayId);
        obj.set("t", tasks);
        obj.set("ic", dayIcon);
        obj.set("sp", spawningPoints);
        obj.set("d", isDebug); 
        return obj;
    }

    public override void fromJSON(JSONObject obj)
    {
        dayId = obj.getInt("di");
        dayIcon = obj.getString("ic");
        // "t" is read unconditionally. "sp" is optional; when it is absent, spawningPoints keeps
        // its current list, which is empty on a new instance.
        tasks = JSONArray.read<SerTask>(obj.getArray("t"));

        if (obj.hasKey("sp"))
        {
            spawningPoints = JSONArray.read<SerTaskSpawningPoint>(obj.getArray("sp"));
        }

        // toJSON always writes "d", so days it wrote carry the flag explicitly.
        isDebug = obj.getBool("d");
    }
}
