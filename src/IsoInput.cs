/*
 * Turns mouse and touch input into camera pan, pinch or wheel zoom, and clicks on an isometric
 * scene, all driven by a per-frame state machine in Update that switches on lastGesture (None,
 * MouseDown, Drag, Zoom) and calls one handler, which may move to another state. Zoom is a level
 * mapped linearly onto the orthographic camera size, and position is eased toward
 * nextCameraPosition with SmoothDamp after being clamped by four border lines. setDay builds those
 * lines from the list given to setCameraBorders, and until it first runs setCameraPosition only
 * stores a start position. Taps and long presses go to the IsoTransform hit by a 2D raycast at
 * pointA.
 */
using UnityEngine;
using System.Collections.Generic;
using Isometry;

public class IsoInput : MonoBehaviour {
	public enum Gesture {None, MouseDown, Drag, Zoom}
	public enum InputSource {None, Mouse, Touch}

	public delegate void ClickHandler(IsoTransform tr);

	/// <summary>
	/// pointA is the current primary pointer in pixels; pointB is the second finger and is only
	/// read while pinching.
	/// </summary>
	Vector2 pointA = Vector2.zero, pointB = Vector2.zero;
	/// <summary>
	/// Finger spread from the previous frame; handleZoomGesture zooms by the change from it.
	/// </summary>
	float lastZoomFingerDiff;
	/// <summary>
	/// Press point and time, used for the drag threshold and as the fallback fling direction.
	/// </summary>
	Vector2 pointA_saved = Vector2.zero;
	float pointA_saved_time;
	/// <summary>
	/// Pointer position and time before the latest showDrag step, so a release can turn the last
	/// step into fling speed.
	/// </summary>
	Vector2 pointA_drag = Vector2.zero;
	float pointA_drag_time;
	Gesture lastGesture = Gesture.None;
	InputSource lastInput = InputSource.None;

	IsoTransform follow;

	/// <summary>
	/// Virtual screen height; screenScale = ScreenHeight / Screen.height turns pixels into these
	/// units, e.g. 600 on a 1200-pixel display gives 0.5.
	/// </summary>
	[Header("General")]
	public float ScreenHeight = 600.0f;

	/// <summary>
	/// Stays false until the first setDay; before that, setCameraPosition only records
	/// cameraStartPosition.
	/// </summary>
	bool borderInited;
	float ScreenWidth;

	[Header("Zoom")]
	public float MinZoomIsoHeight = 25.0f;
	public float MaxZoomIsoHeight = 10.0f;
	public float WheelZoomSpeed = 0.1f;
	public float ZoomTime = 0.3f;
	public float StartZoomLevel = 0.7f;
	/// <summary>
	/// How far the level may pass 0 or 1; levels are clamped to [-OverZoomMin, 1 + OverZoomMax].
	/// </summary>
	public float OverZoomMin = 0.1f;
	public float OverZoomMax = 0.1f;

	public float FingerZoomSpeed = 0.5f;
	public Camera _camera;
	Transform _cameraTransform;
	float zoomVelocity;
	float mouse_down_time;

	[Header("Drag")]
	public float MoveDiff = 10.0f;
	public float CameraTime = 0.3f;
	public float DragFlyCoef = 0.5f;
	public float MaxFly = 5.0f;
	/// <summary>
	/// Fraction of orthographicSize that a view corner may pass a border line on immediate moves
	/// before it is pushed back.
	/// </summary>
	public float CameraOverDrag = 0.1f;

	Vector3 nextCameraPosition;
	/// <summary>
	/// Called once when an animated move arrives, or when a later setCameraPosition replaces it.
	/// </summary>
	CallbackVoid nextCameraPositionCallback;

	/// <summary>
	/// Border lines in screen space, stored as (slope, intercept) of y = slope * x + intercept.
	/// </summary>
	Vector2 CameraISO_Top = Vector2.zero;
	Vector2 CameraISO_Bottom = Vector2.zero;
	Vector2 CameraISO_Left = Vector2.zero;
	Vector2 CameraISO_Right = Vector2.zero;

	/// <summary>
	/// World units per virtual screen unit at the current zoom, recomputed by setZoomLevel.
	/// </summary>
	float DragSpeed = 0.01f;
	float minZoomCameraSize = 3.0f;
	float maxZoomCameraSize = 5.0f;
	float screenScale = 1.0f;
	float zoomLevel = 1.0f;
	float nextZoomLevel = 1.0f;
	/// <summary>
	/// Finger ids of the tracked touches; -1 is set by resetGestures.
	/// </summary>
	int pointA_touchId = -1;
	int pointB_touchId = -1;
	/// <summary>
	/// Velocity shared with SmoothDamp in animatePosition; a drag release seeds it for a fling.
	/// </summary>
	Vector3 cameraVelocity = Vector3.zero;

	public enum CameraBorder {
		Top,
		Bottom,
		Left,
		Right
	}

	List<SerCameraBorderInfo> cameraBorder = new List<SerCameraBorderInfo>();

	/// <summary>
	/// Camera sizes and screenScale are set before setZoomLevel because it maps the level onto
	/// those sizes.
	/// </summary>
	void Awake() {
		_cameraTransform = _camera.transform;

		minZoomCameraSize = getCameraZoomForIsoHeight(MinZoomIsoHeight);
		maxZoomCameraSize = getCameraZoomForIsoHeight(MaxZoomIsoHeight);

		screenScale = ScreenHeight / (float)Screen.height;
		ScreenWidth = Screen.width * screenScale;
		setZoomLevel(StartZoomLevel);
		nextZoomLevel = zoomLevel;

        setCameraPosition(Vector3.zero);
	}

	/// <summary>
	/// Projects a point iso_height straight up into screen space and halves its y, since
	/// orthographicSize is half of the visible height.
	/// </summary>
	float getCameraZoomForIsoHeight(float iso_height) {
		Vector3 iso_pos = Vector3.up * iso_height;
		Vector3 iso_screen = Isometric.IsoToScreen(iso_pos);
		float y = iso_screen.y;

		return y / 2.0f;
	}

	/// <summary>
	/// Animated calls only store a clamped target. Direct calls clamp zoomLevel to the over-zoom
	/// range and nextZoomLevel to [0,1], e.g. level -0.3 with OverZoomMin 0.1 gives zoomLevel -0.1
	/// and target 0.
	/// </summary>
	public void setZoomLevel(float level, bool animate = false) {
		if (animate) {
			if (level < -OverZoomMin)
				level = -OverZoomMin;
			if (level > 1.0f + OverZoomMax)
				level = 1.0f + OverZoomMax;
			nextZoomLevel = level;
		} else {
			float nextLevel = level;
			if (level < -OverZoomMin)
				level = -OverZoomMin;
			if (level > 1.0f + OverZoomMax)
				level = 1.0f + OverZoomMax;
			if (level < 0.0f)
				nextLevel = 0.0f;
			if (level > 1.0f)
				nextLevel = 1.0f;
			nextZoomLevel = nextLevel;
			zoomLevel = level;
			// Level 0 gives minZoomCameraSize and 1 gives maxZoomCameraSize; -0.1 gives min + 1.1
			// * (max - min).
			_camera.orthographicSize = minZoomCameraSize + (maxZoomCameraSize - minZoomCameraSize) * (1.0f - zoomLevel);
			// The full view is 2 * orthographicSize world units over ScreenHeight virtual units.
			DragSpeed = (_camera.orthographicSize) / ScreenHeight * 2;
			// Re-applies the target so it is clamped again for the new view size.
			setCameraPosition(nextCameraPosition, true);
		}
	}

	/// <summary>
	/// Each frame applies one SmoothDamp step toward nextZoomLevel through the direct path of
	/// setZoomLevel.
	/// </summary>
	void animateZoom() {
		if (nextZoomLevel != zoomLevel) {
			float smooth = Mathf.SmoothDamp (zoomLevel, nextZoomLevel, ref zoomVelocity, ZoomTime);
			setZoomLevel(smooth);
		}
	}

	void callNextCameraPositionCallback() {
		// The field is cleared before the call, so a callback that starts a new animated move
		// keeps its own callback.
		CallbackVoid callback = nextCameraPositionCallback;
		nextCameraPositionCallback = null;
		if (callback != null)
			callback ();
	}

	bool isCameraArrived(Vector3 pos) {
		Vector3 cam_pos = _cameraTransform.position;
		// Only x and y are compared; within 0.13 world units counts as arrived.
		pos.z = 0.0f;
		cam_pos.z = 0.0f;
		if (pos != cam_pos) {
			float dist = Vector3.Distance (pos, cam_pos);
			if (dist > 0.13f)
				return false;
		}
		return true;
	}

	/// <summary>
	/// While moving, the target is re-clamped because the view size may change mid-flight. On
	/// arrival the target is set to the camera position and the callback runs once.
	/// </summary>
	void animatePosition() {
		Vector3 pos = _cameraTransform.position;
		if (!isCameraArrived(nextCameraPosition)) {
			nextCameraPosition = fixPosition(nextCameraPosition);
			Vector3 smooth = Vector3.SmoothDamp(pos, nextCameraPosition, ref cameraVelocity, CameraTime);
			_cameraTransform.position = smooth;
		} else {
			nextCameraPosition = pos;
			callNextCameraPositionCallback();
		}
	}

	/// <summary>
	/// The wheel works only with no gesture and does not return true, so handleNoneGesture goes on
	/// to check clicks. A positive wheel delta lowers the target level.
	/// </summary>
	bool isZoomStarted() {
		if (lastGesture == Gesture.None) {
			float mwh = Input.GetAxis("Mouse ScrollWheel");
			if (mwh != 0.0f) {
				setZoomLevel(nextZoomLevel - mwh * WheelZoomSpeed, true);
			}
		}

		// Two or more touches start a pinch on the first two; storing their spread now makes the
		// first pinch frame start from zero change.
		if (Input.touches.Length >= 2) {
			Touch A = Input.touches[0];
			Touch B = Input.touches[1];

			lastGesture = Gesture.Zoom;
			lastInput = InputSource.Touch;
			setPointA(A.position);
			pointA_touchId = A.fingerId;
			setPointB(B.position);
			pointB_touchId = B.fingerId;

			lastZoomFingerDiff = Vector2.Distance(pointA, pointB);


			return true;
		}
		return false;
	}

	void setPointA(Vector2 screen) {
		pointA = screen;
	}
	void setPointB(Vector2 screen) {
		pointB = screen;
	}

	/// <summary>
	/// The press time is kept for the long-click test, and a release dispatches a click at the
	/// mouse position.
	/// </summary>
	bool isMouseClickOccured() {
		if (Input.GetMouseButtonDown(0)) {
			mouse_down_time = Time.time;
		}
		if (Input.GetMouseButtonUp(0)) {
			setPointA(Input.mousePosition);
			lastInput = InputSource.Mouse;
			handleClick();
			handleClickFinish();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Gives a default Touch and false when no current touch has that finger id.
	/// </summary>
	bool getTouchById(int id, out Touch touch) {
		touch = new Touch();
		foreach(Touch tt in Input.touches) {
			if (tt.fingerId == id) {
				touch = tt;
				return true;
			}
		}
		return false;
	}

	bool isTouchClickOccured() {
		Touch touch;
		bool is_down = getTouchById(pointA_touchId, out touch);
		if (is_down) {
			if (touch.phase == TouchPhase.Ended) {
				handleClick();
				handleClickFinish();
				return true;
			} else if (touch.phase == TouchPhase.Canceled) {
				resetGestures();
				return true;
			}
		} else {
			// A tracked finger that is no longer present counts as a finished tap.
			handleClick();
			handleClickFinish();
			return true;
		}
		return false;
	}

	/// <summary>
	/// One touch starts a press. Several touches return false without checking the mouse, because
	/// the pinch check comes first.
	/// </summary>
	bool isMouseDownStarted() {
		if (Input.touches.Length == 1) {
			Touch A = Input.GetTouch(0);
			setPointA(A.position);
			pointA_saved = pointA;
			pointA_saved_time = Time.time;
			pointA_touchId = A.fingerId;
			lastInput = InputSource.Touch;
			lastGesture = Gesture.MouseDown;
			handleClickStart();
			return true;
		} else {
			if (Input.touches.Length > 0)
				return false;
		}


		if (Input.GetMouseButtonDown(0)) {
			pointA_saved_time = Time.time;
		}
		// A held button also counts, so a button still down after a reset starts a new press.
		if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0)) {
			setPointA(Input.mousePosition);
			pointA_saved = pointA;
			lastInput = InputSource.Mouse;
			lastGesture = Gesture.MouseDown;
			handleClickStart();
			return true;
		}
		return false;
	}

	void handleNoneGesture() {
		// Order gives priority to pinch or wheel, then to a finished mouse click, then to a new
		// press.
		if (!isZoomStarted())
		if (!isMouseClickOccured())
		if (isMouseDownStarted()) {
			// The long-click timer starts here for touch presses as well as mouse presses.
			mouse_down_time = Time.time;
		}
	}

	bool isClickOccured() {
		if (lastInput == InputSource.Mouse) {
			return isMouseClickOccured();
		} else {
			if (lastInput == InputSource.Touch) {
				return isTouchClickOccured();
			}
		}
		return false;
	}

	void startDrag() {
		lastGesture = Gesture.Drag;
	}

	/// <summary>
	/// The camera follows the pointer from the first frame of a press. The state becomes Drag only
	/// after the threshold, e.g. 25 pixels at screenScale 0.5 is 12.5 &gt; MoveDiff 10.
	/// </summary>
	bool isDragStarted() {
		bool shown = false;
		if (lastInput == InputSource.Touch) {
			Touch touch;
			bool is_down = getTouchById(pointA_touchId, out touch);
			if (is_down) {
				showDrag(touch.position);
				shown = true;
			}
		}
		if (lastInput == InputSource.Mouse) {
			showDrag(Input.mousePosition);
			shown = true;
		}

		if (shown) {
			Vector2 diff = (pointA - pointA_saved) * screenScale;
			if (Mathf.Abs(diff.x) > MoveDiff || Mathf.Abs(diff.y) > MoveDiff) {
				startDrag();
				return true;
			}
		}
		return false;
	}

	void handleMouseDownGesture() {
		if (!isZoomStarted())
		if (!isClickOccured()) {
			// The result is unused; startDrag has already changed the state.
			isDragStarted();
		}
	}

	void showDrag(Vector2 new_anchor) {
		// The previous point and time are kept before moving so a release can compute fling speed.
		pointA_drag = pointA;
		pointA_drag_time = Time.time;
		setPointA(new_anchor);
		Vector2 screen_diff = (pointA - pointA_drag) * screenScale * DragSpeed;
		Vector3 diff = new Vector3 (screen_diff.x, screen_diff.y, 0.0f);
		// Subtracting moves the camera the opposite way, so the scene follows the pointer.
		setCameraPosition(_cameraTransform.position - diff);
	}

	float getZPosition(Vector3 pos) {
		// Depth grows linearly with screen y, e.g. y 10 gives z -14.
		return pos.y * 1.6f - 30.0f;
	}

	/// <summary>
	/// Foot of the perpendicular from p0 to the line y = m * x + n.
	/// </summary>
	Vector3 getPointOnLine(Vector3 p0, Vector2 line) {
		// Params
		float m = line.x, n = line.y;
		float m2p1 = m * m + 1;
		// Coordinates
		float px  = (p0.x + m*p0.y -m*n) / m2p1;
		float py = (m*(p0.x+m*p0.y)+n) / m2p1;
		return new Vector3(px, py, 0.0f);
	}

	/// <summary>
	/// When the corner is on the outer side of the edge (above if upside, else below), returns the
	/// perpendicular move that puts it on the line; otherwise zero.
	/// </summary>
	Vector3 getCornerDiff(Vector3 corner_pos, Vector2 edge_line, bool upside) {
		float line_h = edge_line.x * corner_pos.x + edge_line.y;
		float h = corner_pos.y;
		if (((h > line_h) && upside) || ((h < line_h) && !upside)) {
			Vector3 new_pos = getPointOnLine(corner_pos, edge_line);
			return new_pos - corner_pos;
		}
		return Vector3.zero;
	}

	/// <summary>
	/// Without allow_over_zoom the full correction is kept. With it, corrections shorter than
	/// max_drag are ignored and longer ones keep only the excess, e.g. max 0.5 and length 0.8 give
	/// 0.3 in the same direction.
	/// </summary>
	Vector3 allowOverdrag(float max_drag, Vector3 diff, bool allow_over_zoom) {
		if (!allow_over_zoom)
			return diff;
		float diff_m = diff.magnitude;
		if (diff_m < max_drag)
			return Vector3.zero;
		Vector3 diff_direction = diff.normalized;
		return diff_direction * (diff_m - max_drag);
	}

	/// <summary>
	/// bounds packs (left, bottom, right, top).
	/// </summary>
	Vector3 fixCameraBounds(Vector3 pos, Vector4 bounds) {
		float left = bounds.x, bottom = bounds.y, right = bounds.z, top = bounds.w;
		if (pos.x < left)
			pos.x = left;
		if (pos.x > right)
			pos.x = right;
		if (pos.y < bottom)
			pos.y = bottom;
		if (pos.y > top)
			pos.y = top;
		return pos;
	}

	/// <summary>
	/// w and h are half extents in world units. After the box clamp, each view corner is tested
	/// against one border: top-left with Top, bottom-right with Bottom, bottom-left with Left,
	/// top-right with Right. The four corrections are summed, and z is returned unchanged.
	/// </summary>
	Vector3 fixPosition(Vector3 pos, bool allow_over_zoom = false) {
		float h = _camera.orthographicSize;
		float w = h / Screen.height * Screen.width;

		pos = fixCameraBounds(pos, getCameraBounds(w, h));

		float over_size = h * CameraOverDrag;

		Vector3 top_diff = allowOverdrag(over_size, getCornerDiff (new Vector3 (pos.x - w, pos.y + h, 0.0f), CameraISO_Top, true), allow_over_zoom);
		Vector3 bottom_diff = allowOverdrag(over_size, getCornerDiff (new Vector3 (pos.x + w, pos.y - h, 0.0f), CameraISO_Bottom, false), allow_over_zoom);
		Vector3 left_diff = allowOverdrag(over_size, getCornerDiff (new Vector3 (pos.x - w, pos.y - h, 0.0f), CameraISO_Left, false), allow_over_zoom);
		Vector3 right_diff = allowOverdrag(over_size, getCornerDiff (new Vector3 (pos.x + w, pos.y + h, 0.0f), CameraISO_Right, true), allow_over_zoom);
		Vector3 diff = top_diff + bottom_diff + left_diff + right_diff;

		return pos + diff;
	}

	public void setCameraPosition(Vector3 pos, bool animate = false, CallbackVoid callback = null)
	{
		// Before setDay the position is only recorded, and any callback runs at once.
		if (!borderInited) {
			cameraStartPosition = pos;
			if (callback != null)
				callback ();
			return;
		}

        // pos keeps the over-drag tolerance for immediate placement, while fix_pos is fully
        // clamped as the resting target. An immediate move can therefore rest slightly past a
        // border and later ease back through animatePosition.
        pos = fixPosition(pos, true);
        Vector3 fix_pos = fixPosition(pos);
        fix_pos.z = getZPosition(fix_pos);
        pos.z = getZPosition(pos);

        // A pending callback from an earlier animated move runs before it is replaced.
        callNextCameraPositionCallback();

        if (animate) {
			// An animated move to where the camera already is runs the callback at once, with no
			// target set.
			if (isCameraArrived(fix_pos)) {
				if (callback != null)
					callback ();
				return;
			}
            nextCameraPosition = fix_pos;
			nextCameraPositionCallback = callback;
        } else {
            nextCameraPosition = fix_pos;
			nextCameraPositionCallback = null;
            _cameraTransform.position = pos;
			if (callback != null)
				callback ();
        }
    }

	void handleDragGesture() {
		bool drag_over = false;
		if (!isZoomStarted()) {
			// A tracked finger that disappears, or a released or unpressed mouse button, ends the
			// drag without a click.
			if (lastInput == InputSource.Touch) {
				Touch touch;
				bool is_down = getTouchById(pointA_touchId, out touch);
				if (is_down) {
					showDrag(touch.position);
				} else {
					drag_over = true;
					resetGestures();
				}
			}
			if (lastInput == InputSource.Mouse) {
				if (!Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)) {
					drag_over = true;
					resetGestures();
				} else {
					showDrag(Input.mousePosition);
				}
			}
		}

		if (drag_over) {
			Vector2 diff = (pointA - pointA_drag);
			float drag_time = Time.time - pointA_drag_time;
			// A zero last step means the pointer stayed still in the last frame. The fling then
			// uses the direction from the press point, and its length 0.1 * drag_time cancels with
			// the later division into a fixed 0.1.
			if (diff == Vector2.zero) {
				drag_time = Time.time - pointA_saved_time;
				diff = (pointA - pointA_saved).normalized * 0.1f * drag_time;
			}

			// Speed is last step divided by its duration and scaled to world units, capped at
			// MaxFly.
			Vector2 screen_diff = diff * screenScale * DragSpeed * DragFlyCoef / drag_time;
			if (screen_diff.magnitude > MaxFly)
				screen_diff = screen_diff.normalized * MaxFly;
			Vector3 posdiff = new Vector3(screen_diff.x, screen_diff.y, 0.0f);
			// Seeding the velocity makes the camera keep gliding, since resetGestures already left
			// Drag and animatePosition runs again.
			cameraVelocity = -posdiff;
			setCameraPosition(_cameraTransform.position - posdiff, true);
		}
	}

	/// <summary>
	/// Also ends any pending press on an IsoTransform.
	/// </summary>
	void resetGestures() {
		lastGesture = Gesture.None;
		pointA_touchId = -1;
		pointB_touchId = -1;

		handleClickFinish();
	}

	/// <summary>
	/// A missing finger ends the pinch. Otherwise the spread change is turned into a level change,
	/// e.g. a 100-pixel increase at screenScale 0.5, ScreenHeight 600 and speed 0.5 raises the
	/// level by about 0.042.
	/// </summary>
	void handleZoomGesture() {
		Touch A, B;
		bool a_down = getTouchById(pointA_touchId, out A);
		bool b_down = getTouchById(pointB_touchId, out B);
		if (!a_down || !b_down) {
			resetGestures();
		} else {
			float last_fingers_diff = lastZoomFingerDiff;
			setPointA(A.position);
			setPointB(B.position);
			lastZoomFingerDiff = Vector2.Distance(pointA, pointB);
			float diff = lastZoomFingerDiff - last_fingers_diff;

			diff = diff * screenScale / ScreenHeight * FingerZoomSpeed;


		float last_size = _camera.orthographicSize;
		setZoomLevel(zoomLevel - diff);
			float camera_diff = _camera.orthographicSize - last_size;

			// The camera shifts toward the finger midpoint in proportion to the size change, so
			// the area under the fingers stays near them. This happens only while the spread
			// grows.
			Vector2 anchor = (A.position + B.position) * 0.5f * screenScale;
			Vector2 center = new Vector2(ScreenWidth, ScreenHeight) * 0.5f;
			Vector2 screen_move = (center - anchor) / ScreenHeight;
			Vector3 new_pos = new Vector3(screen_move.x, screen_move.y, 0.0f) * camera_diff * 2.0f;
			if (diff > 0.0f) {
				setCameraPosition(_cameraTransform.position + new_pos);
			}
		}

	}
	/// <summary>
	/// The IsoTransform that got handleClickStart, so each start is matched by one
	/// handleClickFinish.
	/// </summary>
	Isometry.IsoTransform holdingMouseAt;
	void handleClickStart(){
		if (holdingMouseAt == null) {
			IsoTransform tr = getTransformUnderMouse ();
			if (tr != null) {
				holdingMouseAt = tr;
				tr.handleClickStart ();
			}
		}
	}

	void handleClickFinish() {
		if (holdingMouseAt != null) {
			holdingMouseAt.handleClickFinish();
			holdingMouseAt = null;
		}
	}

	IsoTransform getTransformUnderMouse() {
		// Casts from Camera.main through pointA into 2D physics.
		Ray ray = Camera.main.ScreenPointToRay(pointA);
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
		if (hit.collider != null) {
			return hit.collider.gameObject.GetComponent<IsoTransform>();
		}
		return null;
	}

	void handleClick() {
		IsoTransform tr = getTransformUnderMouse();
		if (tr != null) {
			float diff = Time.time - mouse_down_time;
			// A press held longer than 0.4 seconds since mouse_down_time is a long click.
			if (diff > 0.4f) {
				tr.handleLongClick();
			} else {
				tr.handleClick();
			}
		}
		resetGestures ();
	}

    /// <summary>
    /// For each border type, picks the entry with the highest minDay not above day; on a tie the
    /// first in the list wins. Types with no such entry keep their previous line.
    /// </summary>
    public void setDay(int day) {
        Dictionary<CameraBorder, SerCameraBorderInfo> info = new Dictionary<CameraBorder, SerCameraBorderInfo>();
        foreach (SerCameraBorderInfo border in cameraBorder) {
            if (day >= border.minDay) {
                if (!info.ContainsKey(border.type)) {
                    info[border.type] = border;
                } else {
                    SerCameraBorderInfo current = info[border.type];
                    if (current.minDay < border.minDay) {
                        info[border.type] = border;
                    }
                }
            }
        }
        foreach (SerCameraBorderInfo border in info.Values) {
            registerBorder(border.type, border.position);
        }
		updateAnglePoints();
		// The first call marks the borders ready and applies the stored start position, but only
		// if Awake has already cached the camera transform.
		if (!borderInited) {
			borderInited = true;
			if (_cameraTransform != null) {
				setCameraPosition(cameraStartPosition);
			}
		}
    }
	
    // Update is called once per frame
    void Update ()
	{
		// Zoom easing pauses during a pinch and position easing during a drag, so they do not
		// fight the fingers.
		if (lastGesture != Gesture.Zoom)
			animateZoom ();

		if (lastGesture != Gesture.Drag)
			animatePosition ();
		// A followed transform overrides all input each frame and clears any gesture.
		if (follow != null) {
			resetGestures ();
			cameraFollow (false);
		} else {
			// When UICamera reports a hit object, gestures are skipped this frame.
			if (UICamera.lastHitObject != null) {
				return;
			}
			switch (lastGesture) {
			case Gesture.None:
				handleNoneGesture ();
				break;
			case Gesture.MouseDown:
				handleMouseDownGesture ();
				break;
			case Gesture.Zoom:
				handleZoomGesture ();
				break;
			case Gesture.Drag:
				handleDragGesture ();
				break;
			}
		}
    }

	/// <summary>
	/// Line through cords at angle degrees, e.g. 45 through (2, 3) gives slope 1 and intercept 1.
	/// </summary>
	Vector2 createLine(Vector3 cords, float angle) {
		float slope = Mathf.Tan(angle * Mathf.Deg2Rad);
		float intercept = cords.y - slope * cords.x;
		return new Vector2(slope, intercept);
	}

	/// <summary>
	/// Only adjacent borders are passed here; Top and Bottom share a slope, as do Left and Right.
	/// </summary>
	Vector2 linesIntersection(Vector2 l1, Vector2 l2) {
		float k1 = l1.x, b1 = l1.y, k2 = l2.x, b2 = l2.y;
        float x = (b2 - b1) / (k1 - k2);
        float y = k1 * x + b1;
        return new Vector2(x, y);
	}

	Vector2 Camera_TL, Camera_TR, Camera_BR, Camera_BL;
	void updateAnglePoints() {
		Camera_TL = linesIntersection(CameraISO_Top, CameraISO_Left);
		Camera_TR = linesIntersection(CameraISO_Top, CameraISO_Right);
		Camera_BL = linesIntersection(CameraISO_Bottom, CameraISO_Left);
		Camera_BR = linesIntersection(CameraISO_Bottom, CameraISO_Right);
	}

	/// <summary>
	/// Distance along the other axis that a half extent needs to clear a corner of the given angle:
	/// half_bottom / tan(angle).
	/// </summary>
	float getTriangleHeight(Vector2 top_point, float half_bottom, float angle) {
		angle *= Mathf.Deg2Rad;
		return half_bottom / Mathf.Tan(angle);
	}

	/// <summary>
	/// Insets the four border corner points by the half view size plus the wedge offset, giving the
	/// box (left, bottom, right, top) that fixCameraBounds clamps to.
	/// </summary>
	Vector4 getCameraBounds(float cam_width, float cam_height) {
		float h1 = getTriangleHeight(Camera_TL, cam_height, Isometric.IsoAngle);


		float h2 = getTriangleHeight(Camera_TR, cam_width, 90.0f - Isometric.IsoAngle);

		return new Vector4(
			Camera_TL.x + h1 + cam_width,
			Camera_BL.y + h2 + cam_height,
			Camera_BR.x - h1 - cam_width,
			Camera_TR.y - h2 - cam_height
		);
	}

	/// <summary>
	/// Top and Bottom run at IsoAngle and Left and Right at 180 - IsoAngle, each through the
	/// projected border position.
	/// </summary>
	void registerBorder(CameraBorder type, Vector3 pos) {
		Vector3 screen = Isometric.IsoToScreen(pos);
		if (type == CameraBorder.Bottom) {
			CameraISO_Bottom = createLine(screen, Isometry.Isometric.IsoAngle);
		} else if (type == CameraBorder.Left) {
			CameraISO_Left = createLine(screen, 180 - Isometry.Isometric.IsoAngle);
		} else if (type == CameraBorder.Right) {
			CameraISO_Right = createLine(screen, 180 - Isometry.Isometric.IsoAngle);
		} else if (type == CameraBorder.Top) {
			CameraISO_Top = createLine(screen, Isometry.Isometric.IsoAngle);
		}
	}

	Vector3 cameraStartPosition = Vector3.zero;

	/// <summary>
	/// Takes effect at the next setDay.
	/// </summary>
	public void setCameraBorders(List<SerCameraBorderInfo> camera_borders) {
		cameraBorder = camera_borders;
	}


	/// <summary>
	/// Returns where a point 0.8 of the anchored height above the transform lies in the view, from
	/// 0 at left or bottom to 1 at right or top. The steps reduce to (p - c + half) / (2 * half).
	/// </summary>
	public Vector2 getScreenPosition(IsoTransform transform) {
		Vector3 iso_screen_transform_top = Isometric.IsoToScreen(transform.Position + new Vector3(0.0f, transform.Size.y * transform.sortingAnchor.y * 0.8f, 0.0f));
        iso_screen_transform_top = _cameraTransform.position - iso_screen_transform_top;
        float y = _camera.orthographicSize;
        float x = y / Screen.height * Screen.width;
        iso_screen_transform_top.x -= x;
        iso_screen_transform_top.y -= y;
        iso_screen_transform_top.y /= -y * 2;
        iso_screen_transform_top.x /= -x * 2;

        return new Vector2(iso_screen_transform_top.x, iso_screen_transform_top.y);
	}

	/// <summary>
	/// World-space rectangle currently seen by the camera.
	/// </summary>
	public Rect getCameraSize() {
		Vector3 pos = _cameraTransform.position;
		float h = _camera.orthographicSize;
		float w = h / Screen.height * Screen.width;
		return new Rect(pos.x - w, pos.y - h, w*2, h*2);
	}

	public float getCameraZoom() {
		return _camera.orthographicSize;
	}

	/// <summary>
	/// Following animates the zoom to level 0; null stops following without changing zoom.
	/// </summary>
	public void followTransform(IsoTransform tr) {
		if (tr != null) {
			setZoomLevel (0.0f, true);
		}
		follow = tr;
	}

	public void centerCameraOn(IsoTransform tr, bool animated = false) {
		Vector3 pos = Isometric.IsoToScreen(tr.Position);
        setCameraPosition(pos, animated);
	}

	void cameraFollow(bool immediate) {
		Vector3 pos = Isometric.IsoToScreen(follow.Position);
		// A non-immediate follow is an animated move.
		setCameraPosition (pos, !immediate);
	}

	public IsoTransform getFollowingTransform() {
		return follow;
	}

	public void updateFollow(bool immediate) {
		if (follow != null)
			cameraFollow(immediate);
	}
}
