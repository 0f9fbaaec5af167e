/*
 * Keeps downloadable asset files in the persistent data folder in step with a JSON list served
 * from Global.AssetServerPath. ReadResourceConfByServer fetches that list; its callback deletes
 * local files whose MD5 matches no entry and queues entries with no matching local file. Filter
 * then checks each queued entry against StreamingAssets, one coroutine at a time, and moves the
 * ones not found there into halfBaked. Files in halfBaked are downloaded one after another,
 * checked by MD5 and retried on mismatch; when none remain, LoadAssetBundle hands the list to
 * LoadingLocallAssetToMemory and removes this component. Update reads checkAssetBundleState,
 * currentWWW and finishSize to drive the Loading progress bar.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using JsonFx.Json;
/// <summary>
/// 资源更新初始类 req;6303
/// </summary>
public class LoadFromServer : MonoBehaviour
{
    /// <summary>
    /// 更新成功的标识符
    /// </summary>
    private static bool isCheckConf = true;
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one stored here.
    /// </summary>
    public static LoadFromServer Instance;
    /// <summary>
    /// 资源的存放路径
    /// </summary>
    private string assetBundleSavePath;
    /// <summary>
    /// 当前资源的摘要
    /// </summary>
    private AssetBundleNote currentNote;
    /// <summary>
    /// 当前重新下载尝试次数（至多重新下载5次）
    /// </summary>
    private int currentDownloadCount;
    /// <summary>
    /// 重新尝试下载的次数
    /// </summary>
    private int maxDownloadCount = 5;
    /// <summary>
    /// 检查AssetBundle的时候的执行状态
    /// </summary>
    private int checkAssetBundleState;
    /// <summary>
    /// md5校验工具
    /// </summary>
    private MD5 md5=MD5.Create();
    /// <summary>
    /// 待下载的文件队列
    /// </summary>
    private Queue<AssetBundleNote> halfBaked=new Queue<AssetBundleNote>();
    /// <summary>
    /// 文件名字
    /// </summary>
    private string resourceConfFileName;
    /// <summary>
    /// 已经下载好的文件的整体大小
    /// </summary>
    private float finishSize;
    /// <summary>
    /// Parsed server list: Notes supplies each file's name, size and MD5, and allSize is the full
    /// bar length used by Update and both finishing paths.
    /// </summary>
    private AssetFilesInfo assetFilesConf;

    /// <summary>
    /// Non-null only while DownloadResToLocal is waiting on a request; Update reads its progress
    /// each frame.
    /// </summary>
    private WWW currentWWW;
    private void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        // Save path and config file name are captured here, before the scene switch, because every
        // later download and scan uses them.
        assetBundleSavePath = Application.persistentDataPath;
        resourceConfFileName = Global.ResourceConfFileName;
        SceneManager.LoadScene("Title", LoadSceneMode.Single);
    }
    /// <summary>
    /// 进度条更新的有关方法
    /// </summary>
    void Update()
    {
        // State 4 (all files done) is moved to 5 right away, so the full bar is set once rather
        // than every frame.
        if (checkAssetBundleState ==4)
        {
            checkAssetBundleState = 5;
            Loading.Instance.Change(assetFilesConf.allSize, assetFilesConf.allSize);
        }
        else if (checkAssetBundleState == 3) {
            // State 3 is set when the first download starts; the text is reapplied every frame
            // until the state moves on.
            Loading.Instance.ShowExplain("下载资源...");
        }
        //在下载资源的时候
        if (currentWWW != null)
        {
            float tempSize = finishSize;
            // Adds the part of the current file fetched so far to finishSize, e.g. finishSize 10,
            // size 4, progress 0.5 gives 12 against allSize.
            tempSize += currentNote.size * currentWWW.progress;
            Loading.Instance.Change(tempSize, assetFilesConf.allSize);
        }
    }
    /// <summary>
    /// 访问服务器中的资源并保存到本地
    /// </summary>
    /// <param name="sourceName">资源的名字</param>
    /// <returns></returns>
    public IEnumerator DownloadResToLocal(string sourceName)
    {
        //形成文件路径
        string urlPath = Global.AssetServerPath + sourceName;
        Debug.Log("访问网络：" + urlPath);

        WWW www = new WWW(urlPath);
        //使WWW下载资源中的细节也可以外部显示
        currentWWW = www;
        yield return www;
        byte[] wwwBytes = www.bytes;
        if (!Directory.Exists(assetBundleSavePath))
            Directory.CreateDirectory(assetBundleSavePath);
        string savePathFileName = assetBundleSavePath + "/" + sourceName;//保存在本地的完整路径
        // A name that resolves outside the save folder, such as one with "../", is not written;
        // the coroutine ends without calling DownloadAssetBundelCallback, so the queue does not
        // advance.
        if (!IsInsideFolder(assetBundleSavePath, savePathFileName))
        {
            Debug.LogError("资源路径无效：" + sourceName);
            www.Dispose();
            currentWWW = null;
            yield break;
        }
        // An existing file with the same name is removed, so the file on disk holds only the new
        // bytes.
        if (File.Exists(savePathFileName))
            File.Delete(savePathFileName);
        FileStream fStream = new FileStream(savePathFileName, FileMode.Create);
        fStream.Write(wwwBytes, 0, wwwBytes.Length);
        fStream.Close();
        www.Dispose();
        currentWWW = null;
        // The hash is taken from the downloaded bytes in memory, and the callback compares it with
        // currentNote.md5.
        DownloadAssetBundelCallback(GetMd5Hash(md5, wwwBytes));
    }
    /// <summary>
    /// 判断文件路径是否位于指定文件夹内
    /// </summary>
    private bool IsInsideFolder(string folder, string filePath)
    {
        // Appending a separator makes the prefix test match whole folder names, e.g. root
        // "/data/app/" does not match "/data/appX/file".
        string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return Path.GetFullPath(filePath).StartsWith(root, StringComparison.Ordinal);
    }
    /// <summary>
    /// 资源下载完成后的回调函数
    /// </summary>
    /// <param name="md5Code">下载到的资源的MD5码</param>
    private void DownloadAssetBundelCallback(string md5Code)
    {
        // The comparison is an exact string match, so server MD5s must be lowercase hex to match
        // GetMd5Hash.
        if (md5Code.Equals(currentNote.md5))
        {
            if (halfBaked.Count > 0)
            {
                // The count restarts at 1 for each new file; the first file gets the same value
                // from the ++ in Filter.
                currentDownloadCount = 1;
                currentNote = halfBaked.Dequeue();
                StartCoroutine(DownloadResToLocal(currentNote.name));
                // finishSize grows by the size of the file whose download has just begun.
                finishSize += currentNote.size;
            }
            else
            {
                // With no files left, state 4 lets Update fill the bar, and the load starts half a
                // second later.
                checkAssetBundleState = 4;
                finishSize = assetFilesConf.allSize;
                Invoke("LoadAssetBundle", 0.5f);
            }
        }
        else
        {
            // Allows 5 attempts per file: the first runs at count 1, mismatches raise it to 2, 3,
            // 4 and 5, and a mismatch at 5 logs an error and stops the update chain.
            if (currentDownloadCount >= maxDownloadCount)
            {
                Debug.LogError("更新资源错误。。。。");
                return;
            }
            currentDownloadCount++;
            StartCoroutine(DownloadResToLocal(currentNote.name));
        }
    }

    /// <summary>
    /// 读取本地的文件
    /// </summary>
    private string ReadFileAsLocal(string fullPaht)
    {
        if (File.Exists(fullPaht))
        {
            FileStream fs = new FileStream(fullPaht, FileMode.Open);
            byte[] bytes = new byte[fs.Length];
            fs.Read(bytes, 0, bytes.Length);
            fs.Close();
            return System.Text.Encoding.UTF8.GetString(bytes);
        }
        Debug.LogError("读取文件" + fullPaht + "出错");
        return null;
    }
    /// <summary>
    /// 读取服务器上的文件
    /// </summary>
    private IEnumerator ReadResourceConfByServer() {
        // State 2 marks that the server list is being read; Update does not react to it.
        checkAssetBundleState = 2;
        //形成文件路径
        string path=Global.AssetServerPath + resourceConfFileName;
        Debug.Log("服务器资源配置文件地址：" + path);
        WWW www = new WWW(path);
        yield return www;
        // On a request error, the list is not parsed and no filtering or download starts.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("读取服务器资源配置文件出错：" + www.error);
            www.Dispose();
            yield break;
        }
        byte[] buffer = www.bytes;
        string jsonData = System.Text.Encoding.UTF8.GetString(buffer);
        // The JSON must map onto AssetFilesInfo's public fields Notes, allSize and fileCount.
        assetFilesConf = JsonReader.Deserialize<AssetFilesInfo>(jsonData);
        Debug.Log("服务器资源配置文件json：" + jsonData);
        ReadResourceConfByServerCallback();
        www.Dispose();
    }
    /// <summary>
    /// 对比本地与服务器的资源摘要，筛选出需要下载的AssetBundle
    /// </summary>
    private void ReadResourceConfByServerCallback() {
        //获取本地资源的摘要，删除服务器配置中已不存在的资源
        Dictionary<string, string> dictionary = ScanPersistentDataPath();
        // Local files are keyed by content hash, so a file is kept only if some server entry has
        // the same MD5, whatever its name.
        foreach (KeyValuePair<string,string> pair in dictionary)
        {
            bool b = false;
            foreach (AssetBundleNote temp in assetFilesConf.Notes)
            {
                b = pair.Key.Equals(temp.md5);
                if (b)
                    break;
            }
            if (!b)
                File.Delete(pair.Value);
        }
        //本地没有的资源加入待筛选队列，再检查StreamingAssets中是否已包含这些资源(也拿着摘要去对比)
        Queue<AssetBundleNote> queue = new Queue<AssetBundleNote>();
        foreach (AssetBundleNote temp in assetFilesConf.Notes)
        {
            // Entries already on disk under any name are skipped; only the rest are checked
            // against StreamingAssets.
            if (!dictionary.ContainsKey(temp.md5))
                queue.Enqueue(temp);
        }
        // Starts the Filter cycle with the head of the queue not yet checked.
        Filter(queue, false, false);
    }
    /// <summary>
    /// 资产筛选
    /// </summary>
    /// <param name="queue">待筛选队列</param>
    /// <param name="isDequeue">队首资源是否已经过StreamingAssets的检查</param>
    /// <param name="isExisting">StreamingAssets中是否已存在该资源</param>
    private void Filter(Queue<AssetBundleNote> queue,bool isDequeue,bool isExisting)
    {
        //如果待筛选队列有东西
        if (queue.Count > 0)
        {
            //如果已经检查过，则把队首资源出队
            if (isDequeue)
            {
                // The head has been checked: it is dropped if StreamingAssets already has it, or
                // else moved to halfBaked for download; then the next head is checked.
                if (isExisting)
                    queue.Dequeue();
                else
                    halfBaked.Enqueue(queue.Dequeue());
                Filter(queue, false, false);
            }
            //如果还没有检查，则执行一次检查
            else
            {
                // The check runs as a coroutine and calls Filter back with isDequeue true, so
                // entries are checked strictly one at a time.
                StartCoroutine(ScanStreamingAssetsPath(queue, new Action<Queue<AssetBundleNote>, bool, bool>(Filter)));
            }
        }
        //如果待筛选队列筛选完成了，这时候若有更新资源，则开始运行更新资源的下载程序
        else if (halfBaked.Count > 0)
        {
            // Downloads start with the first queued file; state 3 shows the downloading text.
            checkAssetBundleState = 3;
            currentNote = halfBaked.Dequeue();
            currentDownloadCount++;
            StartCoroutine(DownloadResToLocal(currentNote.name));
        }
        //如果什么都不需要执行，则开始进度条的逻辑
        else
        {
            // Nothing to download, so the bar is filled and loading starts as if every download
            // had finished.
            checkAssetBundleState = 4;
            finishSize = assetFilesConf.allSize;
            Invoke("LoadAssetBundle", 0.5f);
        }
    }
    /// <summary>
    /// 获取MD5码值
    /// </summary>
    /// <param name="md5Hash">MD5校验工具</param>
    /// <param name="source"></param>
    /// <returns></returns>
    private string GetMd5Hash(MD5 md5Hash,Stream source)
    {
        // Reads the whole stream from its current position in one Read call and hashes those
        // bytes.
        byte[] bytes=new byte[source.Length];
        source.Read(bytes, 0, bytes.Length);
        return GetMd5Hash(md5Hash, bytes);
    }
    /// <summary>
    /// 获取MD5码值
    /// </summary>
    /// <param name="md5Hash">MD5校验工具</param>
    /// <param name="source"></param>
    /// <returns></returns>
    private string GetMd5Hash(MD5 md5Hash, byte[] source)
    {
        byte[] data = md5Hash.ComputeHash(source);
        StringBuilder sb = new StringBuilder();
        // Each byte becomes two lowercase hex digits, e.g. 0x0A gives "0a", so an MD5 yields 32
        // characters.
        for (int i = 0; i < data.Length; i++)
            sb.Append(data[i].ToString("x2"));
        return sb.ToString();
    }
    /// <summary>
    /// 扫描Persistent文件夹下的所有文件
    /// </summary>
    private Dictionary<string,string> ScanPersistentDataPath()
    {
        string path = assetBundleSavePath;
        // Only files directly in the folder are listed; subfolders are not scanned.
        string[] res = Directory.GetFiles(path);
        Dictionary<string, string> dic = new Dictionary<string, string>();
        for (int i = 0; i < res.Length; i++)
        {
            FileStream fStream = new FileStream(res[i], FileMode.Open);
            string hash = GetMd5Hash(md5, fStream);
            // When two files have identical content, only the first path is kept under their
            // shared hash.
            if (!dic.ContainsKey(hash))
                dic.Add(hash, res[i]);
            fStream.Close();
        }
        return dic;
    }
    /// <summary>
    /// 检查StreamingAssetsPath中是否已有队首的资源
    /// </summary>
    /// <param name="queue">待筛选队列</param>
    /// <param name="callback"></param>
    private IEnumerator ScanStreamingAssetsPath(Queue<AssetBundleNote> queue,Action<Queue<AssetBundleNote>,bool,bool> callback)
    {
        // The head is only peeked; Filter dequeues it after this check returns.
        AssetBundleNote note = queue.Peek();
        {
            bool isExisting = false;
            string filePath = Path.Combine(Application.streamingAssetsPath, note.name);
            if (filePath.Contains("://"))
            {
                WWW www = new WWW(filePath);
                yield return www;
                isExisting = GetMd5Hash(md5, www.bytes).Equals(note.md5);
            }
            else
            {
                try
                {
                    // A missing or unreadable file throws, and the catch treats that as not
                    // present.
                    isExisting = GetMd5Hash(md5, File.ReadAllBytes(filePath)).Equals(note.md5);
                }
                catch (Exception)
                {
                    isExisting = false;
                }
            }
            // Passing true tells Filter that the head has been checked.
            if (callback != null)
                callback(queue, true, isExisting);
        }
    }
    /// <summary>
    /// 预加载AssetBundle
    /// </summary>
    private void LoadAssetBundle() {
        // Starts the loading coroutine with the server list, then destroys this component, which
        // leaves its GameObject in place.
        StartCoroutine(LoadingLocallAssetToMemory.Instance.StartLoading(assetFilesConf));  
        Destroy(this);
    }
}
/// <summary>
/// 资源摘要类
/// </summary>
public class AssetBundleNote
{
    /// 资源编号
	public int id;
    /// 资源名字
    public string name;
    /// MD5码
    public string md5;
    /// 资源大小
    public float size;
}
/// <summary>
/// 资源信息配置文件
/// </summary>
public class AssetFilesInfo
{
    /// <summary>
    /// Each md5 must match GetMd5Hash's lowercase hex output to count as present.
    /// </summary>
    public AssetBundleNote[] Notes;
    /// <summary>
    /// Uses the same units as AssetBundleNote.size, because the progress bar divides finishSize by
    /// it.
    /// </summary>
    public float allSize;
    public int fileCount;
}
