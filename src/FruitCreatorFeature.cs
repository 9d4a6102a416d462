/// <summary>
/// Layer feature whose config makes the algorithm use FruitCreator_AlgorithmExtension; init creates
/// a fly tag and a fly state under it for the creator animation.
/// </summary>
public class FruitCreatorFeature : StandartLayers 
{

	protected FruitCreatorFeature(CreatorConfig config): base(config)
	{
	}

	private static AlgorithmExtension CustomCreate(StandartLayers.Config config)
	{
		return new FruitCreator_AlgorithmExtension(config);
	}

	public override void init(){
		base.init();
		var config = this.config as CreatorConfig;
		config.StateFlyTag = config.stateId.createTag();
		config.StateFlyPerformFly = config.stateId.createState(config.StateFlyTag);
	}

	public class CreatorConfig: StandartLayers.Config
	{
		
        public Fruit fruitTemplate;

        public int StateFlyTag;
        public int StateFlyPerformFly;

        /// <summary>
        /// Sets the layer count at which a cell spawns fruits; createFruits caps how many fruits
        /// each trigger spawns.
        /// </summary>
        public int stepsBeforeCreation = 3;
        public int createFruits = 4;

        public CreatorConfig()
        {
            algorithmCreator = CustomCreate;
        }

	}
}
