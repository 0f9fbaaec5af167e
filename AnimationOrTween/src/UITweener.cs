using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Callback run when a tween finishes.
/// </summary>
public class EventDelegate
{
    public delegate void Callback();

    public Callback callback;

    public EventDelegate(Callback call) { callback = call; }
}

/// <summary>
/// Base of the tweens: after delay, moves a factor from 0 to 1 (or back) over duration and hands
/// it to OnUpdate. When it arrives it disables itself and runs onFinished.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public float delay = 0f;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    Direction mDirection = Direction.Forward;
    float mFactor = 0f;
    float mWait = 0f;

    static public T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mWait = comp.delay;
        comp.mDirection = Direction.Forward;
        comp.enabled = true;
        return comp;
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    void Update()
    {
        if (mWait > 0f) { mWait -= Time.deltaTime; return; }
        // A duration of 0 or less arrives in one step.
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        mFactor = Mathf.Clamp01(mFactor + step * (int)mDirection);
        bool finished = mDirection == Direction.Forward ? mFactor >= 1f : mFactor <= 0f;
        Sample(mFactor, finished);
        if (finished)
        {
            enabled = false;
            foreach (var d in onFinished.ToArray())
            {
                if (d.callback != null) d.callback();
            }
        }
    }

    public void Sample(float factor, bool isFinished) { OnUpdate(Mathf.Clamp01(factor), isFinished); }

    public void PlayForward() { Play(Direction.Forward); }

    public void PlayReverse() { Play(Direction.Reverse); }

    void Play(Direction dir)
    {
        mDirection = dir;
        mWait = delay;
        enabled = true;
    }

    public void ResetToBeginning()
    {
        mFactor = mDirection == Direction.Forward ? 0f : 1f;
        mWait = delay;
        Sample(mFactor, false);
    }

    public void SetOnFinished(EventDelegate.Callback del)
    {
        onFinished.Clear();
        onFinished.Add(new EventDelegate(del));
    }

    public virtual void SetStartToCurrentValue() { }

    public virtual void SetEndToCurrentValue() { }
}

/// <summary>
/// Tween the object's local scale.
/// </summary>
public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished) { transform.localScale = Vector3.Lerp(from, to, factor); }

    override public void SetStartToCurrentValue() { from = transform.localScale; }
    override public void SetEndToCurrentValue() { to = transform.localScale; }
}

/// <summary>
/// Tween the object's local position.
/// </summary>
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished) { transform.localPosition = Vector3.Lerp(from, to, factor); }

    override public void SetStartToCurrentValue() { from = transform.localPosition; }
    override public void SetEndToCurrentValue() { to = transform.localPosition; }
}

/// <summary>
/// Tween the colour of the object's graphic.
/// </summary>
public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        var g = GetComponent<Graphic>();
        if (g != null) g.color = Color.Lerp(from, to, factor);
    }
}

/// <summary>
/// Tween the alpha of the object's graphic.
/// </summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        var g = GetComponent<Graphic>();
        if (g == null) return;
        var c = g.color;
        c.a = Mathf.Lerp(from, to, factor);
        g.color = c;
    }
}
