/*
 * Holds dialogue data in JSON with short keys. A container maps dialogs and speaking heroes by id;
 * each dialog is an ordered list of phrases. Each phrase has text plus an optional hero, emoji,
 * screen position and task id. fromJSON adds into the dictionaries, so a repeated id keeps the
 * last entry, and toJSON writes the dictionary values as lists. Phrase text is translated on first
 * request and cached.
 */
using UnityEngine;
using System.Collections.Generic;

public class SerAllDialogs : JSONSupport {
	public Dictionary<string, SerDialog> dialogs = new Dictionary<string, SerDialog>();
	public Dictionary<string, SerDialogHero> heroes = new Dictionary<string, SerDialogHero>();

	public SerAllDialogs() {
		
	}
	
	/// <summary>
	/// Returns null for an unknown id.
	/// </summary>
	public SerDialog getDialog(string id) {
		if (dialogs.ContainsKey(id)) {
			return dialogs[id];
		}
		return null;
	}
	
	public override JSONObject toJSON() {
		JSONObject obj = new JSONObject();
		obj.set<SerDialog>("d", new List<SerDialog>(dialogs.Values));
		obj.set<SerDialogHero>("h", new List<SerDialogHero>(this.heroes.Values));
		return obj;
	}
	/// <summary>
	/// Adds to the existing dictionaries without clearing them first.
	/// </summary>
	public override void fromJSON(JSONObject obj) {
		List<SerDialog> dialogs = JSONArray.read<SerDialog>(obj.getArray("d"));
		foreach(SerDialog dlg in dialogs) {
			this.dialogs[dlg.id] = dlg;
		}
		List<SerDialogHero> heroes = JSONArray.read<SerDialogHero>(obj.getArray("h"));
		foreach(SerDialogHero hero in heroes) {
			this.heroes[hero.id] = hero;
		}
	}	
}

public class SerDialog : JSONSupport {
	public string id;
	public List<SerDialogPhrase> phrases = new List<SerDialogPhrase>();
	
	public SerDialog() {
		
	}
	public override JSONObject toJSON() {
		JSONObject obj = new JSONObject();
		obj.set("i", id);
		obj.set<SerDialogPhrase>("p", phrases);
		return obj;
	}
	public override void fromJSON(JSONObject obj) {
		id = obj.getString("i");
		phrases = JSONArray.read<SerDialogPhrase>(obj.getArray("p"));
	}
}
public class SerDialogHero : JSONSupport {
	public string id;
	public string heroName;
	public string defaultImage;
	public Dictionary<string, string> emojiImages = new Dictionary<string, string>();

	public SerDialogHero() {
		
	}
	public override JSONObject toJSON() {
		JSONObject obj = new JSONObject();
		obj.set("i", id);
		obj.set("n", heroName);
		obj.set("di", defaultImage);
		// The emoji map is stored through SerGroup's dictionary helpers.
		obj.set("e", SerGroup.saveJSONDictionary(emojiImages));
		return obj;
	}
	public override void fromJSON(JSONObject obj) {
		id = obj.getString("i");
		heroName = obj.getString("n");
		defaultImage = obj.getString("di");
		// Optional; when absent the map stays empty.
		if (obj.hasKey("e")) {
			emojiImages = SerGroup.readJSONDictionary(obj.getArray("e"));
		}
	}
}
public class SerDialogPhrase : JSONSupport {
	public string hero;
	public string heroEmoji;
	public MDialogPhrase.HeroPosition heroPosition;
	public string text;
	public string translatedText;
	public int taskId;

	public SerDialogPhrase() {
		
	}
	/// <summary>
	/// The first translation is cached, so a later change to text is not reflected.
	/// </summary>
	public string getTranslatedText() {
		if (translatedText == null) {
			translatedText = Translation._(text);
		}
		return translatedText;
	}
	/// <summary>
	/// Newlines become spaces and carriage returns are dropped, so "a\r\nb" becomes "a b".
	/// </summary>
	public static string removeLines(string str) {
		str = str.Replace("\n", " ");
		str = str.Replace("\r", string.Empty);
		return str;
	}
	
	public override JSONObject toJSON() {
		JSONObject obj = new JSONObject();
		obj.set("t", removeLines(text));
		// A taskId of 0 is not written, and reading leaves it at 0, so it round-trips.
		if (taskId != 0) {
			obj.set("ti", taskId);
		}
		// Emoji and position are written only with a hero, and fromJSON reads them only under the
		// same condition.
		if (hero != null) {
			obj.set("h", hero);
			if (heroEmoji != null) {
				obj.set("he", heroEmoji);
			}
			obj.set("hp", (int)heroPosition);
		}
		return obj;
	}
	
	public override void fromJSON (JSONObject obj) {
		text = obj.getString("t");
		if (obj.hasKey("ti")) {
			taskId = obj.getInt("ti");
		}
		if (obj.hasKey("h")) {
			hero = obj.getString("h");
			if (obj.hasKey("he")) {
				heroEmoji = obj.getString("he");
			}
			heroPosition = (MDialogPhrase.HeroPosition)obj.getInt("hp");
		}
	}
}
