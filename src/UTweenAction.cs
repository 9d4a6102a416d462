/*
 * Describes one animation step and links steps into chains. The static constructors set a duration
 * plus one of three things: a target field with an end value, a callback for an immediate step, or
 * nothing for a plain delay. then appends a step to the end of the chain through _nextAction, and
 * Repeat marks the last step to restart at the first. The manager lowers _timeLeft and calls
 * tweenAction, which turns the remaining time into a fraction and eases it if _ease is set.
 * tweenActionSet calls the setter delegates directly, so setters and start values must be filled
 * before a field action is first ticked.
 */
using UnityEngine;

public class UTweenAction
{
    public delegate float TweenGetFloat();
    public delegate Vector2 TweenGetVector();
    public delegate void TweenSetFloat(float val);
    public delegate void TweenSetVector(Vector2 val);

    public enum Field
    {
        None,
        AlphaSprite,
        AlphaWidget,
        Position,
        Rotation,
        Scale
    }


    /// <summary>
    /// _duration stays fixed while the manager counts _timeLeft down to zero or below.
    /// </summary>
    public float _duration = 0;
    public float _timeLeft = 0;
    public bool _immediate = false;

    public Field _field = Field.None;
    public bool _field_vector = false;
    public bool _tween = false;
    public CallbackVoid _callback = null;
    public UTweenAction _nextAction = null;
    /// <summary>
    /// This is set only on the chain's last step, by Repeat or RepeatForever.
    /// </summary>
    public UTweenAction _repeatNext = null;
    public int _repeatTimes = 0;
    public bool _repeateForever = false;
    public UTweenable _node = null;

    public TweenGetFloat _float_getter = null;
    public TweenGetVector _vector_getter = null;
    public TweenSetFloat _float_setter = null;
    public TweenSetVector _vector_setter = null;

    public float _start_value_float = 0;
    public Vector2 _start_value_vector;

    public bool _relative = false;
    public float _relative_end_value_float = 0;
    public Vector2 _relative_end_value_vector;

    public bool _has_relative_end_value = false;
    public float _end_value_float = 0;
    public Vector2 _end_value_vector;

    public int tag;

    /// <summary>
    /// The private constructor means actions can only be made through the static constructors.
    /// </summary>
    private UTweenAction()
    {
    }

    public void tweenAction()
	{        
        float timeLeft = _timeLeft;
        // The last frame can overshoot into negative time. Clamping keeps the fraction at 1 or
        // below.
        if (timeLeft < 0) timeLeft = 0;
        float percents = 1.0f;
        // A zero duration jumps straight to 1 instead of dividing by zero. Example: duration 2
        // with 0.5 left gives 0.75.
        if (_duration != 0)
        {
            percents = (1.0f - timeLeft / _duration);
        }

        if (_ease != null)
        {
            percents = _ease.Evaluate(percents);
        }

        tweenActionSet(percents);
	}

    float scaleBy(float start, float end, float percents)
    {
        // Example: start 10, end 20 and percents 0.25 give 12.5. An eased value above 1 overshoots
        // the end.
        return start + (end - start) * percents;
    }

    Vector2 scaleBy(Vector2 start, Vector2 end, float percents)
    {
        return new Vector2(scaleBy(start.x, end.x, percents), scaleBy(start.y, end.y, percents));
    }

    public void tweenActionSet (float percents)
    {
        // Delays and callbacks use Field.None and have nothing to set.
        if (_field != Field.None) {
            if (_field_vector) {
                _vector_setter(scaleBy(_start_value_vector, _end_value_vector, percents));
            } else {
                _float_setter(scaleBy(_start_value_float, _end_value_float, percents));
            }
        }
    }

    public UTweenAction then(UTweenAction action)
    {
        // then walks to the last step and returns the head, so a.then(b).then(c) runs a, then b,
        // then c.
        UTweenAction last = getLastAction(this);
        last._nextAction = action;
        return this;
    }

	#region Static action constructors
	static UTweenAction createAction(float duration) {
        return new UTweenAction(){ _duration = duration, _timeLeft = duration };
    }

    static UTweenAction createImmediateAction()
    {
        UTweenAction res = createAction(0);
        res._immediate = true;
        return res;
    }

    static UTweenAction createFieldAction(float duration, Field field, Vector2 end_value) {
        UTweenAction res = createAction(duration);
        res._field = field;
        res._field_vector = true;
        res._tween = true;
        res._end_value_vector = end_value;
        return res;
    }

    static UTweenAction createFieldAction(float duration, Field field, float end_value) {
        UTweenAction res = createAction(duration);
        res._field = field;
        res._field_vector = false;
        res._tween = true;
        res._end_value_float = end_value;
        return res;
    }

    static UTweenAction getLastAction(UTweenAction last_action)
    {
        while (last_action._nextAction != null)
        {
            last_action = last_action._nextAction;
        }
        return last_action;
    }

    static void actionAddRepeat(UTweenAction action, int times, bool forever)
    {
        UTweenAction start = action;
        UTweenAction last = getLastAction(action);
        // The last step points back to the first. The manager counts down the repeats.
        last._repeatNext = start;
        last._repeatTimes = times;
        last._repeateForever = forever;
    }

    public static UTweenAction DelayTime(float delay)
    {
        return createAction(delay);
    }

    public static UTweenAction CallFunc(CallbackVoid callback)
    {
        UTweenAction res = createImmediateAction();
        res._callback = callback;
        return res;
    }

    public static UTweenAction Repeat(UTweenAction action, int times)
    {
        actionAddRepeat(action, times, false);
        return action;
    }

    public static UTweenAction RepeatForever(UTweenAction action)
    {
        // The count is unused here, because the manager checks the forever flag first.
        actionAddRepeat(action, 0, true);
        return action;
    }

    public static UTweenAction MoveTo(float duration, Vector2 point) {
        return createFieldAction(duration, Field.Position, point);
    }

    public static UTweenAction MoveBy(float duration, Vector2 point) {
        UTweenAction res = createFieldAction(duration, Field.Position, point);
        res._relative = true;
        return res;
    }

    public static UTweenAction RemoveFromParent()
    {
        UTweenAction action = createImmediateAction();
		// The delegate captures action, so it reads the _node that the manager assigns when the
		// action runs.
		action._callback = delegate() {
			if (action._node != null) {
				Object.Destroy(action._node.gameObject);
			}
		};
        return action;
    }

    public static UTweenAction ScaleTo(float duration, float scale) {
        // One value scales both axes equally.
        return createFieldAction(duration, Field.Scale, new Vector2(scale, scale));
    }

    public static UTweenAction ScaleTo(float duration, Vector2 scale) {
        return createFieldAction(duration, Field.Scale, scale);
    }

    public static UTweenAction FadeToSprite (float duration, float opacity) {
        return createFieldAction(duration, Field.AlphaSprite, opacity);
    }

    public static UTweenAction FadeToWidget(float duration, float opacity) {
        return createFieldAction(duration, Field.AlphaWidget, opacity);
    }

    public static UTweenAction RotateTo (float duration, float rotation) {
        return createFieldAction(duration, Field.Rotation, rotation);
    }

    public static UTweenAction RotateBy(float duration, float rotation) {
        UTweenAction res = createFieldAction(duration, Field.Rotation, rotation);
        res._relative = true;
        return res;
    }


    public AnimationCurve _ease = null;
    public static UTweenAction Ease(AnimationCurve ease, UTweenAction action)
    {
        // This changes the given action and returns it, so it can be nested inside other
        // constructors.
        action._ease = ease;
        return action;
    }

	#endregion

}
