/*
 * Drives a spawned effect that is parented to a caster and either stays attached or flies to a
 * target along 速度曲线, destroying itself after 销毁时间 seconds. 记录Target assigns Caster and target by
 * 类型 and parents the effect, and Update reads target for flying types, so 记录Target has to run
 * first. An optional linked object is parented to the other end and destroyed along with the
 * effect.
 */
using UnityEngine;
using UnityEngine.UI;

// 特效 绑定 目标 本体 
class EffectToTarget : MonoBehaviour
{
    public 对目标特效类型 类型;
    public 特效方向类型枚举 方向类型;
    public float 销毁时间;
    public AnimationCurve 速度曲线;
    public Animator 动画控制器;
    public GameObject 连接另一端的物体;
    public Vector3 位置偏移 = Vector3.zero;

    Vector3 obpos;
    float 经过时间;
    bool 飞行结束;
    Transform Caster;
    Transform target;
    public GameObject[] opengos;



    void Start()
    {

    }

    void Update()
    {
        经过时间 += Time.deltaTime;
        if (销毁时间 < 经过时间)
        {
            Destroy(gameObject);
            return;
        }
        // Bound types never move after setup, and a finished flight is not moved again.
        if (飞行结束 || 类型 == 对目标特效类型.绑定目标 || 类型 == 对目标特效类型.绑定触发点)
        {
            return;
        }
        // The flight lasts until the curve's last key time, and the curve value, not elapsed time,
        // is the Lerp fraction from obpos.
        if (经过时间 < 速度曲线.keys[速度曲线.keys.Length - 1].time)
        {
            transform.position = Vector3.Lerp(obpos, target.position, 速度曲线.Evaluate(经过时间));
        }
        else
        {
            飞行结束 = true;
            if (动画控制器)
            {
                动画控制器.SetTrigger("End");
            }

            // Every flying type ends at target, which for 从目标飞回 is the original caster.
            transform.position = target.position;
            return;
        }
        if (方向类型 == 特效方向类型枚举.面向目标)
        {
            // Forward stays on world z while up turns toward target for 直飞向目标, or toward Caster
            // otherwise.
            transform.LookAt(transform.position + Vector3.forward, (类型 == 对目标特效类型.直飞向目标 ? target.position : Caster.position) - transform.position);
        }
    }

    internal void 记录Target(Transform tar, Transform caster)
    {

        switch (类型)
        {
            case 对目标特效类型.从目标飞回:
                Caster = tar;
                target = caster;
                break;
            case 对目标特效类型.直飞向目标:
                Caster = caster;
                target = tar;
                break;
            case 对目标特效类型.绑定目标:
                Caster = tar;
                target = caster;
                break;
            case 对目标特效类型.绑定触发点:
                Caster = caster;
                target = tar;
                break;
            default:
                break;
        }
        transform.SetParent(Caster);
        transform.localPosition = 位置偏移;
        transform.localScale = Vector3.one;
        // obpos is read after parenting and offsetting, so it is the world start of the flight.
        obpos = transform.position;
        for (int i = 0; i < opengos.Length; i++)
        {
            opengos[i].SetActive(true);
        }
        if (连接另一端的物体)
        {
            连接另一端的物体.transform.SetParent(target);
            连接另一端的物体.transform.localPosition = Vector3.zero;
        }
    }

    private void OnDestroy()
    {
        Destroy(连接另一端的物体);
    }
}
