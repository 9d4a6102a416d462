/*
 * When the animator leaves the attached state, this behaviour tells the parent ScoreAim that its
 * hide has finished.
 */
using UnityEngine;
public class AimPartDestroyOnEnd : StateMachineBehaviour {

	public ScoreAim parent;

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		parent.onHideFinished();
	}

}
