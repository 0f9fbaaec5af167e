/*
 * Tweens a transform's local rotation. Each of the three Euler angles is lerped from `from` to
 * `to` separately and turned back into a quaternion on every update. Begin starts a tween from the
 * current rotation.
 */
using UnityEngine;

/// <summary>
/// Tween the object's local rotation.
/// </summary>

[AddComponentMenu("MELTADOR/Tween/Tween Rotation")]
public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    Transform mTrans;

    public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

    public Quaternion value { get { return cachedTransform.localRotation; } set { cachedTransform.localRotation = value; } }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        // Because the angles are lerped as plain numbers, going from 350 to 10 turns 340 degrees
        // backwards rather than 20 forwards.
        value = Quaternion.Euler(new Vector3(Mathf.Lerp(from.x, to.x, factor), Mathf.Lerp(from.y, to.y, factor), Mathf.Lerp(from.z, to.z, factor)));
    }

    static public TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        TweenRotation comp = UITweener.Begin<TweenRotation>(go, duration);
        // eulerAngles returns angles in 0..360, so a current angle of -90 is stored as 270.
        comp.from = comp.value.eulerAngles;
        comp.to = rot.eulerAngles;

        // A zero or negative duration applies the end rotation at once and stops the tweener.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }

    [ContextMenu("设置当前值为From的值")]
    override public void SetStartToCurrentValue() { from = value.eulerAngles; }
    [ContextMenu("设置当前值为To的值")]
    override public void SetEndToCurrentValue() { to = value.eulerAngles; }

    [ContextMenu("切换到From值状态")]
    void SetCurrentValueToStart() { value = Quaternion.Euler(from); }
    [ContextMenu("切换到To值状态")]
    void SetCurrentValueToEnd() { value = Quaternion.Euler(to); }
}
