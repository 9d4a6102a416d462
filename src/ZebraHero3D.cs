/*
 * Zebra hero that maps abstract Actions to animator triggers and handles player requests. An idle
 * zebra answers a ZebraAvairy click with an approach-and-interact action picked at random between
 * voice and play, and reports false for other clicks. Self-relax requests run one of two timed
 * relax actions, and resetActions sends the animator back toward idle-walking.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Isometry;

public class ZebraHero3D : Hero3D
{
    /// <summary>
    /// Holds Self_Relax twice and nothing more; the static list is shared with every caller.
    /// </summary>
    static List<ClickActionCategory> zebraActions = new List<ClickActionCategory>
    {
        ClickActionCategory.Self_Relax,
        ClickActionCategory.Self_Relax
    };

    /// <summary>
    /// Hashed once so the animator is addressed by int IDs; the state name includes its layer.
    /// </summary>
    static int Trigger_AnimalVoice = Animator.StringToHash("voice");
    static int Trigger_Relax1 = Animator.StringToHash("relax1");
    static int Trigger_Relax2 = Animator.StringToHash("relax2");
    static int Trigger_Play = Animator.StringToHash("play");
    static int Trigger_Reset = Animator.StringToHash("reset");
    static int State_IdleWalking = Animator.StringToHash("Base.idle-walking");

    public override void resetActions()
    {
        // Reset is only sent when away from idle-walking, since a Unity trigger persists until a
        // transition consumes it.
        if (!isStateActive(State_IdleWalking))
            walkContorller.animator.SetTrigger(Trigger_Reset);
    }

    public override void performAction(Action action, CallbackVoid callback)
    {
        switch (action)
        {
            // None resets and completes immediately; unlisted Actions complete immediately without
            // any trigger.
            case Action.None: resetActions(); callback(); return;
            case Action.AnimalVoice: startActionByTrigger(Trigger_AnimalVoice, callback); return;
            case Action.Relax1: startActionByTrigger(Trigger_Relax1, callback); return;
            case Action.Relax2: startActionByTrigger(Trigger_Relax2, callback); return;
            case Action.AnimalPlay: startActionByTrigger(Trigger_Play, callback); return;
            default: callback(); return;
        }
    }

    public override void onWorldObjectClick(IsoTransform obj, ClickActionCategory action, CallbackSuccess callback)
    {
        if (isBusy())
        {
            if (null != callback)
                callback(false);
        }
        else
        {
            // Only ZebraAvairy triggers an action; other categories and a busy hero give false to
            // a non-null callback.
            if (action == ClickActionCategory.ZebraAvairy)
                runHeroActionBoolCallback(getRandAction(obj), callback);
            else
            {
                if (null != callback)
                    callback(false);
            }
        }
    }

    public override void onSelfAction(ClickActionCategory action, CallbackSuccess callback)
    {
        if (isBusy())
        {
            if (null != callback)
                callback(false);
        }
        else
        {
            // Self_Relax is the one self-action handled; others report false.
            if (action == ClickActionCategory.Self_Relax)
                runHeroActionBoolCallback(getRelaxAction(), callback);
            else
            {
                if (null != callback)
                    callback(false);
            }
        }
    }

    private HeroAction getVoiceAction(IsoTransform obj)
    {
        return HeroAction_RunAction.approachAndInteract(obj, WalkTargetAction.FaceTarget, Action.AnimalVoice, 2.0f);
    }

    private HeroAction getPlayAction(IsoTransform obj)
    {
        return HeroAction_RunAction.approachAndInteract(obj, WalkTargetAction.FaceTarget, Action.AnimalPlay, 5.0f);
    }

    private HeroAction getRandAction(IsoTransform obj)
    {
        // Random.value is in [0, 1]: above 0.5 picks voice with 2.0f, otherwise play with 5.0f;
        // e.g. 0.9 gives voice.
        return Random.value > 0.5f ? getVoiceAction(obj) : getPlayAction(obj);
    }

    private HeroAction getRelaxAction()
    {
        // Integer Random.Range(0, 2) returns 0 or 1, an even choice between Relax1 (2.1f) and
        // Relax2 (2.3f).
        if (Random.Range(0, 2) > 0)
            return HeroAction_RunAction.createWithTime(Action.Relax1, 2.1f);
        else
            return HeroAction_RunAction.createWithTime(Action.Relax2, 2.3f);
    }

    public override bool canReactToAction(ClickActionCategory action)
    {
        // Returns true only for ZebraAvairy, matching the click handler.
        if (action == ClickActionCategory.ZebraAvairy)
        {
            return true;
        }
        return false;
    }

    public override List<ClickActionCategory> getSelfPerformingActions()
    {
        return zebraActions;
    }
}
