/*
 * Summarises a list of friend requests in one row: a translated sentence naming the first friend
 * and how many others, plus one photo per request up to the number of photo slots. A null or empty
 * list hides the row. Clicks on the action button are passed on through signalOnActionClick.
 */
using UnityEngine;
using System.Collections.Generic;

public class IncomingMessageRow : MonoBehaviour {
	public enum MessageType {Send, Accept};
	public List<WebSprite> photos;
	public CandyButton actionButton;
	public CandyLabel label;
	public SignalVoid signalOnActionClick;

	void Start() {
		ExtendUnityEvent.AddListener(actionButton.signalOnClick, signalOnActionClick);		
	}

	public void updateList(MessageType type, List<SocialRequests.ObjectRequest> list) {
		if (list == null || list.Count == 0) {
			gameObject.SetActive(false);
		}else {
			gameObject.SetActive(true);

			bool multiplyRequests = false;

			string name = "" + list[0].friend.firstName;
			if (list.Count > 1) {
				multiplyRequests = true;
				// For three requests the name becomes the first friend's first name followed by
				// "and 2 others".
				name = Translation._("{name} and {others_count} others", new Dictionary<string, string>(){
					{"name", name},
					{"others_count", (list.Count - 1).ToString()}
				});
			}

			string text_to_display = null;
			
			Dictionary<string, string> translation_dict = new Dictionary<string, string>(){
				{"name", name},
				{"names", name}
			};

			// Accept phrases the row as lives received, Send as a request for help; both
			// placeholders hold the same name text.
			if (type == MessageType.Accept) {
				if (multiplyRequests) {
					text_to_display = Translation._("{names} gave you a life!", translation_dict);
				}else {
					text_to_display = Translation._("{name} gave you a life!", translation_dict);
				}
			}else {
				if (multiplyRequests) {
					text_to_display = Translation._("{names} asked for help. Send life?", translation_dict);
				}else {
					text_to_display = Translation._("{name} asked for help. Send life?", translation_dict);
				}
			}


			label.text = text_to_display;

			int min_cnt = System.Math.Min(list.Count, photos.Count);

			for (int i = 0; i < min_cnt; i++) {
				WebSprite sprite = photos[i];

				if (sprite != null) {
					sprite.gameObject.SetActive(true);
					sprite.spriteUrl = list[i].friend.photo;
				}
			}

			// Slots beyond the request count are hidden, and null slots are skipped in both loops.
			for (int i = min_cnt; i < photos.Count; i++) {
				WebSprite sprite = photos[i];

				if (sprite != null) {
					sprite.gameObject.SetActive(false);
				}
			}
		}


	}
}
