/*
 * Drives a prize wheel that the player can drag or tap to spin, and that settles on the sector
 * chosen by the public category field. NGUI press and drag events rotate the wheel background
 * directly. Update measures how fast it turns and kicks the pointer back each time a sector
 * boundary passes it. A fast release or a button tap starts a scripted spin that lands on the
 * category, pulses its icon and raises signalOnWheelEnd. animation_running gates Update for the
 * drag, loading and spin modes.
 */
using System.Collections.Generic;
using UnityEngine;

public class Wheel : MonoBehaviour {
	private const int WHEEL_SECTIONS = 8;
	/// <summary>
	/// Sign of the last measured rotation change, +1 or -1; the scripted spin turns the same way.
	/// </summary>
	private int _wheel_direction = -1;
	/// <summary>
	/// Sector last seen under the pointer; it moves only when a crossing in the current turning
	/// direction kicks the pointer.
	/// </summary>
	private int _old_sector = WHEEL_SECTIONS - 1;
	
	[Header("Components")]
	[SerializeField] private UTweenManager tween;
	[SerializeField] private UTweenable wheelBackground;
	[SerializeField] private UTweenable spinner;
	[SerializeField] private List<UTweenable> categoryIcons;
	[SerializeField] private GGButton spinnerButton;
	
	[Header("Sounds")]
	[SerializeField] private AudioClip spinnerSound;
	[SerializeField] private AudioClip categorySelectSound;
	
	/// <summary>
	/// Must be set before a spin: values 1 to 8 map to sectors, any other value lands on sector 0,
	/// and the raw value also indexes categoryIcons.
	/// </summary>
	[System.NonSerialized] public int category; // chosen category
	
	private bool _is_tracking_touch = true;
	private Transform _transform;
	private bool animation_running = false;
	private float _fortune_previous_angle = 0;
	private float _wheel_speed = 0;
	private bool _spinner_enabled = true;
	
	private bool wheel_started;
	[System.NonSerialized] public SignalVoid signalOnWheelEnd = new SignalVoid();
	[System.NonSerialized] public SignalVoid signalOnAnimationStarted = new SignalVoid();

	private bool is_touch_active = false;
	Vector2 _touch_position;
	
	void Start() {
		_transform = transform;

		spinnerButton.signalOnClick.AddListener(onWheelClick);
	}

	/// <summary>
	/// Locks out taps and drags but keeps Update running, so the pointer still reacts if the
	/// background turns.
	/// </summary>
	public void startLoadingNoAnimation() {
		setEnabled(false);
		_is_tracking_touch = false;
		
		animation_running = true;
	}

	/// <summary>
	/// Turns the background backward one full turn every 2 s, forever, while Update ticks the
	/// pointer.
	/// </summary>
	public void startLoadingAnimation() {
		startLoadingNoAnimation();

		tween.runAction(wheelBackground, UTweenAction.RepeatForever(
			UTweenAction.Ease(Easing.EaseOut,
				UTweenAction.RotateBy(2, -360)))
		);
	}

	
	/// <summary>
	/// Normalizes the angle into [0, 360) and splits it into 45-degree slices, so -10 becomes 350,
	/// which is sector 7.
	/// </summary>
	private int getSector(float angle) {
		const float degrees = 360f / (float)WHEEL_SECTIONS;
		angle = Mathf.DeltaAngle(0, angle);
		if (angle < 0) angle += 360;
		return (int)Mathf.Floor(angle / degrees);
	}
	
	/// <summary>
	/// Converts NGUI's last touch position into this object's local space, so drag angles are
	/// measured around the wheel's pivot.
	/// </summary>
	private Vector2 getTouchPoint() {
		Vector3 global = UICamera.lastWorldPosition;
		Vector3 local = _transform.InverseTransformPoint(global);
		return new Vector2(local.x, local.y);		
	}
	
	void OnPress(bool pressed) {
		if (_is_tracking_touch) {
			if (pressed) {
				if (!is_touch_active) {
					touchStarted();
				}
			} else {
				if (is_touch_active) {
					touchEnded();
				}
			}
		}
	}
	
	void OnDrag(Vector2 delta) {
		if (_is_tracking_touch) {
			if (is_touch_active) {
				touchMoved();
			}			
		}
	}
	
	private bool isXYInsideCircle(Vector3 point) {
		return true;
	}
	
	/// <summary>
	/// Turning animation_running on lets Update sample the drag speed that touchEnded checks later.
	/// </summary>
	private void touchStarted() {
		var p = getTouchPoint();
		
		if (isXYInsideCircle(p)) {
			animation_running = true;
			
			is_touch_active = true;
			_wheel_speed = 0;
			_wheel_direction = 1;
			_touch_position = p;
		}
	}
	
	private void touchEnded() {
		animation_running = false;
		is_touch_active = false;
		// The speed comes from Update and is capped at 500 deg/s, so only a quick flick starts the
		// scripted spin.
		if (_wheel_speed > 200) {
			startWheelAnimation();
		}
	}
	
	/// <summary>
	/// Signed angle from a to b, where the dot with b turned a quarter turn gives the sense. For
	/// a=(1,0) and b=(0,1) the dot is -1, so it returns +90. NaN or collinear vectors give 0.
	/// </summary>
	private float getFortuneAngle(Vector2 a, Vector2 b) {
		float dot = Vector2.Dot(a, new Vector2(-b.y, b.x));
		float angle = Vector2.Angle(a, b);
		if (float.IsNaN(angle)) return 0;
		if (dot < 0) return angle;
		if (dot > 0) return -angle;
		return 0;
	}
	
	private void touchMoved() {
		var p = getTouchPoint();
		
		if (isXYInsideCircle(p)) {
			Vector2 a = _touch_position;
			Vector2 b = p;
			// Storing the new point means each move adds only the turn since the previous event.
			_touch_position = p;
			
			float delta = getFortuneAngle(a, b);
			float angle = wheelBackground.getRotation();
			wheelBackground.setRotation(angle + delta);
		}
	}

	void OnDisable() {
		animation_running = false;
	}

	void Update () {
		if (!animation_running) return;
		
		float dt = Time.deltaTime;
		
		var fortune_angle = wheelBackground.getRotation();
		var spinner_angle = spinner.getRotation();
		// DeltaAngle keeps the step within ±180 even when the rotation wraps, so its sign gives
		// the turning direction.
		var fortune_delta = Mathf.DeltaAngle(_fortune_previous_angle, fortune_angle);
		if (fortune_delta > 0) _wheel_direction = 1;
		if (fortune_delta < 0) _wheel_direction = -1;
		_fortune_previous_angle = fortune_angle;
		
		var wheel_speed =  Mathf.Abs(fortune_delta) / dt;
		const int MAX_SPEED = 500;
		if (wheel_speed > MAX_SPEED) wheel_speed = MAX_SPEED;
		_wheel_speed = wheel_speed;
		
		int sector = _old_sector;
		int new_sector = getSector(fortune_angle - spinner_angle);
		if (sector != new_sector) {
			int direction = -1;
			// Only a step to the next sector counts as +1; any other change, including a skipped
			// sector, counts as -1.
			if ((sector + 1) % WHEEL_SECTIONS == new_sector) {
				direction = 1;
			}

			// A crossing against the turning direction leaves _old_sector as it is, so no kick is
			// made.
			if (direction == _wheel_direction) {				
				_old_sector = new_sector;
				float overshoot_direction = 0.05f * direction;
				float half_segment = MAX_SPEED * overshoot_direction * 2;
				float after_crossing = wheel_speed * overshoot_direction;
				float target_angle = spinner_angle + after_crossing;
				
				// The kick shrinks when the pointer is already deflected. At 300 deg/s, direction
				// +1 and pointer at 0: after_crossing is 15 and half_segment is 50. r is 0.3,
				// squared to 0.09, so the target is 13.65.
				float r = target_angle / half_segment;
				r *= r;
				if (r < 0) r = 0;
				if (r > 0.95f) r = 0.95f;
				target_angle = spinner_angle + after_crossing * (1 - r);
				
				// Stopping the running tween keeps kicks from stacking. The pointer snaps out in
				// 0.05 s and eases back to 0 over 0.3 s.
				tween.stopAllActions(spinner);
				tween.runAction(spinner,
					UTweenAction.Ease(Easing.EaseOut,
						UTweenAction.RotateTo(0.05f, target_angle)
					).then(
						UTweenAction.RotateTo(0.3f, 0)
					)
				);

				// Volume reaches full at 250 deg/s; at 100 deg/s it is 0.4.
				float volume = (wheel_speed * 2) / MAX_SPEED;
				if (volume > 1) volume = 1;
				NGUITools.PlaySound(spinnerSound, volume);
			}
		}
	}

	float getSectorCenter(int number) {
		// Sector 0 gives -22.5 and sector 7 gives +22.5, because (7+1) % 8 wraps to 0.
		return -((number + 1) % WHEEL_SECTIONS - 0.5f) * 45f;
	}

	int sectorByCategory(int category) {
		if (category >= 1 && category <= WHEEL_SECTIONS) {
			return WHEEL_SECTIONS - category;
		}
		return 0;
	}
	
	
	public void startWheelAnimation() {
		// Nothing in this class clears wheel_started, so each instance spins only once.
		if (wheel_started) return;
		wheel_started = true;
		setEnabled(false);
		_is_tracking_touch = false;
		signalOnAnimationStarted.Invoke();
		
		float sector_oversize = 45f;
		// Round(13.5) is 14, so the landing point falls up to 14 degrees either side of the sector
		// center.
		float sector_half = Mathf.Round(sector_oversize*0.3f);
		float offset = Random.Range(-sector_half, sector_half);
		
		int index = sectorByCategory(category);
		float angle = getSectorCenter(index) + offset;
		
		float _current_angle = wheelBackground.getRotation();
		float current_angle = Mathf.DeltaAngle(0, _current_angle);
		if (current_angle < 0) current_angle += 360;
		wheelBackground.setRotation(current_angle);
		
		float delta = Mathf.DeltaAngle(_current_angle, angle);
		if (delta < 0) delta += 360;
				
		float turnDelta = 360*5;
		if (_wheel_direction < 0) {
			turnDelta = -360*5;
			// For a backward spin a forward distance of 90 becomes -270, added to -1800.
			delta = -(360-delta);
		}
		
		// A 1890-degree turn takes 1890 * 5 / 1200 = 7.875 s.
		float deltaTime = Mathf.Abs(turnDelta + delta) * 5 / 1200;
		float deltaAngle = current_angle + turnDelta + delta;
		
		animation_running = true;
		AnimationCurve easeCurve = Easing.createSimpleCurve(2.971129f, 0f); 
		tween.stopAllActions(wheelBackground);
		tween.runAction(wheelBackground,
			UTweenAction.Ease(easeCurve, UTweenAction.RotateTo(deltaTime, deltaAngle)).then(
			UTweenAction.CallFunc(onWheelStop))
		);
	}


	void onWheelStop() {
		animation_running = false;
		NGUITools.PlaySound(categorySelectSound);
		// The end signal fires 0.8 s after the stop, while the icon pulse plays.
		EachSecond.waitSeconds(0.8f, onWheelResult);

		var icon = categoryIcons[category];
		tween.runAction(icon,
			UTweenAction.Ease(Easing.EaseInBack,
				UTweenAction.ScaleTo(0.25f, 1.5f)
			).then(
				UTweenAction.Ease(Easing.EaseOutBack,
					UTweenAction.ScaleTo(0.25f, 1f)
				)
			)
		);
	}
	
	public void hideWheel() {
		// Deactivating the object after the fade also runs OnDisable, which halts Update.
		tween.runAction(wheelBackground,
			UTweenAction.FadeToWidget(0.5f, 0).then(
			UTweenAction.CallFunc(() => gameObject.SetActive(false))
		));
		tween.runAction(spinner, UTweenAction.FadeToWidget(0.5f, 0));
	}
	
	void onWheelResult() {
		signalOnWheelEnd.Invoke();
	}

	void onWheelClick() {
		if (!_spinner_enabled) return;
		setEnabled(false);
		startWheelAnimation();
	}

	public void setEnabled(bool enabled) {
		_spinner_enabled = enabled;
		spinnerButton.isEnabled = enabled;
	}

	/// <summary>
	/// Besides the button, this also blocks drags and dims the pointer to half alpha when switched
	/// off.
	/// </summary>
	public void setClickable(bool clickable) {
		if (!clickable) {
			spinner.setAlphaWidget(0.5f);
		} else {
			spinner.setAlphaWidget(1f);
		}
		_is_tracking_touch = clickable;
		setEnabled(clickable);
	}
}
