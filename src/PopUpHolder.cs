/*
 * Animates a popup in on Start and out on hide, choosing between sliding and fading by its size
 * and flags. The animations run through a UTweenable and a UTweenManager that are found or added
 * on this object on first use. updateSize sets the widget's anchors for each Size and swaps the
 * background sprite taken from the child PopUpBackground.
 */
using UnityEngine;

public class PopUpHolder : MonoBehaviour {

	public enum Size {Small, Big, BlackPopUp, Custom};

	public bool forceFadeIn;
	public bool moveBottomToTop;
	public Size popUpSize = Size.Small;

	private UTweenManager _tween;
	private UTweenable _node;

	private UIWidget widget;
	private bool _hide_started = false;

	private PopUpBackground _background;
	private UI2DSprite _background_sprite;

	private UTweenable node {
		get {
			if (_node == null) {
				_node = GetComponent<UTweenable>();
                if (!_node) {
                    _node = gameObject.AddComponent<UTweenable>();
                }
				
			}

			return _node;
		}
	}

	private UTweenManager tween {
		get {
			if (_tween == null) {
				_tween = GetComponent<UTweenManager>(); 
                if (!_tween) {
                    _tween = gameObject.AddComponent<UTweenManager>();
                }
			}

			return _tween;
		} 
	}
	

	void updateSize() {
		if (widget == null) {
			widget = GetComponent<UIWidget>();
		}

        if (_background == null) {
            _background = GetComponentInChildren<PopUpBackground>();
        }

        if (_background_sprite == null && _background != null) {
            _background_sprite = _background.GetComponent<UI2DSprite>();
        }

        // Small is 580 units tall and 493 wide around the parent's centre, and Big is 580 by 960.
        // BlackPopUp stretches to the parent's edges, and Custom leaves the anchors as they are.
        if (popUpSize == Size.Small) {
            // PopUp small size
            widget.topAnchor.Set(0.5f, 290);
            widget.bottomAnchor.Set(0.5f, -290);
            widget.leftAnchor.Set(0.5f, -245);
            widget.rightAnchor.Set(0.5f, 248);
            if (_background_sprite != null) {
                _background_sprite.sprite2D = _background.popupBackgroundSmall;
            }
            
        }
        else if (popUpSize == Size.Big) {
            // PopUp big size
            widget.topAnchor.Set(0.5f, 290);
            widget.bottomAnchor.Set(0.5f, -290);
            widget.leftAnchor.Set(0.5f, -480);
            widget.rightAnchor.Set(0.5f, 480);
            if (_background_sprite != null) {
                _background_sprite.sprite2D = _background.popupBackgroundBig;
            }
        }
        else if (popUpSize == Size.BlackPopUp) {
            // Black Popup size
            widget.topAnchor.Set(1, 0);
            widget.bottomAnchor.Set(0, 0);
            widget.leftAnchor.Set(0, 0);
            widget.rightAnchor.Set(1, 0);
        }
	}

	/// <summary>
	/// widget is fetched in Awake because moveIn and moveOut read its size.
	/// </summary>
	void Awake() {
		if (widget == null) {
			widget = GetComponent<UIWidget>();
		}
	}

	void Start() {
       

		show();
	}

	void moveIn() {
		UTweenable node = this.node;
		UTweenManager tween = this.tween;

		// The popup starts two of its own heights below or two widths to the left, then eases back
		// to the origin over 0.8 seconds.
		if (moveBottomToTop) {
			float distance = widget.height * 2;
			node.setPosition(new Vector2(0, -distance));
		}else {
			float distance = widget.width * 2;
			node.setPosition(new Vector2(-distance, 0));
		}

		tween.runAction(node, UTweenAction.Ease(Easing.EaseOutBack, UTweenAction.MoveTo(0.8f, new Vector2(0, 0))));
	}

	void fadeIn() {
		UTweenable node = this.node;
		UTweenManager tween = this.tween;
		
		node.setAlphaWidget(0);
		tween.runAction(node, UTweenAction.FadeToWidget(0.4f, 1.0f));
	}

	void moveOut(CallbackVoid callback) {
		UTweenable node = this.node;
		UTweenManager tween = this.tween;

		// Stopping running actions first keeps an unfinished entrance tween from competing with
		// the exit tween.
		tween.stopAllActions(node);

		// The exit goes two widths to the right, or two heights up when moveBottomToTop is set,
		// and the callback fires only after the 0.2-second move ends.
		Vector2 newPosition = new Vector2(widget.width * 2, 0);

		if (moveBottomToTop) {
			newPosition = new Vector2(0, widget.height * 2);
		}

		tween.runAction(node, UTweenAction.MoveTo(0.2f, newPosition).then(UTweenAction.CallFunc(callback)));
	}

	void fadeOut(CallbackVoid callback) {
		UTweenable node = this.node;
		UTweenManager tween = this.tween;

		tween.stopAllActions(node);
		
		tween.runAction(node, UTweenAction.FadeToWidget(0.2f, 0f).then(UTweenAction.CallFunc(callback)));
	}

	void show() {
		// forceFadeIn affects only the entrance; hide still slides out unless the size is
		// BlackPopUp.
		if (popUpSize == Size.BlackPopUp || forceFadeIn) {
			fadeIn();
		}else {
			moveIn();
		}
	}



	public void hide(CallbackVoid callback) {
        // Only the first call animates; later calls are ignored and their callbacks never run.
        if (!_hide_started) {
            _hide_started = true;

            if (popUpSize == Size.BlackPopUp) {
                fadeOut(callback);
            }
            else {
                moveOut(callback);
            }
        }
	}
}
