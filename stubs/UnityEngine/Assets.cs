// Stand-in for UnityEngine's art and sound assets (Texture, Texture2D, Sprite, AudioClip, Mesh, Material): blank
// placeholders that keep their sizes and settings; nothing is decoded, drawn or played. A parameterless Texture2D,
// Sprite or AudioClip is a blank one of non-zero size (what Resources.Load hands out).
namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public const int DefaultSize = 64;

		public Texture2D() : this(DefaultSize, DefaultSize) { }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object
	{
		Texture2D _texture;
		Rect _rect;
		Vector2 _pivot;
		float _pixelsPerUnit;

		// A blank sprite over a blank default-size texture, pivot in the middle.
		public Sprite() : this(new Texture2D(), new Rect(0f, 0f, Texture2D.DefaultSize, Texture2D.DefaultSize), new Vector2(0.5f, 0.5f), 100f) { }

		Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			_texture = texture;
			_rect = rect;
			_pivot = pivot;
			_pixelsPerUnit = pixelsPerUnit > 0f ? pixelsPerUnit : 100f;
		}

		// pivot is relative to the rect (0..1).
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite(texture, rect, pivot, pixelsPerUnit);
		}

		public Texture2D texture { get { return _texture; } }
		public Rect rect { get { return _rect; } }
		public float pixelsPerUnit { get { return _pixelsPerUnit; } }

		float left { get { return -_pivot.x * _rect.width / _pixelsPerUnit; } }
		float bottom { get { return -_pivot.y * _rect.height / _pixelsPerUnit; } }
		float right { get { return left + _rect.width / _pixelsPerUnit; } }
		float top { get { return bottom + _rect.height / _pixelsPerUnit; } }

		// One quad in local units: top-left, top-right, bottom-left, bottom-right.
		public Vector2[] vertices {
			get { return new Vector2[] { new Vector2(left, top), new Vector2(right, top), new Vector2(left, bottom), new Vector2(right, bottom) }; }
		}

		public ushort[] triangles { get { return new ushort[] { 0, 1, 2, 2, 1, 3 }; } }

		public Vector2[] uv {
			get {
				float tw = _texture != null && _texture.width > 0 ? _texture.width : _rect.width;
				float th = _texture != null && _texture.height > 0 ? _texture.height : _rect.height;
				float u0 = _rect.x / tw, u1 = (_rect.x + _rect.width) / tw;
				float v0 = _rect.y / th, v1 = (_rect.y + _rect.height) / th;
				return new Vector2[] { new Vector2(u0, v1), new Vector2(u1, v1), new Vector2(u0, v0), new Vector2(u1, v0) };
			}
		}

		public Bounds bounds {
			get {
				return new Bounds(new Vector3((left + right) * 0.5f, (bottom + top) * 0.5f, 0f),
					new Vector3(right - left, top - bottom, 0f));
			}
		}
	}

	public class AudioClip : Object
	{
		public float length { get; set; } = 1f;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];
		public Color[] colors { get; set; } = new Color[0];
		public Bounds bounds { get; set; }
		public UnityEngine.Rendering.IndexFormat indexFormat { get; set; }

		public void RecalculateBounds()
		{
			if (vertices.Length == 0) {
				bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}
	}

	public class Material : Object
	{
		public Texture mainTexture { get; set; }

		// Only the main texture is kept.
		public void SetTexture(string name, Texture texture)
		{
			if (name == "_MainTex") mainTexture = texture;
		}
	}
}
