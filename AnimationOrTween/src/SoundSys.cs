/*
 * Plays a random clip from a named sound group through one AudioSource. The name table is static
 * and filled only by the first Awake, while me points to the latest instance, so groups on later
 * instances are ignored. Duplicate group names make Add throw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundSys : MonoBehaviour
{

    static SoundSys me;
    public AudioSource source;

    public 音效组[] 音效组;

    static Dictionary<string, 音效组> 音效组字典 = new Dictionary<string, 音效组>();
    // Use this for initialization
    void Awake()
    {
        SoundSys.me = this;
        if (音效组字典.Count != 0)
        {
            return;
        }
        foreach (var item in 音效组)
        {
            音效组字典.Add(item.Name, item);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public static void 播放音效组(string name)
    {
        // Unknown names play nothing.
        if (音效组字典.ContainsKey(name))
        {
            me.source.PlayOneShot(音效组字典[name].随机音效);
        }
    }
}

[Serializable]
public class 音效组
{
    public string Name;
    public AudioClip[] 音效表;

    public AudioClip 随机音效
    {
        get
        {
            // The integer Random.Range excludes its upper bound, so any clip index can be picked.
            return 音效表[UnityEngine.Random.Range(0, 音效表.Length)];
        }
    }


}
