/*
 * Defines the protobuf-net contracts for level data, player saves, battle request and result
 * messages, announcements and rankings, plus plain configuration holders. Level data nests 关卡
 * inside 战役地图 inside 战役, and a player save holds 玩家战役记录 entries that each hold 玩家关卡记录 entries.
 * Several classes also keep fields with no ProtoMember (lookup dictionaries, counts, caches);
 * these are never written out and are rebuilt from the serialized lists on first use. ProtoMember
 * numbers are the wire identity of each field, so they must stay unique within a class and
 * unchanged once data exists, while source order and names do not matter to the encoding.
 */
namespace ixlabex 
{
	using System;
	using System.Collections.Generic;
	using ProtoBuf;

	/// <summary>
	/// ================================ 关于数据库/关卡/战役
	/// 这是关于关卡相关的定义
	/// </summary>
	///
	[Serializable]
	  [ProtoContract]
	  public class 战场初始单位
	  {
		/// <summary>
		/// Tags 3, 4 and 6 identify these fields on the wire; renumbering them would make data
		/// already stored read into the wrong fields or be dropped.
		/// </summary>
		[ProtoMember(3)]
		public Int32 X;
		[ProtoMember(4)]
		public Int32  Y;
		[ProtoMember(6)]
		public Int32  ID;
	}

	[Serializable]
	  [ProtoContract]
	  public class 关卡
	  {
		/// <summary>
		/// Tags in this class are not in source order (1, 11, 2, 3, … 201); new fields only need a
		/// tag not used elsewhere in the class.
		/// </summary>
		[ProtoMember(1)]
		public Int32 编号;
		[ProtoMember(11)]
		public Int32 挑战需完成的战役编号;
		[ProtoMember(2)]
		public Int32 挑战需完成的关卡数; // 前置关卡数  由于打穿胜利关数是按照战役为单位来累加的，所以这个数量是“战役+编号”为双关键字的
		[ProtoMember(3)]
		public String 名称; // 显示的名称
		[ProtoMember(4)]
		public String 图标名称; // 自己的图标
		/// <summary>
		/// Added up across a whole campaign by 战役.总挑战数, so changing a level's value changes that
		/// total.
		/// </summary>
		[ProtoMember(5)]
		public int 完成所需通关次数;// 连续完成3次【发送一个无意义的空通知（只有编号）】游戏通关提示，会有星星出现，并记录到List<int>数据这里
		[ProtoMember(7)]
		public List<Int32> 关卡显示敌方卡牌编号;
        [ProtoMember(21)]
        public int 关卡图标显示卡牌编号;
		[ProtoMember(8)]
		public List<Int32> 出场敌方卡牌编号;
		/// <summary>
		/// Each entry is a 战场初始单位 carrying only its X, Y and ID.
		/// </summary>
		[ProtoMember(9)]
		public List<战场初始单位> 开场敌方单位;
		[ProtoMember(10)]
		public UInt32 挑战所需活力值; //单次挑战消耗的活力值
		/// <summary>
		/// The reward fields use the 101–106 tag block, apart from the other level fields; the card
		/// lists are null unless the data supplies them.
		/// </summary>
		[ProtoMember(101)]
		public Int32 首胜奖励金钱数;         // 第一次三战两胜胜利，获得金钱的数目
		[ProtoMember(102)]
		public Int32 两胜奖励金钱数;         // 二胜
		[ProtoMember(103)]
		public Int32 三胜奖励金钱数;         // 三胜
		[ProtoMember(104)]
		public List<Int32> 首胜奖励卡牌编号;    // 这是每一关的奖励卡牌，游戏胜利时，返回给客户端的编号，然卡牌信息就是用这个编号的卡牌
		[ProtoMember(12)]
		public float 坐标X;
		[ProtoMember(13)]
		public float 坐标Y;
		[ProtoMember(14)]
		public bool 是否随机抓牌;
		[ProtoMember(105)]
		public List<Int32> 两胜奖励卡牌编号; // 2胜奖励
		[ProtoMember(106)]
		public List<Int32> 三胜奖励卡牌编号; // 3胜奖励


		/// <summary>
		/// A constant has no ProtoMember and is never serialized; nothing in this code checks any
		/// of the card lists against it.
		/// </summary>
		public const Int32 开场卡牌最大数量 = 9;

        /// <summary>
        /// Read by 小关卡数, 中关卡数 and 大关卡数, which match the values 0, 1 and 2; a level with any other
        /// value is counted by none of them.
        /// </summary>
        [ProtoMember(201)]
        public int 关卡类型;
	}

	[Serializable]
	  [ProtoContract]
	  public class 战役地图
	  {
		[ProtoMember(1)]
		public Int32 编号;
		[ProtoMember(2)]
		public String 名称;
		[ProtoMember(3)]
		public String 背景图精灵名;
		/// <summary>
		/// Starts as an empty list, so the 战役 aggregators can loop over it without a null check
		/// when no levels have been added.
		/// </summary>
		[ProtoMember(4)]
		public List<关卡> 关卡列表 = new List<关卡>();
	}



	[Serializable]
	  [ProtoContract]
	  public class 战役
	  {
		[ProtoMember(1)]
		public Int32 编号;
		[ProtoMember(2)]
		public String 名称;
        [ProtoMember(10)]
        public String 背景图文件名;
		[ProtoMember(3)]
		public String 描述;
		[ProtoMember(4)]
		public String 解锁条件说明;
		[ProtoMember(5)]
		public Int32 种族限制;
		[ProtoMember(6)]
		public Int32 主要种族;
		[ProtoMember(7)]
		public Int32 主要种族最少卡牌数量;
		/// <summary>
		/// Every derived count and the level lookup in 战役 walk this list, map by map, in order.
		/// </summary>
		[ProtoMember(8)]
		public List<战役地图> 地图列表 = new List<战役地图>();
        [ProtoMember(9)]
        public int 解锁战役需通关数;
        [ProtoMember(11)]
        public Int32 解锁战役钻石价格;
        [ProtoMember(12)]
        public String 小岛图标名称;
        [ProtoMember(13)]
        public String 大岛图标名称;
        [ProtoMember(14)]
        public bool 是否显示;

        /// <summary>
        /// Cache for 总关卡数; it has no ProtoMember, so a freshly deserialized 战役 starts with it at 0.
        /// </summary>
        private int _总关卡数;
        public int 总关卡数
        {
            get 
            {
                // Counting runs only while the cached value is below 1. Example: maps with 5 and 7
                // levels give 12 on the first read, and that 12 is returned afterwards even if
                // maps or levels are added later; a campaign with no levels stays at 0 and is
                // recounted on every read.
                if (_总关卡数 < 1)
                {
                    _总关卡数 = 0;
                    foreach (var map in 地图列表)
                    {
                        _总关卡数 += map.关卡列表.Count;
                    }
                }
                return _总关卡数;
            }
        }

        /// <summary>
        /// Recomputed on every read with no cache. Example: four levels each needing 3 completions
        /// give 12.
        /// </summary>
        public int 总挑战数
        {
            get
            {
                int c = 0;
                foreach (var map in 地图列表)
                {
                    foreach (var battle in map.关卡列表)
                    {
                        c += battle.完成所需通关次数;
                    }
                }
                return c;
            }
        }

        /// <summary>
        /// Lazily built index from level 编号 to level, covering every map; not serialized, so it is
        /// built again on each deserialized instance.
        /// </summary>
        Dictionary<int, 关卡> dictBattles;
        /// <summary>
        /// The first call builds dictBattles from 地图列表, and later calls only look it up, so levels
        /// added to the maps after that first call are never found here.
        /// </summary>
        public 关卡 获取关卡(int 关卡编号)
        {
            if (dictBattles == null)
            {
                dictBattles = new Dictionary<int, 关卡>();
                foreach (var map in 地图列表)
                {
                    foreach (var b in map.关卡列表)
                    {
                        // On a duplicate 编号 the level seen first (earlier map, earlier position)
                        // is kept, a warning naming both is written to the console, and the later
                        // one is skipped rather than letting Add throw.
                        if (dictBattles.ContainsKey(b.编号))
                        {
                            System.Console.WriteLine(string.Format("警告！关卡编号出现重复！已有关卡： {0}-{1}，重复关卡：{2}-{3}",
                                dictBattles[b.编号].名称, dictBattles[b.编号].编号, b.名称, b.编号));
                            continue;
                        }
                        dictBattles.Add(b.编号, b);
                    }
                }
            }

            // Returns null for an unknown 编号 instead of throwing.
            if (dictBattles.ContainsKey(关卡编号))
            {
                return dictBattles[关卡编号];
            }
            return null;
        }
        /// <summary>
        /// Counts levels whose 关卡类型 is 0 over all maps, recomputed on every read.
        /// </summary>
        public int 小关卡数
        {
            get
            {
                int count = 0;
                foreach (var m in 地图列表)
                {
                    foreach (var b in m.关卡列表)
                    {
                        if (b.关卡类型 == 0)
                            count++;
                    }
                }
                return count;
            }
        }
        /// <summary>
        /// Same walk as 小关卡数, matching 关卡类型 1.
        /// </summary>
        public int 中关卡数
        {
            get
            {
                int count = 0;
                foreach (var m in 地图列表)
                {
                    foreach (var b in m.关卡列表)
                    {
                        if (b.关卡类型 == 1)
                            count++;
                    }
                }
                return count;
            }
        }
        /// <summary>
        /// Same walk as 小关卡数, matching 关卡类型 2.
        /// </summary>
        public int 大关卡数
        {
            get
            {
                int count = 0;
                foreach (var m in 地图列表)
                {
                    foreach (var b in m.关卡列表)
                    {
                        if (b.关卡类型== 2)
                            count++;
                    }
                }
                return count;
            }
        }
	}

	/// <summary>
	/// ================================ 关于玩家存档数据
	/// 玩家存档数据的定义
	/// </summary>
    [ProtoContract]
    public class 玩家存档数据
    {
		[ProtoMember(1)]
		public String 名称;
		[ProtoMember(2)]
		public Int32  金钱;
		[ProtoMember(3)]
		public UInt32 活力; 
		/// <summary>
		/// Tags 333–335 sit outside the nearby numbering; they only need to stay unique inside
		/// 玩家存档数据.
		/// </summary>
		[ProtoMember(333)]
		public UInt32 活力值上限; //每次恢复活力值时会检查此上限值（随着等级增加，上限增加）
		[ProtoMember(334)]
		public int 已购买活力点的次数; //用于记录到次日缓存失效
        [ProtoMember(335)]
        public DateTime 上次购买活力点的时间; //用于记录有效的购买活动记录
		[ProtoMember(4)]
		public DateTime  上次恢复活力时间;
		[ProtoMember(7)]
		public Int32 游戏时长; // 用于统计（游戏时长达到60分钟，赠送活力）
		[ProtoMember(8)]
		public Int32 PVP次数; // 在线匹配次数
		[ProtoMember(9)]
		public Int32 PVP获胜次数; // 在线匹配胜利次数
		[ProtoMember(14)]
		public Int32 总通关次数;
		[ProtoMember(15)]
		public Int32 总获胜次数;
		[ProtoMember(17)]
		public Int32 总挑战次数;
		[ProtoMember(21)]
		public Int32 钻石; // 货币2（未来）
		[ProtoMember(22)]
		public Int32 水晶; // 货币3（未来）
		[ProtoMember(23)]
		public Int32  开包未得史诗次数;
        [ProtoMember(24)]
        public int 每天刷新次数;
        [ProtoMember(25)]
        public DateTime 上次刷新时间;
        [ProtoMember(26)]
        public int[] 黑市商店卡组;
        /// <summary>
        /// The field initializer gives a new save 0 before any data is read.
        /// </summary>
        [ProtoMember(27)]
        public int 黑市刷新钻石数=0;
        [ProtoMember(28)]
        public bool[] 黑市商店卡组购买记录;

        [ProtoMember(30)]
        public List<int> 免费抽取卡包ID = new List<int>();


		[ProtoMember(36)]
		public bool 是否有新任务提醒 = false;
		[ProtoMember(38)]
		public DateTime 上次每日任务刷新时间;

		/// <summary>
		/// ================================ 关卡管理控制
		/// 玩家关于星宿，关卡的记录，这是记录在玩家数据里的
		/// </summary>

		[ProtoMember(100)]
		public Int32 当前战役 = -1;
		/// <summary>
		/// Searched linearly by 获取战役记录, which returns the first entry whose 战役编号 matches.
		/// </summary>
		[ProtoMember(101)]
		public List<玩家战役记录> 战役记录列表 = new List<玩家战役记录>();
		[ProtoMember(102)]
		public List<Int32> 已购买战役 = new List<Int32>();
		/// <summary>
		/// No ProtoMember, so it is not saved; it is empty after loading until 统计卡牌 rebuilds it
		/// from 拥有卡牌.
		/// </summary>
		public Dictionary<int, int> 拥有卡牌计数 = new Dictionary<int, int>();

//		==============================
		[ProtoMember(5)]
		public List<套牌> 套牌列表 = new List<套牌>();


		/// <summary>
		/// Tag 9999 keeps this field apart from all the other tags; a new instance starts at 1.
		/// </summary>
		[ProtoMember(9999)]
		public Int32 版本 = 1;

		  /// <summary>
		  /// 玩家历程，从0开始增长，到达一定数量触发，进入下一流程, 常用（需要联机到服务器，还是已缓存在本地）
		  /// </summary>

		[ProtoMember(200)]
		public Int32 玩家历程;

		[ProtoMember(202)]
		public Int32 是否首次进入套牌;
          //新获得的卡牌总表
        [ProtoMember(201)]
		public List<Int32> 新卡列表 = new List<Int32>();


        [ProtoMember(16)]
        public List<int> 已解锁成就 = new List<int>();
	  /// <summary>
	  /// 玩家拥有的基础卡
	  /// </summary>
        [ProtoMember(6)]
        public List<Int32> 拥有卡牌 = new List<Int32>();
        //玩家所拥有的卡包类型
        [ProtoMember(18)]
        public Dictionary<int, int> 已解锁卡包 = new Dictionary<int, int>();

        /// <summary>
        /// Like the other dictionaries with a ProtoMember, this is written as key/value pairs, one
        /// per key.
        /// </summary>
        [ProtoMember(29)]
        public Dictionary<int,int> 限购卡包购买记录=new Dictionary<int,int>();
		[ProtoMember(203)]
		public Dictionary<int, int> 玩家购买卡包次数 = new Dictionary<int, int>();


		[ProtoMember(31)]
		public Dictionary<int, int> 玩家任务完成进度 = new Dictionary<int, int>();
		[ProtoMember(32)]
		public List<int> 玩家已完成每日任务 = new List<int>();
		[ProtoMember(33)]
		public Dictionary<int, int> 玩家已完成多次任务 = new Dictionary<int, int>();
		[ProtoMember(34)]
		public List<int> 玩家已完成单次任务 = new List<int>();
		[ProtoMember(35)]
		public List<int> 玩家昨日尚未领取每日任务 = new List<int>();
		[ProtoMember(37)]
		public List<int> 玩家已解锁任务 = new List<int>();
		[ProtoMember(204)]
		public List<Int32> 玩家新解锁战役 = new List<int>();

        /// <summary>
        /// 排位赛相关
        /// </summary>
        [ProtoMember(301)]
        public int 段位分数 = 0;
        [ProtoMember(302)]
        public int 段位参赛次数 = 0;
        [ProtoMember(303)]
        public int 段位历史最佳 = 1;
        [ProtoMember(304)]
        public int 段位获胜场次 = 0;

		/// <summary>
		/// new DateTime() is DateTime.MinValue, so these dates start at the earliest value a
		/// DateTime can hold.
		/// </summary>
		[ProtoMember(401)]
		public DateTime 月卡到期时间 = new DateTime();
		[ProtoMember(402)]
		public DateTime 月卡奖励领取时间 = new DateTime();

        [ProtoMember(403)]
        public DateTime 角色创建时间 = new DateTime();
        [ProtoMember(404)]
        public DateTime 角色等级变化时间 = new DateTime();

        /// <summary>
        /// 远征星海相关
        /// </summary>
        [ProtoMember(500)]
        public List<int> 远征星海无法使用的种族 = new List<int>();
        [ProtoMember(501)]
        public List<int> 远征星海已通关关卡编号 = new List<int>();
        [ProtoMember(502)]
        public DateTime 远征星海进入时间 = new DateTime();
        [ProtoMember(503)]
        public int 远征星海解锁胜场数 = 0;

        /// <summary>
        /// Fills a fresh save: name, 活力 and its limit from Global, recovery time set to now,
        /// starting 段位分数, and a single deck built from initDeck; a null initDeck throws at
        /// initDeck.Length.
        /// </summary>
        public void 生成新手数据(string name, Int32[] initDeck)
        {
            名称 = name;
            活力 = Global.玩家初始活力值;
            活力值上限 = Global.玩家活力值上限;
            上次恢复活力时间 = DateTime.Now;
            段位分数 = Global.玩家初始段位分数;
            段位历史最佳 = 1;
            套牌 deck = new 套牌();
            // Each id goes both into 拥有卡牌 and into the new deck, so an id listed twice gives two
            // owned copies and two deck slots.
            for (Int32 i = 0; i < initDeck.Length; i++)
            {
                拥有卡牌.Add(initDeck[i]);
                deck.Deck.Add(initDeck[i]);
            }
            deck.种族1 = 0;
            // 可用 is true only when the deck holds exactly 20 cards. Example: 20 ids give true, 12
            // ids give false.
            deck.可用 = 0 == (deck.Deck.Count - 20);
            // All cards are counted under Race1Num, the count that goes with 种族1, which is set to
            // 0 just above.
            deck.Race1Num = deck.Deck.Count;
            // A fixed value, set the same whatever initDeck contains.
            deck.战斗力 = 300;
            套牌列表.Add(deck);
        }

        /// <summary>
        /// Rebuilds 拥有卡牌计数 from 拥有卡牌. Example: 拥有卡牌 [2, 3, 2] gives {2: 2, 3: 1}.
        /// </summary>
        public void 统计卡牌()
        {
            // Clearing first means calling this again never adds to the old counts, and ids no
            // longer owned drop out.
            拥有卡牌计数.Clear();
            foreach (int id in 拥有卡牌)
            {
                if (拥有卡牌计数.ContainsKey(id))
                {
                    ++拥有卡牌计数[id];
                }
                else
                {
                    拥有卡牌计数.Add(id, 1);
                }
            }
        }



        /// <summary>
        /// Returns null when the player has no record for that campaign.
        /// </summary>
        public 玩家战役记录 获取战役记录(int 战役编号)
        {
            foreach (var r in 战役记录列表)
            {
                if (r.战役编号 == 战役编号)
                {
                    return r;
                }
            }

            return null;
        }
    }
    /// <summary>
    /// Not a ProtoContract; each instance gets its own twelve-element default array, in which five
    /// ids appear twice and one id twice more as a pair.
    /// </summary>
    public class 固定套牌
    {
        public string 套牌名;
        public int[] 玩家套牌配置 = new int[]
        {
            2,3,4,6,7,2,3,4,6,7,5,5
        };
    }
    /// <summary>
    /// Per-campaign progress for one player; 关卡记录列表 is the saved form and 关卡记录 is the index built
    /// from it.
    /// </summary>
    [ProtoContract]
    public class 玩家战役记录
    {
        [ProtoMember(2)]
        public Int32 解锁状态; //0未解锁 1可解锁但尚未开始 2已解锁
        [ProtoMember(3)]
        public Int32 战役编号;
        [ProtoMember(1)] // 玩家关卡记录，通过关卡编号，查询玩家完成情况
        public List<玩家关卡记录> 关卡记录列表 = new List<玩家关卡记录>();

        /// <summary>
        /// No ProtoMember, so it is empty after deserialization; 取得关卡记录 fills it from 关卡记录列表 on
        /// demand.
        /// </summary>
        public Dictionary<int, 玩家关卡记录> 关卡记录 = new Dictionary<int, 玩家关卡记录>();

        /// <summary>
        /// Rebuilds the index only while it is empty, then answers from it; returns null for an
        /// unknown 关卡编号.
        /// </summary>
        public 玩家关卡记录 取得关卡记录(int 关卡编号)
        {
            // With an empty 关卡记录列表 the index stays empty and this loop simply runs again on the
            // next call.
            if (关卡记录.Count < 1)
            {
                foreach (var r in 关卡记录列表)
                {
                    // On a duplicate 编号 in the list the first record wins and later ones are left
                    // out of the index.
                    if (!关卡记录.ContainsKey(r.编号))
                        关卡记录.Add(r.编号, r);
                }
            }

            if (关卡记录.ContainsKey(关卡编号))
            {
                return 关卡记录[关卡编号];
            }
            return null;
        }

        public void 增加关卡记录(玩家关卡记录 记录)
        {
            // This lookup also fills the index from the list before anything is added, so the Add
            // below never leaves earlier records out of the index, and an existing 编号 returns here
            // instead of making Dictionary.Add throw.
            if (取得关卡记录(记录.编号) != null) return;
            // List and dictionary are updated together; records pushed straight into 关卡记录列表 after
            // the index is built are missed by 取得关卡记录.
            关卡记录列表.Add(记录);
            关卡记录.Add(记录.编号, 记录);
        }

        /// <summary>
        /// A level counts only with more than two wins. Example: 胜利次数 3 counts, 2 does not.
        /// </summary>
        public int 已通关数()
        {
            int c = 0;
            foreach (var r in 关卡记录列表)
            {
                if (r.胜利次数 > 2) c++;
            }
            return c;
        }
    }
    [ProtoContract]
    public class 玩家关卡记录// 记录玩家关卡的完成数据
    {
        [ProtoMember(1)] // 约定：关卡编号是正整数，-1默认值，-2某结果
        public Int32 编号;
        [ProtoMember(2)]// 星级评分
        public Int32 胜利次数;
        [ProtoMember(3)] // 挑战次数，如果玩家重复挑战，没有获得套牌，但是点挑战，直接扣除玩家相应的挑战所需资源
        public Int32 挑战次数;
        [ProtoMember(4)]
        public Int32 小岛胜利次数;
    }

    /// <summary>
    /// ================================ 匹配对手
    /// 申请 匹配
    /// </summary>
	[ProtoContract]
	public class 消息_匹配对手
	{
		[ProtoMember(1)]
		public Int32 匹配类型;
        [ProtoMember(2)]
        public Int32 套牌编号;
        /// <summary>
        /// protobuf-net creates instances through the parameterless constructor when deserializing,
        /// which is why every message class here keeps one.
        /// </summary>
        public 消息_匹配对手()
        {
        }
		public 消息_匹配对手(Int32 type)
		{
			匹配类型 = type; // (战场.匹配类型_排位赛 | 战场.匹配类型_娱乐赛);
		} 
	}

    /// <summary>
    /// 匹配对手的结果
    /// </summary>
	[ProtoContract]
	public class 消息_匹配对手结果
	{
		[ProtoMember(1)]
		public Int32 匹配结果;	// （战场.匹配结果_失败 | 战场.匹配结果_成功-战斗进行 | 战场.匹配结果_定位-战斗准备）
		[ProtoMember(2)]
		public String 服务器IP;
		[ProtoMember(3)]
		public UInt64 对手ID;
        public 消息_匹配对手结果()
        {
        }
		/// <summary>
		/// The optional parameters let callers pass only the result code; 对手ID then stays 0.
		/// </summary>
		public 消息_匹配对手结果(Int32 result,UInt64 oppenentID = 0,String serverIP = "")
		{
			匹配结果 = result;
			服务器IP = serverIP;
			对手ID = oppenentID;
		}
	}

    /// <summary>
    /// 取消匹配
    /// </summary>
	[ProtoContract]
	public class 消息_放弃匹配对手
	{
		[ProtoMember(1)]
		public Int32 匹配类型;

        public 消息_放弃匹配对手()
        {
        }

		public 消息_放弃匹配对手(Int32 type)
		{
			匹配类型 = type;
		}
		
	}


    /// <summary>
    /// ================================ 挑战关卡
    /// 玩家申请挑战“关卡”，必须指定挑战哪个关卡
    /// </summary>
	[ProtoContract]
	public class 消息_请求挑战关卡
	{
		[ProtoMember(1)]
		public  Int32 战役编号;	// 服务器核对，玩家想要挑战的关卡编号是否已开放（客户端请求里必须指定 关卡是哪个编号）
		[ProtoMember(2)]
		public Int32 关卡编号;
		[ProtoMember(3)]
        public Int32 使用套牌编号;// 玩家指定使用那一套玩家的套牌

        public 消息_请求挑战关卡()
        {
        }

		/// <summary>
		/// deckIndex is stored unchanged as 使用套牌编号; no range check happens here.
		/// </summary>
		public 消息_请求挑战关卡(Int32 warID, Int32 battleID,Int32 deckIndex)
		{
			战役编号 = warID;
			关卡编号 = battleID;
			使用套牌编号 = deckIndex;
		}
	}
    /// <summary>
    /// 玩家挑战关卡的结果
    /// </summary>
	[ProtoContract]
	public class 消息_请求挑战关卡结果
	{
		[ProtoMember(1)]
		public Int32 结果; // 1成功， 2冒充； 3数据有误； 4关卡编号有误； 5关卡尚未解锁（代码出错）； 6战场分配格
		[ProtoMember(2)]
        public Int32 战役编号;
		[ProtoMember(3)]
		public Int32 关卡编号;

        public 消息_请求挑战关卡结果()
        {
        }
		/// <summary>
		/// Fills the same three values the request carried, plus the result code.
		/// </summary>
		public 消息_请求挑战关卡结果(Int32 result, Int32 warID, Int32 battleID)
		{
			结果 = result;
            战役编号 = warID;
			关卡编号 = battleID;
		}
	}
   

    /// <summary>
    /// ================================ 战略《准备结束》
    /// 队双发送 战前准备就绪消息
    /// 服务器发送 战前准备完毕
    /// </summary>

	[ProtoContract]
	public class 消息_战前准备就绪
	{
        [ProtoMember(1)]
        public UInt64 对手ID;
        public 消息_战前准备就绪()
        {
        }
		/// <summary>
		/// Only the opponent id travels in this message.
		/// </summary>
		public 消息_战前准备就绪(UInt64 opponentID)
		{
            对手ID = opponentID;
		}
	}


	[ProtoContract]
	public class 消息_战前准备完毕
	{
        [ProtoMember(1)]
		public Int32 战斗类型;
		[ProtoMember(2)]
		public UInt64 对手ID;
        public 消息_战前准备完毕()
        {
        }
		/// <summary>
		/// Adds 战斗类型 to the opponent id sent in the ready message.
		/// </summary>
		public 消息_战前准备完毕(Int32 battleType,UInt64 opponentID)
		{
            战斗类型 = battleType;
            对手ID = opponentID;
		}
	}
	/// <summary>
	/// 
	/// ================================ 胜利 - 奖励
	/// </summary>
	[ProtoContract]
    public class 消息_胜利奖励
	{
		[ProtoMember(1)]
		public int 战斗类型;
		[ProtoMember(2)]
		public Int32 金钱奖励;
		/// <summary>
		/// Both lists start empty, so a reward with no cards still has non-null lists to iterate.
		/// </summary>
		[ProtoMember(3)]
		public List<Int32> 卡牌奖励 = new List<Int32>();
		[ProtoMember(4)]
        public List<Int32> 卡牌分解 = new List<Int32>();
		[ProtoMember(5)]
		public bool 是否获胜;
        public 消息_胜利奖励()
        {
        }
	}

	/// <summary>
	/// ================================ 远征星海通关后 - 奖励
	/// </summary>
	[ProtoContract]
	public class 消息_远征星海胜利奖励
	{
        //奖励数
		[ProtoMember(1)]
		public int 奖励数量;
		[ProtoMember(2)]
		public bool 是否获胜;
		/// <summary>
		/// Unlike the lists in 消息_胜利奖励, this one has no initializer and is null unless set.
		/// </summary>
		[ProtoMember(3)]
		public List<Int32> 无法使用的种族;
		[ProtoMember(4)]
		public 奖励类型 关卡奖励类型;
		public 消息_远征星海胜利奖励()
		{
		}
	}

	/// <summary>
	/// ================================ 赛事结束后 - 奖励
	/// </summary>
	[ProtoContract]
	public class 消息_赛事胜利奖励
	{
        //奖励数
		[ProtoMember(1)]
		public int 奖励数量;
		[ProtoMember(2)]
		public bool 是否获胜;
		[ProtoMember(3)]
		public int 剩余负场;
		[ProtoMember(4)]
		public 奖励类型 关卡奖励类型;
		[ProtoMember(5)]
		public Int32 赛事编号;
		[ProtoMember(6)]
		public Int32 已胜利场次;
		public 消息_赛事胜利奖励()
		{
		}
	}

    /// <summary>
    /// Start and end are kept as plain strings; nothing in this class parses or checks them.
    /// </summary>
    [ProtoContract]
    public class OpenTime
    {
        [ProtoMember(1)]
        public string StartTime;
        [ProtoMember(2)]
        public string EndTime;
    };
    [ProtoContract]
    public class 消息_查询PVP开放时间结果
    {
        [ProtoMember(1)]
        public DateTime 服务器开放时间;
        /// <summary>
        /// Two separate lists of time windows, each starting empty.
        /// </summary>
        [ProtoMember(2)]
        public List<OpenTime> 开放日PVP时间段 = new List<OpenTime>();
        [ProtoMember(3)]
        public List<OpenTime> 平日PVP时间段 = new List<OpenTime>();
        [ProtoMember(4)]
        public int 玩家PVP战斗力下限;
    };
    /// <summary>
    /// 公告系统
    /// </summary>
    [ProtoContract]
    public class 公告信息
    {
        [ProtoMember(1)]
        public int 公告编号;
        [ProtoMember(2)]
        public String 公告内容;
        [ProtoMember(3)]
        public int 播放间隔;
        [ProtoMember(4)]
        public DateTime 起始时间;
        [ProtoMember(5)]
        public DateTime 截止时间;

        public 公告信息() { }
        /// <summary>
        /// 公告编号 is not set by this constructor and stays 0 unless assigned afterwards.
        /// </summary>
        public 公告信息(String info, int deltaTime, DateTime begin, DateTime end)
        {
            公告内容 = info;
            播放间隔 = deltaTime;
            起始时间 = begin;
            截止时间 = end;
        }
    }
    /// <summary>
    /// 补偿系统
    /// </summary>
    [ProtoContract]
    public class 补偿消息
    {
        [ProtoMember(1)]
        public int 补偿编号;
        [ProtoMember(2)]
        public string 补偿信息;
        [ProtoMember(3)]
        public int Coin;
        [ProtoMember(4)]
        public int Diamond;
        [ProtoMember(5)]
        public int CardId;

        public 补偿消息() { }
        /// <summary>
        /// 补偿编号 is not set here and stays 0 unless assigned afterwards.
        /// </summary>
        public 补偿消息(string info, int coin, int diamond, int cardId)
        {
            补偿信息 = info;
            Coin = coin;
            Diamond = diamond;
            CardId = cardId;
        }
    }

	/// <summary>
	/// ================================ 远征星海消息
	/// ================================ 挑战关卡
	/// 玩家申请挑战“关卡”，必须指定挑战哪个关卡
	/// </summary>
	[ProtoContract]
	public class 消息_请求挑战远征星海
	{
		[ProtoMember(1)]
		public int 关卡编号;
		[ProtoMember(2)]
		public Int32 使用套牌编号;// 玩家指定使用那一套玩家的套牌
		public 消息_请求挑战远征星海()
		{
		}

		/// <summary>
		/// The parameters are stored directly into 关卡编号 and 使用套牌编号.
		/// </summary>
		public 消息_请求挑战远征星海(int 编号,Int32 套牌编号)
		{
			关卡编号 = 编号;
			使用套牌编号 = 套牌编号;
		}
	}
	/// <summary>
	/// 玩家挑战关卡的结果
	/// </summary>
	[ProtoContract]
	public class 消息_请求挑战远征星海结果
	{
		[ProtoMember(1)]
		public int 结果; 
		[ProtoMember(2)]
		public Int32 战役编号;
		[ProtoMember(3)]
		public Int32 关卡编号;
		public 消息_请求挑战远征星海结果()
		{
		}
		/// <summary>
		/// Only the result code is set; 战役编号 and 关卡编号 stay 0.
		/// </summary>
		public 消息_请求挑战远征星海结果(int result)
		{
			结果 = result;
		}
		public 消息_请求挑战远征星海结果(int result ,int battle , int 关卡 )
		{
			结果 = result;
			战役编号 = battle;
			关卡编号 = 关卡;
		}
	}

	/// <summary>
	/// 玩家申请进入远征星海同步服务器返回
	/// </summary>
	[ProtoContract]
	public class 消息_请求进入远征星海结果
	{
		[ProtoMember(1)]
		public int 结果; 
		[ProtoMember(2)]
		public List<Int32> 无法使用种族;
		[ProtoMember(3)]
		public List<Int32> 已通关关卡编号;
		[ProtoMember(4)]
		public List<活动特殊关卡> 关卡列表;
		public 消息_请求进入远征星海结果()
		{
		}
		/// <summary>
		/// The lists are stored by reference, so later changes the caller makes to them show up in
		/// this message.
		/// </summary>
		public 消息_请求进入远征星海结果(int result , List<Int32> 无法使用 , List<Int32> 已通关 , List<活动特殊关卡> 关卡)
		{
			结果 = result;
			无法使用种族 = 无法使用;
			已通关关卡编号 = 已通关;
			关卡列表 = 关卡;
		}
	}


    /// <summary>
    /// 补充卡制作系统
    /// </summary>
    public class CardPackConfig
    {
        //卡包在列表中的位置信息
        public int packIndex;
        public string versionIndex;
        public string imageName;
        public string packName;
        public int diamond;
        public int coin;
        public int canBuyCount;
        //用于存储CardPack的牌组,按照普通、稀有、史诗、传说的weight排列
        public int[] cardConfig;
        //判断是否为无限opentype=8，手动将openType设置为8
        public bool isInfinity;
        //不受激活区间影响的类型 组合类型=38、异界镇物100个=8，将openType主动设置为38可包含异界
        public bool isAlwaysShow;
        //判断需要玩家通过任务才能激活显示的卡包类型
        public bool isNeedUnlock;

    }
    //BuyCards类相关的公用配置表
    public class BuyCardsConfig
    {
        /// <summary>
        /// Both price tables are keyed by string and start empty.
        /// </summary>
        public Dictionary<string, int> CardRarityPrice = new Dictionary<string, int>();
        public Dictionary<string, int> ExchangeCrystalRate = new Dictionary<string, int>();
        /// <summary>
        /// Holds RarityWeight entries, each with one integer per rarity tier.
        /// </summary>
        public RarityWeight[] rarityWeight;
        //刷新1次的花费（钻石）
        public int RefreshCostDiamond;
        //用于计算每过怎样一个秒数增加一次刷新次数
        public float RefreshTimeSpan;
    }

	/// <summary>
	/// Plain configuration holder with no ProtoContract; its array fields have no initializers and
	/// are null until assigned.
	/// </summary>
	public class TaskConfig
	{
		public int TaskId;

        public 任务类型 TaskType;

		public string TaskDesc;
		public int TaskIndex;


		public int[] TaskCount;
		public 奖励类型[] RewardType;

		public string[] IconName;
        public int[] RewardNum;
		//是否上锁
		public int IsLock;
		//跳转界面
        public 界面枚举 GotoFace;

		//解锁包，可能需要解锁多个包
		public int[] UnlockPackId;
		public int[] UnlockPackNum;

		//解锁条件，后续任务需要完成前面的某项任务。
		public int UnlockCondition;
	}
    //用于存储CardPack的牌的配置
    public class CardConfig
    {
        //普通序列
        public int[] card1;
        //稀有序列
        public int[] card2;
        //史诗序列
        public int[] card3;
        //传说序列
        public int[] card4;
        //英雄序列
        public int[] card5;
    }

    /// <summary>
    /// Pairs one RarityWeight with its PositionId.
    /// </summary>
    public class CardRarityWeight
    {
        //存储用于广义概率表的CardRarityWeight表中的位置.
        public int PositionId;
        public RarityWeight rarityWeight;
    }

    /// <summary>
    /// Links a NewbiePackId to its CardConfig.
    /// </summary>
    public class NewbiePack
    {
        public int NewbiePackId;
        public CardConfig cardConfig;
    }
    /// <summary>
    /// Four integer fields, one for each rarity name.
    /// </summary>
    public class RarityWeight
    {
        //配置表中字段与scheme_id
        //累计获得的卡牌:权重:普通:稀有:史诗:传说
        public int 传说;
        public int 史诗;
        public int 稀有;
        public int 普通;
    }

    //服务器与客户端传递所用的排行榜数据
    [Serializable]
    [ProtoContract]
    public class 排行榜
    {
        [ProtoMember(1)]
        public int 排名;
        [ProtoMember(2)]
        public UInt64 玩家ID;
        [ProtoMember(3)]
        public int 排名变化;
        [ProtoMember(4)]
        public string 姓名;
        [ProtoMember(5)]
        public int 段位;

        public 排行榜() { }
        /// <summary>
        /// change defaults to 0 when callers leave it out.
        /// </summary>
        public 排行榜(int rank, UInt64 ID, string name, int grade, int change = 0)
        {
            this.排名 = rank;
            this.玩家ID = ID;
            this.排名变化 = change;
            this.姓名 = name;
            this.段位 = grade;
        }
    }

    [ProtoContract]
    public class BattleInitData
    {
        [ProtoMember(1)]
        public Int32 战斗类型; // 1 挑战关卡, 3 匹配排位赛
        [ProtoMember(2)]
        public Int32 战斗关卡;
        [ProtoMember(3)]
        public string 对手名称;
    }

}
