/*
 * Stores the ids of the visible tasks and a day percentage, saving them as a JSON object under the
 * keys dayPercents and tasks and reading them back.
 */
using System.Collections.Generic;

public class ShownTasksState : JSONSupport
{
    public List<int> visibleTasks = new List<int>();

    public float dayPercents;

    public override JSONObject toJSON()
    {
        JSONObject obj = new JSONObject();
        obj.set("dayPercents", dayPercents);
        obj.set("tasks", JSONArray.toArray(visibleTasks));
        return obj;
    }

    public override void fromJSON(JSONObject obj)
    {
        dayPercents = obj.getFloat("dayPercents");
        visibleTasks = JSONArray.readInt(obj.getArray("tasks"));
    }
}
