/*
 * go() shrinks go1 from scale 2 to zero over 0.5 seconds and hides it, then shows go2 and grows it
 * from zero to 2 over another 0.5 seconds. At the end go2's scale is set to exactly 2, since the
 * last frame rarely lands on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class testmove : MonoBehaviour
{
    public GameObject go1;
    public GameObject go2;

    public void go()
    {
        StartCoroutine(Move());
    }

    private IEnumerator Move()
    {
        float dt = 0.5f;
        while (dt > 0f)
        {
            go1.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one * 2, dt * 2);
            dt -= Time.deltaTime;
            yield return 0;
        }
        go1.SetActive(false);
        go2.SetActive(true);
        dt = 0.5f;
        while (dt > 0f)
        {
            go2.transform.localScale = Vector3.Lerp(Vector3.one * 2, Vector3.zero, dt * 2);
            dt -= Time.deltaTime;
            yield return 0;
        }
        go2.transform.localScale = Vector3.one * 2;
    }
}
