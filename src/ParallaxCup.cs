/*
 * A collection cup that reports its collection id on click and shows the photo of the friend
 * returned as that collection's winner, if there is one.
 */
using UnityEngine;

public class ParallaxCup : ParallaxClickableNode {

	public WebSprite photo;

	[System.NonSerialized]
	public SignalInt signalOnCupClick = new SignalInt();

    int collection_id = 1;

	void onClick() {
		signalOnCupClick.Invoke(collection_id);
	}

	public void init(int collection_id) {
		this.collection_id = collection_id;

		button.signalOnClick.AddListener(onClick);

		FriendScore friendScore = LevelManager.Instance.getCollectionWinFriend(collection_id);

		if (friendScore == null) {
			return;
		}

		photo.spriteUrl = friendScore.player.photo;
	}
	
}
