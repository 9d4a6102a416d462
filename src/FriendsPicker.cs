/*
 * Searchable friend selector. all_friends holds everyone, visible_friends holds the current filter
 * result, and selected holds the chosen friends, compared by id. Rows are created lazily and
 * cached by id, and at most 24 are shown at a time. Selection lives in selected rather than in
 * rows, so friends without a row can still be chosen. initFriends must run first and starts with
 * everyone selected.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class FriendsPicker : MonoBehaviour {
	public UITable friendsList;
	public UIPanel scrollViewPanel;
	public UIScrollView scrollView;
	public GameObject oneItemPrefab;
	//PARAMS INIT
	
	Dictionary<string, CheckBoxFriend> checkbox_friends = new Dictionary<string, CheckBoxFriend>();
	List<SocialFriend> all_friends = new List<SocialFriend>();
	List<SocialFriend> visible_friends = new List<SocialFriend>();
	List<SocialFriend> selected = new List<SocialFriend>();
	
	public SignalInt signalSelectAllChanged = new SignalInt();
	
	//used as parameter
	public List<SocialFriend> getSelectedFriends() {
		// Returns the live list, so it reflects later selection changes.
		return selected;
	}
	
	public void filterFriends(string text) {
		// Example: " ann " becomes "ann", is transliterated, and keeps every friend whose
		// transliterateName contains the result. Blank text restores a copy of everyone.
		text = text.Trim();
		if (text.Length == 0) {
			visible_friends = all_friends.GetRange(0, all_friends.Count);
		} else {
			text = SocialFriend.transliterate(text);
			visible_friends = new List<SocialFriend>();
			foreach (SocialFriend obj in all_friends) {
				if (obj.transliterateName.Contains(text)) {
					visible_friends.Add(obj);
				}
			}
		}
		updateSelectAllCheckbox();
		updateVisibleFriends();
	}
	
	bool select_all_checked = true;
	void updateSelectAllCheckbox() {
		bool new_value = false;
		// True only when something is selected and every visible friend is selected. The count
		// test rejects early, for example 2 selected of 3 visible. With no visible friends and any
		// selection, the result is true.
		if (selected.Count > 0 && selected.Count >= visible_friends.Count) {
			new_value = true;
			foreach (SocialFriend obj in visible_friends) {
				if (new_value && !isSelected(obj)) {
					new_value = false;
					break;
				}
			}
		}
		// Signals only on change. The starting value true matches initFriends selecting everyone.
		if (new_value != select_all_checked) {
			select_all_checked = new_value;
			signalSelectAllChanged.Invoke(new_value ? 1 : 0);
		}
	}
	
	bool isSelected(SocialFriend player) {
		for (int i = 0; i < selected.Count; i++) {
			if (selected[i].id == player.id) {
				return true;
			}
		}
		return false;
	}
	
	public void selectAll(bool force_select = false) {
		List<SocialFriend> showed_selected_friends = new List<SocialFriend>();
		foreach (SocialFriend player in visible_friends) {
			if (isSelected(player)) {
				showed_selected_friends.Add(player);
			}
		}
		// Example: with 5 visible and all selected, it deselects the 5 and sends 0. With 4 of 5
		// selected, or with force_select, it selects the missing one and sends 1. Friends outside
		// the filter keep their state.
		if (showed_selected_friends.Count == visible_friends.Count && !force_select) {
			foreach (SocialFriend player in showed_selected_friends) {
				deselectItem(player);
			}
			select_all_checked = false;
			signalSelectAllChanged.Invoke(0);
		} else {
			foreach (SocialFriend player in visible_friends) {
				if (!isSelected(player)) {
					selectItem(player);
				}
			}
			select_all_checked = true;
			signalSelectAllChanged.Invoke(1);
		}
	}
	
	CheckBoxFriend getNode(SocialFriend player, bool create = false) {
		string id = player.id;
		if (!checkbox_friends.ContainsKey(id)) {
			if (create) {
				// A row takes its checkbox state from selected when it is built, so selections
				// made before the row existed still show.
				GameObject item = NGUITools.AddChild(friendsList.gameObject, oneItemPrefab);
				CheckBoxFriend node = item.GetComponent<CheckBoxFriend>();
				
				CheckBoxFriend.Params node_params = new CheckBoxFriend.Params();
				node_params.friend = player;
				node_params.is_selected = isSelected(player);
				node.createCheckBoxFriend(node_params);
				node.signalOnCheckBoxClick.AddListener(onItemClick);
				node.dragScroll.scrollView = scrollView;
				checkbox_friends[id] = node;
			} else {
				return null;
			}
		}
		return checkbox_friends[id];
	}
	
	void selectItem(SocialFriend player) {
		CheckBoxFriend node = getNode(player);
		if (node != null) {
			node.select();
		}
		if (!isSelected(player)) {
			selected.Add(player);
		}
	}
	
	void deselectItem(SocialFriend player) {
		CheckBoxFriend node = getNode(player);
		if (node != null) {
			node.deselect();
		}
		int position = -1;
		for (int i = 0; i < selected.Count; i++) {
			if (selected[i].id == player.id) {
				position = i;
				break;
			}
		}
		if (position >= 0) {
			selected.RemoveAt(position);
		}
	}
	
	void reposition() {
		friendsList.Reposition();
		scrollView.ResetPosition();
	}
	
	IEnumerator repositionLater() {
		// Layout is repeated one frame later, after the newly activated rows have gone through a
		// frame.
		yield return 0;
		reposition();	
	}
	
	void updateVisibleFriends() {
		foreach (KeyValuePair<string, CheckBoxFriend> obj in checkbox_friends) {
			obj.Value.gameObject.SetActive(false);
		}
		List<SocialFriend> visible_friends_to_create = visible_friends;
		// Only the first 24 matches get rows; the others can be selected only through selectAll.
		if (visible_friends_to_create.Count > 24) {
			visible_friends_to_create = visible_friends_to_create.GetRange(0, 24);
		}
		foreach (SocialFriend player in visible_friends_to_create) {
			CheckBoxFriend node = getNode(player, true);
			node.gameObject.SetActive(true);
		}
		reposition();
		StartCoroutine(repositionLater());
	}
		
	void toggleItem(SocialFriend player) {
		if (isSelected(player)) {
			deselectItem(player);
		} else {
			selectItem(player);
		}
	}
	
	void onItemClick(SocialFriend player) {
		toggleItem(player);
		updateSelectAllCheckbox();
	}	
	
	//PARAMS INIT
	public void initFriends(List<SocialFriend> friends) {
		// Keeps the caller's list itself, not a copy.
		all_friends = friends;
		foreach (SocialFriend obj in friends) {
			selected.Add(obj);
			visible_friends.Add(obj);
		}
		updateVisibleFriends();
	}
}
