/*
 * Shows a floating score when the ShowScore state arrives: a label appears at the scored board
 * point and moves to the score panel over the state's duration. At 80% of that time it starts
 * shrinking; when it reaches zero the score is added to the game status and the label is removed.
 * The player's score therefore changes only once the label's chain ends.
 */
using UnityEngine;

public class ScoreAnimation : BasicAnimationExtension
{
    CoreShuffleMatch3Prefab assets;

    public override void init ()
    {
        assets = parent.getExtensionPrefab<CoreShuffleMatch3Prefab>("CoreShuffleMatch3");
    }

    private void onStart(StateChange state)
    {
        var scorePoint = state.argument as ScorePoint;
        var duration = state.durationTime;
        var score = scorePoint.score;
        var fruit = scorePoint.colorFromFruit;
        var fruitScore = createScoreLabel(score, scorePoint.point, fruit);

        // With a 1 s duration the label moves for 1 s, starts shrinking at 0.8 s, and the score is
        // added at 1.0 s.
        float logic_time = 0.8f; //at 0.8t we add points to player
        var where = parent.aimPanel.getScorePosition();
        // The panel's world position is turned into scoreZone local space, where the label is
        // parented.
        var localPosition = parent.scoreZone.transform.InverseTransformPoint(where);

        tween.runAction(fruitScore, UTweenAction.MoveTo(duration, localPosition));
        tween.runAction(fruitScore, UTweenAction.DelayTime(duration * logic_time).then(UTweenAction.ScaleTo(duration * (1f - logic_time), 0)).then(UTweenAction.CallFunc(() =>
        { 
            // The score is added inside the tween chain, so it depends on the chain running to its
            // end.
            parent.game_status.addScore(score);
        })).then(UTweenAction.RemoveFromParent()));
    }

    UTweenable createScoreLabel(int score, Point where, Fruit fruit)
    {
        // The label is created as a child of scoreZone from the score prefab, which must have
        // UILabel and UTweenable components.
        var newGameObject = NGUITools.AddChild(parent.scoreZone.gameObject, assets.Prefab_Score);
        var label = newGameObject.GetComponent<UILabel>();
        var node = newGameObject.GetComponent<UTweenable>();        
        label.depth = 600;
        label.text = score.ToString();
        var point = parent.pointToPoint(where);
        node.setPosition(point);
        return node;
    }

    private void onAction (StateChange change)
    {
        int state = change.newState;

        // Other states routed under the score tag are ignored.
        if (state == CoreStates.ShowScore) {
            onStart (change);
        }
    }

    public override void registerStateListeners (StateRouter router)
    {
        router.registerNewStateListener (CoreShuffleMatch3.StateZone, CoreStateTags.Score, new StateListener (onAction));
    }
}
