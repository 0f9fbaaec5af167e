/*
 * Looks up sprites, prefabs and audio clips by name. It checks static caches shared by the whole
 * game first, then the Resources folders Sprites/, Prefabs/ and Audio/. The Add*ToPool methods let
 * other code fill the caches ahead of time, and the first object stored under a key stays. Only
 * sprites found through Resources are written back to the cache; prefabs and clips loaded there
 * are returned without being stored, so each later call loads them again.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 游戏资源加载更新，req;6302
/// </summary>
public class CustomResources  {
    /// <summary>
    /// 加载并缓存预设
    /// </summary>
    private static Dictionary<string, GameObject> prefabDict = new Dictionary<string,GameObject>();
    /// <summary>
    /// 加载并缓存精灵
    /// </summary>
    private static Dictionary<string, Sprite> sprites=new Dictionary<string,Sprite>();
    /// <summary>
    /// 加载并缓存声音
    /// </summary>
    private static Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

    public static void AddSpriteToPool(string key, Sprite sprite)
    {
        if (!sprites.ContainsKey(key))
            sprites.Add(key, sprite);
    }

    public static void AddPrefabToPool(string key, GameObject gameObject){
        if (!prefabDict.ContainsKey(key))
            prefabDict.Add(key, gameObject);
    }

    public static void AddAudioClipToPool(string key, AudioClip clip) {
        if (!clips.ContainsKey(key))
            clips.Add(key, clip);
    }

    public static AudioClip GetAudioClipByName(string name) {
        // A null or empty name returns null before any cache or Resources lookup.
        if (string.IsNullOrEmpty(name))
            return null;
        if (clips.ContainsKey(name))
			return clips[name];
        return Resources.Load<AudioClip>("Audio/" + name);
    }

    /// <summary>
    /// 根据名字读取素材包中的精灵
    /// </summary>
    /// <param name="name">精灵的名字</param>
    /// <returns></returns>
    public static Sprite GetSpriteByName(string name)
    {
        if (string.IsNullOrEmpty(name))
            return null;
        if (sprites.ContainsKey(name)) {
            return sprites[name];
        }
        //如果缓存中没有这个素材，则从资源中加载
        Sprite spr = Resources.Load<Sprite>("Sprites/" + name);
        // A direct load by path failed, so every sprite LoadAll returns under Sprites/ is searched
        // by its own name, which can differ from its asset path; the first match is cached and
        // returned.
        if (spr == null)
        {
            Sprite[] sps = Resources.LoadAll<Sprite>("Sprites/");
            foreach (Sprite s in sps)
            {
                if (s.name == name)
                {
                    sprites.Add(name, s);
                    return s;
                }
            }
        }
        else
            sprites.Add(name, spr);
        // When nothing matched, spr is still null and nothing is cached, so the next call with
        // this name repeats the full scan.
        return spr;
    }
    /// <summary>
    /// 根据名字读取预设
    /// </summary>
    /// <param name="name">预设的名字</param>
    /// <returns></returns>
    public static GameObject GetPrefabByName(string name)
    {
        if (string.IsNullOrEmpty(name))
            return null;
        if (prefabDict.ContainsKey(name))
            return prefabDict[name];
        return Resources.Load<GameObject>("Prefabs/" + name);
    }
}
