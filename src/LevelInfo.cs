/*
 * Loads one level's data from its collection. On construction it runs every level reader supplied
 * by FeatureManager over the level JSON, reads the task list, and then updates constraints on each
 * non-null cell of the table. It also stores per-level extension objects under ids handed out by a
 * static counter, and counts texture ids for the level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelInfo
{
    public Collection collection;
    public int levelId;
    public Table table;

    public int starScore1;
    public int starScore2;
    public int starScore3;

    public int moves;

    public string background;
    public AimList tasks;
    static Table.DelegateForEach sr;

    static int ExtensionID = 0;

    Dictionary<int, System.Object> extensionInfo = new Dictionary<int, object>();

    /// <summary>
    /// Create level from JSON file. 
    /// </summary>
    public LevelInfo(Collection collection, int level_id)
    {
        this.collection = collection;
        levelId = level_id;
        // Construction reads the level data at once, so the collection must already hold this
        // level's JSON.
        initFromJson();
    }

    public static int getExtensionID()
    {
        int res = ExtensionID;
        ExtensionID += 1;
        return res;
    }

    int _NextID = 1;

    // Assures that class instance exists. Returns it
    public T getExtensionInfo<T>(int id) where T : class, new()
    {
        if (!this.extensionInfo.ContainsKey(id))
        {
            this.extensionInfo[id] = new T();
        }
        return this.extensionInfo[id] as T;
    }

    /// <summary>
    /// Does the object exist in current level info?
    /// </summary>
    public bool hasExtensionInfo(int id)
    {
        return extensionInfo.ContainsKey(id);
    }

    public int getNextTextureId()
    {
        return _NextID++;
    }

    public LevelInfo clone()
    {
        // Rebuilds the level from its JSON and then copies only moves; extension objects and other
        // changes made since loading are not carried over.
        return new LevelInfo(this.collection, this.levelId)
        {
            moves = this.moves
        };
    }

    delegate void CellIterator(Cell cell, JSONArray arg_arr, Point point);
    public delegate void CellIteratorInt(Cell cell, int arg, Point point);
    public delegate void CellIteratorVoid(Cell cell, Point point);

    void initFromJson()
    {
        var level_json = collection.getLevelJSON(this.levelId);
        var readers = FeatureManager.Instance.getLevelReaders();
        foreach (var reader in readers)
        {
            reader(this, level_json);
        }

        //Getting goals
        var tasks_json = level_json.getObject("tasks");
        // Without a tasks object, tasks stays null and only a warning is logged.
        if (tasks_json != null)
        {
            tasks = JSONObject.read<AimList>(level_json.getObject("tasks"));
        }
        else
        {
            Debug.LogWarning("(Not Supported)LevelFormat is OLD=" + this.levelId);
        }

        //Updating cell constraints
        this.table.forEach((cell, point) =>
        {
            if (cell != null)
            {
                cell.updateCellConstrains();
            }
        });
    }

    void iterateCells(JSONArray arr, CellIterator fn)
    {
        if (arr == null)
        {
            return;
        }

        // Each element has the form [[x, y], args...]. Cells that are not showable are skipped,
        // and a null array does nothing.
        for (int i = 0; i < arr.Count; i += 1)
        {
            var json_arr = arr.getArray(i);
            var coord_arr = json_arr.getArray(0);
            int _x = coord_arr.getInt(0);
            int _y = coord_arr.getInt(1);

            var cell = table.getCell2(_x, _y);
            if (cell.showable)
            {
                fn(cell, json_arr, new Point(_x, _y));
            }
        }
    }

    /// <summary>
    /// Looks for int value in every element of passed array.
    /// </summary>
    public void iterateCellsInt(JSONArray arr, CellIteratorInt fn)
    {
        iterateCells(arr, delegate (Cell cell, JSONArray arg_arr, Point point)
        {
            // Passes the second element as an int, so [[3, 4], 2] calls fn with the cell at (3, 4)
            // and the value 2.
            fn(cell, arg_arr.getInt(1), point);
        });
    }
}
