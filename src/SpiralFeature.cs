/*
 * Defines the Spiral custom fruit. init allocates a fruit type and an algorithm extension id, sets
 * the config before base.init, and then publishes the id in FruitAlgrorithmExtensionId. Levels
 * carrying this feature's info get a CustomFruit_AlgorithmExtension added to the base list.
 */
using System.Collections.Generic;

public class SpiralFeature : AutoCreateFruitsFeature {
    public const string FeatureName = "Spiral";
    public const string LevelInfoField = "spiral";

    CustomFruit_Config fruitConfig;
    /// <summary>
    /// Zero until init has run.
    /// </summary>
    public static int FruitAlgrorithmExtensionId = 0;
    public override Dictionary<string, int> getFruitTypeMap() {
        var map = new Dictionary<string, int>();

        map.Add( FeatureName, fruitConfig.fruitType );
        return map;
    }

    public override void init() {
        int fruit_type = FruitType.getId();
        Fruit fruit_template = new Fruit( 0, 0, fruit_type, 0 );

        Config config = new Config();
        config.featureName = FeatureName;
        config.levelInfoField = LevelInfoField;
        config.fruitTemplate = fruit_template;

        // The extension id is stored in the config that the extension is built from, so the
        // published id matches it.
        fruitConfig = new CustomFruit_Config() {
            aim = null,
            allowDetonation = true,
            detonateAsNeigboor = true,
            featureName = FeatureName,
            fruitType = fruit_type,
            extensionId = AlgorithmExtension.assignExtensionID()
        };

        setConfig( config );
        base.init();
        FruitAlgrorithmExtensionId = fruitConfig.extensionId;
    }

    public override List<AlgorithmExtension> getAlgorithmExtensions( LevelInfo level ) {
        var extensions = base.getAlgorithmExtensions( level );
        if (level.hasExtensionInfo( config.levelInfoId )) {
            // The base may return null, so a list is created before adding to it.
            if (extensions == null) {
                extensions = new List<AlgorithmExtension>();
            }
            extensions.Add( new CustomFruit_AlgorithmExtension( fruitConfig ) );
        }
        return extensions;
    }
}
