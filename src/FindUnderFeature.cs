/*
 * Registers the FindUnder fruit type, its task and a level-info slot, reads the "findUnder" block
 * from level JSON, and adds the FindUnder algorithm extension only to levels that carry that info.
 * The static fields are filled in init and read later by the algorithm extension, so init has to
 * run before any level is built.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class FindUnder_LevelInfo
{
    public int on_start;
    /// <summary>
    /// Defaults to true and the reader sets it to true again, so hasFeature is true whenever this
    /// info exists.
    /// </summary>
    public bool hasFeature = true;
}

public class FindUnderFeature : Feature
{
    public static int LevelInfoId;
    public static int fruitType;
    public static AimInfo task = null;

    public override void init()
    {
        fruitType = FruitType.getId();
        Fruit.registerConditionalType(fruitType);
        task = FeatureManager.Instance.getTaskTypeByName("FindUnder");
        LevelInfoId = LevelInfo.getExtensionID();
    }

    void readLevelInfo(LevelInfo self, JSONObject level_info)
    {
        // A level without a "findUnder" object stores nothing, so getAlgorithmExtensions later
        // skips it if no info is held.
        var findUnder = level_info.getObject("findUnder");
        if (findUnder != null)
        {
            var on_start = findUnder.getInt("on_start");
            var goal = self.getExtensionInfo<FindUnder_LevelInfo>(LevelInfoId);
            goal.hasFeature = true;
            // on_start is the total number of FindUnder fruits that placeStartingFruits aims to
            // have on the board.
            goal.on_start = on_start;
        }
    }

    //---------------------
    //FAST_FRUIT Interface-
    //---------------------

    public override Dictionary<string, int> getFruitTypeMap()
    {
        var requirements = new Dictionary<string, int>();
        requirements.Add("FindUnder", fruitType);
        return requirements;
    }

    public override List<AlgorithmExtension> getAlgorithmExtensions(LevelInfo level)
    {
        // Levels without the stored info get null instead of a list, so the extension is only
        // created where the JSON block was read.
        if (level.hasExtensionInfo(LevelInfoId))
        {
            var list = new List<AlgorithmExtension>();
            list.Add(new FindUnder_AlgorithmExtension());
            return list;
        }
        return null;
    }

    public override List<LevelReader> getLevelReaders()
    {
        var list = new List<LevelReader>();
        list.Add(readLevelInfo);
        return list;
    }
}
