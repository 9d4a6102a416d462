/*
 * Finishes every animation at once by calling the end callback, and sums solver-reported scores
 * until collectScore zeroes them.
 */
using UnityEngine;

public class ConsoleAnimation : AnimationInterface
{
	public int score;

	CallbackVoid on_end;

	public void collectScore()
	{
		score = 0;
	}

	public override void setAnimationEndCallback (CallbackVoid callback)
	{
		this.on_end = callback;
	}

	public override void startAnimation ()
	{
		on_end ();
	}

	public override void addScoreSolver (int score)
	{
		this.score += score;
	}
}
