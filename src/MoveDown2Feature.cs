/// <summary>
/// Configures the MoveDown2 variant of MoveDownFeature, detonating on MoveDownLayerFeature's layer
/// and aiming at the task of the same name.
/// </summary>
public class MoveDown2Feature : MoveDownFeature {
    public const string FeatureName = "MoveDown2";
    public const string LevelInfoField = "moveDown2";

    public const string FruitTypeName = "MoveDown2";

    public override void init() {
        MoveDownFeature.Config sm_config = new MoveDownFeature.Config();
        sm_config.featureName = FeatureName;
        sm_config.levelInfoField = LevelInfoField;
        sm_config.detonateOnLayerId = MoveDownLayerFeature.LayerId;
        sm_config.fruitTypeName = FruitTypeName;
        // The task is looked up during init, so FeatureManager.Instance must exist by then.
        sm_config.aim = FeatureManager.Instance.getTaskTypeByName( FeatureName );

        setConfig( sm_config );
        base.init();
    }
}
