/*
 * Slide-out side panel with promo, messages and settings tabs. Menu clicks go through a state
 * machine on status that swaps button highlight sprites, switches layoutModes to the chosen pane
 * and slides the background in. Clicking the open tab's button again slides it out. The panel
 * moves left by its own width from the position captured on first show, and the black overlay dims
 * behind it, closing the panel when clicked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class RightPanel : MonoBehaviour
{
	[Header("RightPanel config")]
    public BlackOverlay blackOverlay;
    public GGButton promoButton;
    public GGButton messageButton;
    public GGButton settingsButton;
    public Transform counter;

    /// <summary>
    /// status drives onMenuButtonClick; right_shown keeps repeated show or hide calls from
    /// restarting the slide.
    /// </summary>
    private PanelStatus status;
    private bool right_shown;

    public UTweenable panelBackground;
    public Transform backgroundNode;
    public UTweenManager tween;

    public PromoGamePanel promoPanel;
	public MessagePanel messagePanel;
	public RightSettingsPanel settingsPanel;

    /// <summary>
    /// Each sprite list is indexed 0 for the normal background and 1 for the highlighted one, so
    /// each needs at least two entries.
    /// </summary>
    public List<Sprite> promoSprites = new List<Sprite>();
    public List<Sprite> messageSprites = new List<Sprite>();
    public List<Sprite> settingsSprites = new List<Sprite>();
    
	public Layout layoutModes;
	public UIScrollView ScrollViewRoad;
	public UIPanel ScrollViewZone;
	
	private SignalVoid signalInviteFriendsClick = new SignalVoid();

    

    /// <summary>
    /// Non-generic subclass marked Serializable so Unity can serialize the layoutModes field.
    /// </summary>
    [Serializable]
    public class Layout : MultipleLayouts<Mode> {

    }

	/// <summary>
	/// Captured on the first show only; the opened position is the closed one shifted left by the
	/// widget width, e.g. closed x 500 with width 300 gives opened x 200.
	/// </summary>
	Vector2 closed_position;
	Vector2 opened_position;
	bool has_closed_position;

    public void showRightPanel() {
        if (!right_shown) {
            right_shown = true;


			if (!has_closed_position) {
				has_closed_position = true;
				closed_position = panelBackground.getPosition();
				opened_position = new Vector2( closed_position.x - panelBackground.GetComponent<UIWidget>().width,  closed_position.y);
			}

			// Stopping first lets a show interrupt a half-finished close, whose onFullyHidden
			// callback would otherwise deactivate the background after it reappeared.
			tween.stopAllActions(panelBackground);

            // The background node must be active before the move tween starts.
            onBeforeShow();

			tween.runAction(panelBackground, UTweenAction.MoveTo(0.3f, opened_position));

            if (blackOverlay != null ) {
                blackOverlay.show();
            }
        }
    }

    public void hideRightPanel() {
        if (right_shown) {
            right_shown = false;


			// Cancels any opening tween so the close move starts from wherever the panel currently
			// is.
			tween.stopAllActions(panelBackground);

			tween.runAction(panelBackground, UTweenAction.MoveTo(0.3f, closed_position).then(UTweenAction.CallFunc(onFullyHidden)));

            if (blackOverlay != null) {
                blackOverlay.hide();
            }
            
			// Resetting status here also covers closes that come from the overlay click, so the
			// next menu click is treated as opening from closed.
			status = PanelStatus.Closed;
			
        }
    }

    public void initMenuButtons() {
        promoButton.signalOnClick.AddListener(() => { onMenuButtonClick(PanelButton.Promo); });
        messageButton.signalOnClick.AddListener(() => { onMenuButtonClick(PanelButton.Message); });
        settingsButton.signalOnClick.AddListener(() => { onMenuButtonClick(PanelButton.Settings); });
    }

	private void openPromoPanel(){
		layoutModes.layout = Mode.ModePromo;
		promoPanel.createPromoPanel();
	}
	
	private void openMessageNode(){
		layoutModes.layout = Mode.ModeMessage;
		messagePanel.createMessagePanel();
	}

	private void openSettingsPanel(){
		layoutModes.layout = Mode.ModeSettings;
		settingsPanel.createSettingsPanel();
	}
	
    /// <summary>
    /// From Closed, a tab button highlights itself, opens its pane and slides the panel in. From an
    /// open tab, the same button unhighlights and closes; another button moves the highlight and
    /// swaps panes without sliding.
    /// </summary>
    private void onMenuButtonClick(PanelButton button_type) {
        if (status == PanelStatus.Closed) {
            if (button_type == PanelButton.Message) {
                messageButton.setBackgroundSprite(messageSprites[1]);
                status = PanelStatus.OpenMessages;
                
                openMessageNode();
                
				showRightPanel();
            } else if (button_type == PanelButton.Promo) {
                promoButton.setBackgroundSprite(promoSprites[1]);
                status = PanelStatus.OpenPromo;
                
                openPromoPanel();

                showRightPanel();
            } else if (button_type == PanelButton.Settings) {
                settingsButton.setBackgroundSprite(settingsSprites[1]);
                status = PanelStatus.OpenSettings;

				openSettingsPanel();

                showRightPanel();
            } else {
                messageButton.setBackgroundSprite(messageSprites[0]);
                promoButton.setBackgroundSprite(promoSprites[0]);
                status = PanelStatus.Closed;
				layoutModes.layout = Mode.ModeClose;
            }
        } else if (status == PanelStatus.OpenPromo) {
            if (button_type == PanelButton.Promo) {
                promoButton.setBackgroundSprite(promoSprites[0]);
                
				hideRightPanel();
                
				status = PanelStatus.Closed;
            } else if (button_type == PanelButton.Message) {
                messageButton.setBackgroundSprite(messageSprites[1]);
                promoButton.setBackgroundSprite(promoSprites[0]);
                status = PanelStatus.OpenMessages;
                
                openMessageNode();
                
            } else if (button_type == PanelButton.Settings) {
                settingsButton.setBackgroundSprite(settingsSprites[1]);
                promoButton.setBackgroundSprite(promoSprites[0]);
                status = PanelStatus.OpenSettings;
                
				openSettingsPanel();

            }
        } else if (status == PanelStatus.OpenMessages) {
            if (button_type == PanelButton.Message) {
                messageButton.setBackgroundSprite(messageSprites[0]);
                
				hideRightPanel();
                
				status = PanelStatus.Closed;
            } else if (button_type == PanelButton.Promo) {
                promoButton.setBackgroundSprite(promoSprites[1]);
                messageButton.setBackgroundSprite(messageSprites[0]);
                status = PanelStatus.OpenPromo;
			
				openPromoPanel();

            } else if (button_type == PanelButton.Settings) {
                settingsButton.setBackgroundSprite(settingsSprites[1]);
                messageButton.setBackgroundSprite(messageSprites[0]);
                status = PanelStatus.OpenSettings;
                
				openSettingsPanel();

            }
        } else if (status == PanelStatus.OpenSettings) {
            if (button_type == PanelButton.Settings) {
                settingsButton.setBackgroundSprite(settingsSprites[0]);
                
				hideRightPanel();
                
				status = PanelStatus.Closed;
            } else if (button_type == PanelButton.Promo) {
                promoButton.setBackgroundSprite(promoSprites[1]);
                settingsButton.setBackgroundSprite(settingsSprites[0]);
                status = PanelStatus.OpenPromo;
                
				openPromoPanel();
                
            } else if (button_type == PanelButton.Message) {
                messageButton.setBackgroundSprite(messageSprites[1]);
                settingsButton.setBackgroundSprite(settingsSprites[0]);
                status = PanelStatus.OpenMessages;
                
                openMessageNode();
            }
        }
    }

    /// <summary>
    /// Overlay click path: clears every highlight and slides the panel closed.
    /// </summary>
    private void onSomewhereClick() {
        promoButton.setBackgroundSprite(promoSprites[0]);
        messageButton.setBackgroundSprite(messageSprites[0]);
        settingsButton.setBackgroundSprite(settingsSprites[0]);

        
		
		hideRightPanel();
        
    }

    private void onInviteFriendsClick() {
        signalInviteFriendsClick.Invoke();
    }

	/// <summary>
	/// Runs as the last step of the close tween and once at Start, so the panel begins in the
	/// closed layout with its background hidden.
	/// </summary>
	void onFullyHidden() {
		layoutModes.layout = Mode.ModeClose;
		backgroundNode.gameObject.SetActive(false);
	}

	void onBeforeShow() {
		backgroundNode.gameObject.SetActive(true);
	}

    /// <summary>
    /// Gives the road scroll zone and the promo list's scroll panel the same depth.
    /// </summary>
    public void setDepth(int new_depth) {
        ScrollViewZone.depth = new_depth;
        promoPanel.scrollPanel.depth = new_depth;
    }

	/// <summary>
	/// Menu and overlay listeners are added here, so clicks have no effect before Start runs.
	/// </summary>
	void Start() {
		onFullyHidden();

        if (blackOverlay != null) {
            blackOverlay.signalOnClick.AddListener( () => {
                onSomewhereClick();
            } );
        }

		initMenuButtons();
    }
}
