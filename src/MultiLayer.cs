/*
 * Holds a group of board points that share a layer count, together with the id of the last
 * detonation that touched it. It can also deep-copy a dictionary of such groups.
 */
using System.Collections.Generic;

public class MultiLayer
{
    public List<Point> points;
    public int layers;
    public int lastDetonationId;
    public int ID;
    static int NextID = 1;

    public MultiLayer()
    {
        ID = NextID++;
    }

    public void readPointsFromJSON(JSONArray js_points)
    {
        this.points = new List<Point>();
        int count = js_points.Count;
        // Expects each element to be an [x, y] pair, and replaces any points read before.
        for (int i = 0; i < count; i++)
        {
            var v = js_points.getArray(i);
            this.points.Add(new Point(v.getInt(0), v.getInt(1)));
        }
    }

    MultiLayer clone()
    {
        // The constructor still takes a new id from the counter, but the copy then keeps the
        // original's ID.
        MultiLayer res = new MultiLayer
        {
            points = new List<Point>(this.points),
            ID = this.ID,
            lastDetonationId = this.lastDetonationId,
            layers = this.layers
        };
        return res;
    }

    public static Dictionary<int, MultiLayer> cloneDictionary(Dictionary<int, MultiLayer> orig)
    {
        Dictionary<int, MultiLayer> res = new Dictionary<int, MultiLayer>();
        foreach (KeyValuePair<int, MultiLayer> a in orig)
        {
            res[a.Key] = a.Value.clone();
        }

        return res;
    }
}
