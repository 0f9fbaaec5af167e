/*
 * Spawns cloud sprites at random heights under this transform and moves each left until it has
 * travelled ZoneLength, then destroys it. Each go call advances existing clouds and accumulates
 * time. It spawns a new cloud once the accumulated time reaches a threshold sampled from Ratio at
 * a random point. Start runs 200 one-second steps so clouds are already spread out on the first
 * frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CloudMaker : MonoBehaviour
{

    public Sprite[] CloudPics;

    public AnimationCurve Speed;

    public AnimationCurve ZoneWidth;

    public float ZoneLength;

    public AnimationCurve Ratio;
    class moveingcloud
    {
        public float sp;
        public GameObject go;
        float nowDist;
        public float maxLength;
        internal void move(float dtime)
        {
            nowDist += sp * dtime;
            go.transform.localPosition += Vector3.left * sp * dtime;
            if (nowDist > maxLength)
            {
                // The destroyed object then compares equal to null, and CloudMove removes that
                // entry after the loop.
                DestroyImmediate(go);
            }
        }
    }
    /// <summary>
    /// Starts very large so the first go call spawns a cloud for ordinary Ratio values.
    /// </summary>
    float dt = 999999;

    List<moveingcloud> cloudList = new List<moveingcloud>();

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < 200; i++)
        {
            go(1);
        }
    }

    void go(float dtime)
    {
        this.CloudMove(dtime);
        dt += dtime;
        if (dt < Ratio.Evaluate(UnityEngine.Random.value))
        {
            return;
        }
        dt = 0;
        GameObject go = new GameObject();
        go.layer = 5;
        SpriteRenderer sp = go.AddComponent<SpriteRenderer>();
        sp.sprite = CloudPics[UnityEngine.Random.Range(0, CloudPics.Length)];
        go.transform.SetParent(base.transform);
        // Height is sampled from ZoneWidth at a random point; every cloud starts at horizontal
        // position 0.
        go.transform.localPosition = Vector3.up * ZoneWidth.Evaluate(UnityEngine.Random.value);
        go.transform.localScale = Vector3.one * 200;
        cloudList.Add(new moveingcloud() { go = go, sp = Speed.Evaluate(UnityEngine.Random.value), maxLength = this.ZoneLength });
    }

    void Update()
    {
        go(Time.deltaTime);
    }


    void CloudMove(float dtime)
    {
        foreach (var item in cloudList)
        {
            item.move(dtime);
        }
        cloudList.RemoveAll(x => x.go == null);

    }
}
