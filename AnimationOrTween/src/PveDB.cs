/*
 * Loads the battle list from PVE.pb, keeps only battles with 是否显示 set, and offers lookups over it.
 * Load tries the copy under persistentDataPath first, then the one under streamingAssetsPath. A
 * failure at either is logged and the next source is tried. A false result means neither source
 * gave data, and 所有战役 is left unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using ixlabex;

public class PveDB {

    #region Variables Declaration
    public static List<战役> 所有战役 = null;
    #endregion

    #region Methods Declaration
    public static bool Load() {
		try {
			string path = Path.Combine(Application.persistentDataPath, "Datas/PVE.pb");
			if (File.Exists (path)) {
				FileStream fl = File.OpenRead (path);
                所有战役 = ProtoBuf.Serializer.Deserialize<List<战役>>(fl).FindAll(s => s.是否显示);
				fl.Close ();

				return true;
			}
		} catch (Exception e) {
			Debug.Log ("载入关卡数据出错：" + e.Message);
		}

		try {
			string path = Path.Combine(Application.streamingAssetsPath, "Datas/PVE.pb");
			// A path containing "://" is a URL, as streamingAssetsPath is on Android, so it is
			// read through WWW instead of File.
			if (path.Contains("://")) {

				WWW www = new WWW(path);
				while (!www.isDone)
					;
				MemoryStream fl = new MemoryStream ();
				fl.Position = 0;
				fl.Write (www.bytes, 0, www.bytes.Length);
				fl.Position = 0;
                所有战役 = ProtoBuf.Serializer.Deserialize<List<战役>>(fl).FindAll(s => s.是否显示);
				fl.Close ();
				return true;
			} else if (File.Exists (path)) {

				FileStream fl = File.OpenRead (path);
                所有战役 = ProtoBuf.Serializer.Deserialize<List<战役>>(fl).FindAll(s => s.是否显示);
				fl.Close ();

				return true;
			}
		} catch (Exception e) {
			Debug.Log ("载入关卡数据出错：" + e.Message);
		}
		return false;
	}

    /// <summary>
    /// 根据编号获取战役
    /// </summary>
    /// <returns></returns>
    public static 战役 获取战役(int 战役编号)
    {
        if (所有战役==null)
        {
            return null;
        }
        foreach (var item in 所有战役)
        {
            if (item.编号==战役编号)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// 统计所有关卡的完成次数的总和
    /// </summary>
    /// <returns></returns>
    public static int 获取所有战役关卡总数()
    {
        if (所有战役 == null)
        {
            return 0;
        }
        // Sums 完成所需通关次数 over every level of each shown battle, so it counts required clears rather
        // than levels. Two levels needing 3 and 5 clears give 8, the ceiling for the capped wins
        // counted in Player.
        int 返回值 = 0;
        foreach (战役 itemWar in 所有战役)
        {
            if (itemWar.是否显示==false)
            {
                continue;
            }
            foreach (战役地图 itemMap in itemWar.地图列表)
            {
                foreach (关卡 itemlevel in itemMap.关卡列表)
                {
                    返回值 += itemlevel.完成所需通关次数;
                }
            }
        }
        return 返回值;
    }
    #endregion

}
