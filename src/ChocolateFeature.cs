/// <summary>
/// Configures the chocolate layer: a top layer that blocks movement and detonation, forbids fruit
/// below, can be removed by neighbouring detonations, and scores 50 on removal. Its extension is
/// built by CustomCreate as Chocolate_AlgorithmExtension. init publishes the assigned extensionId
/// in the static AlgorithmExtensionId, which ChocolateMaker_AlgorithmExtension uses to look that
/// extension up.
/// </summary>
public class ChocolateFeature : StandartLayers
{
	public ChocolateFeature() : base(getConfig())
	{
	}

	public const string FeatureName = "Chocolate";
	public const string LevelInfoField = "chocolate";

	public static int AlgorithmExtensionId = 0;

	public override void init()
	{
		base.init();
		AlgorithmExtensionId = config.extensionId;
	}

	private static AlgorithmExtension CustomCreate(StandartLayers.Config config)
	{
		return new Chocolate_AlgorithmExtension(config);
	}

	private static StandartLayers.Config getConfig()
	{
		StandartLayers.Config config = new StandartLayers.Config();
		// getConfig runs inside the base constructor call, so FeatureManager.Instance must already
		// exist when this feature is constructed.
		config.aimInfo = FeatureManager.Instance.getTaskTypeByName(FeatureName);
		config.featureName = FeatureName;
		config.levelInfoField = LevelInfoField;
		config.drawOrder = 400;
		LayerInfo layerInfo = new LayerInfo();
		layerInfo.allowFruitBelow = false;
		layerInfo.blockDetonation = true;
		layerInfo.blockMovement = true;
		layerInfo.isTopLayer = true;
		layerInfo.allowNeigboorDetonation = true;
		layerInfo.solverScoreCreate = -3f;
		layerInfo.solverScoreRemove = 1f;
		Layers_DetonationInfo removeTemplate = new Layers_DetonationInfo();
		removeTemplate.showDetonationEffect = true;
		removeTemplate.showNewImmediate = false;
		config.removeTemplate = removeTemplate;
		config.removeDuration = 300;
		config.removeScore = 50;
		config.layerInfo = layerInfo;
		config.algorithmCreator = new StandartLayers.AlgorithmExtensionCreator(CustomCreate);
		return config;
	}
}
