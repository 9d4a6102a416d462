/*
 * A scene component that holds a dialog's id and its ordered phrase components.
 */
using UnityEngine;
using System.Collections.Generic;



[DisallowMultipleComponent]
public class MDialog : MonoBehaviour {
	public string				id;
	public List<MDialogPhrase>	phrases = new List<MDialogPhrase>();
}
