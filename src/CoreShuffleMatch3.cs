/*
 * Defines the core match-3 feature. Its init creates a state zone and replaces the static tag and
 * state numbers with ids from that zone, grouped by tag. It supplies a new ShuffleMatch3Core
 * extension for every level. Its three level readers fill LevelInfo from the level JSON: score
 * thresholds, moves and background; the table grid and fall direction; then optional portals. Code
 * that reads CoreStates or CoreStateTags must run after init, since init replaces the values set
 * in the declarations.
 */
using System;
using System.Collections.Generic;

public class CoreStateTags
{
    /// <summary>
    /// Swipe starts at 0 and the others at the default 0 until init assigns zone tags.
    /// </summary>
    static public int  Swipe = 0;
    static public int  FallingSystem;
    static public int  Score;
    static public int  Shuffle;
    static public int  Aims;
}

public class CoreStates
{
    /// <summary>
    /// init overwrites these starting numbers with ids created from the zone.
    /// </summary>
    static public int  SwipeForward  = 101;
    static public int  SwipeBackward = 102;
    static public int  MoveFruitDown = 501;
    static public int  ShowScore     = 601;
    static public int  ShufflePoint  = 701;
    static public int  ShuffleInfo   = 702;
    static public int  AimShow       = 801;
    static public int  AimCollect    = 802;
    static public int  AimHide       = 803;
}

public class CoreShuffleMatch3 : Feature
{
    public const string       FeatureName = "CoreShuffleMatch3";

    static public StateId     stateId = null;
    static public int         StateZone;

    override public void init()
    {
        // States are created after all tags, each under its group's tag; for example, both swipe
        // directions share CoreStateTags.Swipe.
        StateId zone    = StateId.create ();
        stateId         = zone;
        StateZone       = zone.zone;

        CoreStateTags.Swipe                = zone.createTag ();
        CoreStateTags.FallingSystem        = zone.createTag ();
        CoreStateTags.Score                = zone.createTag ();
        CoreStateTags.Shuffle              = zone.createTag ();
        CoreStateTags.Aims                 = zone.createTag ();      

        CoreStates.SwipeForward            = zone.createState (CoreStateTags.Swipe);
        CoreStates.SwipeBackward           = zone.createState (CoreStateTags.Swipe);
        CoreStates.MoveFruitDown           = zone.createState (CoreStateTags.FallingSystem);
               
        CoreStates.ShowScore               = zone.createState (CoreStateTags.Score);

        CoreStates.ShufflePoint            = zone.createState (CoreStateTags.Shuffle);
        CoreStates.ShuffleInfo             = zone.createState (CoreStateTags.Shuffle);

        CoreStates.AimShow                 = zone.createState (CoreStateTags.Aims);
        CoreStates.AimCollect              = zone.createState (CoreStateTags.Aims);
        CoreStates.AimHide                 = zone.createState (CoreStateTags.Aims);
     }

    override public List<AlgorithmExtension> getAlgorithmExtensions(LevelInfo level)
    {
        List<AlgorithmExtension> list = new List<AlgorithmExtension> ();
        // Added unconditionally, so every level's Algorithm gets its own core extension.
        list.Add (new ShuffleMatch3Core ());

        return list;
    }

    private void readCommonInfo(LevelInfo self, JSONObject level_info) {

        // Expects at least three entries, read in order as the one-, two- and three-star score
        // thresholds.
        JSONArray scoreList = level_info.getArray ("score");

        self.starScore1	= scoreList.getInt(0);
        self.starScore2 = scoreList.getInt(1);
        self.starScore3 = scoreList.getInt(2);

        self.moves      = level_info.getInt ("moves");
        self.background = level_info.getString("background");
    }

    private void readTable(LevelInfo self, JSONObject level_info) {

        JSONArray tableSize = level_info.getArray ("size");
        int width   = tableSize.getInt (0);
        int height  = tableSize.getInt (1);
        
        Table table  = new Table (width, height);

        string dir_str = level_info.getString ("direction");
        // Enum.IsDefined and Enum.Parse match the exact member name; a missing or unknown name
        // falls back to TopToBottom.
        if ((dir_str != null) && Enum.IsDefined (typeof (TableDirection), dir_str)) {

            table.direction = (TableDirection)Enum.Parse (typeof (TableDirection), dir_str);
        } else {

            table.direction = TableDirection.TopToBottom;
        }

        self.table  = table;

        JSONArray tableData = level_info.getArray ("table");

        for (int y = 0; y < height; y++) {

            // JSON rows are listed top first while y counts from the bottom: with height 3, y = 0
            // reads row 2 and y = 2 reads row 0.
            JSONArray row_info  = tableData.getArray (height - y - 1) ;
            
            for (int x = 0; x < width; x++) {

                Cell cell       = table.getCell2 (x, y);
                int  is_show    = row_info.getInt (x);

                // Any positive value makes the cell showable; zero or a negative value leaves the
                // cell as Table created it.
                if (is_show > 0) {

                    cell.showable = true;
                }
            }
        }
    }

    private void readPortals(LevelInfo self, JSONObject level_info) {

        if (level_info.hasKey ("portals")) {

            ShuffleMatch3Core_LevelInfo levelinfo = self.getExtensionInfo<ShuffleMatch3Core_LevelInfo> (ShuffleMatch3Core_LevelInfo.ID);

            // Each entry is a pair of [x, y] pairs. The first point maps to the second, and a
            // repeated source point keeps the last target.
            JSONArray portals   = level_info.getArray ("portals");
            int count           = portals.Count;

            for (int i = 0; i < count; i++) {

                JSONArray arr   = portals.getArray (i);
                JSONArray p0    = arr.getArray (0);
                JSONArray p1    = arr.getArray (1);

                Point point0    = new Point(p0.getInt(0), p0.getInt(1));
                Point point1    = new Point(p1.getInt(0), p1.getInt(1));

                levelinfo.portals[point0] = point1;            
            }
        }
    }

    override public List<LevelReader> getLevelReaders()
    {
        List<LevelReader> list = new List<LevelReader> ();

        list.Add (readCommonInfo);
        list.Add (readTable);
        list.Add (readPortals);

        return list;
    }
}
