// Stand-in for TouchKit's gesture recognizers: the boundary rect, the state, tap and any-touch recognition from touches.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A screen rectangle in pixels, from its lower left corner.</summary>
public struct TKRect
{
    public float x;
    public float y;
    public float width;
    public float height;

    public TKRect(float x, float y, float width, float height)
    {
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;
    }

    internal bool Contains(Vector2 point)
    {
        return point.x >= x && point.x <= x + width && point.y >= y && point.y <= y + height;
    }
}

public enum TKGestureRecognizerState
{
    Possible,
    Began,
    Recognized,
    Failed
}

public abstract class TKAbstractGestureRecognizer
{
    private Vector2 _touchLocation;

    public bool enabled { get; set; } = true;

    public TKGestureRecognizerState state { get; protected set; }

    /// <summary>Where a gesture may begin; anywhere when not set.</summary>
    public TKRect? boundaryFrame { get; set; }

    /// <summary>Where the touch of the current or last gesture was last seen, in screen pixels.</summary>
    public Vector2 touchLocation()
    {
        return _touchLocation;
    }

    protected void SetTouchLocation(Vector2 position)
    {
        _touchLocation = position;
    }

    protected bool IsInBoundary(Vector2 position)
    {
        return !boundaryFrame.HasValue || boundaryFrame.Value.Contains(position);
    }

    /// <summary>
    /// One frame of touches. A finger repeated with phase Began is the same touch still down; a
    /// tracked finger missing from the touches counts as lifted where it was last seen.
    /// </summary>
    internal abstract void Feed(Touch[] touches, float time);

    /// <summary>Forgets the touches being followed (when switched off).</summary>
    internal abstract void Reset();

    internal static bool IsLifted(Touch touch)
    {
        return touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
    }
}

/// <summary>A tap: one touch that begins inside the boundary and lifts soon enough, having moved little.</summary>
public class TKTapRecognizer : TKAbstractGestureRecognizer
{
    private readonly float _maxDuration;
    private readonly float _maxMovement;
    private int _fingerId = -1;
    private Vector2 _startPosition;
    private float _startTime;

    public TKTapRecognizer(float maxDurationForTapConsideration, float maxDeltaMovementForTapConsideration)
    {
        _maxDuration = maxDurationForTapConsideration;
        _maxMovement = maxDeltaMovementForTapConsideration;
    }

    public event Action<TKTapRecognizer> gestureRecognizedEvent;

    internal override void Feed(Touch[] touches, float time)
    {
        if (_fingerId < 0)
        {
            foreach (Touch touch in touches)
            {
                if (touch.phase == TouchPhase.Began && IsInBoundary(touch.position))
                {
                    _fingerId = touch.fingerId;
                    _startPosition = touch.position;
                    _startTime = time;
                    SetTouchLocation(touch.position);
                    state = TKGestureRecognizerState.Began;
                    return;
                }
            }
            return;
        }
        foreach (Touch touch in touches)
        {
            if (touch.fingerId != _fingerId)
            {
                continue;
            }
            SetTouchLocation(touch.position);
            if (Vector2.Distance(_startPosition, touch.position) > _maxMovement)
            {
                state = TKGestureRecognizerState.Failed;
            }
            if (IsLifted(touch))
            {
                End(time, touch.phase == TouchPhase.Canceled);
            }
            return;
        }
        End(time, false);
    }

    internal override void Reset()
    {
        _fingerId = -1;
        state = TKGestureRecognizerState.Possible;
    }

    private void End(float time, bool canceled)
    {
        bool isTap = !canceled && state == TKGestureRecognizerState.Began && time - _startTime <= _maxDuration;
        _fingerId = -1;
        if (isTap)
        {
            state = TKGestureRecognizerState.Recognized;
            if (gestureRecognizedEvent != null)
            {
                gestureRecognizedEvent(this);
            }
        }
        state = TKGestureRecognizerState.Possible;
    }
}

/// <summary>Reports when a first touch begins inside its frame; Began while any such touch stays down.</summary>
public class TKAnyTouchRecognizer : TKAbstractGestureRecognizer
{
    private readonly HashSet<int> _fingers = new HashSet<int>();

    public TKAnyTouchRecognizer(TKRect frame)
    {
        boundaryFrame = frame;
    }

    public event Action<TKAnyTouchRecognizer> onEnteredEvent;

    internal override void Feed(Touch[] touches, float time)
    {
        var down = new HashSet<int>();
        bool entered = false;
        foreach (Touch touch in touches)
        {
            if (IsLifted(touch))
            {
                continue;
            }
            if (_fingers.Contains(touch.fingerId))
            {
                down.Add(touch.fingerId);
                SetTouchLocation(touch.position);
            }
            else if (touch.phase == TouchPhase.Began && IsInBoundary(touch.position))
            {
                down.Add(touch.fingerId);
                SetTouchLocation(touch.position);
                entered |= _fingers.Count == 0;
            }
        }
        _fingers.Clear();
        _fingers.UnionWith(down);
        state = _fingers.Count > 0 ? TKGestureRecognizerState.Began : TKGestureRecognizerState.Possible;
        if (entered && onEnteredEvent != null)
        {
            onEnteredEvent(this);
        }
    }

    internal override void Reset()
    {
        _fingers.Clear();
        state = TKGestureRecognizerState.Possible;
    }
}
