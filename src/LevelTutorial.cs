/*
 * Base class for in-level tutorials. Subclasses build overlays with createMoveOverlay or
 * createCircleOverlay, show them with showMoveOverlay or addOverlay, and finish with passed or
 * skip. Only one overlay is tracked as active, and adding another hides the previous one. Ending
 * unblocks the scene UI, clears the swipe restriction and the hint arrow, and logs analytics once
 * through TutorialStatus. It then calls the onEndAdditionalAction hook.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelTutorial {
    protected LevelScene level_scene;
    protected TutorialStatus tutorial_status;

    protected Tutorial active_overlay;
    protected bool ended = false;

    protected LevelTutorial(string id, LevelScene scene) {
        level_scene = scene;
        tutorial_status = new TutorialStatus(id);
    }

    protected void skip() {
        onEnd();
    }

    protected void passed() {
        tutorial_status.fullTutorialPassed();
        onEnd();
    }

    /// <summary>
    /// skip and passed both end up here, and the ended flag makes every call after the first do
    /// nothing.
    /// </summary>
    protected void onEnd() {
        if (ended)
            return;

        level_scene.unblockUI();

        // After passed, the status is already finished, so this call logs nothing; on skip, it
        // records the skip.
        tutorial_status.fullTutorialSkipped();
        ended = true;

        // Hides and forgets the active overlay, if there is one.
        addOverlay(null);
        level_scene.user_input.setOnlySwipePoints(null);
        level_scene._animation.removeHintArrow();

        onEndAdditionalAction();
    }

    /// <summary>
    /// With a move, the hint animates and swiping is limited to the move's swipe and to points.
    /// Without a move, the hint info and the limit are both set to null.
    /// </summary>
    protected void showMoveOverlay(Tutorial tutorial, GameMove move = null) {
        addOverlay(tutorial);

        if (move != null) {
            level_scene._animation.setHintInfo(move);
            level_scene._animation.showHint(true);
            level_scene.user_input.setOnlySwipePoints(new List<Point> { move.swipe, move.to });
        }
        else {
            level_scene._animation.setHintInfo(null);
            level_scene.user_input.setOnlySwipePoints(null);
        }
    }

    /// <summary>
    /// The cut-out covers the swipe cell, the destination, every detonate point and any highlight
    /// points. detonate must not be null, because AddRange throws on a null collection.
    /// </summary>
    protected Tutorial createMoveOverlay(string text, bool showContinue, GameMove move, bool showSkip = true, TutorialGirlPosition girlPosition = TutorialGirlPosition.Default, bool tutorialArrow = false, float tutorialArrowAngle = 0, float tutorialArrowSize = 50, Vector2 tutorialArrowPosition = default(Vector2)) {
        var points = new List<Point> {
            move.swipe,
            move.to,
        };
        points.AddRange(move.detonate);

        if (move.highlight != null) {
            points.AddRange(move.highlight);
        }

        var tutorial = Tutorial.createExtended(level_scene, level_scene.levelTutorialTableMove, showContinue, girlPosition, showSkip, tutorialArrow, tutorialArrowAngle, tutorialArrowSize, tutorialArrowPosition);
        tutorial.tutorialText = text;
        level_scene.prepareTutorialOverlay(tutorial.tableRenderer, points);
        return tutorial;
    }

    /// <summary>
    /// Converts obj's world position into the scene transform's local space and drops z. The result
    /// is used as a scene-local overlay center.
    /// </summary>
    static public Vector2 getCenterPosition(GameScene scene, GameObject obj) {
        Vector3 absolute_pos = obj.transform.position;
        Vector3 pos = scene.transform.InverseTransformPoint(absolute_pos);
        return new Vector2(pos.x, pos.y);
    }

    protected Vector2 getCenterPosition(GameObject obj) {
        return getCenterPosition(level_scene, obj);
    }

    /// <summary>
    /// Does the same conversion for a table cell, taking its world position from the animation
    /// layer and setting z to 0.
    /// </summary>
    protected Vector2 getPointPosition(Point p) {
        var world_pos = level_scene._animation.tablePointToRealWorldSpace(p);
        var pos = level_scene.transform.InverseTransformPoint(new Vector3(world_pos.x, world_pos.y, 0f));

        return new Vector2(pos.x, pos.y);
    }

    static public Tutorial createCircleOverlayStatic(
            ISceneLayer scene, 
            GameObject prefab, 
            Vector2 circleCenter, float circleRadius, 
            string text, 
            TutorialGirlPosition hintPostion, 
            bool showContinue = false, 
            float circleRadiusHorizontal = 0, 
            bool showSkip = true, 
            bool tutorialArrow = false, 
            float tutorialArrowAngle = 0, 
            float tutorialArrowSize = 50, 
            Vector2 tutorialArrowPosition = default(Vector2)
    ) {
        var tutorial = Tutorial.createExtended(scene, prefab, showContinue, hintPostion, showSkip, tutorialArrow, tutorialArrowAngle, tutorialArrowSize, tutorialArrowPosition);
        tutorial.tutorialText = text;
        var panel = tutorial.overlay.uipanel;
        // A horizontal radius of 0 gives a circle; any other value gives an ellipse. Example:
        // radius 65 with horizontal 60 gives a clip size of 120 wide by 130 high.
        if (circleRadiusHorizontal == 0) {
            circleRadiusHorizontal = circleRadius;
        }
        // baseClipRegion holds center x and y, then full width and height, which is why both radii
        // are doubled.
        panel.baseClipRegion = new Vector4(circleCenter.x, circleCenter.y, circleRadiusHorizontal * 2, circleRadius * 2);
        return tutorial;
    }

    protected Tutorial createCircleOverlay(Vector2 circleCenter, float circleRadius, string text, TutorialGirlPosition hintPostion, bool showContinue = false, float circleRadiusHorizontal = 0, bool showSkip = true, bool tutorialArrow = false, float tutorialArrowAngle = 0, float tutorialArrowSize = 50, Vector2 tutorialArrowPosition = default(Vector2)) {
        return createCircleOverlayStatic(level_scene, level_scene.levelTutorialCircle, circleCenter, circleRadius, text, hintPostion, showContinue, circleRadiusHorizontal, showSkip, tutorialArrow, tutorialArrowAngle, tutorialArrowSize, tutorialArrowPosition);
    }

    /// <summary>
    /// After the tutorial has ended, onEnd has already cleared the overlay, so this does nothing.
    /// </summary>
    protected void hideOverlay() {
        if (!ended)
            addOverlay(null);
    }

    /// <summary>
    /// Passing null only hides the current overlay and leaves none active.
    /// </summary>
    protected void addOverlay(Tutorial overlay) {
        if (active_overlay != null) {
            active_overlay.hide();
            active_overlay = null;
        }
        if (overlay != null) {
            active_overlay = overlay;
        }
    }

    /// <summary>
    /// Called last in onEnd, after the UI, input and hint have been restored.
    /// </summary>
    protected virtual void onEndAdditionalAction() {
    }

}
