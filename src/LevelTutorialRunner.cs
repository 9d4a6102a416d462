/*
 * Pairs a tutorial start action with a check of whether the tutorial should run now. When no
 * checker is given, it substitutes one that always returns true.
 */
using UnityEngine;

public class LevelTutorialRunner {

    public delegate bool Checker(LevelScene scene);
    public Checker isTimeForTutorial;

    public delegate void Runner(LevelScene scene);
    public Runner startTutorial;

    public LevelTutorialRunner(Runner startTutorial, Checker isTimeForTutorial = null) {
        if (isTimeForTutorial == null) {
            isTimeForTutorial = (scene) => { return true; };
        }
        this.isTimeForTutorial = isTimeForTutorial;
        this.startTutorial = startTutorial;
    }
}
