/*
 * Wraps a tutorial prefab. _create instantiates it under a parent, puts the content one depth
 * above the overlay and both above the parent, and anchors both to the parent. It also routes the
 * skip and continue clicks into its own signals and can move the girl vertically. createExtended
 * adds hiding the skip button and placing an arrow. hide hides the overlay and hands destroySelf
 * to content.hide.
 */
using UnityEngine;

public enum TutorialGirlPosition {
    Default = -1,
    Top,
    Center,
    Bottom,
    UpperEdge,
}

public class Tutorial : MonoBehaviour {
    const float GirlY_Top = 322;
    const float GirlY_Center = -32;
    const float GirlY_Bottom = -200;
    const float GirlY_UpperEdge = 145;

    /// <summary>
    /// Indexed by enum value: Top is 0, Center 1, Bottom 2 and UpperEdge 3. Default is -1 and must
    /// never reach this lookup.
    /// </summary>
    static float[] GirlY = { GirlY_Top, GirlY_Center, GirlY_Bottom, GirlY_UpperEdge };

    public TutorialContent content;
    public TutorialOverlay overlay;
    public TableRenderer tableRenderer;

    /// <summary>
    /// NonSerialized keeps Unity from serializing these signals, so each instance uses the ones
    /// created by these initializers.
    /// </summary>
    [System.NonSerialized]
    public SignalVoid signalSkipTutorialClick = new SignalVoid();
    [System.NonSerialized]
    public SignalVoid signalContinueTutorialClick = new SignalVoid();

    /// <summary>
    /// Write-only property that sets the girl's label.
    /// </summary>
    public string tutorialText {
        set {
            content.girl.label.text = value;
        }
    }

    public void hide() {
        overlay.hide();
        content.hide(destroySelf);
    }

    void destroySelf() {
        NGUITools.Destroy(gameObject);
    }

    static Tutorial _create(GameObject parent, int parent_depth, GameObject tutorial_prefab, bool no_continue_prefab = false, TutorialGirlPosition girl_position = TutorialGirlPosition.Default) {
        var tutorial_wrapper = NGUITools.AddChild(parent, tutorial_prefab);
        var tutorial = tutorial_wrapper.GetComponent<Tutorial>();
        var content = tutorial.content;

        content.noContinuePrefab = no_continue_prefab;
        // Example: a parent depth of 10 puts the overlay at 15 and the content at 16, so the
        // content draws over the overlay.
        content.setDepth(parent_depth + 6);
        tutorial.overlay.setDepth(parent_depth + 5);
        content.anchor.AttachTo(parent);
        tutorial.overlay.anchor.AttachTo(parent);

        var skipButton = content.skipButton;
        if (skipButton != null) {
            skipButton.signalOnClick.AddListener(tutorial.signalSkipTutorialClick);
        }
        var girlContinue = content.girl.continueButton;
        if (girlContinue != null) {
            girlContinue.signalOnClick.AddListener(tutorial.signalContinueTutorialClick);
        }

        if (girl_position != TutorialGirlPosition.Default) {
            // Only the Y of the girl's parent changes; for example, UpperEdge sets it to 145.
            var girl_y = GirlY[(int)girl_position];
            var girlParent = content.girlPrefab.parent;
            var girlNewPos = girlParent.transform.localPosition;
            girlNewPos.y = girl_y;
            girlParent.transform.localPosition = girlNewPos;
        }

        return tutorial;
    }

    static public Tutorial createExtended(ISceneLayer scene, GameObject prefab, bool showContinue = true, TutorialGirlPosition girlPosition = TutorialGirlPosition.Default, bool showSkip = true, bool tutorialArrow = false, float tutorialArrowAngle = 0, float tutorialArrowSize = 50, Vector2 tutorialArrowPosition = default(Vector2)) {
        // showContinue is inverted into noContinuePrefab.
        var tutorial = _create(scene.gameObject, scene.myDepth, prefab, !showContinue, girlPosition);

        if (!showSkip) {
            tutorial.content.skipButton.gameObject.SetActive(false);
        }

        tutorial.content.showTutorialArrow = tutorialArrow;

        if (tutorialArrow) {
            tutorial.content.positionTutorialArrow(tutorialArrowPosition, tutorialArrowAngle, tutorialArrowSize);
        }

        return tutorial;
    }

    static public Tutorial create(GameScene scene, GameObject tutorial_prefab) {
        return _create(scene.gameObject, scene.myDepth, tutorial_prefab);
    }

    static public Tutorial create(PopUp popup, GameObject tutorial_prefab) {
        return _create(popup.gameObject, popup.myDepth, tutorial_prefab);
    }
}
