/*
 * Runs UTweenActions each frame for UTweenable nodes. runAction attaches a timed action to its
 * node and to the running list, or runs an immediate action at once. Update lowers each action's
 * remaining time, applies its tween and collects the actions that finished. Finished actions are
 * removed first. finishTask then sets each one to its end value, detaches it, queues its callback
 * and starts the chained or repeated action. Queued callbacks run at the end of Update, after the
 * running list is no longer being walked.
 */
using System.Collections.Generic;
using UnityEngine;

public class UTweenManager : MonoBehaviour
{
    private List<UTweenAction> _running = new List<UTweenAction>();
    /// <summary>
    /// Holds callbacks queued by finishTask during one Update. They are run at its end.
    /// </summary>
    private List<CallbackVoid> callbacks = new List<CallbackVoid>();

    void finishTask(UTweenAction action)
    {
        // Sets percent 1 directly, without the ease, so the field ends exactly on its end value.
        if (action._tween) action.tweenActionSet(1.0f);
        var node = action._node;
        if (node != null)
        {
            node.onActionDetachFromNode(action);
        }
        if (action._callback != null)
        {
            callbacks.Add(action._callback);
        }
        if (action._nextAction != null)
        {
            // A following step takes priority. Only the last step of a chain carries _repeatNext.
            runAction(node, action._nextAction);
        }
        else if (action._repeatNext != null)
        {
            // Example: with Repeat(a, 3), runAction is called again after the first and second
            // finishes, and the count reaches 0 on the third.
            action._repeatTimes--;
            if (action._repeatTimes > 0 || action._repeateForever)
            {
                runAction(node, action._repeatNext);
            }
        }
    }

    void runImmediateAction(UTweenable node, UTweenAction action)
    {        
        if (action._callback != null)
        {
            // The node is stored before the callback runs, so a RemoveFromParent callback can find
            // the object to destroy.
            action._node = node;
            action._callback();
        }
        if (action._nextAction != null)
        {
            runAction(node, action._nextAction);
        }
    }

    public void runAction(UTweenable node, UTweenAction action, int tag = 0)
    {
        // Unity's null check treats a destroyed node as null, so nothing runs.
        if (node == null || action == null) return;
        if (tag != 0) action.tag = tag;
        if (action._immediate)
        {
            runImmediateAction(node, action);
            return;
        }
        
        // A node belongs to one manager. The conflict is only logged, and the node is then moved
        // to this manager.
        if (node._manager != null && node._manager != this) {
		    Debug.LogError("Animation one Tweenable in different managers=" + node.gameObject.name);
		}
		node._manager = this;
		node.onActionAttachOnNode(action);
        _running.Add(action);
    }

    public void delayTime(float delay, CallbackVoid callback)
    {
        var action = UTweenAction.DelayTime(delay);
        action._callback = callback;
        // This action has no node, so it is never attached, and the node-based stop methods do not
        // reach it.
        _running.Add(action);
    }

    public void stopAction(UTweenAction action, UTweenable node)
    {
        _running.Remove(action);
        if (node != null)
        {
            node.onActionDetachFromNode(action);
        }
    }

    public void stopAllActions(UTweenable node)
    {
        if (node == null) return;
        int count = node._actions.Count;
        // Walks from the end, which keeps the indices still to visit valid if detaching removes
        // entries from node._actions.
        for (int i = count - 1; i >= 0; i--)
        {
            stopAction(node._actions[i], node);
        }
    }

    public void stopAllActionsByTag(UTweenable node, int tag)
    {
        if (node == null) return;
        int count = node._actions.Count;
        for (int i = count - 1; i >= 0; i--)
        {
            var action = node._actions[i];
            if (action.tag == tag) stopAction(action, node);
        }
    }

    public void stopAllActionsByField(UTweenable node, UTweenAction.Field field)
    {
        if (node == null) return;
        int count = node._actions.Count;
        for (int i = count - 1; i >= 0; i--)
        {
            var action = node._actions[i];
            if (action._field == field) stopAction(action, node);
        }
    }

    const bool DEBUG_FIND_DUPLICATES = false;

    void Update()
    {
        if (_running.Count == 0) return;
        float dt = Time.deltaTime;
        List<int> finish_id = null;


        // These callbacks already ran at the end of the previous Update.
        if (callbacks.Count > 0) {
            callbacks.Clear ();
        }

        var count = _running.Count;
        for (int i = 0; i < count; i++)
        {
            var action = _running[i];
            action._timeLeft -= dt;
            if (action._tween) action.tweenAction();
            if (action._timeLeft <= 0)
            {
                if (finish_id == null) finish_id = new List<int>();
                finish_id.Add(i);
            }
        }
        if (finish_id != null)
        {
            int finish_count = finish_id.Count;
            UTweenAction[] finish_actions = new UTweenAction[finish_count];
            // Removing in reverse index order keeps the earlier indices valid. Example: with
            // finished indices 1 and 4, index 4 goes first. Each action keeps its slot, so
            // finishTask still runs in list order.
            for (int i = finish_count - 1; i >= 0; i--)
            {
                int id = finish_id[i];
                finish_actions[i] = _running[id];
                _running.RemoveAt(id);
            }
            for (int i = 0; i < finish_count; i++)
            {
                // This runs after all removals, so actions that finishTask adds go to the end of
                // the list and are first ticked next frame.
                finishTask(finish_actions[i]);
            }
        }
        //В конце, чтобы можно было удалить других ноды, без ошибок.
        for (int i = 0; i < callbacks.Count; i++) {
            callbacks[i]();
        }

    }
}
