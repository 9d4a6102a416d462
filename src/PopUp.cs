/*
 * Base for popups that live in their own additively loaded scene. openPopUp stores the wanted
 * type, parent and callback in static fields and starts the load; Awake of the new popup uses them
 * to take the next depth, register with the parent, run the callback and wire the background and
 * overlay. Closing goes through hide, which unregisters the popup and plays the hide animations
 * before destroying the object; hideInitiated fires signalOnClose first.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class PopUp : ISceneLayer
{
    private GameScene    _parent_scene;
    private bool        _hide_started = false;

    [HeaderAttribute("Common config")]
    public PopUpBackground popUpBackground;
    public BlackOverlay blackOverlay;
    public PopUpHolder popUpHolder;
    public bool hideOnBlackOverlayClick = true;
    [NonSerialized]
    public SignalVoid signalOnClose = new SignalVoid();

    public GameScene parentScene
    {
        get
        {
            return _parent_scene;
        }
    }

    public bool hideStarted
    {
        get
        {
            return _hide_started;
        }
    }

    protected void hideInitiated()
    {
        if (_hide_started)
            return;

        signalOnClose.Invoke();
        hide();
    }

    public void hide()
    {
        if (_hide_started)
            return;
        // This is set first so that repeated calls do nothing; calling hide directly does not fire
        // signalOnClose.
        _hide_started = true;

        if (_parent_scene != null) {
            _parent_scene.unregisterPopUp(this);
        }

        if (blackOverlay != null) {
            blackOverlay.hide();
        }

        if (popUpBackground != null) {
            popUpBackground.hide();
        }

        if (popUpHolder != null) {
            // When there is a holder, Destroy waits for the holder's hide animation; otherwise it
            // happens at once.
            popUpHolder.hide(onHideFinished);
        }
        else {
            onHideFinished();
        }
    }

    private void onHideFinished()
    {
        Destroy(gameObject);
    }

    public void initContent()
    {
        // The flag is checked both when wiring and on each click, so a subclass that turns it off
        // later still blocks closing through the overlay.
        if (blackOverlay != null && hideOnBlackOverlayClick) {
            blackOverlay.signalOnClick.AddListener(delegate {
                if (hideOnBlackOverlayClick) {
                    hideInitiated();
                }
            });
        }
        if (popUpBackground != null) {
            popUpBackground.signalOnClose.AddListener(hideInitiated);
            popUpBackground.show();
        }
    }

    public string title {
        set {
            if (popUpBackground != null) {
                popUpBackground.title = value;
            }
        }
    }

    public delegate void Callback<T>(T scene) where T:PopUp;

    private static Type _next_scene_type = null;
    private static bool _is_scene_pending = false;
    private static Callback<PopUp> _next_callback = null;
    private static GameScene _next_parent = null;

    private static bool planPopUpOpen<T>(GameScene parent, Callback<T> callback) where T:PopUp
    {
        // Only one popup can load at a time; an openPopUp call made before the pending popup's
        // Awake is dropped without loading anything.
        if (_is_scene_pending) {
            return false;
        }

        _is_scene_pending = true;
        // The typed callback is wrapped so it fits the untyped static field, and a null callback
        // becomes a no-op.
        _next_callback = delegate(PopUp scene) {
            if (callback != null) {
                callback((T)scene);
            }
        };
        _next_scene_type = typeof(T);
        _next_parent = parent;

        return true;
    }

    public static void openPopUp<T>(GameScene parent, string name, Callback<T> callback) where T:PopUp
    {
        if (planPopUpOpen<T>(parent, callback)) {
            SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive);
        }
    }

    public virtual void Awake()
    {
        if (_is_scene_pending) {
            // A popup of another type that arrives while a load is pending is destroyed, and the
            // pending request stays in place.
            if (GetType() != _next_scene_type) {
                Debug.LogError ("PopUp of wrong type created", this);
                Destroy(gameObject);
            } else {
                _is_scene_pending = false;
                _next_scene_type = null;

                UIPanel panel = GetComponent<UIPanel>();
                panel.depth = GameScene.NextDepth;
                myDepth = panel.depth;

                _next_parent.registerPopUp(this);
                _parent_scene = _next_parent;
                _next_parent = null;

                // The callback runs before initContent, so init code from createPopUp can set the
                // title and flags before the overlay and background are wired.
                _next_callback(this);
                _next_callback = null;

                initContent();
            }
        }
        else {
            // A popup that appears with no pending request while a scene is active is destroyed.
            if (GameScene.activeScene != null) {
                Debug.LogError("PopUp without parent", this);
                Destroy(gameObject);
            }
        }
    }

    public virtual void OnDestroy()
    {
        _parent_scene = null;
    }
}
