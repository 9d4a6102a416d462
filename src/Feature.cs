/*
 * Base class for game features: every hook returns null or does nothing by default, and a subclass
 * overrides the maps, level readers, algorithm extensions, id and enable step it provides.
 */
using System.Collections.Generic;

public class Feature
{
    virtual public void init() {}

    virtual public Dictionary<string, int> getColorsMap() {

        return null;
    }

    virtual public Dictionary<string, int> getFruitTypeMap() {

        return null;
    }

    virtual public Dictionary<string, int> getFruitLineDirectionMap() {

        return null;
    }
    virtual public Dictionary<string, int> getAimTaskTagsMap() {

        return null;
    }

    virtual public List<LevelReader> getLevelReaders() {

        return null;
    }

    /// <summary>
    /// Receives the level so a feature can return null for levels that lack it.
    /// </summary>
    virtual public List<AlgorithmExtension> getAlgorithmExtensions(LevelInfo level) {

        return null;
    }

    virtual public string getId() {

        return null;
    }

    virtual public void enableFeature(LevelInfo self) {}
}
