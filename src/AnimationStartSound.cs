/*
 * Plays the assigned clip through NGUITools whenever the animator enters the attached state.
 */
using UnityEngine;


public class AnimationStartSound : StateMachineBehaviour
{
    public AudioClip sound;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        NGUITools.PlaySound(sound);
    }
}
