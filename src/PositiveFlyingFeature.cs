/*
 * Configures the PositiveFlying flying layer with the same layer and removal settings as
 * NegativeFlying: a top layer that blocks movement and detonation and is removed at once, with no
 * effect or score. Unlike NegativeFlying, it has no replacement mechanism. Its algorithm extension
 * is a PositiveFlying_AlgorithmExtension, and init publishes the extension id statically.
 */
using UnityEngine;

public class PositiveFlyingFeature : FlyingLayerFeature
{
	public const string FeatureName = "PositiveFlying";

	public const string LevelInfoField = "positiveFlying";

	public static int AlgorithmExtensionId = 0;

	public PositiveFlyingFeature() : base(getConfig())
	{
	}

	public override void init()
	{
		base.init();
		AlgorithmExtensionId = config.extensionId;
	}

	static AlgorithmExtension CustomCreate(StandartLayers.Config config)
	{
		return new PositiveFlying_AlgorithmExtension(config);
	}

	static FlyingLayerFeature.FlyConfig getConfig()
	{
		FlyingLayerFeature.FlyConfig config = new FlyingLayerFeature.FlyConfig();
		config.aimInfo = null;
		config.featureName = FeatureName;
        config.levelInfoField = LevelInfoField;
		config.drawOrder = 400;
		
		LayerInfo layer = new LayerInfo();
		layer.allowFruitBelow = true;
		layer.blockDetonation = true;
		layer.blockMovement = true;
		layer.isTopLayer = true;
		layer.allowNeigboorDetonation = false;
		
		Layers_DetonationInfo removeTemplate = new Layers_DetonationInfo();
		removeTemplate.showDetonationEffect = false;
		removeTemplate.showNewImmediate = true;
		
		config.removeTemplate = removeTemplate;
		config.removeDuration = 1;
		config.removeScore = 0;
		
		config.layerInfo = layer;
		config.algorithmCreator = CustomCreate;
		config.noDetonation = true;

		return config;
	}
}
