// Stand-in for NGUI's UIPanel: depth, alpha and the clip region are stored values; nothing is drawn or clipped.
using UnityEngine;

public class UIPanel : UIRect
{
	public int depth;
	// x, y = centre; z, w = size.
	public Vector4 baseClipRegion;

	public void SetRect(float x, float y, float width, float height)
	{
		baseClipRegion = new Vector4(x + width * 0.5f, y + height * 0.5f, width, height);
	}

	// Would rebuild the panel's draw calls; there are none headless.
	public void Refresh() { }
}
