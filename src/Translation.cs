/*
 * Translates the game's texts. The keys are the English texts themselves, so English needs no
 * table. Any other language reads Resources/translations/<language>.json, a flat object of
 * {"English text": "translated text"}; a missing file or key leaves the English text. After
 * translation every {name} placeholder is replaced from the arguments. The chosen language is
 * kept in KeyValue; without a saved choice the game is in English.
 */
using System.Collections.Generic;
using UnityEngine;

public class Translation
{
	public const string DefaultLanguage = "en";
	private const string LANGUAGE_KEY = "language";
	private const string TRANSLATIONS_PATH = "translations/";

	private static Translation _instance = null;

	private string _language;
	private Dictionary<string, string> _texts = new Dictionary<string, string>();

	private Translation(string language)
	{
		_language = language;
		if (language != DefaultLanguage) {
			loadTexts(language);
		}
	}

	public string language
	{
		get { return _language; }
	}

	void loadTexts(string lang)
	{
		TextAsset asset = Resources.Load<TextAsset>(TRANSLATIONS_PATH + lang);
		if (asset == null || asset.text == null) {
			return;
		}
		JSONObject table = new JSONObject(asset.text);
		foreach (string key in table.Keys) {
			string text = table.getString(key);
			// Empty entries are untranslated texts, so the English text stays.
			if (text != null && text.Length > 0) {
				_texts[key] = text;
			}
		}
	}

	string translate(string key)
	{
		string text;
		if (_texts.TryGetValue(key, out text)) {
			return text;
		}
		return key;
	}

	public static string _(string key)
	{
		if (key == null) {
			return null;
		}
		return Instance.translate(key);
	}

	/// <summary>
	/// For example "{name} gave you a life!" with {"name": "Ann"} gives "Ann gave you a life!".
	/// Placeholders without an argument stay as they are.
	/// </summary>
	public static string _(string key, Dictionary<string, string> args)
	{
		string text = _(key);
		if (text == null || args == null) {
			return text;
		}
		foreach (KeyValuePair<string, string> arg in args) {
			text = text.Replace("{" + arg.Key + "}", arg.Value ?? string.Empty);
		}
		return text;
	}

	public static void saveLanguage(string language)
	{
		KeyValue.writeString(LANGUAGE_KEY, language);
		KeyValue.flush();
	}

	/// <summary>
	/// Drops the loaded table; the next use reads the saved language again.
	/// </summary>
	public static void resetLanguage()
	{
		_instance = null;
	}

	static string savedLanguage()
	{
		string language = KeyValue.readString(LANGUAGE_KEY);
		if (language == null || language.Length == 0) {
			return DefaultLanguage;
		}
		return language;
	}

	public static Translation Instance
	{
		get {
			if (_instance == null) {
				_instance = new Translation(savedLanguage());
			}
			return _instance;
		}
	}
}
