/*
 * Settings pane content. On each open, createSettingsPanel shows either the social log-in or the
 * log-out button, following ApiAuth's login state. The first open also wires the help, rate and
 * change-name buttons. Start wires the social buttons, which only re-raise signalLogIn and
 * signalLogOut, and the like, language and reset buttons, each opening a route or popup on the
 * active scene.
 */
using UnityEngine;

public class RightSettingsPanel : MonoBehaviour
{
    [Header("RightSettingsPanel config")]
    public LoadingOverlay loading;
    public ChooseLevelScene scene;
    public CandyButton socialLogIn;
    public CandyButton socialLogOut;
    public GGButton helpButton;
    public GGButton rateButton;
    public GGButton changeNameButton;
    public GGButton languageSettingsButton;
    public GGButton resetButton;
    public GGButton likeButton;
	
	public SignalVoid signalLogOut;
	public SignalVoid signalLogIn;
	
	static CallbackVoid vk;

	bool listeners_added;

	void Start() {
		if (socialLogOut != null) {
			socialLogOut.signalOnClick.AddListener(onSocialLogOut);
		}
		
		if (socialLogIn != null) {
			socialLogIn.signalOnClick.AddListener(onSocialLogIn);
		}

        // The like button and the help button both open the game group through onHelpClick.
        likeButton.signalOnClick.AddListener(onHelpClick);
        languageSettingsButton.signalOnClick.AddListener(onLanguageClick);
        resetButton.signalOnClick.AddListener(onResetProgress); 
	}

	private void onSocialLogOut(){
		signalLogOut.Invoke();
	}

	private void onSocialLogIn(){
		signalLogIn.Invoke();
	}

    private void onRateClick() {
		RateGamePopUp.markRated();	
	    IsPackageInstalled.openStore( GameConfig.PackageId );
    }

    private void onHelpClick() {
        LikeMiniRoute.openGameGroup();
    }
    private void onChangeNameClick() {
        ChangePlayerNamePopUp.createPopUp( GameScene.activeScene );
    }
    private void onLanguageClick() {
        LanguageSettingPopUp.createPopUp( GameScene.activeScene );
    }
    private void onResetProgress() {
        ResetProgressRoute.startResetProgressRoute( GameScene.activeScene, delegate() {});
    }

	public void createSettingsPanel(){
		// Toggled on every open so the pane reflects a login or logout made since it was last
		// shown.
		if (socialLogOut != null && socialLogIn != null) {
			if (ApiAuth.Instance.isSocialLoggedIn) {
				socialLogOut.gameObject.SetActive(true);
				socialLogIn.gameObject.SetActive(false);
			} else {
				socialLogIn.gameObject.SetActive(true);
				socialLogOut.gameObject.SetActive(false);
			}
		}

		// The toggle above runs before this guard; the listeners below are added only on the first
		// call.
		if (listeners_added) {
			return;
		}
		listeners_added = true;
		
        helpButton.signalOnClick.AddListener( onHelpClick );
        rateButton.signalOnClick.AddListener( onRateClick );
        changeNameButton.signalOnClick.AddListener( onChangeNameClick );
	}
}
