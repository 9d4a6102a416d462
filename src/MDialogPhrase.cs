/*
 * Authoring data for one dialog line: text, speaker, portrait emoji, screen side and a task id; it
 * needs an MDialog on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(MDialog))]
public class MDialogPhrase : MonoBehaviour {
	public enum HeroPosition {
		Left,
		Right
	}

	public string				heroEmoji;
	public HeroPosition			heroPosition = HeroPosition.Left;
	[TextArea(2,10)]
	public string				text;
	public int taskId = 0;
	[PrefabName("Map_DialogHeroes")]
	public PrefabDictionaryPicker	hero = new PrefabDictionaryPicker();
}
