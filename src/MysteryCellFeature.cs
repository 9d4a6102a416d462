/*
 * Registers a custom fruit whose detonation hands off to a replacement extension. A static list of
 * replacement pairs is built once and shared. init allocates the fruit type and an extension id
 * for the replacement logic. The added level reader enables ReplacementFeature with that list on
 * levels carrying this feature. Every level gets a Replacement_AlgorithmExtension plus a
 * MysteryCell_AlgorithmExtension that finds it by the shared id.
 */
using System.Collections.Generic;

/*
 * Фича для активации того фрукта, который был заменой загадочной клетки
 */
public class MysteryCellFeature : AutoCreateFruitsFeature {
    public const string FeatureName = "MysteryCell";
    public const string LevelInfoField = "mysteryCell";

    /// <summary>
    /// Static and shared by every instance; the static constructor fills it before the type is
    /// first used.
    /// </summary>
    public static List<ReplacementPair> replacements;

    static MysteryCellFeature() {
        var reps = new List<ReplacementPair>();
        reps.Add( new ReplacementPair( Replacement.Chocolate, 1 ) );
        reps.Add( new ReplacementPair( Replacement.Beton, 3 ) );
        reps.Add( new ReplacementPair( Replacement.Gum, 1 ) );
        reps.Add( new ReplacementPair( Replacement.Grate, 1 ) );
        reps.Add( new ReplacementPair( Replacement.StripedFruit, 1 ) );
        reps.Add( new ReplacementPair( Replacement.SuperFruit, 1 ) );
        reps.Add( new ReplacementPair( Replacement.Bomb, 1 ) );
        reps.Add( new ReplacementPair( Replacement.Spiral, 1 ) );

        replacements = reps;
    }

    CustomFruit_Config fruitConfig;
    public override Dictionary<string, int> getFruitTypeMap() {
        var map = new Dictionary<string, int>();

        map.Add( FeatureName, fruitConfig.fruitType );
        return map;
    }

    int replacementExtensionId;
    public override void init() {
        int fruit_type = FruitType.getId();
        Fruit fruit_template = new Fruit( 0, 0, fruit_type, 0 );

        Config config = new Config();
        config.featureName = FeatureName;
        config.levelInfoField = LevelInfoField;
        config.fruitTemplate = fruit_template;

        fruitConfig = new CustomFruit_Config() {
            aim = null,
            allowDetonation = true,
            detonateAsNeigboor = true,
            featureName = FeatureName,
            fruitType = fruit_type
        };

        // Allocated here rather than inside either extension, so both extensions agree on the id.
        replacementExtensionId = AlgorithmExtension.assignExtensionID();
        setConfig( config );
        base.init();
    }

    void readMysteryCell( LevelInfo self, JSONObject level_info ) {
        if (self.hasExtensionInfo( config.levelInfoId )) {
            ReplacementFeature.enableFeature( self, replacements );
        }
    }

    public override List<LevelReader> getLevelReaders() {
        var readers = base.getLevelReaders();
        readers.Add( readMysteryCell );

        return readers;
    }

    /// <summary>
    /// Unlike the collect features, both extensions are added on every level, not only on those
    /// holding this feature's info. The replacement extension is added first.
    /// </summary>
    public override List<AlgorithmExtension> getAlgorithmExtensions( LevelInfo level ) {
        var extensions = base.getAlgorithmExtensions( level );
        if (extensions == null) {
            extensions = new List<AlgorithmExtension>();
        }

        extensions.Add( new Replacement_AlgorithmExtension( replacementExtensionId, replacements ) );
        extensions.Add( new MysteryCell_AlgorithmExtension( fruitConfig, replacementExtensionId ) );
        return extensions;
    }
}
