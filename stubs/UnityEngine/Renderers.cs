// Stand-in for UnityEngine's renderers, mesh filter, audio source and 2D colliders: components that only store
// their settings; nothing is drawn, played or hit-tested (Physics2D.Raycast never hits anything).
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material _material;

		public bool enabled { get; set; } = true;

		// Like Unity, a renderer hands out a material of its own when none was set.
		public Material material {
			get { if (_material == null) _material = new Material(); return _material; }
			set { _material = value; }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
		public int sortingOrder { get; set; }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	// Keeps clip, loop, volume and the playing state; no sound comes out.
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}

	public class Collider2D : Behaviour
	{
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; set; }
	}

	public static class Physics2D
	{
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return new RaycastHit2D(); }
	}
}
