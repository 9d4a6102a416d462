/*
 * Handles the detonation of plain fruit. normalFruit clears a hit Normal fruit, puts any pending
 * replacement back into the cell, picks a sound id from the combo iteration and queues a
 * DetonateNormal animation through removePointAsNormalFruit. The constructor registers the
 * instance on the shared ComboUtils as normalFruit, which is how Default_SuperFruit reaches
 * removePointAsNormalFruit. applyBombBooster runs a one-point detonation and sends it straight to
 * animation.
 */
using UnityEngine;

public class Default_NormalFruit
{
    private ComboUtils comboUtils;
    /// <summary>
    /// Upper bound for normalSoundId, so later combo iterations reuse the last sound.
    /// </summary>
    private const int MaxNormalSoundId = 8;
    /// <summary>
    /// Time of normal fruit detonation.
    /// </summary>
    public const int DetonationTime = 180;

    public Default_NormalFruit(Algorithm algorithm, ComboUtils comboUtils)
    {
        this.comboUtils = comboUtils;
		this.comboUtils.normalFruit = this;
    }

    /// <summary>
    /// Queues a DetonateNormal state change that lasts DetonationTime and starts after delay. A
    /// fresh Default_DetonateInfo is used when the caller passes none.
    /// </summary>
    public void removePointAsNormalFruit(int delay, FigureDetonation info, Point point, Fruit f, Default_DetonateInfo detonation_info = null)
    {
		if (detonation_info == null) {
			detonation_info = new Default_DetonateInfo ();
		}

        var action = StateChange.create(
            DefaultFruitStates.DetonateNormal,
            point,
            DetonationTime,
            delay,
            f.ID, detonation_info);
        info.addAnimationAction(point, action);
    }

	public FruitDetonationResult normalFruit(int delay, FigureDetonation info, Point point, Cell cell, bool is_neighboor)
	{
		// Hits that arrive as a neighbour of a detonation never affect a plain fruit.
		if (is_neighboor) return null;

		var fruit = cell.fruit;
        if (fruit.type == FruitType.Normal)
        {
			cell.fruit = null;

			var iteration = comboUtils.getIterationCoeficient();
            info.addFigureScore(0 * iteration);

            var detonation_info = new Default_DetonateInfo();

            var replacement = info.getReplacementFruit(point);
            if (replacement != null)
            {
                detonation_info.replacementFruit = replacement;
                detonation_info.normalSoundId = 0;

				// special case weird to predict solver, when
				// fruit is replaced after detonation block
				// was created
				cell.fruit = replacement;
            }
            else
            {
                // The sound id follows the combo iteration and is capped: iteration 3 gives 3 and
                // iteration 11 gives 8. A replaced fruit always plays id 0.
                detonation_info.normalSoundId = iteration;
                if (detonation_info.normalSoundId > MaxNormalSoundId)
                {
                    detonation_info.normalSoundId = MaxNormalSoundId;
                }
            }

            removePointAsNormalFruit(delay, info, point, fruit, detonation_info);

            comboUtils.core.aims.onAimIsCollected(delay, info, point, comboUtils.Task_AimFruits, fruit.color);
			return comboUtils.createFruitNormalResult(fruit, delay);
        }

        return null;
    }

	public void applyBombBooster(Point p) {
		FigureDetonation info = FigureDetonation.createFromPoint(p);

		// The point is processed first so that the batch sent to animation holds this point's
		// actions.
		comboUtils.core.calculateDetonation.processFigurePoint(info, p, 0, 0);
		comboUtils.core.calculateDetonation.sendToAnimation(info, 0);
	}
}
