// Stand-in for NGUI's sprite and label widgets: the sprite, text and flags are stored values; nothing renders.
using UnityEngine;

public class UIBasicSprite : UIWidget
{
	public enum Flip
	{
		Nothing,
		Horizontally,
		Vertically,
		Both,
	}

	public Flip flip = Flip.Nothing;
}

public class UI2DSprite : UIBasicSprite
{
	public Sprite sprite2D;
	public float pixelSize = 1f;
	public bool fixedAspect;
}

public class UILabel : UIWidget
{
	[SerializeField] string _text = "";

	public string text
	{
		get { return _text; }
		set { _text = value ?? ""; }
	}
}
