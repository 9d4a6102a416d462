/*
 * One selectable decor tile: its button click is relayed through signalOnClick, setSelected swaps
 * the button background between two sprites, and setDecorSprite scales the icon to fit inside
 * iconParent.
 */
using System;
using UnityEngine;

public class ChooseDecorOneItem : MonoBehaviour {
	
	[NonSerialized]
	public SignalVoid signalOnClick = new SignalVoid();

	[SerializeField] UI2DSprite background;
	[SerializeField] SpriteRenderer icon;
	[SerializeField] UIWidget iconParent;
	[SerializeField] Sprite activeSprite;
	[SerializeField] Sprite normalSprite;
	
	public GGButton button;

	void Start() {
		ExtendUnityEvent.AddListener(button.signalOnClick, signalOnClick);
	}

	public void setSelected(bool selected) {
		if (selected) {
			setBackground(activeSprite);
		} else {
			setBackground(normalSprite);
		}
	}

	void setBackground(Sprite sp) {
		button.setBackgroundSprite(sp);
	}
	
	public void setDecorSprite(Sprite decor_icon) {
		icon.sprite = decor_icon;
		
		// Factor that makes the sprite's world size (rect pixels / pixelsPerUnit) match the parent
		// widget on this axis, e.g. a 200 px wide sprite at 100 ppu in a 100-wide parent gives
		// 100*100/200 = 50.
		float sx = iconParent.width * decor_icon.pixelsPerUnit / decor_icon.rect.width;
		float sy = iconParent.height * decor_icon.pixelsPerUnit / decor_icon.rect.height;
		
		// Taking the smaller factor keeps the aspect ratio and fits both axes.
		float scale = Mathf.Min(sx,sy);
		
		icon.transform.localScale = Vector3.one * scale;
	}
	
}
