/*
 * Flies obj from the first point given to 初始化 to the second over flytime seconds, eased by
 * flycurv, then runs end. end grows manaball from 0.6 to 1.2 scale while fading it out over 0.2
 * seconds and then destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class manafly : MonoBehaviour
{
    public GameObject obj;
    public SpriteRenderer manaball;
    public AnimationCurve flycurv;
    public float flytime;
    private Vector3 endpos;


    void Update()
    {

    }

    public void 初始化(Vector2 pos, Vector2 apos)
    {
        endpos = pos;
        arivepos = apos;
        // endpos holds the start point and keeps this object's z, while arivepos comes from a
        // Vector2, so its z is 0.
        endpos.z = transform.position.z;
        StartCoroutine(fly());
    }

    private IEnumerator fly()
    {
        float dt = 0;
        while (dt < flytime)
        {
            // dt/flytime runs from 0 to 1 and the curve reshapes it, and Vector3.Lerp clamps the
            // result to that range.
            obj.transform.position = Vector3.Lerp(endpos, arivepos, flycurv.Evaluate(dt / flytime));
            dt += Time.deltaTime;
            yield return 0;
        }
        obj.transform.position = arivepos;
        StartCoroutine(end());
    }

    private IEnumerator end()
    {
        float dt = 0;
        while (dt < 0.2f)
        {
            manaball.transform.localScale = Vector3.one * Mathf.Lerp(0.6f, 1.2f, dt * 5);
            manaball.color = Color.Lerp(Color.white, Color.clear, dt * 5);
            dt += Time.deltaTime;
            yield return 0;
        }
        Destroy(gameObject);
    }

    Vector3 arivepos;
}
