/*
 * Registers this feature's state zone, its detonation states, seven colours, three special fruit
 * types and three line directions into shared static holders. It then exposes name-to-id maps
 * built from those ids and adds the DefaultSwipeCombos extension to each level. Its level readers
 * fill the core's level info with allowed colours and predefined fruits. init must run before the
 * maps or readers, because they read the ids that init assigns.
 */
using UnityEngine;
using System.Collections.Generic;

public class StandartCombinations : Feature
{
    public const string FeatureName = "StandartCombinations";
    public static StateId stateId = null;
    public static int StateZone = 0;
    public static List<int> allowedColors = new List<int>();

    public override void init()
    {
        /* Регистрация этим классом своей Зоны. */
        StateId registeredStateId = StateId.create();
        // Kept statically so other code can reach this feature's zone and state factory.
        stateId = registeredStateId;
        StateZone = registeredStateId.zone;

        /* Регистрация всех тегов классом StandartCombinations*/
        DefaultFruitStates.Tag_Detonate = registeredStateId.createTag();
        // The tag is created before the states because every detonation state below is created
        // under it.
        int tagDetonate = DefaultFruitStates.Tag_Detonate;
        DefaultFruitStates.DetonateNormal = registeredStateId.createState( tagDetonate );
        DefaultFruitStates.DetonateLine = registeredStateId.createState( tagDetonate );
        DefaultFruitStates.DetonateBomb1 = registeredStateId.createState( tagDetonate );
        DefaultFruitStates.DetonateBomb2 = registeredStateId.createState( tagDetonate );
        DefaultFruitStates.DetonateSuperCenter = registeredStateId.createState( tagDetonate );
        DefaultFruitStates.DetonateSuperReplace = registeredStateId.createState( tagDetonate );
        DefaultFruitStates.PlaceBonusFruit = registeredStateId.createState( tagDetonate );

        /*>>> Регистрация цветов*/
        StandartFruitColor.Green = FruitColor.getDefaultId();
        // Colour ids come from successive getDefaultId calls, so reordering these lines can change
        // which id each colour gets.
        StandartFruitColor.Yellow = FruitColor.getDefaultId();
        StandartFruitColor.Violet = FruitColor.getDefaultId();
        StandartFruitColor.Orange = FruitColor.getDefaultId();
        StandartFruitColor.Red = FruitColor.getDefaultId();
        StandartFruitColor.Blue = FruitColor.getDefaultId();
        StandartFruitColor.Pink = FruitColor.getDefaultId();

        /*>>> Регистрация типов*/
        StandartFruitType.Line = FruitType.getId();
        StandartFruitType.Super = FruitType.getId();
        StandartFruitType.Bomb = FruitType.getId();

        /*>>> Регистрация направлений линии для фруктов*/
        StandartFruitLineDirection.Vertical = FruitLineDirection.getId();
        StandartFruitLineDirection.Horizontal = FruitLineDirection.getId();
        StandartFruitLineDirection.Both = FruitLineDirection.getId();

        // Super is not registered as a colour type, which matches ComboUtils creating Super fruits
        // with colour 0.
        Fruit.registerColorFruitType( StandartFruitType.Normal );
        Fruit.registerColorFruitType( StandartFruitType.Bomb );
        Fruit.registerColorFruitType( StandartFruitType.Line );
    }
    /// <summary>
    /// Maps the colour names used in level data to the ids registered in init.
    /// </summary>
    public override Dictionary<string, int> getColorsMap(){
        Dictionary<string,int> result = new Dictionary<string,int>();

        result["Green"] = StandartFruitColor.Green;
        result["Yellow"] = StandartFruitColor.Yellow;
        result["Violet"] = StandartFruitColor.Violet;
        result["Orange"] = StandartFruitColor.Orange;
        result["Red"] = StandartFruitColor.Red;
        result["Blue"] = StandartFruitColor.Blue;
        result["Pink"] = StandartFruitColor.Pink;

        return result;
    }
    /// <summary>
    /// Aim tasks are tagged by colour, so this map holds the same entries as getColorsMap.
    /// </summary>
    public override Dictionary<string, int> getAimTaskTagsMap() {
        Dictionary<string,int> result = new Dictionary<string,int>();

        result["Green"] = StandartFruitColor.Green;
        result["Yellow"] = StandartFruitColor.Yellow;
        result["Violet"] = StandartFruitColor.Violet;
        result["Orange"] = StandartFruitColor.Orange;
        result["Red"] = StandartFruitColor.Red;
        result["Blue"] = StandartFruitColor.Blue;
        result["Pink"] = StandartFruitColor.Pink;

        return result;
    }
    /// <summary>
    /// Normal is not assigned in init, so its id comes from wherever StandartFruitType sets it.
    /// </summary>
    public override Dictionary<string, int> getFruitTypeMap(){
        Dictionary<string,int> result = new Dictionary<string,int>();

        result["Normal"] = StandartFruitType.Normal;
        result["Line"] = StandartFruitType.Line;
        result["Super"] = StandartFruitType.Super;
        result["Bomb"] = StandartFruitType.Bomb;

        return result;
    }
    public override Dictionary<string, int> getFruitLineDirectionMap(){
        Dictionary<string,int> result = new Dictionary<string,int>();

        result["Vertical"] = StandartFruitLineDirection.Vertical;
        result["Horizontal"] = StandartFruitLineDirection.Horizontal;
        result["Both"] = StandartFruitLineDirection.Both;

        return result;
    }
    /// <summary>
    /// Builds a new DefaultSwipeCombos instance on each call.
    /// </summary>
    public override List<AlgorithmExtension> getAlgorithmExtensions(LevelInfo level) {
        List<AlgorithmExtension> result = new List<AlgorithmExtension>();
        result.Add( new DefaultSwipeCombos() );
        return result;
    }
    /// <summary>
    /// Reads the "fruits" array of colour names and appends each converted id to fruitColors. The
    /// list is not cleared first, and a repeated name is added twice.
    /// </summary>
    private void readAllowedFruits(LevelInfo self, JSONObject level_info) {
        List<string> allowed_fruits = JSONArray.readString(level_info.getArray("fruits"));
        ShuffleMatch3Core_LevelInfo shuffle_info = self.getExtensionInfo<ShuffleMatch3Core_LevelInfo>(ShuffleMatch3Core_LevelInfo.ID);

        foreach (string fruit in allowed_fruits) {
            shuffle_info.fruitColors.Add(Fruit.colorFromString(fruit));
        }
    }
    /// <summary>
    /// Optional "predefinedFruits": each entry is [[x, y], [colour, type?, direction?]]. A missing
    /// type stays Normal and a missing direction stays 0. A later entry for the same location
    /// overwrites an earlier one.
    /// </summary>
    private void readPredefinedFruits(LevelInfo self, JSONObject level_info) {
        if (level_info.hasKey("predefinedFruits")) {
            JSONArray predefined_fruits = level_info.getArray("predefinedFruits");
            ShuffleMatch3Core_LevelInfo shuffle_info = self.getExtensionInfo<ShuffleMatch3Core_LevelInfo>(ShuffleMatch3Core_LevelInfo.ID);

            for (int i = 0; i < predefined_fruits.Count; ++i) {
                JSONArray predefined_fruit = predefined_fruits.getArray(i);
                JSONArray point_location = predefined_fruit.getArray(0);
                JSONArray fruit_description = predefined_fruit.getArray(1);
                Point location = new Point(point_location.getInt(0), point_location.getInt(1));
                Fruit fruit = new Fruit(self.getNextTextureId(), Fruit.colorFromString(fruit_description.getString(0)), StandartFruitType.Normal, 0);

                if (fruit_description.Count >= 2) {
                    fruit.type = Fruit.typeFromString(fruit_description.getString(1));
                }
                if (fruit_description.Count >= 3) {
                    fruit.lineDirection = Fruit.lineDirectionFromString(fruit_description.getString(2));
                }

                shuffle_info.fruits[location] = fruit;
            }
        }
    }
    /// <summary>
    /// Returns allowed colours before predefined fruits, so colours are read first.
    /// </summary>
    public override List<LevelReader> getLevelReaders() {
        List<LevelReader> callbacks = new List<LevelReader>();
        callbacks.Add(readAllowedFruits);
        callbacks.Add(readPredefinedFruits);
        return callbacks;
    }
}
