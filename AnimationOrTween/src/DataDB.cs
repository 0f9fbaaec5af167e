/*
 * Loads card, buff and trigger-event configuration from protobuf files into three static
 * dictionaries, and gives DBtools lookup functions that read them. 初始化 connects DBtools to the
 * private getters. 读取配置 must run before those getters return anything, since they read only the
 * dictionaries it fills. 序列化配置 goes the other way and dumps the loaded dictionaries to XML files.
 * Unit and auxiliary cards share one dictionary, so a card ID is kept only once across both kinds.
 */
#region Using Directives
using UnityEngine;

using System.Collections.Generic;

using System.IO;
using System.Xml.Serialization;
#endregion

public class DataDB {

    #region Methods Declaration
    /// <summary>
    /// Installs the three lookup delegates and a logging delegate into DBtools. The 未初始化 flag makes
    /// any later call do nothing, so the delegates are set once.
    /// </summary>
    public static void 初始化()
    {

        if (DBtools.未初始化)
        {
            DBtools.getCardMod = GetCard;
            DBtools.getevnet = Getevent;
            DBtools.getbufmod = Getbufmod;
            // Sends DBtools log text to the Unity console.
            DBtools.DebugLog = delegate(string s)
            {
                Debug.Log(s);
            };
            DBtools.未初始化 = false;
        }
    }

    /// <summary>
    /// 读取精灵资源
    /// </summary>
    public static Sprite UseSprite(string name)
    {
        return CustomResources.GetSpriteByName(name);
    }

    /// <summary>
    /// 读取物体资源
    /// </summary>
    public static GameObject UseObject(string name)
    {
        // Resources.Load resolves the name under the Prefabs folder of a Resources directory and
        // yields null when no prefab is found.
        return Resources.Load<GameObject>("Prefabs/" + name);
    }

    /// <summary>
    /// Looks up a buff template by ID. A missing ID makes the dictionary indexer throw
    /// KeyNotFoundException. The catch logs which ID was absent and rethrows, so the caller still
    /// receives the exception.
    /// </summary>
    private static UnitBuffMod Getbufmod(int ID)
    {
        try
        {
            return Buffs_Dic[ID];
        }
        catch (System.Exception)
        {
            Debug.LogError("没有配置ID" + ID + "的BUFF");
            throw;
        }
    }

    /// <summary>
    /// Same pattern as Getbufmod but keyed by the event's 名称: an unknown name is logged and the
    /// exception rethrown.
    /// </summary>
    private static EventMod Getevent(string eventName)
    {
        try
        {
            return Events_Dic[eventName];
        }
        catch (System.Exception)
        {
            Debug.LogError("没有配置名为" + eventName + "的触发事件");
            throw;
        }
    }

    /// <summary>
    /// Unlike Getbufmod and Getevent, an unknown card ID returns null instead of throwing, because
    /// ContainsKey is checked before indexing.
    /// </summary>
    private static dCard GetCard(int ID)
    {
        try
        {
            if (Cards_Dic.ContainsKey(ID))
            {
                return Cards_Dic[ID];
            }

            return null;
        }
        catch (System.Exception)
        {
            Debug.LogError("没有配置ID为" + ID + "的card");
            throw;
        }
    }

    /// <summary>
    /// Rebuilds all three dictionaries from four .pb files, in order: unit cards, auxiliary cards,
    /// buffs, events. For each file a copy under persistentDataPath is preferred, and the copy
    /// under streamingAssetsPath is the fallback. Any exception ends the whole load and is logged,
    /// not rethrown, so the dictionaries can be left partly filled. For example, a corrupt Buffs.pb
    /// leaves both card sets loaded but no buffs and no events.
    /// </summary>
    public static void 读取配置()
    {
        // Clearing first lets the method be called again to reload without duplicate-key clashes
        // against the previous load.
        DataDB.Cards_Dic.Clear();
        DataDB.Buffs_Dic.Clear();
        DataDB.Events_Dic.Clear();

        try
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                List<dCard_Unit> unitcards = null;
                string dataPath = Path.Combine(Application.persistentDataPath, "Datas/UnitCards.pb");
                Debug.Log("加载文件" + dataPath);
                if (File.Exists(dataPath))
                {
                    FileStream fl = File.OpenRead(dataPath);
                    unitcards = ProtoBuf.Serializer.Deserialize <List<dCard_Unit>>(fl);
                    fl.Close();
                }
                else
                {
                    dataPath = Path.Combine(Application.streamingAssetsPath, "Datas/UnitCards.pb");
                    // The loop on the next line spins until the request completes, so the bytes
                    // are available synchronously for deserialization.
                    WWW www = new WWW(dataPath);
                    while (!www.isDone) ;
                    MemoryStream fl = new MemoryStream();
                    fl.Position = 0;
                    fl.Write(www.bytes, 0, www.bytes.Length);
                    // Write leaves the position at the end of the stream. Rewinding to 0 is
                    // required, or the deserializer would find no bytes to read.
                    fl.Position = 0;
                    www.Dispose();
                    unitcards = ProtoBuf.Serializer.Deserialize<List<dCard_Unit>>(fl);
                    fl.Close();
                }
                // Duplicate IDs are logged and skipped, so the first entry in the file wins.
                foreach (dCard_Unit item in unitcards)
                {
                    if (Cards_Dic.ContainsKey(item.ID))
                    {
                        Debug.LogError(item.ID + "单位卡牌重复配置");
                        continue;
                    }
                    DataDB.Cards_Dic.Add(item.ID, item);
                }

                // 辅助卡牌
                List<dCard_Other> othercards = null;
                dataPath = Path.Combine(Application.persistentDataPath, "Datas/OtherCards.pb");
               Debug.Log("加载文件" + dataPath);
                if (File.Exists(dataPath))
                {
                    FileStream fl = File.OpenRead(dataPath);
                    othercards = ProtoBuf.Serializer.Deserialize<List<dCard_Other>>(fl);
                    fl.Close();
                }
                else
                {
                    dataPath = Path.Combine(Application.streamingAssetsPath, "Datas/OtherCards.pb");
                    WWW www = new WWW(dataPath);
                    while (!www.isDone) ;
                    MemoryStream fl = new MemoryStream();
                    fl.Position = 0;
                    fl.Write(www.bytes, 0, www.bytes.Length);
                    fl.Position = 0;
                    www.Dispose();
                    othercards = ProtoBuf.Serializer.Deserialize<List<dCard_Other>>(fl);
                    fl.Close();
                }
                // Auxiliary cards go into the same Cards_Dic as the unit cards, which were loaded
                // first. An auxiliary card whose ID matches a unit card is logged and dropped, and
                // the unit card is kept.
                foreach (dCard_Other item in othercards)
                {
                    if (Cards_Dic.ContainsKey(item.ID))
                    {
                        Debug.LogError(item.ID + "辅助卡牌重复配置");
                        continue;
                    }
                    Cards_Dic.Add(item.ID, item);
                }

                // BUFF
                List<UnitBuffMod> buffs = null;
                dataPath = Path.Combine(Application.persistentDataPath, "Datas/Buffs.pb");
                Debug.Log("加载文件" + dataPath);
                if (File.Exists(dataPath))
                {
                    FileStream fl = File.OpenRead(dataPath);
                     buffs = ProtoBuf.Serializer.Deserialize<List<UnitBuffMod>>(fl);
                    fl.Close();
                }
                else
                {
                    dataPath = Path.Combine(Application.streamingAssetsPath, "Datas/Buffs.pb");
                    WWW www = new WWW(dataPath);
                    while (!www.isDone) ;
                    MemoryStream fl = new MemoryStream();
                    fl.Position = 0;
                    fl.Write(www.bytes, 0, www.bytes.Length);
                    fl.Position = 0;
                    www.Dispose();
                    buffs = ProtoBuf.Serializer.Deserialize<List<UnitBuffMod>>(fl);
                    fl.Close();
                }
                foreach (UnitBuffMod item in buffs)
                {
                    if (Buffs_Dic.ContainsKey(item.ID))
                    {
                        Debug.LogError(item.ID + "BUFF重复配置");
                        continue;
                    }
                    Buffs_Dic.Add(item.ID, item);
                }

                // 触发
                List<EventMod> events = null;
                dataPath = Path.Combine(Application.persistentDataPath, "Datas/Events.pb");
                Debug.Log("加载文件" + dataPath);
                if (File.Exists(dataPath))
                {
                    FileStream fl = File.OpenRead(dataPath);
                    events = ProtoBuf.Serializer.Deserialize<List<EventMod>>(fl);
                    fl.Close();
                }
                else
                {
                    dataPath = Path.Combine(Application.streamingAssetsPath, "Datas/Events.pb");
                    WWW www = new WWW(dataPath);
                    while (!www.isDone) ;
                    MemoryStream fl = new MemoryStream();
                    fl.Position = 0;
                    fl.Write(www.bytes, 0, www.bytes.Length);
                    fl.Position = 0;
                    www.Dispose();
                    events = ProtoBuf.Serializer.Deserialize<List<EventMod>>(fl);
                    fl.Close();
                }
                // Events are keyed by 名称 rather than by an ID, and a repeated name keeps the first
                // event.
                foreach (EventMod item in events)
                {
                    if (Events_Dic.ContainsKey(item.名称))
                    {
                        Debug.LogError(item.名称 + "触发效应重复配置");
                        continue;
                    }
                    Events_Dic.Add(item.名称, item);
                }
            }
            else
            {
                // 单位卡牌
                string dataPath = System.IO.Path.Combine(Application.persistentDataPath, "Datas/UnitCards.pb");
                // Falls back to the streaming copy without checking that it exists. If it is
                // absent too, OpenRead throws FileNotFoundException and the outer catch ends the
                // load.
                if (!System.IO.File.Exists(dataPath))
                {
                    dataPath = System.IO.Path.Combine(Application.streamingAssetsPath, "Datas/UnitCards.pb");
                }
                FileStream fl = System.IO.File.OpenRead(dataPath);
                List<dCard_Unit> unitcards = ProtoBuf.Serializer.Deserialize<List<dCard_Unit>>(fl);
                foreach (dCard_Unit item in unitcards)
                {
                    if (Cards_Dic.ContainsKey(item.ID))
                    {
                        Debug.LogError(item.ID + "单位卡牌重复配置");
                        continue;
                    }
                    Cards_Dic.Add(item.ID, item);
                }
                // The list is fully deserialized before the loop, so the stream can be closed
                // afterwards without affecting the items.
                fl.Close();

                // 辅助卡牌
                dataPath = System.IO.Path.Combine(Application.persistentDataPath, "Datas/OtherCards.pb");
                if (!System.IO.File.Exists(dataPath))
                {
                    dataPath = System.IO.Path.Combine(Application.streamingAssetsPath, "Datas/OtherCards.pb");
                }
                fl = System.IO.File.OpenRead(dataPath);
                List<dCard_Other> cards = ProtoBuf.Serializer.Deserialize<List<dCard_Other>>(fl);
                foreach (dCard_Other item in cards)
                {
                    if (Cards_Dic.ContainsKey(item.ID))
                    {
                        Debug.LogError(item.ID + "单位卡牌重复配置");
                        continue;
                    }
                    Cards_Dic.Add(item.ID, item);
                }
                fl.Close();

                // BUFF
                dataPath = System.IO.Path.Combine(Application.persistentDataPath, "Datas/Buffs.pb");
                if (!System.IO.File.Exists(dataPath))
                {
                    dataPath = System.IO.Path.Combine(Application.streamingAssetsPath, "Datas/Buffs.pb");
                }
                fl = System.IO.File.OpenRead(dataPath);
                List<UnitBuffMod> buffs = ProtoBuf.Serializer.Deserialize<List<UnitBuffMod>>(fl);
                foreach (UnitBuffMod item in buffs)
                {
                    if (Buffs_Dic.ContainsKey(item.ID))
                    {
                        Debug.LogError(item.ID + "BUFF重复配置");
                        continue;
                    }
                    Buffs_Dic.Add(item.ID, item);
                }
                fl.Close();

                // 触发
                dataPath = System.IO.Path.Combine(Application.persistentDataPath, "Datas/Events.pb");
                if (!System.IO.File.Exists(dataPath))
                {
                    dataPath = System.IO.Path.Combine(Application.streamingAssetsPath, "Datas/Events.pb");
                }
                fl = System.IO.File.OpenRead(dataPath);
                List<EventMod> events = ProtoBuf.Serializer.Deserialize<List<EventMod>>(fl);
                foreach (EventMod item in events)
                {
                    if (Events_Dic.ContainsKey(item.名称))
                    {
                        Debug.LogError(item.名称 + "触发效应重复配置");
                        continue;
                    }
                    Events_Dic.Add(item.名称, item);
                }
                fl.Close();
            }
        }
        catch (System.Exception e)
        {
            // Only the message is logged. The method returns normally, so callers cannot tell that
            // the load stopped early.
            Debug.LogError("加载游戏数据文件出错");
            Debug.LogError(e.Message);
        }
    }

    /// <summary>
    /// Writes the current dictionaries out as XML under Application.dataPath in a Datas folder, one
    /// file per kind. FileMode.Create replaces any existing file. The output is XML, while 读取配置
    /// reads .pb files.
    /// </summary>
    internal static void 序列化配置()
    {
        #region 序列化卡牌
        XmlSerializer xmlUnit = new XmlSerializer(typeof(List<dCard_Unit>));
        XmlSerializer xmlOther = new XmlSerializer(typeof(List<dCard_Other>));
        List<dCard_Unit> u = new List<dCard_Unit>();
        List<dCard_Other> o = new List<dCard_Other>();
        foreach (dCard item in Cards_Dic.Values)
        {
            // Cards are split by their 类型 field, not by runtime type, and anything other than 单位
            // goes to the auxiliary list. The as casts yield null instead of throwing if an
            // entry's runtime type does not match that field.
            if (item.类型 == 卡牌类型.单位)
            {
                u.Add(item as dCard_Unit);
            }
            else
            {
                o.Add(item as dCard_Other);
            }
        }
        using (FileStream fs = new FileStream(UnityEngine.Application.dataPath + @"\Datas\UnitCards.xml", FileMode.Create))
        {
            xmlUnit.Serialize(fs, u);
        }
        using (FileStream fs = new FileStream(UnityEngine.Application.dataPath + @"\Datas\OtherCards.xml", FileMode.Create))
        {
            xmlOther.Serialize(fs, o);
        }
        #endregion
        #region 序列化BUFF
        XmlSerializer xmlBuff = new XmlSerializer(typeof(List<UnitBuffMod>));
        List<UnitBuffMod> b = new List<UnitBuffMod>();
        foreach (UnitBuffMod item in Buffs_Dic.Values)
        {
            b.Add(item);
        }
        using (FileStream fs = new FileStream(UnityEngine.Application.dataPath + @"\Datas\Buffs.xml", FileMode.Create))
        {
            xmlBuff.Serialize(fs, b);
        }
        #endregion
        #region 序列化触发
        XmlSerializer xmlEvent = new XmlSerializer(typeof(List<EventMod>));
        List<EventMod> e = new List<EventMod>();
        foreach (EventMod item in Events_Dic.Values)
        {
            e.Add(item);
        }
        using (FileStream fs = new FileStream(UnityEngine.Application.dataPath + @"\Datas\Events.xml", FileMode.Create))
        {
            xmlEvent.Serialize(fs, e);
        }
        #endregion
    }
    #endregion

    #region Variables Declaration
    /// <summary>
    /// Holds both dCard_Unit and dCard_Other entries keyed by card ID. 序列化配置 tells them apart by
    /// 类型.
    /// </summary>
    public static Dictionary<int, dCard> Cards_Dic = new Dictionary<int, dCard>();

    /// <summary>
    /// Buff templates by ID, read through Getbufmod.
    /// </summary>
    public static Dictionary<int, UnitBuffMod> Buffs_Dic = new Dictionary<int, UnitBuffMod>();

    /// <summary>
    /// Trigger events keyed by 名称, read through Getevent.
    /// </summary>
    public static Dictionary<string, EventMod> Events_Dic = new Dictionary<string, EventMod>();
    #endregion

}
