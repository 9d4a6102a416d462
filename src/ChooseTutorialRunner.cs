/// <summary>
/// Pairs a test of whether a tutorial is due for the next level id with the routine that runs it
/// and then calls back.
/// </summary>
public class ChooseTutorialRunner
{
    public delegate bool Checker(int next_level_id);
    public delegate void Runner(ChooseLevelScene scene, CallbackVoid callback);

    public Checker isTimeForTutorial;
    public Runner startTutorial;

    public ChooseTutorialRunner(Runner startTutorial, Checker isTimeForTutorial)
    {
        this.isTimeForTutorial = isTimeForTutorial;
        this.startTutorial = startTutorial;
    }
}
