/*
 * Reads and writes whole files as UTF-8 text or raw bytes, and opens game data files from the
 * persistent data folder or, if absent there, from streaming assets. WriteFileToLocal encodes text
 * and passes the bytes to WriteToLocalFile, and ReadFileOnLoaclFile decodes a whole file back to
 * text. Every method catches exceptions and logs them through Debug.LogError instead of throwing,
 * so a reader sees failure only as a null return.
 */
using System;
using System.IO;

using UnityEngine;

using ixlabex;

public class FileTool
{
    public FileTool()
    {
    }

    public static void WriteFileToLocal(string fullPaht, string info)
    {
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(info);
        WriteToLocalFile(fullPaht, bytes);
    }

    
    public static void WriteToLocalFile(string fullPath, byte[] bytes)
    {
        try
        {
            // Any existing file is removed first, then FileMode.Create makes a new one holding
            // exactly these bytes.
            if (File.Exists(fullPath))
            {
                File.Delete(fullPath);
            }
            FileStream fileStream = new FileStream(fullPath, FileMode.Create);
            fileStream.Write(bytes, 0, bytes.Length);
            fileStream.Close();
            Debug.Log("写入本地文件" + fullPath);
        }
        catch (System.Exception e)
        {
            Debug.LogError("写入文件出错。。。。。");
            Debug.LogError(e.ToString());
        }
    }

    public static string ReadFileOnLoaclFile(string fullPath)
    {
        try
        {
            if (File.Exists(fullPath))
            {
                FileStream fileStream = new FileStream(fullPath, FileMode.Open);
                // The buffer is sized to the stream length, so the whole file is read at once and
                // then decoded as UTF-8.
                byte[] bytes = new byte[fileStream.Length];
                fileStream.Read(bytes, 0, bytes.Length);
                string info = System.Text.Encoding.UTF8.GetString(bytes);
                fileStream.Close();
                Debug.Log("读取本地文件成功：" + fullPath);
                return info;
            }
            else
            {
                Debug.LogError("要读取的文件不存在：" + fullPath);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("读取文件出错：" + fullPath);
            Debug.LogError(e.ToString());
        }
        // Reached both when the file is missing and when reading threw, so null does not tell the
        // two apart.
        return null;
    }
        
    /// <summary>
    /// Returns an open stream that the caller must close, or null if anything throws.
    /// </summary>
    public static Stream ReadFile(string strFile)
    {
        try
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                string path = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, strFile);
                Debug.Log("加载文件" + path);
                if (File.Exists(path) == true)
                {
                    return File.OpenRead(path);
                }
                else
                {
                    path = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, strFile);

                    WWW load = new WWW(path);
                    // Busy-waits on the calling thread until the load is done, so this call blocks
                    // until then.
                    while (!load.isDone)
                    {
                    }
                    MemoryStream stream = new MemoryStream();
                    {
                        // The downloaded bytes are copied into a MemoryStream that is rewound to
                        // 0, so the caller reads from the start after the WWW is disposed.
                        stream.Position = 0;
                        stream.Write(load.bytes, 0, load.bytes.Length);
                        stream.Position = 0;
                    }
                    load.Dispose();
                    return stream;
                }
            }
            else
            {
                string path = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, strFile);
                // If neither folder holds the file, File.OpenRead throws and the catch returns
                // null.
                if (File.Exists(path) == false)
                {
                    path = System.IO.Path.Combine(UnityEngine.Application.streamingAssetsPath, strFile);
                }
                FileStream fm = File.OpenRead(path);
                return fm;
            }
        }
        catch (System.Exception es)
        {
            UnityEngine.Debug.LogError("加载游戏数据文件出错");
            UnityEngine.Debug.LogError(es.Message + es.StackTrace);
        }
        return null;
    }

}
