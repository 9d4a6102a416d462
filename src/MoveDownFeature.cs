/*
 * Feature for a custom fruit type spawned during refills and collected on a layer. init registers
 * a new conditional fruit type, a template fruit of that type and fresh level-info and extension
 * IDs in the shared config, which the other members then read. The level reader copies
 * max_on_level, max_on_table and on_start from the JSON object under levelInfoField. Only levels
 * that received that info get a MoveDown_AlgorithmExtension, so init must run before levels are
 * read or extensions are requested.
 */
using System;
using System.Collections.Generic;

public class MoveDownFeature : Feature 
{
    public class Config : MoveDownInfo
    {
        public string levelInfoField;

        public int fruitType;
        public Fruit fruitTemplate;

        public int levelInfoId;
        public int extensionId;
    }

    private Config config;

    protected MoveDownFeature()
	{
	}

    protected void setConfig(Config config)
    {
        this.config = config;
    }

    public override void init()
    {
        var fruitType = FruitType.getId();
        Fruit.registerConditionalType(fruitType);
        var fruit = new Fruit(0, 0, fruitType, 0);

        config.fruitType = fruitType;
        config.fruitTemplate = fruit;
        config.levelInfoId = LevelInfo.getExtensionID();
        config.extensionId = AlgorithmExtension.assignExtensionID();
    }

    public override Dictionary<string, int> getFruitTypeMap()
    {
	    var map = new Dictionary<string, int>();
	    // fruitType is set in init, so this map is only valid after init.
	    map.Add(config.fruitTypeName, config.fruitType);
        return map;
    }

    
    private void readLevelInfo(LevelInfo self, JSONObject level_info)
    {
        if (level_info.hasKey(config.levelInfoField))
        {
            var move_down_info = level_info.getObject(config.levelInfoField);
            var class_info = self.getExtensionInfo<MoveDown_LevelInfo>(config.levelInfoId);
            class_info.hasFeature = true;

            class_info.max_on_level = move_down_info.getInt("max_on_level");
            class_info.max_on_table = move_down_info.getInt("max_on_table");
            class_info.on_start = move_down_info.getInt("on_start");
        }
    }

    public override List<AlgorithmExtension> getAlgorithmExtensions(LevelInfo level)
    {
        if (level.hasExtensionInfo(config.levelInfoId))
        {
            var list = new List<AlgorithmExtension>();
            list.Add(new MoveDown_AlgorithmExtension(config));
            return list;
        }
        // Returns null, not an empty list, for levels without this feature.
        return null;
    }

    public override List<LevelReader> getLevelReaders()
    {
        var list = new List<LevelReader> ();
        list.Add(new LevelReader (readLevelInfo));
        return list;
    }


    public override String getId()
    {
        return config.featureName;
    }

}
