/*
 * Zookeeper hero that turns player clicks and self-action requests into HeroAction sequences, such
 * as walk-then-water, walk-then-sit or walk-then-talk, and runs them through the base class
 * runner. When a timed Action plays, performAction maps it to an animator trigger and, for most
 * actions, makes a held prop such as the broom or book visible. Props stay shown until
 * resetActions hides all five and returns the animator toward idle-walking. A static flag lets the
 * welcome greeting run only once across all instances, on the first onAppear.
 */
using System.Collections.Generic;
using Isometry;
using UnityEngine;

public class ZookeeperHero3D : Hero3D
{
    /// <summary>
    /// Self-action categories offered to callers; Self_Dance is handled by onSelfAction but is not
    /// in this list.
    /// </summary>
    static List<ClickActionCategory> zooKeeperActions = new List<ClickActionCategory>
    {
        ClickActionCategory.Self_Sweep,
        ClickActionCategory.Self_Reading,
        ClickActionCategory.Self_Selfie
    };
   

    /// <summary>
    /// Props toggled by the actions; resetActions dereferences all five and Awake calls it, so each
    /// must be assigned before the component wakes.
    /// </summary>
    public Transform broom = null;
    public Transform wateringCan = null;
    public Transform book = null;
    public Transform tablet = null;
    public Transform monopod = null;

    static int Trigger_Reset = Animator.StringToHash("reset");
    static int Trigger_Welcome = Animator.StringToHash("welcome");
    static int Trigger_Sweeping = Animator.StringToHash("sweeping");
    static int Trigger_Watering = Animator.StringToHash("watering");
    static int Trigger_Reading = Animator.StringToHash("reading");
    static int Trigger_SitRelax = Animator.StringToHash("sit_relax");
    static int Trigger_SitGaming = Animator.StringToHash("sit_gaming");
    static int Trigger_Selfie = Animator.StringToHash("selfie");
    static int Trigger_Dance = Animator.StringToHash("dance");
    static int State_IdleWalking = Animator.StringToHash("Base.idle-walking");

    /// <summary>
    /// Static, so shared by every zookeeper instance: after one instance greets, later onAppear
    /// calls on any instance skip the welcome.
    /// </summary>
    public static bool isWelcomeMade = false;

    void Awake()
    {
        resetActions();
    }

    public override void resetActions()
    {
        // Hides every prop first so one left visible by an earlier action does not carry into the
        // next.
        broom.gameObject.SetActive(false);
        wateringCan.gameObject.SetActive(false);
        book.gameObject.SetActive(false);
        tablet.gameObject.SetActive(false);
        monopod.gameObject.SetActive(false);

        if (!isStateActive(State_IdleWalking))
            walkContorller.animator.SetTrigger(Trigger_Reset);
    }

    private void startSweeping(CallbackVoid callback)
    {
        // Trigger first, then show the prop; it stays visible until resetActions hides it, for
        // example via Action.None.
        startActionByTrigger(Trigger_Sweeping, callback);
        broom.gameObject.SetActive(true);
    }

    private void startWatering(CallbackVoid callback)
    {
        startActionByTrigger(Trigger_Watering, callback);
        wateringCan.gameObject.SetActive(true);
    }

    private void startReading(CallbackVoid callback)
    {
        startActionByTrigger(Trigger_Reading, callback);
        book.gameObject.SetActive(true);
    }

    private void startPlaying(CallbackVoid callback)
    {
        startActionByTrigger(Trigger_SitGaming, callback);
        tablet.gameObject.SetActive(true);
    }

    private void startSelfie(CallbackVoid callback)
    {
        startActionByTrigger(Trigger_Selfie, callback);
        monopod.gameObject.SetActive(true);
    }

    public override void performAction(Action action, CallbackVoid callback)
    {
        if (action == Action.StartSweep)
            startSweeping(callback);
        else if (action == Action.None)
        {
            resetActions();
            callback();
        }
        else if (action == Action.Welcome)
        {
            // Welcome does not go through startActionByTrigger: it sets the trigger directly and
            // completes the callback immediately.
            walkContorller.animator.SetTrigger(Trigger_Welcome);
            callback();
        }
        else if (action == Action.StartWatering)
            startWatering(callback);
        else if (action == Action.Reading)
            startReading(callback);
        else if (action == Action.Sit_Relax)
            startActionByTrigger(Trigger_SitRelax, callback);
        else if (action == Action.Sit_Gaming)
            startPlaying(callback);
        else if (action == Action.Selfie)
            startSelfie(callback);
        else if (action == Action.Dance)
            startActionByTrigger(Trigger_Dance, callback);
        else
            callback();
    }

    public override void onAppear()
    {
        // The flag is set before the action is started, so the greeting is attempted at most once
        // even if running it calls back into onAppear.
        if (!isWelcomeMade)
        {
            isWelcomeMade = true;
            runHeroAction(getWelcomeAction());
        }
    }

    public override void onWorldObjectClick(IsoTransform obj, ClickActionCategory action,
        CallbackSuccess callback)
    {
        if (isBusy())
        {
            if (null != callback)
                callback(false);
        }
        else
        {
            // Bush and Flowers walk over and water with different dialog ids, benches pick their
            // side and sub-action, and the four talk targets walk over and open a dialog batch.
            if (action == ClickActionCategory.Bush)
                runHeroActionBoolCallback(getWateringAction(obj, "hero_bushes_trees"), callback);
            else if (action == ClickActionCategory.Bench_Left || action == ClickActionCategory.Bench_Right)
                performBenchAction(obj, action, callback);
            else if (action == ClickActionCategory.Flowers)
                runHeroActionBoolCallback(getWateringAction(obj, "hero_flowers"), callback);
            else if (action == ClickActionCategory.BirdTree)
                runHeroActionBoolCallback(getGoAndTalkAction(obj, "hero_bird_tree"), callback);
            else if (action == ClickActionCategory.Fountain)
                runHeroActionBoolCallback(getGoAndTalkAction(obj, "hero_fountains"), callback);
            else if (action == ClickActionCategory.Lantern)
                runHeroActionBoolCallback(getGoAndTalkAction(obj, "hero_lantern"), callback);
            else if (action == ClickActionCategory.TicketOffice)
                runHeroActionBoolCallback(getGoAndTalkAction(obj, "hero_ticket_office"), callback);
            else
            {
                Debug.Log("ZooKeeper no reaction " + action);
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
            if (action == ClickActionCategory.Self_Sweep)
                runHeroActionBoolCallback(getSelfSweepAction(), callback);
            else if (action == ClickActionCategory.Self_Reading)
                runHeroActionBoolCallback(getSelfReadingAction(), callback);
            else if (action == ClickActionCategory.Self_Selfie)
                runHeroActionBoolCallback(getSelfSelfieAction(), callback);
            else if (action == ClickActionCategory.Self_Dance)
                runHeroActionBoolCallback(getSelfDanceAction(), callback);
            else
            {
                if (null != callback)
                    callback(false);
            }
        }
    }

    public override bool canReactToAction(ClickActionCategory action)
    {
        // True only for Bush, Bench_Left and Bench_Right; the other categories handled by
        // onWorldObjectClick return false here.
        if (action == ClickActionCategory.Bush ||
            action == ClickActionCategory.Bench_Left ||
            action == ClickActionCategory.Bench_Right)
        {
            return true;
        }
        return false;
    }

    private void performBenchAction(IsoTransform obj, ClickActionCategory action,
        CallbackSuccess callback)
    {
        // Defaults serve Bench_Right, facing Angle270 with an offset of -0.3 on x and -0.11 on z;
        // Bench_Left swaps the two offsets and faces Angle180.
        WalkTargetAction walkAction = WalkTargetAction.Angle270;
        Vector3 delta = new Vector3(-0.3f, 0.0f, -0.11f);
        if (action == ClickActionCategory.Bench_Left)
        {
            walkAction = WalkTargetAction.Angle180;
            delta = new Vector3(-0.11f, 0.0f, -0.3f);
        }
        // Example: Bench_Left at (2, 0, 5) gives a walk target of (1.89, 0, 4.7).
        Vector3 pos = obj.Position + delta;

        Action subAction;
        string dialog;
        // Even split: below 0.5 sits and relaxes with the bench dialog, otherwise sits gaming with
        // the tablet dialog.
        if (Random.value < 0.5f)
        {
            subAction = Action.Sit_Relax;
            dialog = "hero_bench";
        }
        else
        {
            subAction = Action.Sit_Gaming;
            dialog = "hero_play_tablet";
        }

        // Walk to the computed seat position, then hold the chosen sub-action for 12.0f with a
        // random line from the chosen dialog id.
        List<HeroAction> list = new List<HeroAction>
        {
            new HeroAction_MoveTo(pos, walkAction, true),
            HeroAction_RunAction.createWithTimeAndRandomDialog(subAction, 12.0f, dialog,
                0.8f, 7.0f)
        };

        runHeroActionBoolCallback(new HeroActions(list), callback);
    }

    private HeroAction getWelcomeAction()
    {
        string dialogId = "hero_welcome";
        // A current day id of 1 or lower selects the first-day greeting; later days use the
        // generic one.
        if (TaskManager.Instance.getCurrentDayId() <= 1)
            dialogId = "hero_welcome_day1";
        
        // Turn toward the camera, play the welcome trigger, then show the greeting dialog batch.
        List<HeroAction> list = new List<HeroAction>
        {
            new HeroAction_RotateToCamera(),
            new HeroAction_RunAction(Action.Welcome),
            new HeroAction_DialogBatch(dialogId)
        };
        return new HeroActions(list);
    }

    private HeroAction getSelfSweepAction()
    {
        // Sweeping runs for 10.0f with no dialog, unlike reading and selfie.
        return HeroAction_RunAction.createWithTime(Action.StartSweep, 10.0f);
    }

    private HeroAction getSelfReadingAction()
    {
        return HeroAction_RunAction.createWithTimeAndRandomDialog(Action.Reading, 8.0f, "hero_book", 0.8f,
            3.0f);
    }

    private HeroAction getSelfSelfieAction()
    {
        return HeroAction_RunAction.createWithTimeAndRandomDialog(Action.Selfie, 6.0f, "hero_make_selfie", 0.8f,
            2.0f);
    }

    private HeroAction getSelfDanceAction()
    {
        return HeroAction_RunAction.createWithTime(Action.Dance, 15.0f);
    }

    private HeroAction getWateringAction(IsoTransform obj, string dialog_id)
    {
        // Walk to face the object, then water for 6.0f with a random line from dialog_id.
        List<HeroAction> list = new List<HeroAction>
        {
            new HeroAction_MoveTo(obj, WalkTargetAction.FaceTarget, true),
            HeroAction_RunAction.createWithTimeAndRandomDialog(Action.StartWatering, 6.0f, dialog_id,
                0.8f, 1.0f)
        };
        return new HeroActions(list);
    }

    private HeroAction getGoAndTalkAction(IsoTransform obj, string dialog_id)
    {
        // With no target object the keeper skips walking and only shows the dialog batch.
        if (null != obj)
        {
            List<HeroAction> list = new List<HeroAction>
            {
                new HeroAction_MoveTo(obj, WalkTargetAction.FaceTarget, true),
                new HeroAction_DialogBatch(dialog_id)
            };
            return new HeroActions(list);
        }
        else
            return new HeroAction_DialogBatch(dialog_id);
    }

    public override List<ClickActionCategory> getSelfPerformingActions()
    {
        // Returns the shared static list itself, not a copy.
        return zooKeeperActions;
    }
}
