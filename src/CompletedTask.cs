/*
 * Converts completed-task records to and from a compact nested JSON array, with one inner array
 * per task holding task id, server id, then an optional end time and coin prize by position.
 * toArray drops trailing zero fields and readArray fills any missing field with zero, so a record
 * round-trips unchanged.
 */
using System.Collections.Generic;

public class CompletedTask
{
    public int taskId;
    public int serverId;
    public long endTime;
    public int coinsPrize;

    public static JSONArray toArray(List<CompletedTask> list)
    {
        JSONArray jsonArray = new JSONArray();
        foreach (CompletedTask completedTask in list)
        {
            JSONArray entry = new JSONArray();
            entry.root.Add(completedTask.taskId);
            entry.root.Add(completedTask.serverId);
            // End time is written whenever a prize follows it, even if it is zero, so the prize
            // always sits at index 3; for example, endTime 0 with prize 50 gives [taskId,
            // serverId, 0, 50].
            if (completedTask.endTime != 0L || completedTask.coinsPrize != 0)
            {
                entry.root.Add(completedTask.endTime);
            }
            if (completedTask.coinsPrize != 0)
            {
                entry.root.Add(completedTask.coinsPrize);
            }
            jsonArray.root.Add(entry.root);
        }
        return jsonArray;
    }

    public static List<CompletedTask> readArray(JSONArray arr)
    {
        List<CompletedTask> list = new List<CompletedTask>();
        for (int i = 0; i < arr.Count; i++)
        {
            JSONArray array = arr.getArray(i);
            // Entries with fewer than two items are skipped without an error, so the result can be
            // shorter than the input.
            if (array.Count >= 2)
            {
                CompletedTask completedTask = new CompletedTask();
                completedTask.taskId = array.getInt(0);
                completedTask.serverId = array.getInt(1);
                if (array.Count >= 3)
                {
                    completedTask.endTime = array.getLong(2);
                }
                if (array.Count >= 4)
                {
                    completedTask.coinsPrize = array.getInt(3);
                }
                list.Add(completedTask);
            }
        }
        return list;
    }
}
