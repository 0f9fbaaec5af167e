/*
 * Plays background music and sound effects by string key through one persistent instance reached
 * via static methods. Start turns the two inspector arrays into key-to-clips dictionaries and
 * applies the saved volume and mute settings. The static calls then look a key up and play a
 * random clip from its array: music on asBGM, and effects on asSE as one-shots.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AudioTool : MonoBehaviour {

    public static AudioTool Instance = null;

    [SerializeField]
    public AudioSource asBGM;
    [SerializeField]
    public AudioSource asSE;

    /// <summary>
    /// 音频监听者
    /// </summary>
    public AudioListener audioListener;

    [SerializeField]
    AudioConfig[] 背景音乐;
    [SerializeField]
    AudioConfig[] 音效组;

    string nowplayBGM;

    Dictionary<string, AudioClip[]> dictBGM = new Dictionary<string, AudioClip[]>();
    Dictionary<string, AudioClip[]> dictSE = new Dictionary<string, AudioClip[]>();

    void Awake()
    {
        // A second copy destroys its own GameObject, so Instance keeps pointing at the first one.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    void Start()
    {
        // Only the kept instance persists across scenes and builds its dictionaries; until Start
        // has run, every key lookup misses and nothing plays.
        if (Instance != this) return;
        DontDestroyOnLoad(gameObject);
        Init();
        // Both sources read the same "volume" key, defaulting to 1, and the global listener volume
        // copies it too.
        asBGM.volume = PlayerPrefs.GetFloat("volume", 1f);
        asSE.volume = PlayerPrefs.GetFloat("volume", 1f);
        AudioListener.volume = asBGM.volume;
        Debug.Log(Global.Account);
        Debug.Log(PlayerPrefs.GetInt("mute",0));
        // Any nonzero "mute" value disables the listener, silencing all audio without touching the
        // volumes.
        Instance.audioListener.enabled = PlayerPrefs.GetInt("mute", 0)==0;
    }
    
    public static void StopBGM()
    {
        Instance.asBGM.Stop();
        Instance.nowplayBGM = null;
    }

    public static void PlayBGM(string key)
    {
        Instance.PlayMusic(key);
    }

    public static void SetBgmVol(float v)
    {
        Instance.asBGM.volume = v;
    }

    public void PlayMusic(string key)
    {
        // The key is remembered before the lookup, so repeating a key returns here, even an
        // unknown one. StopBGM clears the key, so the same key can be played again after a stop.
        if (nowplayBGM == key) return;
        nowplayBGM = key;
        if (!dictBGM.ContainsKey(key)) return;
        var clips = dictBGM[key];
        // Random.Range with ints excludes the upper bound, so a three-clip array yields index 0, 1
        // or 2.
        asBGM.clip = clips[UnityEngine.Random.Range(0, clips.Length)];
        asBGM.Play();
    }

    public static void PlaySE(string key)
    {
        Instance._PlaySE(key);
    }

    public void _PlaySE(string key)
    {
        if (!dictSE.ContainsKey(key)) return;
        var clips = dictSE[key];
        asSE.PlayOneShot(clips[UnityEngine.Random.Range(0, clips.Length)]);
    }

    void Init()
    {
        // When two configs share a key, the first one wins and each later one is logged and
        // skipped.
        foreach(var config in 背景音乐)
        {
            if (dictBGM.ContainsKey(config.key))
            {
                Debug.LogError("警告：发现重复的背景音乐配置 " + config.key);
                continue;
            }
            dictBGM.Add(config.key, config.clips);
        }

        foreach (var config in 音效组)
        {
            if (dictSE.ContainsKey(config.key))
            {
                Debug.LogError("警告：发现重复的音效配置 " + config.key);
                continue;
            }
            dictSE.Add(config.key, config.clips);
        }
    }
}

[Serializable]
public class AudioConfig
{
    public string key;
    public AudioClip[] clips;
}
