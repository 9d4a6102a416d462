/*
 * Base of the board renderer: an NGUI widget whose texture its subclass sets through mainTexture
 * (a plain UIWidget has no texture of its own to set). Subclasses add their geometry in OnFill and
 * run their setup in OnStart after calling the base.
 */
using UnityEngine;

public class TableRendererBase : UIWidget
{
	Texture _main_texture;

	public override Texture mainTexture
	{
		get { return _main_texture; }
		set { _main_texture = value; }
	}
}
