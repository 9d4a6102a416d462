/*
 * Defines a bee fruit that lives on the honey layer. init allocates a fresh fruit type id and
 * color id, registers the type as a colored fruit type, builds a template fruit from them, and
 * hands a layer-fruit config to the base before calling base.init. The two map methods expose the
 * allocated ids under "Bee" and "BeeColor". They therefore return valid ids only after init has
 * run.
 */
using UnityEngine;
using System.Collections.Generic;

public class BeeHoneyFeature : FruitLayerFeature {

    public const string FeatureName = "BeeHoney";
    public const string LevelInfoField = "beeHoney";

    int fruitColor;
    public override Dictionary<string, int> getFruitTypeMap() {
        Dictionary<string, int> map = new Dictionary<string, int>();

        map.Add( "Bee", fl_config.fruitConfig.fruitType );

        return map;
    }

    public override Dictionary<string, int> getColorsMap() {
        Dictionary<string, int> map = new Dictionary<string, int>();

        map.Add( "BeeColor", fruitColor );

        return map;
    }

    public override void init() {
        //Prepare simple fruit variant
        int bee_fruit_type = FruitType.getId();
        int bee_fruit_color = FruitColor.getId();

        Fruit.registerColorFruitType( bee_fruit_type );

        //make it
        fruitColor = bee_fruit_color;
        Fruit bee_fruit = new Fruit( 0, bee_fruit_color, bee_fruit_type, 0 );

        FLConfig config = new FLConfig();
        config.featureName = FeatureName;
        config.levelInfoField = LevelInfoField;
        config.fruitTemplate = bee_fruit;
        config.fruitConfig = new CustomFruit_Config() {
            aim = null,
            allowDetonation = true,
            detonateAsNeigboor = false,
            featureName = FeatureName,
            fruitType = bee_fruit_type,
            removeBottomLayers = false
        };
        config.maxLayers = 1;

        // Reuses HoneyFeature's layer id and algorithm extension id and the "Honey" feature id
        // instead of allocating new ones.
        config.layerId = HoneyFeature.LayerId;
        config.layerExtensionId = HoneyFeature.AlgorithmExtensionId;
        config.layerFeatureId = "Honey";

        setConfig( config );
        base.init();
    }
}
