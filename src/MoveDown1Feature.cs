/// <summary>
/// Configures the MoveDown1 variant of MoveDownFeature, detonating on MoveDownLayerFeature's layer
/// and aiming at the task of the same name.
/// </summary>
public class MoveDown1Feature : MoveDownFeature {
    public const string FeatureName = "MoveDown1";
    public const string LevelInfoField = "moveDown1";

    public const string FruitTypeName = "MoveDown1";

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
