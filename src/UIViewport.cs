/*
 * Makes this camera copy a screen-space region from a source camera: each frame it projects two
 * world points through the source camera, turns them into a normalized viewport rectangle and
 * orthographic size, and switches itself off while the top-left point's object is inactive.
 */
using UnityEngine;

/// <summary>
/// Attaching this script to a camera will make it sync up with the specified source camera and mimic its settings
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = GetComponent<Camera>();
		
		// Start runs once, so Camera.main is read only at that point and is not re-checked later.
		if (sourceCamera == null)
			sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			if (topLeft.gameObject.activeInHierarchy)
			{
				Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
				Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

				// Screen y grows upward, so br.y is the lower edge. On a 1000x500 screen with tl
				// at (100,400) and br at (300,100), the rect is x 0.1, y 0.2, width 0.2, height
				// 0.6, and the orthographic size becomes fullSize times 0.6.
				Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
				float scaleY = fullSize * rect.height;

				if (rect != mCam.rect) mCam.rect = rect;
				if (mCam.orthographicSize != scaleY) mCam.orthographicSize = scaleY;
				
				mCam.enabled = true;
			}
			else
			{
				mCam.enabled = false;
			}
		}
	}
}
