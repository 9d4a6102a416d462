/// <summary>
/// Configures an aim-tracked bottom layer that allows fruit below and blocks neither movement nor
/// detonation, scoring 50 on removal. init publishes both the layer id and the extension id in
/// statics, which read 0 until it runs.
/// </summary>
public class HoneyFeature : StandartLayers
{
	public HoneyFeature() : base(getConfig())
	{
	}
	
	public const string FeatureName = "Honey";
	public const string LevelInfoField = "honey";

	public static int LayerId = 0;
	
	public static int AlgorithmExtensionId;
	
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
		// The only setting that differs from Jelly, which has the same flags with
		// solverScoreCreate 0.
		layerInfo.solverScoreCreate = 1.5f;
		layerInfo.solverScoreRemove = 0.5f;
		Layers_DetonationInfo removeTemplate = new Layers_DetonationInfo();
		removeTemplate.showDetonationEffect = true;
		removeTemplate.showNewImmediate = false;
		config.removeTemplate = removeTemplate;
		config.removeDuration = 300;
		config.removeScore = 50;
		config.layerInfo = layerInfo;
		return config;
	}

	public override void init()
	{
		base.init();
		LayerId = config.layerInfo.layerId;
		AlgorithmExtensionId = config.extensionId;
	}
}
