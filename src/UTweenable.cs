/*
 * A component that exposes a GameObject's 2D position, scale, z rotation and sprite or widget
 * alpha to tween actions. When an action is attached, onActionAttachOnNode records it and binds a
 * getter and setter for the action's field. It also stores the start value and turns a relative
 * end value into an absolute one. Later updates read and write through those bound delegates.
 * Detaching clears the action's back-reference and drops it from the list. Destroying the
 * component asks the manager to stop all of its actions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UTweenable : MonoBehaviour
{
    [NonSerialized]
    public UTweenManager _manager;
    /// <summary>
    /// After getRotation has read the transform once, it returns this stored value. A tween from
    /// 350 to 400 therefore reads back 400, not the 40 that eulerAngles would give.
    /// </summary>
    private float _virtual_rotation;
    private bool _has_virtual_rotation = false;
    private Transform mTrans;
    private UIRect _cached_rect;
    private SpriteRenderer _cached_sprite;
    /// <summary>
    /// Cached on first use. For uirect and sprite, a missing component stays null and is looked up
    /// again on every access.
    /// </summary>
    private Transform cachedTransform
    {
        get
        {
            if (mTrans == null)
                mTrans = transform;
            return mTrans;
        }
    }

    /// <summary>
    /// When true, setPosition moves the NGUI rect by an offset instead of writing localPosition.
    /// </summary>
    public bool AnchoredUIWidgetMode;
    private UIRect uirect
    {
        get
        {
            if (_cached_rect == null)
                _cached_rect = GetComponent<UIRect>();
            return _cached_rect;
        }
    }

    private SpriteRenderer sprite
    {
        get
        {
            if (_cached_sprite == null)
                _cached_sprite = GetComponent<SpriteRenderer>();
            return _cached_sprite;
        }
    }

    public List<UTweenAction> _actions = new List<UTweenAction>();

    void OnDestroy()
    {
        // Stops this node's actions through the manager before dropping the reference.
        if (_manager != null)
            _manager.stopAllActions(this);
        _manager = null;
    }

    public void UpdateAnchors()
    {
        if (uirect != null)
            uirect.UpdateAnchors();
    }

    public void onActionDetachFromNode(UTweenAction action)
    {
        // Remove does nothing if the action is not in the list.
        action._node = null;
        _actions.Remove(action);
    }

    public void setPosition(Vector2 vec)
    {
        Transform t = cachedTransform;
        Vector3 cur = t.localPosition;

        if (AnchoredUIWidgetMode)
        {
            // Turns the target into a delta. For example, current (10, 5) and target (30, 0) give
            // MoveRect offsets of (20, -5).
            vec.x -= cur.x;
            vec.y -= cur.y;
            NGUIMath.MoveRect(uirect, vec.x, vec.y);
        } else
        {
            // Only x and y change; z keeps its value.
            cur.x = vec.x;
            cur.y = vec.y;
            t.localPosition = cur;
        }
    }

    public Vector2 getPosition()
    {
        Vector3 vec = cachedTransform.localPosition;
        return new Vector2(vec.x, vec.y);
    }

    public void setScale(Vector2 vec)
    {
        Transform t = cachedTransform;
        Vector3 cur = t.localScale;

        cur.x = vec.x;
        cur.y = vec.y;
        t.localScale = cur;
    }

    public Vector2 getScale()
    {
        Vector3 vec = cachedTransform.localScale;
        return new Vector2(vec.x, vec.y);
    }

    public void setAlphaSprite(float value)
    {
        // Requires a SpriteRenderer on this object; the property returns null without one.
        SpriteRenderer sprite = this.sprite;
        Color color = sprite.color;
        color.a = value;
        sprite.color = color;
    }

    public float getAlphaSprite()
    {
        return sprite.color.a;
    }

    public void setAlphaWidget(float value)
    {
        // Requires a UIRect on this object.
        uirect.alpha = value;
    }

    public float getAlphaWidget()
    {
        return uirect.alpha;
    }

    public void setRotation(float rotation)
    {
        // Stores the raw value, so a later read keeps it unwrapped.
        _virtual_rotation = rotation;

        Transform t = cachedTransform;
        Vector3 cur2 = t.localRotation.eulerAngles;
        // Replaces only the z angle; the x and y Euler angles are kept.
        cur2.z = rotation;
        t.localRotation = Quaternion.Euler(cur2);
    }

    public float getRotation()
    {
        if (!_has_virtual_rotation)
        {
            Vector3 vec = cachedTransform.localRotation.eulerAngles;
            _virtual_rotation = vec.z;
            _has_virtual_rotation = true;
        }
        return _virtual_rotation;
    }

    public void debugFindDuplicateActions(UTweenAction action)
    {
        // Only logs; it removes nothing. Actions whose field is None are skipped.
        if (action._field != UTweenAction.Field.None)
            foreach (UTweenAction act in _actions)
                if (act._field == action._field)
                    Debug.Log("Action Duplicate field=" + action._field + " runningTag=" + act.tag + " newTag=" + action.tag);
    }

    public void onActionAttachOnNode(UTweenAction action)
    {
        _actions.Add(action);
        action._node = this;
        // Resets the countdown to the full duration on every attach.
        action._timeLeft = action._duration;

        if (action._field != UTweenAction.Field.None)
        {
            if (action._field_vector)
            {
                if (action._field == UTweenAction.Field.Position)
                {
                    action._vector_getter = getPosition;
                    action._vector_setter = setPosition;
                }
                else
                    if (action._field == UTweenAction.Field.Scale)
                {
                    action._vector_getter = getScale;
                    action._vector_setter = setScale;
                }

                Vector2 vec = action._vector_getter();

                action._start_value_vector = new Vector2(vec.x, vec.y);
                action._vector_setter(new Vector2(vec.x, vec.y));

                if (action._relative)
                {
                    // The relative offset is saved on the first attach only, so it does not
                    // compound. With offset (0, 10) and start (5, 5), the end is (5, 15); a later
                    // attach at (5, 15) gives (5, 25).
                    if (!action._has_relative_end_value)
                    {
                        action._relative_end_value_vector = new Vector2(action._end_value_vector.x, action._end_value_vector.y);
                        action._has_relative_end_value = true;
                    }

                    action._end_value_vector = action._relative_end_value_vector + vec;
                }
            }
            else
            {
                if (action._field == UTweenAction.Field.AlphaSprite)
                {
                    action._float_getter = getAlphaSprite;
                    action._float_setter = setAlphaSprite;
                } else if (action._field == UTweenAction.Field.Rotation)
                {
                    action._float_getter = getRotation;
                    action._float_setter = setRotation;
                }
                else if (action._field == UTweenAction.Field.AlphaWidget)
                {
                    action._float_getter = getAlphaWidget;
                    action._float_setter = setAlphaWidget;
                }

                // For Rotation, this first read also fixes the stored virtual rotation.
                float value = action._float_getter();
                action._start_value_float = value;

                if (action._relative)
                {
                    if (!action._has_relative_end_value)
                    {
                        // Same first-attach rule as the vector case. With offset 90 and start 30,
                        // the end is 120.
                        action._relative_end_value_float = action._end_value_float;
                        action._has_relative_end_value = true;
                    }

                    action._end_value_float = action._relative_end_value_float + value;
                }
            }
        }
    }

}
