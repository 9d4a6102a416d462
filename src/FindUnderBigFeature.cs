/*
 * Configures a multi-cell bottom layer with isMultiLayerTreatedAsSingle set, scored 250 on
 * removal, with an extra detonation delay and layer scales larger than 1. Its extension is built
 * by CustomCreate with the cover layer's id, so a piece cannot be removed while covered. init
 * publishes extensionId in AlgorithmExtensionId.
 */
using System.Collections.Generic;

public class FindUnderBigFeature : StandartLayers
{
	public FindUnderBigFeature() : base(getConfig())
	{
	}

	public const string FeatureName = "FindUnderBig";
	public const string LevelInfoField = "findUnderBig";

	public static int AlgorithmExtensionId = 0;

	public override void init()
	{
		base.init();
		AlgorithmExtensionId = config.extensionId;
	}

	private static AlgorithmExtension CustomCreate(StandartLayers.Config config)
	{
		// Reads FindUnderBigCoverLayerFeature.LayerId at creation time, so the cover feature's
		// init has to run before this.
		return new FindUnderBig_AlgorithmExtension(config, FindUnderBigCoverLayerFeature.LayerId);
	}

	private static StandartLayers.Config getConfig()
	{
		StandartLayers.Config config = new StandartLayers.Config();
		config.aimInfo = FeatureManager.Instance.getTaskTypeByName(FeatureName);
		config.featureName = FeatureName;
		config.levelInfoField = LevelInfoField;
		config.drawOrder = 200;
		LayerInfo layerInfo = new LayerInfo();
		layerInfo.allowFruitBelow = true;
		layerInfo.blockDetonation = false;
		layerInfo.blockMovement = false;
		layerInfo.isTopLayer = false;
		layerInfo.isBottomLayer = true;
		layerInfo.allowNeigboorDetonation = false;
		layerInfo.solverScoreCreate = 0f;
		layerInfo.solverScoreRemove = 5f;
		layerInfo.isMultiLayer = true;
		layerInfo.isMultiLayerTreatedAsSingle = true;
		Layers_DetonationInfo removeTemplate = new Layers_DetonationInfo();
		removeTemplate.showDetonationEffect = true;
		removeTemplate.showNewImmediate = false;
		config.removeTemplate = removeTemplate;
		config.removeDuration = 300;
		config.removeScore = 250;
		config.layerInfo = layerInfo;
		config.detonationAdditionalDelay = 500;
		config.layerScale = 2f;
		// One scale entry per list position, next to the flat layerScale of 2f. The first entry is
		// 0, and the values then rise to 3.
		config.layerScaleByLayer = new List<float>{0, 2, 2, 3, 3};
		config.algorithmCreator = new StandartLayers.AlgorithmExtensionCreator(CustomCreate);
		return config;
	}
}
