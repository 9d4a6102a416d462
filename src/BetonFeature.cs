/*
 * Sets up Beton as a StandartLayers feature that blocks movement and detonation and sits on top of
 * its cell. A static builder prepares the config before the base constructor runs, and init
 * publishes the algorithm extension id that the base allocates.
 */
using UnityEngine;

public class BetonFeature : StandartLayers {
    public const string FeatureName = "Beton";
    public const string LevelInfoField = "beton";

    public BetonFeature() : base( getConfig() ) {
    }

    /// <summary>
    /// Zero until init runs; other code can read it to find this feature's algorithm extension.
    /// </summary>
    public static int AlgorithmExtensionId = 0;

    public override void init() {
        base.init();
        AlgorithmExtensionId = config.extensionId;
    }

    /// <summary>
    /// Static because it is called in the constructor initializer, before any instance exists.
    /// </summary>
    static StandartLayers.Config getConfig() {
        var config = new StandartLayers.Config();
        config.aimInfo = null;
        config.featureName = FeatureName;
        config.levelInfoField = LevelInfoField;
        config.drawOrder = 400;
        LayerInfo layerInfo = new LayerInfo();
        layerInfo.allowFruitBelow = false;
        layerInfo.blockDetonation = true;
        layerInfo.blockMovement = true;
        layerInfo.isTopLayer = true;
        layerInfo.allowNeigboorDetonation = true;
        layerInfo.solverScoreCreate = -0.05f;
        layerInfo.solverScoreRemove = 0.4f;
        Layers_DetonationInfo removeTemplate = new Layers_DetonationInfo();
        removeTemplate.showDetonationEffect = true;
        removeTemplate.showNewImmediate = false;
        config.removeTemplate = removeTemplate;
        config.removeDuration = 300;
        config.removeScore = 50;
        config.layerInfo = layerInfo;

        return config;
    }

}
