/*
 * Social messages pane with two rows, requests to send lives and requests to accept lives, both
 * read from RequestsManager. Each row's action button shows the loading overlay and hands the
 * whole request list to RequestsManager. On completion it hides the overlay and refreshes both
 * rows and the grid. The invite button raises signalOnInvite, which createMessagePanel wires once
 * to open the invite-friends screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class MessagePanel : MonoBehaviour
{
    [NonSerialized]
    [Header("MessagePanel config")]
    public SignalVoid signalOnInvite = new SignalVoid();
    public CandyButton inviteButton;
	public UIGrid incomingGrid;
	public IncomingMessageRow sendLives;
	public IncomingMessageRow acceptLives;
	public LoadingOverlay loading;
	public ChooseLevelScene scene;
	
	static CallbackVoid vc;

	bool invite_listener_added;

	void Start() {
		inviteButton.signalOnClick.AddListener(onInviteClick);

		sendLives.signalOnActionClick.AddListener(onSendClick);
		acceptLives.signalOnActionClick.AddListener(onAcceptClick);
		
		updateMessages();
	}
	
	void onSendClick() {
		loading.show();
		RequestsManager.Instance.askLiveAccept(RequestsManager.Instance.askForLivesRequests, 
		success=>{
			// The success value is not checked; the overlay is released and the rows are re-read
			// either way.
			loading.hide();
			updateMessages();
		});
	}
	
	void onAcceptClick() {
		loading.show();
		RequestsManager.Instance.sendLivesAccept(RequestsManager.Instance.sendLiveRequests, 
		success=>{
			loading.hide();
			updateMessages();
		});
	}

	void updateMessages() {
		List<SocialRequests.ObjectRequest> send = RequestsManager.Instance.askForLivesRequests;
		List<SocialRequests.ObjectRequest> accept = RequestsManager.Instance.sendLiveRequests;
		
		sendLives.updateList(IncomingMessageRow.MessageType.Send, send);
		acceptLives.updateList(IncomingMessageRow.MessageType.Accept, accept);

		incomingGrid.Reposition();
	}

    public void onInviteClick() {
        signalOnInvite.Invoke();
    }

	public void createMessagePanel() {
		// Guard so repeated opens of the pane do not stack invite listeners.
		if (invite_listener_added) {
			return;
		}
		invite_listener_added = true;
		signalOnInvite.AddListener(() => {
			InviteFriends.showInviteFriends(scene, ()=>{});
		});
	}
}
