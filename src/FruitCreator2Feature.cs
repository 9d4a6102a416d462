/// <summary>
/// Configures a fruit-creator variant as a top layer that blocks movement and detonation. It has
/// noDetonation set, no aim entry, no removal score, stepsBeforeCreation 3, createFruits 3 and a
/// yellow standard fruit as template. init publishes the assigned extensionId in
/// AlgorithmExtensionId.
/// </summary>
public class FruitCreator2Feature : FruitCreatorFeature
{
	public FruitCreator2Feature() : base(getConfig())
	{
	}

	public const string FeatureName = "FruitCreator2";
	public const string LevelInfoField = "fruitCreator2";

	public static int AlgorithmExtensionId = 0;

	public override void init()
	{
		base.init();
		AlgorithmExtensionId = config.extensionId;
	}

	private static FruitCreatorFeature.CreatorConfig getConfig()
	{
		FruitCreatorFeature.CreatorConfig config = new FruitCreatorFeature.CreatorConfig();
		config.aimInfo = null;
		config.featureName = FeatureName;
		config.levelInfoField = LevelInfoField;
		config.drawOrder = 400;
		LayerInfo layerInfo = new LayerInfo();
		layerInfo.allowFruitBelow = false;
		layerInfo.blockDetonation = true;
		layerInfo.blockMovement = true;
		layerInfo.isTopLayer = true;
		layerInfo.allowNeigboorDetonation = false;
		layerInfo.solverScoreCreate = 1.5f;
		layerInfo.solverScoreRemove = 0.0f;
		Layers_DetonationInfo removeTemplate = new Layers_DetonationInfo();
		removeTemplate.showDetonationEffect = true;
		removeTemplate.showNewImmediate = false;
		config.removeTemplate = removeTemplate;
		config.removeDuration = 250;
		config.removeScore = 0;
		config.layerInfo = layerInfo;
		config.noDetonation = true;
		config.stepsBeforeCreation = 3;
		config.createFruits = 3;
		// Differs from FruitCreator5 and FruitCreator6 only in fruit colour and in FruitCreator5's
		// createFruits of 4.
		config.fruitTemplate = new Fruit(0, StandartFruitColor.Yellow, StandartFruitType.Standart);
		return config;
	}
}
