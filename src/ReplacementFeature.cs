/*
 * Enables the features a level needs for its replacement pairs. For each pair, enableOneFeature
 * maps Chocolate, Gum, Beton, Grate and Spiral to their feature names and enables that feature on
 * the level. Striped, super and bomb replacements return early, since they use standard fruits,
 * and any other type enables nothing.
 */
using System.Collections.Generic;

public class ReplacementFeature 
{
    public ReplacementFeature()
    {
    }

    private static void enableOneFeature(LevelInfo self, Replacement type)
    {
        if (type == Replacement.StripedFruit || type == Replacement.SuperFruit || type == Replacement.Bomb)
        {
            return;
        }
        
        if (type == Replacement.Chocolate)
        {
            FeatureManager.Instance.enableFeature(self, ChocolateFeature.FeatureName);
        }
        else if (type == Replacement.Gum)
        {
            FeatureManager.Instance.enableFeature(self, GumFeature.FeatureName);
        }
        else if (type == Replacement.Beton)
        {
            FeatureManager.Instance.enableFeature(self, BetonFeature.FeatureName); 
        }
        else if (type == Replacement.Grate)
        {
            FeatureManager.Instance.enableFeature(self, GrateFeature.FeatureName); 
        }
        else if (type == Replacement.Spiral)
        {
            FeatureManager.Instance.enableFeature(self, SpiralFeature.FeatureName); 
        }
    }

    public static void enableFeature(LevelInfo self, List<ReplacementPair> list)
    {
        foreach (var pair in list)
        {
            enableOneFeature(self, pair.type);
        }
    }
}
