/*
 * A friend's social account: the network's id, names and photo. The server knows social accounts
 * by an external id, the network's id behind the "fb:" prefix (an offline player's "of:" id is
 * no social account). transliterate turns a name into plain lower-case Latin letters, so a search
 * typed in either alphabet, with or without accents, finds the friend.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class SocialFriend
{
	public const string SocialPrefix = "fb:";

	public string id;
	public string name;
	public string firstName;
	public string photo;

	public string externalId
	{
		get { return SocialPrefix + id; }
	}

	/// <summary>
	/// The first word of the full name, for example "Ann" for "Ann Smith"; the stored first name
	/// when there is no full name.
	/// </summary>
	public string firstNameFromName
	{
		get {
			if (name == null || name.Trim().Length == 0) {
				return firstName;
			}
			return name.Trim().Split(new char[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries)[0];
		}
	}

	public string transliterateName
	{
		get { return transliterate(name); }
	}

	public static bool hasRightSocialPrefix(string external_id)
	{
		return external_id != null && external_id.StartsWith(SocialPrefix) && external_id.Length > SocialPrefix.Length;
	}

	public static string getSocialId(string external_id)
	{
		if (!hasRightSocialPrefix(external_id)) {
			return external_id;
		}
		return external_id.Substring(SocialPrefix.Length);
	}

	static readonly Dictionary<char, string> _cyrillic = new Dictionary<char, string>() {
		{'а', "a"}, {'б', "b"}, {'в', "v"}, {'г', "g"}, {'д', "d"}, {'е', "e"}, {'ё', "e"},
		{'ж', "zh"}, {'з', "z"}, {'и', "i"}, {'й', "y"}, {'к', "k"}, {'л', "l"}, {'м', "m"},
		{'н', "n"}, {'о', "o"}, {'п', "p"}, {'р', "r"}, {'с', "s"}, {'т', "t"}, {'у', "u"},
		{'ф', "f"}, {'х', "kh"}, {'ц', "ts"}, {'ч', "ch"}, {'ш', "sh"}, {'щ', "shch"}, {'ъ', ""},
		{'ы', "y"}, {'ь', ""}, {'э', "e"}, {'ю', "yu"}, {'я', "ya"},
		{'є', "ye"}, {'і', "i"}, {'ї', "yi"}, {'ґ', "g"}, {'ß', "ss"},
	};

	/// <summary>
	/// For example "Анна" and "Anna" both give "anna", and "José" gives "jose". Null gives "".
	/// </summary>
	public static string transliterate(string text)
	{
		if (text == null) {
			return string.Empty;
		}
		string lower = text.ToLowerInvariant();
		StringBuilder latin = new StringBuilder(lower.Length);
		foreach (char c in lower) {
			string s;
			if (_cyrillic.TryGetValue(c, out s)) {
				latin.Append(s);
			} else {
				latin.Append(c);
			}
		}
		// Accented letters split into the letter and its mark; the marks are dropped.
		string decomposed = latin.ToString().Normalize(NormalizationForm.FormD);
		StringBuilder res = new StringBuilder(decomposed.Length);
		foreach (char c in decomposed) {
			if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark) {
				res.Append(c);
			}
		}
		return res.ToString().Normalize(NormalizationForm.FormC);
	}
}
