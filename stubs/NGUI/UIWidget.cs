// Stand-in for NGUI's UIWidget: size, depth, colour and pivot are stored values; corners and bounds
// are computed from them and the transform; no geometry is ever filled.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public enum AspectRatioSource
	{
		Free,
		BasedOnWidth,
		BasedOnHeight,
	}

	public delegate void OnPostFillCallback(UIWidget widget, int bufferOffset, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols);

	public OnPostFillCallback onPostFill;
	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
	public Pivot pivot = Pivot.Center;
	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;

	public override float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	Texture _main_texture;

	public virtual Texture mainTexture
	{
		get { return _main_texture; }
		set { _main_texture = value; }
	}

	// Fraction of the size that lies left of / below the transform's origin.
	Vector2 pivotOffset
	{
		get
		{
			int p = (int)pivot;
			float x = (p % 3) * 0.5f;
			float y = 1f - (p / 3) * 0.5f;
			return new Vector2(x, y);
		}
	}

	// Bottom-left, top-left, top-right, bottom-right, in world space.
	public Vector3[] worldCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * width;
			float y0 = -po.y * height;
			float x1 = x0 + width;
			float y1 = y0 + height;
			Transform t = transform;
			return new Vector3[] {
				t.TransformPoint(new Vector3(x0, y0, 0f)),
				t.TransformPoint(new Vector3(x0, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y0, 0f)),
			};
		}
	}

	// Box around the corners, in relativeParent's local space.
	public Bounds CalculateBounds(Transform relativeParent)
	{
		Vector3[] corners = worldCorners;
		Vector3 min = relativeParent.InverseTransformPoint(corners[0]);
		Vector3 max = min;
		for (int i = 1; i < 4; i++)
		{
			Vector3 p = relativeParent.InverseTransformPoint(corners[i]);
			min = new Vector3(System.Math.Min(min.x, p.x), System.Math.Min(min.y, p.y), System.Math.Min(min.z, p.z));
			max = new Vector3(System.Math.Max(max.x, p.x), System.Math.Max(max.y, p.y), System.Math.Max(max.z, p.z));
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}

	// Nothing is drawn, so there are no pixels to snap to.
	public virtual void MakePixelPerfect() { }

	// Never called headless: no geometry is built.
	public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols) { }
}
