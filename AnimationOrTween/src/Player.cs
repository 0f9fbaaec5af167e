/*
 * Holds the signed-in player's state in static fields and keeps it in step with the server. 载入数据
 * decodes the initial Base64 protobuf save and picks the current battle from a per-account
 * PlayerPrefs index. 初始化 registers handlers that replace the status values, the whole save or the
 * event records whenever the server pushes them, and each handler then broadcasts an event. The
 * other methods look up battle, level and event records and turn scores into ranks through 段位设置.
 */
#region Using Directives
using UnityEngine;

using System;
using System.Collections.Generic;

using ixlabex;
#endregion

public class Player {

    #region Variables Declaration
    public static string 当前准备挑战关卡名称;
    public static ulong playerID = 0;
	public static 玩家存档数据 玩家数据 = null;
    public static List<系统段位> 段位设置 = new List<系统段位>();
    public static 战役 当前战役 = null;
    public static 玩家战役记录 当前战役记录 = null;
    public static 关卡 当前准备挑战关卡 = null;

    public static List<玩家赛事记录> 所有赛事记录;
    public static int 在赛事界面序号 = 0;

    public static bool 断线前是否在战斗中 = false;

    public static float 体力恢复剩余时间;

    public static int 当前套牌编号 = 0;
    #endregion

    #region Methods Declaration
	/// <summary>
	/// The stored battle index defaults to 1. If no battle record matches it, 当前战役记录 keeps its
	/// previous value.
	/// </summary>
	public static void 载入数据(string 数据字符串) {
		byte[] 解码后 = System.Convert.FromBase64String(数据字符串);
		System.IO.MemoryStream 输入流 = new System.IO.MemoryStream(解码后);
		玩家数据 = ProtoBuf.Serializer.Deserialize<玩家存档数据> (输入流);
        int indexBattle = UnityEngine.PlayerPrefs.GetInt(Global.Account + "WarIndex", 1);
        当前战役 = PveDB.获取战役(indexBattle);
        foreach (var item in 玩家数据.战役记录列表)
        {
            if (item.战役编号== indexBattle)
            {
                当前战役记录 = item;
                break;
            }
        }
        UITool.玩家历程 = 玩家数据.玩家历程;
    }

    public static void 初始化() {
        Network.注册消息(MsgType.S2C_推送玩家状态, 消息处理_推送玩家状态);
        Network.注册消息(MsgType.S2C_同步玩家数据, 消息处理_玩家数据同步);
        Network.注册消息(MsgType.S2C_推送玩家赛事记录, 消息处理_推送玩家赛事记录);
    }

    public static 玩家战役记录 获取玩家战役记录(int 战役编号) {
        if (Player.玩家数据 == null || Player.玩家数据.战役记录列表 == null) {
            return null;
        }

        foreach (玩家战役记录 item in Player.玩家数据.战役记录列表) {
            if (item.战役编号 == 战役编号) {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Sums wins per level, capping each at that level's 完成所需通关次数. A level needing 3 with 5 wins
    /// adds 3, and one with 2 wins adds 2, giving 5. Records for levels not in the battle config
    /// are ignored.
    /// </summary>
    public static int 获取玩家战役有效胜利次数(int 战役编号) {
        int 返回次数 = 0;
        玩家战役记录 档案记录 = 获取玩家战役记录(战役编号);
        战役 战役配置 = PveDB.获取战役(战役编号);
        if (档案记录 != null && 战役配置 != null) {
            foreach (玩家关卡记录 item in 档案记录.关卡记录列表) {
                关卡 关卡配置 = 战役配置.获取关卡(item.编号);
                if (关卡配置 != null) {
                    int 最大次数 = 关卡配置.完成所需通关次数;
                    if (item.胜利次数 < 最大次数) {
                        返回次数 += item.胜利次数;
                    } else {
                        返回次数 += 最大次数;
                    }
                }
            }
        }
        return 返回次数;
    }

    public static ixlabex.玩家关卡记录 获取玩家关卡记录(int 战役编号,int 关卡编号) {
		if (Player.玩家数据 == null || Player.玩家数据.战役记录列表 == null) {
			return null;
		}

		foreach (玩家战役记录 item in Player.玩家数据.战役记录列表) {
			if (item.战役编号 == 战役编号) {
				return item.取得关卡记录 (关卡编号);
			}
		}
		return null;
	}

    /// <summary>
    /// Matches by event ID and the local calendar date of DateTime.Now, so a record from the
    /// previous day is no longer returned after midnight.
    /// </summary>
    public static 玩家赛事记录 获取玩家当天赛事记录(int 赛事编号,ulong 赛事记录编号=0)
    {
        if (所有赛事记录 == null)
        {
            return null;
        }
        DateTime t = DateTime.Now;
        foreach (玩家赛事记录 item in Player.所有赛事记录)
        {
            if (item.赛事ID == 赛事编号 &&
                item.参赛年份 == t.Year &&
                item.参赛月份== t.Month&&
                item.参赛日期==t.Day)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Writes into 玩家数据, so 载入数据 must have run first.
    /// </summary>
    public static void 消息处理_推送玩家状态(byte[] data) {
		System.IO.MemoryStream 输入流 = new System.IO.MemoryStream(data);
		消息_推送玩家状态 信息 = ProtoBuf.Serializer.Deserialize<消息_推送玩家状态> (输入流);

		Player.玩家数据.活力 = 信息.活力;
		Player.玩家数据.钻石 = 信息.钻石;
        体力恢复剩余时间 = 信息.恢复体力间隔秒数;
		
		PRITALIAEventDispatch.BroardcastEvent ("玩家状态更新", null);
	}

    public static void 消息处理_玩家数据同步(byte[] data) {
		System.IO.MemoryStream 输入流 = new System.IO.MemoryStream(data);
		玩家存档数据 信息 = ProtoBuf.Serializer.Deserialize<玩家存档数据>(输入流);
        // This comparison must run before 玩家数据 is replaced below, because it compares the incoming
        // save with the old one.
        if (信息.远征星海已通关关卡编号.Count != 玩家数据.远征星海已通关关卡编号.Count)
        {
            PRITALIAEventDispatch.BroardcastEvent("远征星海数据更新", null);
        }
		Player.玩家数据 = 信息;
        // Here the default is -1 rather than 1. When nothing matches, 当前战役记录 keeps its previous
        // value, which still points into the old save.
        int indexBattle = UnityEngine.PlayerPrefs.GetInt(Global.Account + "WarIndex", -1);
        foreach (var item in 玩家数据.战役记录列表)
        {
            if (item.战役编号 == indexBattle)
            {
                当前战役记录 = item;
                break;
            }
        }
        PRITALIAEventDispatch.BroardcastEvent("玩家数据更新", null);
    }

    public static void 消息处理_推送玩家赛事记录(byte[] data) {
        System.IO.MemoryStream 输入流 = new System.IO.MemoryStream(data);
        所有赛事记录 = ProtoBuf.Serializer.Deserialize<List<玩家赛事记录>>(输入流);
        PRITALIAEventDispatch.BroardcastEvent ("玩家赛事记录更新", null);
    }

    /// <summary>
    /// 返回玩家当前分数对应的段位，返回0表示获取段位信息失败。传入分数时返回该分数对应的段位（排行榜中的其他玩家）
    /// </summary>
    /// <returns></returns>
    public static int 获取玩家段位(int? 分数 = null)
    {
        if (Player.段位设置==null||(分数==null&&Player.玩家数据==null))
        {
            return 0;
        }
        // Returns the 1-based index of the first threshold the score is below. With thresholds
        // 100, 200 and 300, a score of 150 gives 2 and a score of 50 gives 1. An empty 段位设置 gives
        // 0.
        for (int i = 0; i < 段位设置.Count; i++)
        {
            if ((分数 ?? Player.玩家数据.段位分数) < 段位设置[i].分数)
            {
                return i + 1;
            }
        }

        // A score at or above the last threshold is the top rank.
        return 段位设置.Count;
    }

    //2.传入要获取玩家分数当前段位的上限
    public static int 获取段位分数上限(int 段位)
    {
        if (Player.段位设置 == null)
        {
            return 0;
        }
        // Turns the 1-based rank into a list index. With thresholds 100, 200 and 300, rank 2
        // returns 200, the score at which 获取玩家段位 moves a player to rank 3.
        段位--;
        if (段位<0)
        {
            return 0;//第0段位是不显示的
        }
        if (段位 >= 段位设置.Count)//已经是最高段位
        {
            return Player.段位设置[Player.段位设置.Count-1].分数;
        }
        return Player.段位设置[段位].分数;
    }

    #endregion
}
