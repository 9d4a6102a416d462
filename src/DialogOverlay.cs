/*
 * Plays a Dialog's scenes one at a time as TutorialGirl widgets over a choose-level scene, then
 * reports completion through signalOnFinish. showDialogBeforeLevel finds a dialog keyed by the
 * player's next level and hands it to a DialogRunner, which calls create; create instantiates the
 * overlay prefab and init shows the first scene. Clicks on the background or on a widget's
 * continue button call showNextScene, and createScene hides the current widget before building the
 * next one. After the last scene, onDialogEnd fades the overlay, destroys the object and fires
 * signalOnFinish.
 */
using UnityEngine;

public class DialogOverlay : MonoBehaviour {
    public ChildPrefab prefabDialogSceneLeft;
    public ChildPrefab prefabDialogSceneRight;

    public GGButton background;
    public Sprite heroPositive;
    public Sprite heroNegative;

    public TutorialOverlay overlay;

    /// <summary>
    /// Unity does not serialize this field, so each instance gets its own signal from the
    /// initializer.
    /// </summary>
    [System.NonSerialized]
    public SignalVoid signalOnFinish = new SignalVoid();

    /// <summary>
    /// Vertical offset that getDialogY uses to move scenes above or below the centre.
    /// </summary>
    public float MoveDialogUp = 100;

    private TutorialGirl activeWidget;

    private Dialog dialog;
    /// <summary>
    /// Index of the scene the next showNextScene call will display; it is incremented before that
    /// scene is built.
    /// </summary>
    private int next_scene = 0;

    /// <summary>
    /// Background and continue clicks both reach onDialogEnd, so this flag keeps the hide from
    /// starting twice and signalOnFinish from firing twice.
    /// </summary>
    private bool hide_started = false;

    /// <summary>
    /// Fades the tutorial overlay, waits for the active widget's hide animation, then destroys this
    /// GameObject and calls callback last.
    /// </summary>
    public void hideAndRemove(CallbackVoid callback) {
        overlay.hide();
        hideActiveWidget(() => {
            NGUITools.Destroy(gameObject);
            callback();
        });
    }

    void init(ChooseLevelScene scene, Dialog dialog_info) {
        dialog = dialog_info;
        next_scene = 0;

        // A click anywhere on the background advances the dialog, as well as the widget's own
        // continue button.
        background.signalOnClick.AddListener(showNextScene);

        showNextScene();
    }

    /// <summary>
    /// With no widget shown, callback runs at once; otherwise the widget's hide animation runs it
    /// when it finishes. activeWidget is cleared immediately, so a second call before the animation
    /// ends calls back at once.
    /// </summary>
    void hideActiveWidget(CallbackVoid callback) {
        if (activeWidget == null) {
            callback();
            return;
        }
        activeWidget.hide(callback);
        activeWidget = null;
    }

    void showNextScene() {
        // Once every scene has been used, further clicks end the dialog instead of indexing past
        // the list.
        if (next_scene < dialog.scenes.Count) {
            DialogScene scene = dialog.scenes[next_scene];
            ++next_scene;
            createScene(scene);
        } else {
            onDialogEnd();
        }
    }

    /// <summary>
    /// A single-scene dialog sits at 0; otherwise the parity of the already incremented next_scene
    /// alternates the height. Example: the first scene (next_scene 1) gets +100 and the second
    /// (next_scene 2) gets -100.
    /// </summary>
    float getDialogY() {
        if (dialog.scenes.Count == 1) {
            return 0;
        }

        if (next_scene % 2 == 0) {
            return -MoveDialogUp;
        }
        
        return MoveDialogUp;
    }

    void showContent(DialogLayer text_layer, DialogLayer image_layer) {
        float dialog_y = getDialogY();
        ChildPrefab prefab_to_use = prefabDialogSceneLeft;
        // Negative heights (even scene numbers) use the right prefab and positive ones the left,
        // so alternate scenes switch side as well as height.
        if (dialog_y < 0) {
            prefab_to_use = prefabDialogSceneRight;
        }

        Transform parent = prefab_to_use.parent.transform;
        Vector3 parent_pos = parent.localPosition;
        parent_pos.y = dialog_y;
        parent.localPosition = parent_pos;

        // The chosen parent is cleared before the new widget is created, so only one widget lives
        // under it.
        NGUITools.DestroyChildren(prefab_to_use.parent.transform);
        activeWidget = prefab_to_use.create<TutorialGirl>();

        activeWidget.label.text = Translation._(text_layer.text);

        activeWidget.continueButton.signalOnClick.AddListener(showNextScene);

        // Flip is reset first because a sprite layer with flip_x must mirror the hero and a
        // missing layer must not.
        activeWidget.heroSprite.flip = UIBasicSprite.Flip.Nothing;
        if (image_layer != null && image_layer.flip_x) {
            activeWidget.heroSprite.flip = UIBasicSprite.Flip.Horizontally;
        }

        if (image_layer != null) {
            // Only these two sprite names pick a sprite; any other name keeps the prefab's own
            // sprite.
            if (image_layer.sprite == "dialog-hero-positive") {
                activeWidget.heroSprite.sprite2D = heroPositive;
            } else if (image_layer.sprite == "dialog-hero-negative") {
                activeWidget.heroSprite.sprite2D = heroNegative;
            }
        }
    }

    void createScene(DialogScene scene) {
        hideActiveWidget(() => {
            DialogLayer text_layer = null;
            DialogLayer image_layer = null;
            // When a scene has several text or sprite layers, the last one of each type wins.
            foreach (DialogLayer it in scene.layers) {
                if (it.type == DialogLayer.Type.Text) {
                    text_layer = it;
                }
                if (it.type == DialogLayer.Type.Sprite) {
                    image_layer = it;
                }
            }

            // A scene without text is skipped by moving straight on to the next one; a dialog with
            // only such scenes goes directly to onDialogEnd.
            if (text_layer == null) {
                Debug.LogWarning("No text in dialog found");
                showNextScene();
                return;
            }

            showContent(text_layer, image_layer);
        });
    }

    void onDialogEnd() {
        if (!hide_started) {
            hide_started = true;
            hideAndRemove(() => {
                signalOnFinish.Invoke();
            });
        }
    }

    /// <summary>
    /// Adds the scene's overlay prefab as a child of the scene object, and init shows the first
    /// scene before this returns.
    /// </summary>
    public static DialogOverlay create(ChooseLevelScene scene, Dialog dialog_info) {
        GameObject dialog = NGUITools.AddChild(scene.gameObject, scene.prefabDialogOverlay);
        DialogOverlay overlay = dialog.GetComponent<DialogOverlay>();
        overlay.init(scene, dialog_info);
        return overlay;
    }

    /// <summary>
    /// When no dialog is keyed by the player's next level, callback runs immediately; otherwise the
    /// runner calls it once the dialog is skipped or finished.
    /// </summary>
    public static void showDialogBeforeLevel(ChooseLevelScene choose_level_scene, CallbackVoid callback) {
        Collection collection = choose_level_scene._params.collection;
        int next_level = LevelManager.Instance.playerNextLevel;
        if (collection.dialogs.ContainsKey(next_level)) {
            Dialog dialog_info = collection.dialogs[next_level];
            DialogRunner runner = new DialogRunner() {
                dialog_info = dialog_info,
                next_level = next_level,

                scene = choose_level_scene,
                callback = callback
            };
            runner.runDialog();
        } else {
            callback();
        }
    }
}
