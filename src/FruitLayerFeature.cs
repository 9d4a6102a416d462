/*
 * Auto-created fruit feature that also turns on a layer feature. Its level reader enables the
 * feature named layerFeatureId for any level carrying this feature's extension info. For such
 * levels it also adds a FruitLayer_AlgorithmExtension built from the FLConfig kept by setConfig.
 */
using System.Collections.Generic;
using FeatureManagement;


public class FruitLayerFeature : AutoCreateFruitsFeature 
{

    public class FLConfig : Config
    {
        public int layerId;
        public int layerExtensionId;
        public string layerFeatureId;
        public CustomFruit_Config fruitConfig;
        public int maxLayers = 1;
    }

    protected FLConfig fl_config;

    public FruitLayerFeature()
    {
    }

    protected override void setConfig(Config config)
    {
        // Keeps the typed config, which is null if the config passed in is not an FLConfig.
        fl_config = config as FLConfig;
        base.setConfig(config);
    }

    private void readLevelInfo(LevelInfo self, JSONObject level_info)
    {
        if (self.hasExtensionInfo(config.levelInfoId))
        {
            FeatureManager.Instance.enableFeature(self, fl_config.layerFeatureId);
        }
    }

    public override List<LevelReader> getLevelReaders()
    {
        var list = base.getLevelReaders();
        list.Add(new LevelReader(readLevelInfo));
        return list;
    }

    public override List<AlgorithmExtension> getAlgorithmExtensions(LevelInfo level)
    {
        var list = base.getAlgorithmExtensions(level);
        if (level.hasExtensionInfo(config.levelInfoId))
        {
            // The base may return null, so a list is created before adding to it.
            if (list == null) list = new List<AlgorithmExtension>();
            list.Add(new FruitLayer_AlgorithmExtension(fl_config));
        }
        return list;
    }
}
