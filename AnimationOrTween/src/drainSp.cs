/*
 * Scatters each part with a random burst, then pulls it toward target, with one movpart per part
 * tracking its motion. Update advances every movpart each frame and turns on arriveOpenGo once all
 * of them report arrival. Each part is destroyed on reaching the target.
 */
using System.Collections.Generic;
using UnityEngine;

public class drainSp : MonoBehaviour
{
    public GameObject[] parts;
    public GameObject target;
    public AnimationCurve Gav;
    public float randomForce = 12, upForce = 8;
    List<movpart> ml = new List<movpart>();
    public GameObject arriveOpenGo;
    void Start()
    {
        for (int i = 0; i < parts.Length; i++)
        {
            parts[i].transform.localPosition = Vector3.zero;
            ml.Add(new movpart(parts[i], target, Gav, randomForce, upForce));
        }
    }

    void Update()
    {
        // flag stays true only if every move() returns true; with no parts it is true on the first
        // frame.
        bool flag = true;
        for (int i = 0; i < ml.Count; i++)
        {
            flag &= ml[i].move();
        }
        if (arriveOpenGo && flag)
        {
            arriveOpenGo.SetActive(true);
        }
    }
}
class movpart
{
    GameObject pa;
    Vector3 ve;
    GameObject target;
    AnimationCurve Gavcur;
    float stdelay;
    bool arrive;
    float gav, destime;

    public movpart(GameObject gameObject, GameObject tar, AnimationCurve gavcur, float randomForce = 12, float upForce = 8)
    {
        pa = gameObject;
        // The start velocity is a random 2D vector within randomForce plus upForce upward, so with
        // the defaults the vertical part is between -4 and 20.
        ve = UnityEngine.Random.insideUnitCircle * randomForce + Vector2.up * upForce;
        target = tar;
        Gavcur = gavcur;
    }

    internal bool move()
    {
        if (stdelay > 0)
        {
            stdelay -= Time.deltaTime;
            return false;
        }
        if (arrive)
        {
            return true;
        }
        // Velocity is applied and then damped by 5 percent, and after that the pull toward target
        // uses Gavcur at the time since start.
        pa.transform.position += ve;
        ve *= 0.95f;
        gav += Time.deltaTime;
        pa.transform.position = Vector3.MoveTowards(pa.transform.position, target.transform.position, Gavcur.Evaluate(gav));
        // Arrival means within 1 unit, and later calls return true without moving.
        if ((pa.transform.position - target.transform.position).sqrMagnitude < 1)
        {
            arrive = true;
            GameObject.Destroy(pa, 0.01f);
        }
        return arrive;
    }
}
