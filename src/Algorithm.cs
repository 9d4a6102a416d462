/*
 * Builds the per-level rule engine. The constructor asks the feature manager for the level's
 * algorithm extensions and registers each one, copying every hook list an extension offers into
 * the shared public lists that other code iterates. Extensions with a nonzero id are also kept in
 * a map, so other extensions can find them through getExtension. The task planner gets a
 * back-reference to this object. startAnimation runs the before-animation hooks with the planner's
 * last end frame before handing off to the planner. setAnimation comes after construction, since
 * it passes the already collected animation extensions on to the view.
 */
using System.Collections.Generic;
using UnityEngine;

public class Algorithm
{
    public delegate List<T> DelegateList<T>();
    public LevelInfo                            level_info;
    public Table                                table;
    public AnimationInterface                   animation;
    /// <summary>
    /// All registered extensions in registration order; used to pass on user input and the
    /// animation-calculation-ended notice.
    /// </summary>
    private List<AlgorithmExtension>            extensions          = new List<AlgorithmExtension>();
    /// <summary>
    /// Holds only extensions whose getId is nonzero; a later extension with the same id replaces
    /// the earlier entry.
    /// </summary>
    private Dictionary<int, AlgorithmExtension> extensionsMap       = new Dictionary<int, AlgorithmExtension> ();
    public List<SwipeComboProcessor>            swipeComboProcessors= new List<SwipeComboProcessor> ();
    public List<LayerDetonationCalculator>      calculatorBottomLayers = new List<LayerDetonationCalculator>();
    public List<LayerDetonationCalculator>      calculatorTopLayers   = new List<LayerDetonationCalculator>();
    public List<FruitDetonationCalculator>      calculatorFruit     = new List<FruitDetonationCalculator>();
    public List<FruitDetonationCalculator>      calculatorConditionalFruit  = new List<FruitDetonationCalculator>();
    public List<DetonationStartCallback>        callbacksDetonationStart = new List<DetonationStartCallback>();
    public List<DetonationFinishedCallback>     callbacksDetonationFinish = new List<DetonationFinishedCallback>();
    public List<DetonationStepCallback>         callbacksDetonationStep = new List<DetonationStepCallback> ();
    public List<CallbackVoid>                   hooksPredefinedFruitsAdded = new List<CallbackVoid>();
    public List<PlaceSpecialFruitsInFigure>     specialFruitsCreators = new List<PlaceSpecialFruitsInFigure> ();
    public List<AnimationExtension>             animationExtensions = new List<AnimationExtension> ();
    public List<TimedCallback>                  hooksBeforeAnimationStart = new List<TimedCallback> ();
    public List<BoosterCallback>                getBoosterCallback  = new List<BoosterCallback>();
    public TaskPlanner                          taskPlanner         = new TaskPlanner ();
    /// <summary>
    /// Starts at 10000; each NextID read returns the current value and then advances it, so the
    /// first two reads give 10000 and 10001.
    /// </summary>
    private int                                 _NextID             = 10000;

    public Algorithm(Table table_, LevelInfo level_info_)
    {
        level_info          = level_info_;
        table               = table_;
        taskPlanner.algorithm   = this;

        // Registration follows this list's order, which matters because each extension's init runs
        // before later ones are registered.
        List<AlgorithmExtension> list = FeatureManager.Instance.getAlgorithmExtensions(level_info);
        foreach (AlgorithmExtension extention in list) {

            registerAlgorithmExtention(extention);
        }

        Debug.Log("AlgorithmExtensions Registered = " + list.Count);
    }

    public int NextID {

        get {
            return _NextID++;
        }
    }

    /// <summary>
    /// Calls the getter once and appends its items; a null result, which every AlgorithmExtension
    /// default returns, adds nothing.
    /// </summary>
    static public void appendList<T>(List<T> destination, Algorithm.DelegateList<T> fn) {

        List<T> list = fn ();
        if (list != null) {

            destination.AddRange(list);
        }
    }

    /// <summary>
    /// The extension gets its algorithm and runs init before its lists are collected and before it
    /// enters extensionsMap, so during init getExtension finds only extensions registered earlier,
    /// never this one or later ones.
    /// </summary>
    private void registerAlgorithmExtention(AlgorithmExtension extension) {

        extension.setAlgorithm (this);
        extension.init ();

        appendList<SwipeComboProcessor> (swipeComboProcessors, extension.getSwipeCombos);
        appendList<FruitDetonationCalculator> (calculatorFruit, extension.getCalculatorFruit);
        appendList<FruitDetonationCalculator> (calculatorConditionalFruit, extension.getCalculatorConditionFruits);

        appendList<LayerDetonationCalculator>(calculatorTopLayers, extension.getTopLayersCalculator);
        appendList<LayerDetonationCalculator>(calculatorBottomLayers, extension.getBottomLayersCalculator);

        appendList<AnimationExtension> (animationExtensions, extension.getAnimationExtensions);

        appendList<DetonationStartCallback>(callbacksDetonationStart, extension.getDetonationStartCallbacks);
        appendList<DetonationFinishedCallback>(callbacksDetonationFinish, extension.getDetonationFinishedCallbacks);
        appendList<DetonationStepCallback>(callbacksDetonationStep, extension.getDetonationStepCallbacks);

        appendList<PlaceSpecialFruitsInFigure> (specialFruitsCreators, extension.getSpecialFruitsPlacer);

        appendList<TimedCallback> (hooksBeforeAnimationStart, extension.hooksBeforeAnimationStart);

        appendList<BoosterCallback> (getBoosterCallback, extension.getApplyBooster);

        appendList<CallbackVoid> (hooksPredefinedFruitsAdded, extension.hooksPredefinedFruitsAdded);

        int id = extension.getId ();
        if (id != 0) {

            extensionsMap [id] = extension;
        }

        extensions.Add (extension);
    }

    /// <summary>
    /// Returns null when the id is absent, or when the stored extension is not a T, since the cast
    /// uses as.
    /// </summary>
    public T getExtension<T>(int id) where T : class
    {
        if (extensionsMap.ContainsKey (id)) {

            return extensionsMap [id] as T;
        }

        return null;
    }

    public void setUserInput(UserInput input) {

        foreach (AlgorithmExtension extension in extensions) {

            extension.setUserInput (input);
        }
    }

	public void startAnimation()
	{
        // Read before taskPlanner.startAnimation, which resets the planner's end frame to 0 after
        // starting playback.
        int last_task_end_time = taskPlanner.getLastTaskEndTime();
        foreach (TimedCallback callback in hooksBeforeAnimationStart) {

            callback (last_task_end_time);
        }

        taskPlanner.startAnimation ();
	}

    public void setAnimation(AnimationInterface animation)
    {
        this.animation = animation;
        // Passes the list collected during registration, so the view gets animation extensions
        // only from extensions registered in the constructor.
        animation.registerExtensions (animationExtensions);
    }

    public void onAnimationCalculationEnded() {

        foreach (AlgorithmExtension extension in extensions) {

            extension.onAnimationCalculationEnded ();
        }
    }

    /// <summary>
    /// Drops only these three references; the collected hook lists and the extensions stay in
    /// place.
    /// </summary>
    public void destroy() {

        level_info  = null;
        table       = null;
        animation   = null;
    }
}
