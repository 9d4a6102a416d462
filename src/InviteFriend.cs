/*
 * Component exposing a UILabel field for the inspector.
 */
using UnityEngine;

public class InviteFriend : MonoBehaviour {
	public UILabel coinsLabel;
	
	public void createInviteFriendButton () {
		
	}
}
