/*
 * Tweens the width of a RectTransform by writing an integer into sizeDelta.x and leaving the
 * height unchanged. Begin starts the tween from the current width and moves toward the requested
 * width.
 */
using UnityEngine;

/// <summary>
/// Tween the object's width.
/// </summary>

[RequireComponent(typeof(RectTransform))]
[AddComponentMenu("MELTADOR/Tween/Tween Width")]
public class TweenWidth : UITweener
{
    public bool updateTable = false;

    public int from = 100;
    public int to = 100;

    RectTransform mRectTransform;

    public RectTransform cachedWidget
    {
        get
        {
            if (mRectTransform == null)
            {
                mRectTransform = GetComponent<RectTransform>();
            }
            return mRectTransform;
        }
    }

    /// <summary>
    /// sizeDelta.x is the real width only when the horizontal anchors coincide. The getter
    /// truncates, so a width of 99.7 reads as 99.
    /// </summary>
    public int value { get { return (int)cachedWidget.sizeDelta.x; }
        set 
        {
            cachedWidget.sizeDelta = new Vector2(value, cachedWidget.sizeDelta.y);
        }
    }

    /// <summary>
    /// From 100 to 200 at factor 0.333 gives 133.3, which rounds to 133.
    /// </summary>
    protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.RoundToInt(from * (1f - factor) + to * factor); }

    static public TweenWidth Begin(RectTransform rectTransform, float duration, int width)
    {
        TweenWidth comp = UITweener.Begin<TweenWidth>(rectTransform.gameObject, duration);
        comp.from = (int)rectTransform.sizeDelta.x;
        comp.to = width;

        // A zero or negative duration sets the final width at once and disables the tweener.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }

    [ContextMenu("设置当前值为From的值")]
    override public void SetStartToCurrentValue() { from = value;}
    [ContextMenu("设置当前值为To的值")]
    override public void SetEndToCurrentValue() { to = value;}

    [ContextMenu("切换到From值状态")]
    void SetCurrentValueToStart() { value = from; }
    [ContextMenu("切换到To值状态")]
    void SetCurrentValueToEnd() { value = to; }
}
