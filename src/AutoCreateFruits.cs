/*
 * Adds a feature that spawns a configured fruit at random on the board. The feature reads a
 * per-level block holding probability and on_start, stores it in the level's extension record, and
 * for levels that have that record supplies an algorithm extension. That extension registers fruit
 * creators with the core spawner. The creators roll a random value for each cell and return either
 * a copy of the template fruit with a fresh id or null. The Config object is shared by the feature
 * and every extension it creates, so ids assigned in init are visible to both.
 */
using System.Collections.Generic;
using Assets.Scripts.Match3.Features;

public class AutoCreateFruits_LevelInfo
{
    public float probability;
    public bool hasFeature = true;
    public bool on_start = false;
}

public class AutoCreateFruitsFeature : Feature
{
    public class Config {
        public Fruit    fruitTemplate;
        public string   levelInfoField;
        public string   featureName;
        public int      levelInfoId;
        public int      extensionId;
    }

    protected Config config;

    /// <summary>
    /// init, getId and the level reader all dereference config, so a subclass must set it through
    /// setConfig before they run.
    /// </summary>
    protected AutoCreateFruitsFeature() {}

    protected virtual void setConfig(Config config) {
        this.config = config;
    }


    override public void init () {
        
        // Both ids are assigned once here and then used as keys: levelInfoId for the level's
        // extension record, and extensionId taken from the shared extension counter.
        config.levelInfoId  = LevelInfo.getExtensionID();
        config.extensionId  = AlgorithmExtension.assignExtensionID();
    }

    private void readLevelInfo(LevelInfo self, JSONObject level_info) {

        // Levels without this key are left untouched, so they get no extension unless
        // enableFeature marks them.
        if (level_info.hasKey(config.levelInfoField)) {

            JSONObject data     = level_info.getObject (config.levelInfoField);
            float probability   = data.getFloat ("probability");
            bool onStart        = data.getBool ("on_start");

            AutoCreateFruits_LevelInfo levelinfo = self.getExtensionInfo<AutoCreateFruits_LevelInfo> (config.levelInfoId);
            levelinfo.hasFeature    = true;
            levelinfo.probability   = probability;
            levelinfo.on_start      = onStart;
        }
    }

    override public void enableFeature(LevelInfo self) {

        AutoCreateFruits_LevelInfo levelinfo = self.getExtensionInfo<AutoCreateFruits_LevelInfo> (config.levelInfoId);
        levelinfo.hasFeature    = true;
    }

    override public List<AlgorithmExtension> getAlgorithmExtensions(LevelInfo level)
    {
        // Only levels that already have the extension record get an extension; other levels get
        // null.
        if (level.hasExtensionInfo (config.levelInfoId)) {

            List<AlgorithmExtension> list = new List<AlgorithmExtension> ();
            list.Add (new AutoCreateFruits_AlgorithmExtension (config));
            
            return list;
        }
        
        return null;
    }

    override public List<LevelReader> getLevelReaders()
    {
        List<LevelReader> list = new List<LevelReader> ();

        list.Add (readLevelInfo);
        
        return list;
    }

    override public string getId()
    {
        return config.featureName;
    }
}

public class AutoCreateFruits_AlgorithmExtension : AlgorithmExtension {

    AutoCreateFruitsFeature.Config        config;
    AutoCreateFruits_LevelInfo auto_create_info;
    ShuffleMatch3Core core;
    float _appear_probability;

    public AutoCreateFruits_AlgorithmExtension(AutoCreateFruitsFeature.Config config) {

        this.config = config;
    }

    /// <summary>
    /// Returns null once the main level has finished. Otherwise, when the roll succeeds, it returns
    /// a new fruit with a fresh NextID and the template's color, type and line direction.
    /// </summary>
    Fruit createFruit(Point p) {
        if (core.gameRunner.mainLevelFinished) {
            return null;
        }

        float rand = UnityEngine.Random.value;
        // The comparison is inclusive: with _appear_probability at 0.1, rolls from 0 through 0.1
        // spawn the fruit.
        if (rand <= _appear_probability) {
            Fruit template  = config.fruitTemplate;
            return new Fruit(algorithm.NextID, template.color, template.type, template.lineDirection);
        }

        return null;
    }

    public override void init() {

        auto_create_info = algorithm.level_info.getExtensionInfo<AutoCreateFruits_LevelInfo>(config.levelInfoId);
        float probability   = auto_create_info.probability;
        // Looked up during init, so the core extension must be registered before this one.
        core   = algorithm.getExtension<ShuffleMatch3Core> (ShuffleMatch3Core.ID);
        int colors_count    = core.fruitSpawn.getColorsCount ();
        // Divides the level probability by the color count plus one: with 5 colors and probability
        // 0.6 this gives 0.6 / 6 = 0.1.
        _appear_probability = (1.0f / (colors_count + 1)) * probability;

        if(auto_create_info.on_start ) {
             core.fruitSpawn.addStartFruitCreator(new RandomFruitCreator (createFruit));
        }
        
        // The falling-fruit creator is always added; the start-of-level creator is added only when
        // on_start was set.
        core.fruitSpawn.addFallingFruitCreator (new RandomFruitCreator(createFruit));

    }
}
