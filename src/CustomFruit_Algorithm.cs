/*
 * A config object drives two cooperating extensions for one fruit type. The algorithm extension
 * turns detonations of that type into aim collection, fruit removal and a detonation result. The
 * animation extension draws and voices the fruit through a prefab found by the config's feature
 * name. The algorithm extension fetches the core and swipe-combo extensions in init, so
 * detonateFruit and addFruit depend on init having run first. Both sides read the same config
 * instance, because getAnimationExtensions builds the animation from it.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class CustomFruit_Config
{
    public bool removeBottomLayers = true;
    /// <summary>
    /// Only zindex gets the fruit-layer default here; fruitType starts at 0 unless the creator sets
    /// it.
    /// </summary>
    public int fruitType, zindex = BasicAnimation.ZOrder.FruitLayer;
    public string featureName;
    public bool allowDetonation;
    public bool detonateAsNeigboor;

    /// <summary>
    /// taskTag_color is checked before taskTag_lineDirection, so when both are set the aim tag is
    /// the fruit's color; when neither is set the tag stays 0.
    /// </summary>
    public bool taskTag_color;
    public bool taskTag_lineDirection;

    public AimInfo aim;
    /// <summary>
    /// Returned from getId, so each config needs its own value for its extension to be told apart.
    /// </summary>
    public int extensionId;
}

public class CustomFruit_AlgorithmExtension : AlgorithmExtension
{
    protected CustomFruit_Config config;
    public ShuffleMatch3Core core;
    public DefaultSwipeCombos standartCombinations;

    public CustomFruit_AlgorithmExtension(CustomFruit_Config config)
    {
        this.config = config;
    }

    public override void init()
    {
        core = algorithm.getExtension<ShuffleMatch3Core>(ShuffleMatch3Core.ID);
        standartCombinations = algorithm.getExtension<DefaultSwipeCombos>(DefaultSwipeCombos.ID);
    }

    /// <summary>
    /// Decides whether detonateFruit removes the fruit from its point; returning false leaves it in
    /// place while a detonation result is still returned.
    /// </summary>
    protected virtual bool onFruitDetonated(int delay, FigureDetonation info, Point point, Cell cell, bool is_neighboor)
    {
        return true;
    }

    protected virtual Fruit createFruit()
    {
        // Each created fruit takes a fresh id from the algorithm, color 0 and the configured type.
        int id = algorithm.NextID;
        int color = 0;
        int i_type = config.fruitType;
        return new Fruit(id, color, i_type, 0);
    }

    /* Utility function */

    public void addFruit(int delay, FigureDetonation info, Point point, Cell cell)
    {
        // Needs standartCombinations, which is only set once init has run.
        standartCombinations.addCustomFruit(createFruit(), delay, info, point, cell);
    }

    /* -----------------*/

    FruitDetonationResult detonateFruit(int delay, FigureDetonation info, Point point, Cell cell, bool is_neighboor)
    {

        /* Filter*/
        if (is_neighboor && !config.detonateAsNeigboor)
        {
            return null;
        }

        if (Cell.hasFruit(cell))
        {
            var fruit = cell.fruit;
            // Only fruit of the configured type is handled here; any other fruit falls through to
            // the null return.
            if (fruit.type == config.fruitType)
            {
                // Add task 
                if (config.aim != null)
                {
                    int tag = 0;
                    if (config.taskTag_color)
                    {
                        tag = fruit.color;
                    }
                    else if (config.taskTag_lineDirection)
                    {
                        tag = fruit.lineDirection;
                    }

                    core.aims.onAimIsCollected(delay, info, point, config.aim.taskType, tag);
                }

                // The result below is built whether or not the hook allowed removal.
                if (this.onFruitDetonated(delay, info, point, cell, is_neighboor))
                {
                    standartCombinations.removePointFruit(delay, info, point);
                }
                var result = standartCombinations.createFruitNormalResult(fruit, delay);
                // Whether the cell's bottom layer is also removed comes from the config, which
                // defaults to true.
                result.removeBottomLayer = config.removeBottomLayers;
                return result;
            }
        }
        return null;
    }

    public override List<FruitDetonationCalculator> getCalculatorFruit()
    {
        // With detonation turned off this returns null rather than an empty list.
        if (config.allowDetonation)
        {
            List<FruitDetonationCalculator> calculators = new List<FruitDetonationCalculator>();
            calculators.Add(detonateFruit);

            return calculators;
        }
        return null;
    }

    public override List<AnimationExtension> getAnimationExtensions()
    {
        List<AnimationExtension> animations = new List<AnimationExtension>();
        animations.Add(new CustomFruit_BasicAnimation(config));
        return animations;
    }

    public override int getId()
    {
        return config.extensionId;
    }
}

public class CustomFruit_BasicAnimation : BasicAnimationExtension
{
    CustomFruit_Prefab prefab;
    CustomFruit_Config config;
    int fruitType;

    public CustomFruit_BasicAnimation(CustomFruit_Config config)
    {
        this.config = config;
        fruitType = config.fruitType;
    }

    public override void init()
    {
        // The prefab must be registered under featureName, since every sprite and sound lookup
        // below goes through it.
        prefab = parent.getExtensionPrefab<CustomFruit_Prefab>(config.featureName);
    }

    private TableSprite createFruit(Fruit fruit, Point p, DrawZone zone)
    {
        // Fruit of any other type gets null here, so this creator only ever draws its own type.
        if (fruit.type == fruitType)
        {
            int zindex = config.zindex;
            var sprite = prefab.getFruitSprite(fruit);

            return parent.createFruitTexture(sprite, p, fruit, zindex, zone);
        }
        return null;
    }

    private AudioClip getDetonateFruitSound(Fruit fruit)
    {
        if (fruit.type == fruitType)
        {
            return prefab.getDetonateSound(fruit);
        }
        return null;
    }

    private AudioClip getCreateFruitSound(Fruit fruit)
    {
        if (fruit.type == fruitType)
        {
            return prefab.getCreateSound(fruit);
        }
        return null;
    }

    public override List<FruitSound> getDetonateFruitSounds()
    {
        // The sound callback is offered only when the prefab actually holds detonate clips;
        // otherwise the method returns null.
        if (prefab.detonateSounds != null && prefab.detonateSounds.Count > 0)
        {
            var lists = new List<FruitSound>(); 
            lists.Add(getDetonateFruitSound);
            return lists;
        }
        return null;
    }

    public override List<FruitSound> getCreateFruitSounds()
    {
        if (prefab.createSounds != null && prefab.createSounds.Count > 0)
        {
            var lists = new List<FruitSound>(); 
            lists.Add(getCreateFruitSound);
            return lists;
        }
        return null;
    }

    public override List<FruitSpriteCreator> getFruitCreators()
    {
        var lists = new List<FruitSpriteCreator>();
        lists.Add(createFruit);
        return lists;
    }
}
