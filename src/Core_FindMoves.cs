/*
 * Gets possible moves from FindMoves. Unless the solver runs in statistics mode, it shuffles the
 * board when no move exists, or else scores each move and passes a randomly chosen best one to the
 * animation as a hint.
 */
using System.Collections.Generic;

public class Core_FindMoves
{
    private Algorithm algorithm;
    private ShuffleMatch3Core core;

    /// <summary>
    /// фиксирует список найденных ходов упорядоченных по очкам, содержит исходные объекты из FindMoves.cs
    /// </summary>
    public List<GameMove> moves;

    FindMoves solver;

    public void init(ShuffleMatch3Core core)
    {
        algorithm = core.algorithm;
        this.core = core;
        solver = new FindMoves(this.core);
    }

    public List<GameMove> getAllPossibleMoves()
    {
        return solver.getAllPosibleMoves(algorithm.table);
    }

    /// <summary>
    /// фиксирет расчет подсказки. запускает перемешивание если нет возможных ходов
    /// </summary>
    public void findPossibleMoves()
    {
        if (core.solver.isSolverStatisticsMode)
            return;

        List<GameMove> result = getAllPossibleMoves();
        if (result.Count == 0)
        {
            core.shuffle.shuffle(false, false);
        }
        else
        {
            moves = result;

            foreach (GameMove move in moves)
            {
                setMoveScore(move);
            }
            // The score is 10 for a combo plus one per entry in detonate, so a combo detonating 3
            // scores 13 and beats a plain move detonating 5. Every move tied at the maximum is a
            // candidate for the random hint.
            int max = result[0].score;
            foreach (GameMove move in moves)
            {
                if (move.score > max)
                    max = move.score;
            }
            List<GameMove> best = new List<GameMove>();
            foreach (GameMove move in moves)
            {
                if (move.score == max)
                    best.Add(move);
            }
            GameMove inactive_hint = URandom.getArrayRandomElement(best);
            algorithm.animation.setHintInfo(inactive_hint);
        }
    }

    private void setMoveScore(GameMove move)
    {
        int score = 0;
        if (move.combo) score += 10;
        score += move.detonate.Count;
        move.score = score;
    }
}
