/*
 * Places a random replacement on a detonated cell. applyReplacement picks one ReplacementPair and
 * rolls a layer count, then applyReplacementPoint places the matching content through other
 * extensions. Layer types go through the Layers_AlgorithmExtension found by each feature's
 * extension ID, special fruits through DefaultSwipeCombos, and Spiral through its custom fruit
 * extension. These are looked up at call time, except core and standartCombinations, which init
 * sets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Replacement_AlgorithmExtension : AlgorithmExtension
{
    private int extensionId;
    private List<ReplacementPair> replacements;
    public ShuffleMatch3Core core;
    public DefaultSwipeCombos standartCombinations;

    public Replacement_AlgorithmExtension(int extensionId, List<ReplacementPair> replacements)
    {
        this.extensionId = extensionId;
        this.replacements = replacements;
    }

    public override void init()
    {
        core = algorithm.getExtension<ShuffleMatch3Core>(ShuffleMatch3Core.ID);
        standartCombinations = algorithm.getExtension<DefaultSwipeCombos>(DefaultSwipeCombos.ID);
    }

    private void addLayers(int extension_id, bool create_fruit, int layers, int delay, FigureDetonation info, Point point, Cell cell)
    {
        // Grate and Gum pass true here, so the cell gets a random Normal fruit before the layer is
        // added on top.
        if (create_fruit)
        {
            addStandartFruit(StandartFruitType.Normal, delay, info, point, cell);
        }

        var extension = algorithm.getExtension<Layers_AlgorithmExtension>(extension_id);
        extension.addLayerSinglePoint(delay, info, point, cell, layers, !extension.rules.allowFruitBelow, false);
    }

    private void addStandartFruit(int fruit_type, int delay, FigureDetonation info, Point point, Cell cell)
    {
        standartCombinations.addRandomFruit(fruit_type, delay, info, point, cell);
    }

    private void addCustomFruit(int extension_id, int delay, FigureDetonation info, Point point, Cell cell)
    {
        var custom_fruit = algorithm.getExtension<CustomFruit_AlgorithmExtension>(extension_id);
        custom_fruit.addFruit(delay, info, point, cell);
    }

    private void applyReplacementPoint(Replacement type, int layers, int delay, FigureDetonation info, Point point, Cell cell)
    {
        if (core.solver.isSolverStatisticsMode)
        {
            // In solver statistics mode, every type is replaced by a plain fruit with colour 0 and
            // type 0, and no layers are added.
            standartCombinations.addCustomFruit(new Fruit(algorithm.NextID, 0, 0, 0), delay, info, point, cell);
            return;
        } 
        
        if (type == Replacement.Beton)
        {
            addLayers(BetonFeature.AlgorithmExtensionId, false, layers, delay, info, point, cell);
        }
        else if (type == Replacement.Chocolate)
        {
            addLayers(ChocolateFeature.AlgorithmExtensionId, false, layers, delay, info, point, cell);
        }
        else if (type == Replacement.Grate)
        {
            addLayers(GrateFeature.AlgorithmExtensionId, true, layers, delay, info, point, cell);
        }
        else if (type == Replacement.Gum)
        {
            addLayers(GumFeature.AlgorithmExtensionId, true, layers, delay, info, point, cell);
        }
        else if (type == Replacement.Bomb)
        {
            addStandartFruit(StandartFruitType.Bomb, delay, info, point, cell);
        }
        else if (type == Replacement.StripedFruit)
        {
            addStandartFruit(StandartFruitType.Line, delay, info, point, cell);
        }
        else if (type == Replacement.SuperFruit)
        {
            addStandartFruit(StandartFruitType.Super, delay, info, point, cell);
        }
        else if (type == Replacement.Spiral)
        {
            addCustomFruit(SpiralFeature.FruitAlgrorithmExtensionId, delay, info, point, cell);
        }
    }

    public void applyReplacement(int delay, FigureDetonation info, Point point, Cell cell)
    {
        var pair = URandom.getArrayRandomElement(replacements);
        var layers = pair.layers;
        // A count above 1 is treated as a maximum. Random.Range with int bounds excludes the upper
        // bound, so layers 3 gives 1, 2 or 3, while counts of 0 or 1 pass through unchanged.
        if (layers > 1)
        {
            layers = UnityEngine.Random.Range(1, layers + 1);
        }
        applyReplacementPoint(pair.type, layers, delay, info, point, cell);
    }

    public override int getId()
    {
        return extensionId;
    }
}
