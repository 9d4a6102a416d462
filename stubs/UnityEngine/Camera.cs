// Stand-in for UnityEngine's Camera and Screen: a fixed 720x1280 portrait screen, and orthographic cameras that
// look down +z from their transform position (rotation ignored) onto their viewport rect. Nothing renders.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
	}

	public class Camera : Behaviour
	{
		static readonly List<Camera> _all = new List<Camera>();

		public Camera() { _all.Add(this); }

		// Half the view height in world units.
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		// Viewport in screen fractions.
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		public float aspect { get { return Screen.width * rect.width / (Screen.height * rect.height); } }

		// The first live, active and enabled camera (tags are not modelled), or null.
		public static Camera main {
			get {
				_all.RemoveAll(c => c == null);
				foreach (Camera c in _all)
					if (c.isActiveAndEnabled) return c;
				return null;
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float h = 2f * orthographicSize;
			return new Vector3(
				Screen.width * (rect.x + rect.width * ((p.x - c.x) / (h * aspect) + 0.5f)),
				Screen.height * (rect.y + rect.height * ((p.y - c.y) / h + 0.5f)),
				p.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Vector3 c = transform.position;
			float h = 2f * orthographicSize;
			return new Vector3(
				c.x + ((s.x / Screen.width - rect.x) / rect.width - 0.5f) * h * aspect,
				c.y + ((s.y / Screen.height - rect.y) / rect.height - 0.5f) * h,
				c.z + s.z);
		}

		public Ray ScreenPointToRay(Vector3 s)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), Vector3.forward);
		}
	}
}
