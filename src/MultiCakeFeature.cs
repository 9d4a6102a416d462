/// <summary>
/// Configures a multi-cell top layer that blocks movement and detonation, forbids fruit below, can
/// be removed by neighbouring detonations and is drawn at scale 2. No removeScore is set. The
/// extension is MultiCake_AlgorithmExtension through CustomCreate, and init publishes extensionId
/// in AlgorithmExtensionId.
/// </summary>
public class MultiCakeFeature : StandartLayers
{
	public MultiCakeFeature() : base(getConfig())
	{
	}

	public const string FeatureName = "MultiCake";
	public const string LevelInfoField = "multiCake";

	public static int AlgorithmExtensionId = 0;

	public override void init()
	{
		base.init();
		AlgorithmExtensionId = config.extensionId;
	}

	private static AlgorithmExtension CustomCreate(StandartLayers.Config config)
	{
		return new MultiCake_AlgorithmExtension(config);
	}

	private static StandartLayers.Config getConfig()
	{
		StandartLayers.Config config = new StandartLayers.Config();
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
		layerInfo.isMultiLayer = true;
		Layers_DetonationInfo removeTemplate = new Layers_DetonationInfo();
		removeTemplate.showDetonationEffect = true;
		removeTemplate.showNewImmediate = false;
		config.removeTemplate = removeTemplate;
		config.removeDuration = 300;
		config.layerInfo = layerInfo;
		config.layerScale = 2f;
		config.algorithmCreator = new StandartLayers.AlgorithmExtensionCreator(CustomCreate);
		return config;
	}
}
