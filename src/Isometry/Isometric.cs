/*
 * Maps between isometric world coordinates and screen coordinates. The ground axes x and z run
 * on screen at IsoAngle above the horizontal, to the right and to the left; height y goes straight
 * up. The screen z is the depth, x + z, so a larger value is farther from the camera.
 */
using UnityEngine;

namespace Isometry {
	public static class Isometric {
		/// <summary>
		/// Degrees between a ground axis and the screen horizontal.
		/// </summary>
		public const float IsoAngle = 30.0f;

		/// <summary>
		/// For example, (1,0,1) gives (0, 1, 2): straight up the screen by 2 × sin 30, at depth 2.
		/// </summary>
		public static Vector3 IsoToScreen(this Vector3 iso) {
			float angle = IsoAngle * Mathf.Deg2Rad;
			return new Vector3((iso.x - iso.z) * Mathf.Cos(angle),
				iso.y + (iso.x + iso.z) * Mathf.Sin(angle),
				iso.x + iso.z);
		}

		/// <summary>
		/// The inverse of IsoToScreen: the screen z names the depth, which fixes the height.
		/// </summary>
		public static Vector3 ScreenToIso(Vector3 screen) {
			float angle = IsoAngle * Mathf.Deg2Rad;
			float x_minus_z = screen.x / Mathf.Cos(angle);
			float x_plus_z = screen.z;
			return new Vector3((x_plus_z + x_minus_z) / 2.0f,
				screen.y - x_plus_z * Mathf.Sin(angle),
				(x_plus_z - x_minus_z) / 2.0f);
		}
	}
}
