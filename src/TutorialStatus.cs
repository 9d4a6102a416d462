/*
 * Logs a tutorial's start, its steps and its finish to statistics under its id. Step events use
 * the id plus "-Step" and the step number, starting at step 1. moveToStep finishes the current
 * step as passed and starts the next one. Whichever of fullTutorialPassed or fullTutorialSkipped
 * runs first closes the current step and the whole tutorial, and later calls do nothing.
 */
using UnityEngine;


public class TutorialStatus {
    string tutorial_id;
    int active_step = 1;
    bool finished = false;

    public TutorialStatus(string tutorial_id) {
        this.tutorial_id = tutorial_id;
    }

    public void startTutorial() {
        Statistics2.logTutorialStart(tutorial_id);
        _startTutorial();
    }

    void _startTutorial() {
        // Example: id "Intro" at step 2 logs "Intro-Step2".
        string step_name = tutorial_id + "-Step" + active_step;
        Statistics2.logTutorialStart(step_name);
    }

    public int getStep() {
        return active_step;
    }

    void _endTutorial(TutorialState result) {
        string step_name = tutorial_id + "-Step" + active_step;
        Statistics2.logTutorialFinish(step_name, result);
    }

    /// <summary>
    /// Any id is accepted, including the current step's.
    /// </summary>
    public void moveToStep(int id) {


        _endTutorial(TutorialState.Passed);
        active_step = id;
        _startTutorial();
    }

    public void fullTutorialPassed() {
        if (finished)
            return;

        finished = true;
        _endTutorial(TutorialState.Passed);
        Statistics2.logTutorialFinish(tutorial_id, TutorialState.Passed);
    }

    public void fullTutorialSkipped() {
        if (finished)
            return;

        finished = true;
        _endTutorial(TutorialState.Skipped);
        Statistics2.logTutorialFinish(tutorial_id, TutorialState.Skipped);
    }
}
