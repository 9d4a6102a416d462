/*
 * Holds a game session's score, remaining moves and aim list, and raises a signal after each
 * score, move or task change. Score and moves are stored XORed with a fixed constant and recovered
 * by the same XOR on read, since x ^ K ^ K equals x. setLevelInfo must run before the task
 * methods, which use the tasks field it fills.
 */
using UnityEngine.Events;

public class SignalIntInt : UnityEvent<int, int> { }

public class GameStatus
{
    public const int        MaxScore = 150;
    private const int       KEY      = 0x010A40B5;
    private int             _moves;
    private int             _score;

    public AimList          tasks;
    
    public SignalInt        signalScoreChanged  = new SignalInt ();
    public SignalInt        signalMovesChanged  = new SignalInt ();
    public SignalIntInt     signalTaskChanged   = new SignalIntInt ();

    public int score {
        get {
            return _score ^ KEY;
        }

        set {
            _score = value ^ KEY;
        }
    }

    public int moves
    {
        get
        {
            return _moves ^ KEY;
        }

        set
        {
            _moves = value ^ KEY;
        }
    }

    public GameStatus()
    {
        score = 0;
        moves = 0;
    }

    public void addMoves(int quantity)
    {
        moves += quantity;
        signalMovesChanged.Invoke (moves);
    }

    /// <summary>
    /// Clamps at zero: 3 moves minus 5 leaves 0, and the signal reports 0.
    /// </summary>
    public void subtractMoves(int quantity)
    {
        moves -= quantity;
        if (moves < 0) {
            moves = 0;
        }

        signalMovesChanged.Invoke (moves);
    }

    public void setLevelInfo(LevelInfo level)
    {
        moves   = level.moves;
        tasks   = level.tasks.clone ();
        tasks.start ();
    }

    public bool isTaskDone()
    {
        return tasks.isFinished ();
    }

    public void addScore(int score)
    {
        // Capped at MaxScore: 140 plus 20 gives 160, which is stored as 150.
        this.score += score;

        if(this.score > MaxScore)
		{
			this.score = MaxScore;
		}

        signalScoreChanged.Invoke (this.score);

    }

    public void changeTaskQuantity(int task_id, int diff, bool signal)
    {
        // With signal false, the quantity changes and no signal is raised. With signal true, only
        // the signal is raised and the list is left as it is.
        if (! signal) {

            tasks.changeQuantity (task_id, diff);
        } else {

            signalTaskChanged.Invoke (task_id, diff);
        }
    }

    public AimPart getTotalAimLeft() {

        if (tasks.multitask) {

            return tasks.getGeneralAimInfo();
        }

        int left_tasks_num = tasks.getAimsLeft();
        // When exactly one aim is left, that aim's part is returned; any other count, including
        // zero, goes to createOrdersAimsInfo.
        if (left_tasks_num == 1) {
            
			return tasks.getNextAimPart();
		}
        
		return tasks.createOrdersAimsInfo(left_tasks_num);
    }

    public GameStatus clone() {

        // The initializer runs after the constructor, so the copy gets new signals with no
        // listeners and a cloned task list.
        return new GameStatus {
            score   = score,
            moves   = moves,
            tasks   = tasks.clone()
        };
    }
}
