/*
 * Loads a list of asset bundles into memory one at a time, copies every sprite, prefab and audio
 * clip they contain into the CustomResources pools, and then switches to the Title scene.
 * StartLoading fills a queue and sets the total. Update then takes one note whenever no load is
 * pending, starts its async load from persistentDataPath or else StreamingAssets, and polls the
 * shared createRequest until AddToPool consumes it. iswaitPush lets only one request be in flight
 * at a time. doneCount rises once per note, whether or not it loaded, so progress always reaches
 * totalCount.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class LoadingLocallAssetToMemory : MonoBehaviour
{
    public static LoadingLocallAssetToMemory Instance = null;
    /// <summary>
    /// The single in-flight bundle request, shared by both load paths and cleared by AddToPool;
    /// Update consumes it only once it is non-null and done.
    /// </summary>
    AssetBundleCreateRequest createRequest;
    bool iswaitPush = false;   //是否正在等待添加到缓存
    int doneCount = 0;   //加载完成的加载的文件数
    int totalCount = 0;   //加载文件的总数

    bool isBeginLoading = false;   //是否开始加载

    Queue<AssetBundleNote> notesQueue = new Queue<AssetBundleNote>();

    public void Awake()
    {
        //加载完需要切换的场景必须首先设置为此挂件的Instance
        LoadingLocallAssetToMemory.Instance = this;
    }

    void Start ()
    {
        
    }
	
	void Update ()
    {
        //如果开始了加载
        if (isBeginLoading == true)
        {
            #region 轮询分次请求资源，防止卡顿
            //未在等待添加至缓存，且有需要加载的资源
            if (notesQueue.Count > 0 && iswaitPush == false)
            {
                // Set before the load starts so later frames do not dequeue a second note while
                // this request is still pending.
                iswaitPush = true;
                AssetBundleNote note = notesQueue.Dequeue();
                LoadAssetBundle(note);
            }
            //如果等待添加
            if (iswaitPush == true)
            {
                // The null check covers the StreamingAssets coroutine, which assigns createRequest
                // only after its read finishes, so the flag can be set for several frames with no
                // request yet.
                if (createRequest!=null && createRequest.isDone == true)
                    AddToPool(createRequest);
            }
            #endregion

            Loading.Instance.Change(doneCount, totalCount);

            //如果资源都已经加载好，且等待表为空，跳转场景
            if (doneCount >= totalCount && notesQueue.Count <= 0)
            {
                Loading.Instance.ShowExplain("资源加载完成");
                isBeginLoading = false;//先关闭该挂件
                Invoke("SwitchScene", 0.5f);//间隔0.5s后跳转场景，0.5s为用户体验的资源加载完成显示
            }
        }
        
        Debug.Log("doneCount = " + doneCount + "       totalCount= " + totalCount);
    }

    private void SwitchScene()
    {
        //切换场景，并删除自身
        GameObject.Destroy(this.gameObject);
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Title");
    }

    //开始加载资源列表
    public IEnumerator StartLoading(AssetFilesInfo assetFilesConf)
    {
        Loading.Instance.ShowExplain("资源加载...");
        Loading.Instance.Change(0, 1);

        //协程开始先赋值总数
        totalCount = assetFilesConf.Notes.Length;

        //压入缓冲队列
        foreach (var note in assetFilesConf.Notes)
        {
            notesQueue.Enqueue(note);
        }
        isBeginLoading = true;

        // All setup is done before this first yield; the loading itself is driven by Update.
        yield return 1;
    }

    //加载
    private void LoadAssetBundle(AssetBundleNote note)
    {
        //从本地Documents优先加载
        if (LoadAssetBundleAtDocuments(note.name) == false)
        {
            //Document中没有，则到StreamingAssets中加载
            StartCoroutine(LoadAssetBundleAtStreamingAssets(note.name));
        }
    }

    /// <summary>
    /// 用更新包加载游戏资源
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public bool LoadAssetBundleAtDocuments(string fileName)
    {
        // LoadFromServer saves the downloaded bundles in persistentDataPath (the Documents folder).
        string filePath = Application.persistentDataPath + "/" + fileName;
        if (File.Exists(filePath))
        {
            // Returning true only means the async load has started; Update detects completion
            // later through createRequest.
            AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(filePath);
            if (request != null)
            {
                createRequest = request;
                return true;
            }
        }
        else
        {
            Debug.Log(Application.persistentDataPath + "文件夹中找不到" + fileName);
        }

        return false;
    }

    //添加至资源缓冲池
    private void AddToPool(AssetBundleCreateRequest abcr)
    {
        //如果加载完毕
        if(abcr.isDone==true && abcr.assetBundle!=null)
        {
            // Each asset is added to its pool under its own name, and only these three asset types
            // are copied out of the bundle.
            Sprite[] sprites = abcr.assetBundle.LoadAllAssets<Sprite>();
            GameObject[] go = abcr.assetBundle.LoadAllAssets<GameObject>();
            AudioClip[] audioClip = abcr.assetBundle.LoadAllAssets<AudioClip>();
            for (int i = 0; i < sprites.Length; i++)
                CustomResources.AddSpriteToPool(sprites[i].name, sprites[i]);
            for (int i = 0; i < go.Length; i++)
                CustomResources.AddPrefabToPool(go[i].name, go[i]);
            foreach (var clip in audioClip)
            {
                CustomResources.AddAudioClipToPool(clip.name,clip);
            }
        }
        // Counted even when assetBundle is null, so a bad file cannot stall progress; clearing the
        // request and the flag lets Update dequeue the next note.
        createRequest = null;
        doneCount++;
        iswaitPush = false;
    }
    
    //加载预设资源的办法
    public IEnumerator LoadAssetBundleAtStreamingAssets(string fileName)
    {
        string filePath = Path.Combine(Application.streamingAssetsPath, fileName);
        //安卓平台使用WWW类读取本地资源
        if (filePath.Contains("://"))
        {
            WWW www = new WWW(filePath);
            yield return www;
            createRequest = AssetBundle.LoadFromMemoryAsync(www.bytes);
            www.Dispose();
        }
        else//真机平台，使用IO流读取本地资源
        {
            try
            {
                byte[] abu = File.ReadAllBytes(filePath);
                createRequest = AssetBundle.LoadFromMemoryAsync(abu);
            }
            catch (System.Exception)
            {
                Debug.LogError("StreamingAssets中的" + fileName + "资源加载错误");
                // A failed read leaves no request to poll, so the note is counted as done here and
                // the flag is cleared to release the queue.
                doneCount++;
                iswaitPush = false;
            }
        }
    }
}
