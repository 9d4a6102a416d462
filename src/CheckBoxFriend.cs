/*
 * One row of the friend picker, with a photo, a first name and a toggle. current_value remembers
 * the last known state, so onChange raises signalOnCheckBoxClick only when the toggle changed by
 * some route other than select or deselect.
 */
using UnityEngine;

public class CheckBoxFriend : MonoBehaviour {
	public CandyLabel playerNameLabel;
	public ChildPrefab prefabPhoto;

	public GGButton button;
	public UIToggle checkBox;
	//Фикс для корректного скроллинга.
	//Делает обработку таскания списка child-объектом (чекбоксом).
	//Возможно, КОСТЫЛЬНЫЙ фикс. 
	public UIDragScrollView dragScroll;
	
	[System.NonSerialized]
	public SignalSocialFriend signalOnCheckBoxClick = new SignalSocialFriend();
	
	public class Params {
		public SocialFriend friend;
		public bool is_selected;
	}
	
	Params check_box_info;
	
	public void createCheckBoxFriend(Params check_box_info) {
		this.check_box_info = check_box_info;
		
		// FriendsPicker calls this once, when the row is built; every call adds another photo.
		WebSprite iconSprite = prefabPhoto.create<WebSprite>();
		iconSprite.spriteUrl = check_box_info.friend.photo;
		playerNameLabel.text = check_box_info.friend.firstName;
		
		current_value = check_box_info.is_selected;
		checkBox.value = check_box_info.is_selected;
		button.signalOnClick.AddListener(onCheckBoxClick);
	}
	
	/// <summary>
	/// select and deselect set this before the toggle, so any onChange that follows sees no
	/// difference.
	/// </summary>
	bool current_value;
	
	public bool isSelected() {
		return checkBox.value;
	}
	
	public void select() {
		current_value = true;
		checkBox.value = true;
	}
	
	public void deselect() {
		current_value = false;
		checkBox.value = false;
	}
	
	public void onChange() {
		if (checkBox.value != current_value) {
			current_value = checkBox.value;
			signalOnCheckBoxClick.Invoke(check_box_info.friend);
		}
	}
	
	void onCheckBoxClick() {
	}
}
