/*
 * Configures BlackShell as a standard top layer with its own algorithm extension and one extra
 * level reader. The constructor builds the config and looks up its task through
 * FeatureManager.Instance, so the manager must already exist at construction time. init lets the
 * base allocate its ids and then gives BlackShell_LevelInfo a separate extension id. The added
 * reader sits after the base layer reader in the list and stores a per-level maximum layer count.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlackShellFeature : StandartLayers {
    public const string FeatureName = "BlackShell";
    public const string LevelInfoField = "blackShell";

    const int DEFAULT_BLACK_SHELL_MAX_LAYERS = 3; // дефолтное значение плотности, если в данных задано <= 0


    public BlackShellFeature() : base( getConfig() ) {
    }

    /// <summary>
    /// Replaces the default creator, so levels get a BlackShell_AlgorithmExtension instead of the
    /// standard layer extension.
    /// </summary>
    static AlgorithmExtension CustomCreate( StandartLayers.Config config ) {
        return new BlackShell_AlgorithmExtension( config );
    }
    static StandartLayers.Config getConfig() {
        var config = new StandartLayers.Config();
        config.aimInfo = FeatureManager.Instance.getTaskTypeByName( FeatureName );
        config.featureName = FeatureName;
        config.levelInfoField = LevelInfoField;
        config.drawOrder = 400;
        LayerInfo layerInfo = new LayerInfo();
        layerInfo.allowFruitBelow = false;
        layerInfo.blockDetonation = true;
        layerInfo.blockMovement = true;
        layerInfo.isTopLayer = true;
        layerInfo.isBottomLayer = false;
        layerInfo.allowNeigboorDetonation = true;
        layerInfo.solverScoreCreate = -1f;
        layerInfo.solverScoreRemove = 1f;
        Layers_DetonationInfo removeTemplate = new Layers_DetonationInfo();
        removeTemplate.showDetonationEffect = true;
        removeTemplate.showNewImmediate = false;
        config.removeTemplate = removeTemplate;
        config.removeDuration = 300;
        config.removeScore = 50;
        config.layerInfo = layerInfo;
        config.algorithmCreator = CustomCreate;
        return config;
    }

    public override void init() {
        base.init();
        BlackShell_LevelInfo.LevelInfoId = LevelInfo.getExtensionID();
    }

    void readBlackShells( LevelInfo self, JSONObject level_info ) {

        // Only levels where the layer reader recorded BlackShell info get a maximum. Values of
        // zero or less fall back to the default: 0 or -2 becomes 3, while 5 stays 5.
        if (self.hasExtensionInfo( config.levelInfoId )) {
            BlackShell_LevelInfo blackShellInfo = self.getExtensionInfo<BlackShell_LevelInfo>( BlackShell_LevelInfo.LevelInfoId );

            blackShellInfo.maxLayers = level_info.getInt( "blackShell_maxLayers" );

            if (blackShellInfo.maxLayers <= 0) {
                blackShellInfo.maxLayers = DEFAULT_BLACK_SHELL_MAX_LAYERS;
            }
        }
    }

    public override List<LevelReader> getLevelReaders() {
        var readers = base.getLevelReaders();

        readers.Add( readBlackShells );

        return readers;
    }
}
