using System;

public class Core_GameRunner
{
    private Algorithm algorithm;
    private ShuffleMatch3Core core;

    /// <summary> true во время выполнения splice() </summary>
    public bool calculationActive;

    /// <summary> true если после матчей не было добавления новых фруктов, применение бонусного очка производится после анимации</summary>
    private bool bonus_score_added = false;

    /// <summary> true после выполнения основной задачи уровня? (если бонусное очко сработает то не пройдет проверка i_task.isTaskDone())</summary>
    public bool mainLevelFinished;

    private bool game_started = false;

    public void init(ShuffleMatch3Core core)
    {
        this.algorithm = core.algorithm;
        this.core = core;
    }

    /// <summary> вызывается в Start() до заполнения поля  </summary>
    public void prepareForGame()
    {
        if (core.boosters.starting_boosters.Contains(Booster.Start_Moves5))
        {
            core.game_status.addMoves(5);
        }

        core.fruitSpawn.fillTableOnStart();
    }

    /// <summary>
    /// сценарий: calculateSwipeAnimation <br/>
    /// сценарий: calculatePrimarlyDetonation <br/>
    /// сценарий: calculateComboAnimation <br/>
    /// сценарий: calculateDetonation <br/>
    /// </summary>
    public void startAnimationCalculation()
    {
        if (!calculationActive)
        {
            if (!core.solver.isSolverStatisticsMode)
                algorithm.animation.signalAnimationStarted.Invoke();
            calculationActive = true;
        }
        else
        {
            UnityEngine.Debug.LogWarning("The calculation is already running");
        }
    }

    private bool isGameTaskFinished()
    {
        return core.game_status.isTaskDone();
    }


    public void onAnimationEnd()
    {
        if (bonus_score_added)
        {
            if (!core.solver.isSolverStatisticsMode)
                core.signalBonusScoreAdded.Invoke();
        }
        else
        {
            if (!core.solver.isSolverStatisticsMode)
                algorithm.animation.signalAnimationFinished.Invoke();

            if (isGameEnd())
            {
                endTheGame();
            }
            else
            {
                algorithm.animation.showHint();
            }
        }
    }

    private void endTheGame()
    {
        core.input.stopTrackingTouch();
        bool win = isWin();

        if (!core.solver.isSolverStatisticsMode)
        {
            if (win)
            {
                core.signalWin.Invoke();
            }
            else
            {
                core.signalLose.Invoke();
            }
        }
    }

    private bool isWin()
    {
        return isGameTaskFinished();
    }

    /// <summary> 
    /// Set * Show * the bonus score animation and signal the animation end.<para/>
    /// signalBonusScoreAdded() signal is send with no delay
    /// onAnimationEnd() gets the signal when animation is over
    /// </summary>
    public void addBonusScore()
    {
        bonus_score_added = true;
        mainLevelFinished = true;
        core.detonation.addBonusScore();
    }

    public void startGame()
    {
        if (game_started) return;
        game_started = true;
        core.detonation.prepareForDetonation(1);
        core.detonation.startDetonation(false, true, false, null, null, false, false, 0);
    }

    public bool isGameEnd()
    {
        if (core.solver.isSolverStatisticsMode)
            return false;
        if (core.game_status.moves == 0)
        {
            return true;
        }
        else
        {
            return isGameTaskFinished();
        }
    }

    public void onUserAction()
    {
        if (!core.solver.isSolverStatisticsMode)
            core.signalSwipe.Invoke();
    }

    public void onNoMoreMoves()
    {
        if (!core.solver.isSolverStatisticsMode)
            core.signalLoseNoMoves.Invoke();
    }

    public void useMove()
    {
        if (!core.solver.isSolverStatisticsMode)
            core.game_status.subtractMoves(1);
    }

    public void onAnimationCalculationEnded()
    {
        calculationActive = false;
    }

    public void setAnimation(AnimationInterface animation)
    {
        algorithm.setAnimation(animation);
        animation.setTable(core.algorithm.table, core.level_info);

        animation.setAnimationEndCallback(new CallbackVoid(onAnimationEnd));
        animation.setGameStatus(core.game_status);
    }

    public void addAdditionalMoves(int moves)
    {
        core.game_status.addMoves(moves);
        core.input.user_input.startTrackingTouch();
    }
}
