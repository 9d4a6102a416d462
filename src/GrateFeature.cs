/// <summary>
/// Configures a top layer that allows fruit below and blocks movement but not detonation.
/// Neighbouring detonations do not remove it, and removal shows an effect and scores 50. init
/// publishes the assigned extensionId in the static AlgorithmExtensionId.
/// </summary>
public class GrateFeature : StandartLayers
{
	public GrateFeature() : base(getConfig())
	{
	}
	
	public const string FeatureName = "Grate";
	public const string LevelInfoField = "grate";
	
	public static int AlgorithmExtensionId = 0;
	
	public override void init()
	{
		base.init();
		AlgorithmExtensionId = config.extensionId;
	}

	private static StandartLayers.Config getConfig()
	{
		StandartLayers.Config config = new StandartLayers.Config();
		config.aimInfo = null;
		config.featureName = FeatureName;
		config.levelInfoField = LevelInfoField;
		config.drawOrder = 400;
		LayerInfo layerInfo = new LayerInfo();
		layerInfo.allowFruitBelow = true;
		// Unlike Gum, which has the same other flags, detonation is not blocked, and neighbour
		// detonation is off.
		layerInfo.blockDetonation = false;
		layerInfo.blockMovement = true;
		layerInfo.isTopLayer = true;
		layerInfo.isBottomLayer = false;
		layerInfo.allowNeigboorDetonation = false;
		layerInfo.solverScoreCreate = 0f;
		layerInfo.solverScoreRemove = 1.4f;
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
