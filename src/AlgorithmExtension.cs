/*
 * Base class for plug-in rules added to an Algorithm. Every hook getter returns null and every
 * notification does nothing, so a subclass overrides only what it supplies, and Algorithm skips
 * the null lists. Ids come from a static counter shared by all subclasses.
 */
using System.Collections.Generic;

public class AlgorithmExtension
{
    public Algorithm algorithm;

    /// <summary>
    /// Starts at 1, so assigned ids are never 0, the value getId returns for extensions that stay
    /// out of the lookup map.
    /// </summary>
    static private int NextExtensionId = 1;

    static public int assignExtensionID() {

        int result = NextExtensionId;
        NextExtensionId++;

        return result;
    }

    /// <summary>
    /// Returning 0 keeps the extension out of Algorithm's id map; a subclass that returns an id
    /// from assignExtensionID can be found through getExtension.
    /// </summary>
    public virtual int getId() {

        return 0;
    }

    /// <summary>
    /// Algorithm calls this before init, so algorithm is already set when init runs.
    /// </summary>
    public void setAlgorithm(Algorithm algorithm)
	{
        this.algorithm = algorithm;
	}

    public virtual void onAnimationCalculationEnded() {}

    public virtual void init() {}

    public virtual List<SwipeComboProcessor> getSwipeCombos()
    {
        return null;
    }

    public virtual List<PlaceSpecialFruitsInFigure> getSpecialFruitsPlacer()
    {
        return null;
    }

    public virtual List<DetonationStartCallback> getDetonationStartCallbacks()
    {
        return null;
    }

    public virtual List<DetonationFinishedCallback> getDetonationFinishedCallbacks()
    {
        return null;
    }
    
    public virtual List<DetonationStepCallback> getDetonationStepCallbacks()
    {
        return null;
    }
    
    public virtual List<FruitDetonationCalculator> getCalculatorFruit()
    {
        return null;
    }

    public virtual List<FruitDetonationCalculator> getCalculatorConditionFruits()
    {
        return null;
    }
    public virtual bool detonateConditionalFruit(int delay, Point point, Cell cell)
    {
        return false;
    }

    public virtual List<LayerDetonationCalculator> getBottomLayersCalculator()
    {
        return null;
    }

    public virtual List<LayerDetonationCalculator> getTopLayersCalculator()
    {
        return null;
    }

    public virtual void destroy() {}

    public virtual List<AnimationExtension> getAnimationExtensions() {

        return null;
    }

    public virtual List<TimedCallback> hooksBeforeAnimationStart() {

        return null;
    }

    public virtual List<CallbackVoid> hooksPredefinedFruitsAdded() {

        return null;
    }

    public virtual void setUserInput(UserInput input) {}

    public virtual List<BoosterCallback> getApplyBooster() {

        return null;
    }
}
