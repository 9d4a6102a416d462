/*
 * Turns press and drag events into clicks and swipes on the board. Tracking pauses when an
 * animation starts and resumes when it ends, if startTrackingTouch has ever been called. A press
 * on an allowed cell starts a touch; dragging to another cell swipes one step toward it, and
 * releasing on the start cell clicks. setGameManager has to follow init, because it subscribes to
 * signals on the animation passed to init.
 */
using UnityEngine;
using System.Collections.Generic;

public class MouseInput : ShuffleMatch3Input
{    
    AnimationInterface _animation;
    /// <summary>
    /// stopTrackingTouch clears only _is_tracking_touch, so _allow_tracking_touch stays set and the
    /// end of an animation turns tracking back on.
    /// </summary>
    bool _is_tracking_touch = false,
         _allow_tracking_touch = false;
    bool is_touch_active = false;

    /// <summary>
    /// Null means no whitelist, so every point goes straight to the core's canClickOnPoint check.
    /// </summary>
    List<Point> only_swipe_points = null;



    Point touch_start_cordinates;
    /// <summary>
    /// Set by disableSwipe and cleared at the next animation start, so swipes are blocked only
    /// until then.
    /// </summary>
    bool only_click = false;

    ShuffleMatch3Core manager;

    Transform _transform;

    public override void init (AnimationInterface animation)
    {
        _animation = animation;
        _transform = transform;
    }
    
    public override void setGameManager (ShuffleMatch3Core manager)
    {
        this.manager = manager;
        _animation.signalAnimationStarted.AddListener (onAnimationStart);
        _animation.signalAnimationFinished.AddListener (onAnimationEnd);
    }

    public override void startTrackingTouch ()
    {
        _allow_tracking_touch = true;
        _is_tracking_touch = true;
    }

    public override void stopTrackingTouch ()
    {
        _is_tracking_touch = false;
    }

    void onAnimationStart ()
    {
        stopTrackingTouch ();
        only_click = false;
    }

    void onAnimationEnd ()
    {
        if (_allow_tracking_touch) {
            startTrackingTouch ();
        }
    }

    /// <summary>
    /// Called by NGUI's event system; press and release only act while tracking, and each guards
    /// against starting or ending a touch twice.
    /// </summary>
    void OnPress (bool pressed)
    {
        if (_is_tracking_touch) {
            if (pressed) {
                if (!is_touch_active) {
                    touchStarted ();
                }
            } else {
                if (is_touch_active) {
                    touchEnded ();
                }
            }
        }
    }

    void OnDrag (Vector2 delta)
    {
       
        if (_is_tracking_touch && is_touch_active) {
            touchMoved (false);
        }
    }

    Point getTouchPoint ()
    {
        // NGUI's last world touch position is brought into this object's local space before the
        // animation maps it to a board point.
        var last_worldTouchPoint = UICamera.lastWorldPosition;
        var localPosition = _transform.InverseTransformPoint (last_worldTouchPoint);
        Vector2 position = new Vector2 (localPosition.x, localPosition.y);
        return _animation.getTouchPoint (position);
    }

    void touchStarted ()
    {
        var current_point = getTouchPoint ();
        if (isXYInsideTable (current_point)) {
            touch_start_cordinates = current_point;
            is_touch_active = true;
        }
    }

    bool isXYInsideTable (Point p)
    {
        if (only_swipe_points != null) {
            bool found = false;
            foreach (var allowed_point in only_swipe_points) {
                if (allowed_point.x == p.x && allowed_point.y == p.y) {
                    found = true;
                }
            }
            if (!found) {
                return false;
            }
        }

        // Passing the whitelist is not enough; the core input has the final say on every point.
        return manager.input.canClickOnPoint (p);
    }

    void touchMoved (bool finish)
    {
        var current_point = getTouchPoint ();
        if (isXYInsideTable (current_point)) {
            var old_pos = touch_start_cordinates;
            
            // Releasing on the start cell counts as a click and ends the touch.
            if (finish && current_point.x == old_pos.x && current_point.y == old_pos.y) {
                manager.input.click (new PointPtr (current_point));
                is_touch_active = false;
                return;
            }

            if (only_click) {
                return;
            }
            
            var delta_x = current_point.x - old_pos.x;
            var delta_y = current_point.y - old_pos.y;
            bool is_valid = false;
            PointPtr end_point = null;
            // The x direction wins: a drag from (2,2) to (4,3) gives deltas 2 and 1, so the swipe
            // target is (3,2), one cell away.
            if (delta_x != 0) {
                delta_x = delta_x > 0 ? 1 : -1;
                end_point = new PointPtr (old_pos.x + delta_x, old_pos.y);
                is_valid = true;
            } else if (delta_y != 0) {
                delta_y = delta_y > 0 ? 1 : -1;
                end_point = new PointPtr (old_pos.x, old_pos.y + delta_y);
                is_valid = true;
            }
            
            // If the neighbour is not allowed the touch stays active, so a later drag can still
            // produce a swipe.
            if (is_valid && isXYInsideTable ((Point)end_point)) {
                manager.swipe.swipe (touch_start_cordinates, (Point)end_point);
                is_touch_active = false;
            }
        } else {
            // Moving onto a point that fails the check cancels the touch.
            is_touch_active = false;
        }
    }

    void touchEnded ()
    {
        touchMoved (true);
        // Cleared again because touchMoved can return without ending the touch, such as under
        // only_click or with no valid swipe.
        is_touch_active = false;
    }

    public override void disableSwipe ()
    {
        only_click = true; 
    }

    public void setOnlySwipePoints (List<Point> points)
    {
        only_swipe_points = points;
    }

    public void destroy ()
    {
        stopTrackingTouch ();
        _animation = null;
        manager = null;
    }
}
