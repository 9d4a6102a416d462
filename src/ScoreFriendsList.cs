/*
 * Builds a level's friend score list: one prefab row per FriendScore from LevelManager, in list
 * order. It then repositions the grid and centers the scroll view on the player's own row if one
 * exists. The invite button's click is raised again through signalInviteFriendsClick.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoreFriendsList : MonoBehaviour {

	[Header("ScoreFriendsList config")]
	public GameObject oneItemPrefab;
	public UIGrid itemList;
	public UIPanel scrollView;
	public CandyButton inviteButton;

	public SignalVoid signalInviteFriendsClick = new SignalVoid ();

	private int level_id;

	void onInviteButtonClick()
	{
		signalInviteFriendsClick.Invoke ();
	}

	public void createScrollFriendList(int level_id)
	{
		// Each call adds another listener and another set of rows, and existing rows are not
		// cleared.
		inviteButton.signalOnClick.AddListener (onInviteButtonClick);
		ScoreOneFriend myRow = null;

		this.level_id = level_id;
		List<FriendScore> info = LevelManager.Instance.getFriendsScoreListByLevelId (this.level_id);

		for (int i = 0; i < info.Count; i++) {
			FriendScore fiend = info [i];
			GameObject row_obj = NGUITools.AddChild (itemList.gameObject, oneItemPrefab);
			ScoreOneFriend row = row_obj.GetComponent<ScoreOneFriend> ();

			// The list index is passed as the place, and the row shows it counted from 1.
			row.createRow (fiend, i);
			if (fiend.is_me)
			{
				myRow = row;
			}
		}

		// The grid is repositioned before centering so the player's row is at its final position.
		itemList.Reposition ();
		if (myRow != null) {
			scrollView.GetComponent<UIScrollView> ().centerOn (myRow.transform);
		}
	}
}
