/*
 * Defines the data of a card battle: protobuf-net contracts for buff templates, stat blocks,
 * replays, board snapshots and hand cards, plus runtime types for units on the board and for
 * registered trigger effects. A 战场单位 starts from a copy of its unit template's UnitData and then
 * changes through 添加BUF and 删除BUF, which add or subtract a buff's UnitData via UnitData.add. Units
 * and the trigger registry fetch buff and effect templates through DBtools, whose static delegates
 * the host must assign before any lookup. 战场单位.get reduces a live unit to the serializable 战场单位原数据
 * that 战场状态 snapshots hold. DBtools also computes Elo-style rating changes after a match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.ComponentModel;
using ixlabex;


    /// <summary>
    /// A buff template: 数据 is a stat delta added to a unit's live UnitData when the buff is applied
    /// and subtracted when it is removed, and a positive 沉默 in it also silences the unit's
    /// abilities. ProtoMember tags, not declaration order, define the wire format, so renumbering a
    /// tag breaks data already serialized.
    /// </summary>
    [Serializable()]
    [global::ProtoBuf.ProtoContract]
    public class  UnitBuffMod
    {
        [global::ProtoBuf.ProtoMember(2)]
        public int ID { get; set; }
        [global::ProtoBuf.ProtoMember(1)]
        public string 说明 { get; set; }

        [global::ProtoBuf.ProtoMember(3)]
        public bool 回合结束消失 { get; set; }


        [global::ProtoBuf.ProtoMember(6)]
        public BUFF类型枚举 BUFF类型 { get; set; }

        /// <summary>
        /// ExpandableObjectConverter lets a property grid expand the nested object for editing.
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))] 
        [global::ProtoBuf.ProtoMember(4)]
        public UnitData 数据 { get; set; }

        [TypeConverter(typeof(ExpandableObjectConverter))] 
        [global::ProtoBuf.ProtoMember(5)]
        public 绑定触发效果 添加触发效应 { get; set; }
    }




    
    /// <summary>
    /// A flat block of integer stats used both as a unit's current values and as a delta: a unit's
    /// live block is its template's block plus the sum of every applied buff's block.
    /// </summary>
    [Serializable()]
    [global::ProtoBuf.ProtoContract]
    public class UnitData
    {



        [global::ProtoBuf.ProtoMember(1)]
        public int 攻击 { get; set; }

        [global::ProtoBuf.ProtoMember(2)]
        public int 生命 { get; set; }

        [global::ProtoBuf.ProtoMember(21)]
        public int 免疫新进单位伤害 { get; set; }

        [global::ProtoBuf.ProtoMember(3)]
        public int 对国王额外伤害 { get; set; }

        [global::ProtoBuf.ProtoMember(4)]
        public int 辟邪 { get; set; }
        [global::ProtoBuf.ProtoMember(5)]
        public int 践踏 { get; set; }

        [global::ProtoBuf.ProtoMember(6)]
        public int 普攻护甲 { get; set; }
        [global::ProtoBuf.ProtoMember(7)]
        public int 护甲 { get; set; }

        [global::ProtoBuf.ProtoMember(8)]
        public int 先攻 { get; set; }

        [global::ProtoBuf.ProtoMember(9)]
        public int 我方额外法力 { get; set; }
        [global::ProtoBuf.ProtoMember(10)]
        public int 敌方额外法力 { get; set; }

        [global::ProtoBuf.ProtoMember(11)]
        public int 守军 { get; set; }
        [global::ProtoBuf.ProtoMember(12)]
        public int 沉默 { get; set; }

        [global::ProtoBuf.ProtoMember(13)]
        public int 穿透 { get; set; }

        [global::ProtoBuf.ProtoMember(14)] 
        public int 额外攻击次数 { get; set; }


        [global::ProtoBuf.ProtoMember(15)]
        public int 协战 { get; set; }


        [global::ProtoBuf.ProtoMember(16)]
        public int 传承 { get; set; }
        [global::ProtoBuf.ProtoMember(17)]
        public int 帷幕 { get; set; }

        [global::ProtoBuf.ProtoMember(18)]
        public int 回命 { get; set; }



        [global::ProtoBuf.ProtoMember(19)]
        public int 亡语 { get; set; }
        [global::ProtoBuf.ProtoMember(20)]
        public int 触发式异能 { get; set; }


        [global::ProtoBuf.ProtoMember(22)]
        public int 双重施法 { get; set; }


        [global::ProtoBuf.ProtoMember(23)]
        public int 虚体 { get; set; }


        [global::ProtoBuf.ProtoMember(24)]
        public int 部署前洞察 { get; set; }

        [global::ProtoBuf.ProtoMember(25)]
        public int 死触 { get; set; }

        [global::ProtoBuf.ProtoMember(26)]
        public int 部署前暴露 { get; set; }


        /// <summary>
        /// Adds d field by field, or subtracts it when na is true, so add(d) followed by add(d,
        /// true) restores every field except possibly 生命. d must not be null.
        /// </summary>
        public void add(UnitData d, bool na = false)
        {
            攻击 += na ? -d.攻击 : d.攻击;
            // On removal 生命 is never pushed below 1 and is left alone when already 0 or less, so
            // taking a buff away cannot kill a unit or revive one. Example: 生命 3 and d.生命 5 give
            // Math.Max(1, -2) = 1, while 生命 0 stays 0.
            if (na)
            {
                if (生命 > 0)
                {
                    生命 = Math.Max(1, 生命 - d.生命);
                }
            }
            else
            {
                生命 += d.生命;
            }
            // Every other field, 攻击 included, is subtracted without a clamp and may go negative.
            免疫新进单位伤害 += na ? -d.免疫新进单位伤害 : d.免疫新进单位伤害;
            对国王额外伤害 += na ? -d.对国王额外伤害 : d.对国王额外伤害;

            辟邪 += na ? -d.辟邪 : d.辟邪;
            践踏 += na ? -d.践踏 : d.践踏;
            护甲 += na ? -d.护甲 : d.护甲;
            普攻护甲 += na ? -d.普攻护甲 : d.普攻护甲;
            先攻 += na ? -d.先攻 : d.先攻;
            我方额外法力 += na ? -d.我方额外法力 : d.我方额外法力;
            敌方额外法力 += na ? -d.敌方额外法力 : d.敌方额外法力;
            守军 += na ? -d.守军 : d.守军;
            沉默 += na ? -d.沉默 : d.沉默;
            穿透 += na ? -d.穿透 : d.穿透;
            额外攻击次数 += na ? -d.额外攻击次数 : d.额外攻击次数;
            协战 += na ? -d.协战 : d.协战;

            传承 += na ? -d.传承 : d.传承;
            帷幕 += na ? -d.帷幕 : d.帷幕;
            回命 += na ? -d.回命 : d.回命;
            亡语 += na ? -d.亡语 : d.亡语;
            双重施法 += na ? -d.双重施法 : d.双重施法;
            触发式异能 += na ? -d.触发式异能 : d.触发式异能;
            虚体 += na ? -d.虚体 : d.虚体;
            部署前洞察 += na ? -d.部署前洞察 : d.部署前洞察;
            死触 += na ? -d.死触 : d.死触;
            部署前暴露 += na ? -d.部署前暴露 : d.部署前暴露;
        }
    }




    /// <summary>
    /// Holds one optional string per target scope; unset strings stay null after protobuf-net
    /// deserialization.
    /// </summary>
    [Serializable()]
    [global::ProtoBuf.ProtoContract]
    public class 绑定触发效果
        {
            [global::ProtoBuf.ProtoMember(1)]
            public string 效应_自身l { get; set; }
            [global::ProtoBuf.ProtoMember(2)]
            public string 效应_自身2 { get; set; }
            [global::ProtoBuf.ProtoMember(3)]
            public string 效应_其他友军 { get; set; }
            [global::ProtoBuf.ProtoMember(4)]
            public string 效应_上下两格 { get; set; }
            [global::ProtoBuf.ProtoMember(5)]
            public string 效应_横排友军 { get; set; }
            [global::ProtoBuf.ProtoMember(6)]
            public string 效应_竖排友军 { get; set; }
            [global::ProtoBuf.ProtoMember(7)]
            public string 效应_十字友军 { get; set; }
            [global::ProtoBuf.ProtoMember(8)]
            public string 效应_四周8格友军 { get; set; }
            [global::ProtoBuf.ProtoMember(9)]
            public string 效应_敌军 { get; set; }

            [global::ProtoBuf.ProtoMember(10)]
            public string 效应_对面横排敌军 { get; set; }

            [global::ProtoBuf.ProtoMember(11)]
            public string 效应_全场 { get; set; }
        }


    /// <summary>
    /// Header data for the two players; each p0/p1 pair matches the player index 0 or 1 that
    /// 战场单位.所属玩家INDEX returns.
    /// </summary>
    [global::ProtoBuf.ProtoContract]
    public class 玩家状态
    {
        [global::ProtoBuf.ProtoMember(1)]
        public string p0name;
        [global::ProtoBuf.ProtoMember(2)]
        public string p1name;
        [global::ProtoBuf.ProtoMember(3)]
        public int p0国家;
        [global::ProtoBuf.ProtoMember(4)]
        public int p1国家;

        [global::ProtoBuf.ProtoMember(5)]
        public int p0随机抽牌;
        [global::ProtoBuf.ProtoMember(6)]
        public int p1随机抽牌;

        [global::ProtoBuf.ProtoMember(7)]
        public int p0段位;
        [global::ProtoBuf.ProtoMember(8)]
        public int p1段位;

        [global::ProtoBuf.ProtoMember(9)]
        public 种族枚举 p0种族1;
        [global::ProtoBuf.ProtoMember(10)]
        public 种族枚举 p0种族2;

        [global::ProtoBuf.ProtoMember(11)]
        public 种族枚举 p1种族1;

        [global::ProtoBuf.ProtoMember(12)]
        public 种族枚举 p1种族2;
    }
    /// <summary>
    /// One recorded match: 每回合初始状态 holds a board snapshot per round and 操作记录表 the player actions.
    /// ID is a long, the same type as 录像更新消息.待删除录像ID.
    /// </summary>
    [global::ProtoBuf.ProtoContract]
    public class 战斗录像存档
    {

        [global::ProtoBuf.ProtoMember(1)]
        public int 双方分数和;

        [global::ProtoBuf.ProtoMember(2)]
        public DateTime 录像时间;


        [global::ProtoBuf.ProtoMember(3)]
        public 玩家状态 玩家信息;

        [global::ProtoBuf.ProtoMember(4)]
        public List<战场状态> 每回合初始状态;

        [global::ProtoBuf.ProtoMember(5)]
        public List<操作记录> 操作记录表;

        [global::ProtoBuf.ProtoMember(6)]
        public long ID;

    }


    /// <summary>
    /// A stored set of replays; the list starts empty rather than null, and both single references
    /// start null until assigned.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class 战斗录像缓存
    {
        [global::ProtoBuf.ProtoMember(1)]
        public List<战斗录像存档> 战斗录像列表 = new List<战斗录像存档>();
        [global::ProtoBuf.ProtoMember(2)]
        public 战斗录像存档 分数最低录像 = null;
        [global::ProtoBuf.ProtoMember(3)]
        public 战斗录像存档 时间最早录像 = null;
    }
    /// <summary>
    /// An update to a replay set: a replay to add and the ID of one to delete, defaulting to null
    /// and 0.
    /// </summary>
    [global::ProtoBuf.ProtoContract]
    public class 录像更新消息
    {
        [global::ProtoBuf.ProtoMember(1)]
        public 战斗录像存档 新添加录像 = null;
        [global::ProtoBuf.ProtoMember(2)]
        public long 待删除录像ID = 0;
    }

    /// <summary>
    /// One player action: the acting player's index, the round, a float time, the card usage plan
    /// and the action type.
    /// </summary>
    [global::ProtoBuf.ProtoContract]
    public class 操作记录
    {
        [global::ProtoBuf.ProtoMember(1)]
        public int 操作玩家;
        [global::ProtoBuf.ProtoMember(2)]
        public int 操作回合;
        [global::ProtoBuf.ProtoMember(3)]
        public float 操作时间;

        [global::ProtoBuf.ProtoMember(4)]
        public 卡牌使用方案 方案;
        [global::ProtoBuf.ProtoMember(5)]
        public 玩家操作记录类型 类型;
    }
    [global::ProtoBuf.ProtoContract]
    public class 断线重连信息
    {

        [global::ProtoBuf.ProtoMember(1)]
        public 手牌 本轮烧卡 = null;
        [global::ProtoBuf.ProtoMember(2)]
        public List<卡牌使用方案> 本轮部署;

        [global::ProtoBuf.ProtoMember(7)]
        public int p0Mana;
        [global::ProtoBuf.ProtoMember(8)]
        public int p1Mana;

    }
    /// <summary>
    /// A full board snapshot; its units are kept only in the reduced 战场单位原数据 form produced by
    /// 战场单位.get.
    /// </summary>
    [global::ProtoBuf.ProtoContract]
    public class 战场状态
    {
        [global::ProtoBuf.ProtoMember(1)]
        public List<战场单位原数据> 战场中单位;
        [global::ProtoBuf.ProtoMember(2)]
        public List<手牌> p0Hand;
        [global::ProtoBuf.ProtoMember(3)]
        public List<手牌> p1Hand;
        [global::ProtoBuf.ProtoMember(4)]
        public List<int> p0Lib;
        [global::ProtoBuf.ProtoMember(5)]
        public List<int> p1Lib;

        [global::ProtoBuf.ProtoMember(8)]
        public int[] p0Deck;
        [global::ProtoBuf.ProtoMember(9)]
        public int[] p1Deck;

        [global::ProtoBuf.ProtoMember(6)]
        public int Seed;
        [global::ProtoBuf.ProtoMember(7)]
        public 断线重连信息 重连信息;

        [global::ProtoBuf.ProtoMember(10)]
        public List<格子状态枚举> 格子状态;
        [global::ProtoBuf.ProtoMember(13)]
        public int p0mana;
        [global::ProtoBuf.ProtoMember(14)]
        public int p1mana;
        [global::ProtoBuf.ProtoMember(15)]
        public 游戏阶段 阶段;
        [global::ProtoBuf.ProtoMember(16)]
        public int 回合数;

        [global::ProtoBuf.ProtoMember(17)]
        public int 卡牌流水号;

        [global::ProtoBuf.ProtoMember(18)]
        public int p0Life;
        [global::ProtoBuf.ProtoMember(19)]
        public int p1Life;
    }

    /// <summary>
    /// A card in a player's hand. 模板 has no ProtoMember, so a deserialized 手牌 carries only ID,
    /// GUID, 暴露 and 费用修正, and 模板 stays null until assigned.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class 手牌
    {
        public dCard 模板 = null;
        [global::ProtoBuf.ProtoMember(1)]
        public int ID;
        [global::ProtoBuf.ProtoMember(2)]
        public int GUID;
        [global::ProtoBuf.ProtoMember(3)]
        public bool 暴露;
        [global::ProtoBuf.ProtoMember(4)]
        public int 费用修正 = 0;

        /// <summary>
        /// Template cost plus 费用修正, floored at 0, and it needs 模板 to be set. Example: Cost 2 with
        /// 费用修正 -3 gives Math.Max(0, -1) = 0.
        /// </summary>
        public int 实际费用
        {
            get
            {
                return Math.Max(0, 模板.Cost + 费用修正);
            }
        }

        /// <summary>
        /// Parameterless constructor that protobuf-net uses to create instances before filling the
        /// tagged fields.
        /// </summary>
        public 手牌() { }
        /// <summary>
        /// ID comes from the template while GUID is supplied separately, so copies of one card
        /// share an ID but can differ in GUID; mod must not be null.
        /// </summary>
        public 手牌(int guid, dCard mod, bool see = false)
        {
            模板 = mod;
            ID = mod.ID;
            GUID = guid;
            暴露 = see;
        }
    }

    /// <summary>
    /// The serializable form of a board unit: life, position, template ID, buffs and the names of
    /// triggered effects, without a full stat block.
    /// </summary>
    [Serializable()]
    [global::ProtoBuf.ProtoContract]
    public class 战场单位原数据
    {
        [global::ProtoBuf.ProtoMember(1)]
        public int 生命;
        [global::ProtoBuf.ProtoMember(3)]
        public int X;
        [global::ProtoBuf.ProtoMember(4)]
        public int Y;

        [global::ProtoBuf.ProtoMember(6)]
        public int ID;

        [global::ProtoBuf.ProtoMember(7)]
        public List<UnitBuffMod> Buffs;

        /// <summary>
        /// Stays null when the unit had no triggered effects, because 战场单位.get creates the list
        /// only when there is at least one.
        /// </summary>
        [global::ProtoBuf.ProtoMember(8)]
        public List<string> TEs = null;
    }

    /// <summary>
    /// A live unit: 数据 holds current stats, Buff列表 the applied buffs, and the 本轮 fields per-round
    /// tallies.
    /// </summary>
    public class 战场单位 : 战场单位原数据
    {
        public dCard_Unit 单位模版;
        public UnitData 数据;
        public int 本轮对生物造成伤害 = 0;
        public int 本轮造成伤害 = 0;
        public int 本轮对玩家造成伤害 = 0;
        public int 本轮受到新单位伤害 = 0;
        public int 本轮受到伤害 = 0;

        public int 本轮消灭单位数 = 0;

        public bool 消灭印记 = false;

        /// <summary>
        /// X of 0 to 2 belongs to player 0 and X of 3 or more to player 1; for example X = 2 gives
        /// 0 and X = 4 gives 1.
        /// </summary>
        public int 所属玩家INDEX
        {
            get
            {
                if (X >= 3) return 1;
                return 0;
            }
        }
        /// <summary>
        /// Runtime buff list; the inherited Buffs field is filled from it only in get.
        /// </summary>
        public List<UnitBuffMod> Buff列表 = new List<UnitBuffMod>();

        public bool 新进单位 = true;


        public List<战场单位> 本轮伤害过自己的单位 = new List<战场单位>();

        /// <summary>
        /// Attack counts only while 守军 is 0 or less and is floored at 0, the template value counts
        /// only while 沉默 is 0 or less, and 生命 adds 0.2 per point with no floor. Example: 攻击 4,
        /// template value 1.5, 生命 5, no 守军 or 沉默, gives 4 + 1.5 + 1 = 6.5.
        /// </summary>
        public float 单位每回合价值
        {
            get
            {
                return (数据.守军 <= 0 ? Math.Max(0, 数据.攻击) : 0) + (数据.沉默 <= 0 ? 单位模版.单位每回合价值 : 0) + 0.2f * 数据.生命;
            }
        }

        /// <summary>
        /// The card is cast with as, so a card that is not a dCard_Unit leaves 单位模版 null and the
        /// add call throws. 数据 is a fresh zeroed block with the template stats added, so later
        /// buffs change this unit's copy and not the template's UnitData.
        /// </summary>
        public 战场单位(dCard 单位模版ID, int x, int y)
        {
            单位模版 = 单位模版ID as dCard_Unit;
            新进单位 = true;
            ID = 单位模版ID.ID;

            X = x;
            Y = y;

            数据 = new UnitData();
            数据.add(单位模版.数据);
        }

        /// <summary>
        /// Builds a detached snapshot: 生命 is the live value from 数据, TEs is a copy of 已触发效应 or null
        /// when that is empty, and Buffs is a new list holding the same UnitBuffMod objects as
        /// Buff列表.
        /// </summary>
        public 战场单位原数据 get()
        {



            战场单位原数据 d = new 战场单位原数据
            {
                ID = ID,
                X = X,
                Y = Y,
                生命 = 数据.生命,
            };
            if (已触发效应.Count > 0)
            {
                d.TEs = new List<string>();
                for (int i = 0; i < 已触发效应.Count; i++)
                {
                    d.TEs.Add(已触发效应[i]);
                }
            }

            d.Buffs = new List<UnitBuffMod>(Buff列表);
            return d;
        }

        public List<string> 已触发效应 = new List<string>();

        /// <summary>
        /// Fetches the template through DBtools.GetBuffMod, so DBtools.getbufmod must be assigned
        /// first.
        /// </summary>
        internal void 添加BUF(int bufID)
        {
            UnitBuffMod d = DBtools.GetBuffMod(bufID);
            添加BUF(d);
        }

        internal void 添加BUF(UnitBuffMod bf)
        {
            数据.add(bf.数据);
            Buff列表.Add(bf);
            // A silencing buff subtracts 999 from every ability field except 攻击, 生命, 沉默 and both
            // mana fields, pushing them far below zero while staying reversible. Example: 护甲 2
            // becomes -997, a later +3 armor buff gives -994, and removing the silence returns 5.
            // Two silences give -1998, and each removal restores 999.
            if (bf.数据.沉默 > 0)
            {
                数据.免疫新进单位伤害 -= 999;
                数据.对国王额外伤害 -= 999;
                数据.辟邪 -= 999;
                数据.践踏 -= 999;
                数据.护甲 -= 999;
                数据.普攻护甲 -= 999;
                数据.先攻 -= 999;
                数据.守军 -= 999;
                数据.穿透 -= 999;
                数据.额外攻击次数 -= 999;
                数据.传承 -= 999;
                数据.帷幕 -= 999;
                数据.亡语 -= 999;
                数据.回命 -= 999;
                数据.触发式异能 -= 999;
                数据.协战 -= 999;
                数据.双重施法 -= 999;
                数据.虚体 -= 999;
                数据.部署前洞察 -= 999;
                数据.死触 -= 999;
                数据.部署前暴露 -= 999;
            }
        }

        /// <summary>
        /// Pass only a buff previously given to 添加BUF: List.Remove drops the first entry equal to
        /// buf, and the stat reversal below runs whether or not one was found.
        /// </summary>
        internal void 删除BUF(UnitBuffMod buf)
        {
            Buff列表.Remove(buf);
            数据.add(buf.数据, true);
            // Gives back the 999 offsets on the same fields 添加BUF lowered, returning them to their
            // sums without the silence.
            if (buf.数据.沉默 > 0)
            {
                数据.免疫新进单位伤害 += 999;
                数据.对国王额外伤害 += 999;

                数据.辟邪 += 999;
                数据.践踏 += 999;
                数据.护甲 += 999;
                数据.普攻护甲 += 999;
                数据.先攻 += 999;
                数据.守军 += 999;

                数据.穿透 += 999;
                数据.额外攻击次数 += 999;
                数据.传承 += 999;
                数据.帷幕 += 999;
                数据.亡语 += 999;
                数据.回命 += 999;
                数据.触发式异能 += 999;
                数据.协战 += 999;
                数据.双重施法 += 999;
                数据.虚体 += 999;
                数据.部署前洞察 += 999;
                数据.死触 += 999;
                数据.部署前暴露 += 999;
            }

        }

        /// <summary>
        /// Starts true, and the constructor does not change it.
        /// </summary>
        internal bool 已离场 = true;
        internal bool 已触发攻击前异能 = false;

        internal int 本轮攻击次数 = 0;
        internal int 协战数 = 0;

    }

    

    /// <summary>
    /// Links an effect template to the unit that owns it; the container removes a link only when
    /// both parts match.
    /// </summary>
    public class 触发效应关系
    {
        public 战场单位 所属;
        public EventMod mod;
        public 触发效应关系(EventMod mo, 战场单位 ut)
        {
            所属 = ut;
            mod = mo;
        }
    }

    public class 触发效应容器
    {
        public Dictionary<单位异能触发时机, List<触发效应关系>> Dic = new Dictionary<单位异能触发时机, List<触发效应关系>>();

        /// <summary>
        /// Creates an empty list for every value of 单位异能触发时机, so Dic lookups never miss for a
        /// defined timing.
        /// </summary>
        public 触发效应容器()
        {
            foreach (var itm in Enum.GetValues(typeof(单位异能触发时机)))
            {
                Dic.Add((单位异能触发时机)itm, new List<触发效应关系>());
            }
        }
        /// <summary>
        /// With In true it appends a link without checking for duplicates; with In false it removes
        /// the first link whose unit and template match and does nothing if none does, so an effect
        /// registered twice needs two removals. The lookup goes through DBtools.getevnet, which
        /// must be assigned.
        /// </summary>
        internal void 注册(string 效应名, bool In, 战场单位 相关单位)
        {
            EventMod em = DBtools.GetEventMod(效应名);
            if (In)
            {
                Dic[em.触发时机].Add(new 触发效应关系(em, 相关单位));
            }
            else
            {
                触发效应关系 关系 = Dic[em.触发时机].Find(x => x.所属 == 相关单位 && x.mod == em);
                if (关系 != null)
                    Dic[em.触发时机].Remove(关系);
            }
        }
    }

    /// <summary>
    /// Static hooks the host fills with lookup and logging delegates; calling a wrapper before its
    /// delegate is set throws NullReferenceException.
    /// </summary>
    public class DBtools
    {
         
        public delegate UnitBuffMod _GetBuffMod(int ID);
        public delegate EventMod _GetEventMod(string eventName);
        public delegate dCard _getCardMod(int ID);
        public delegate void debugLog(string ID);
        public delegate void delegateWriteLogFile(string folder, string file_name, string text);


        public static _GetEventMod getevnet;
        public static _GetBuffMod getbufmod;
        public static _getCardMod getCardMod;

        public static debugLog DebugLog;
        public static delegateWriteLogFile WriteLogFile;

        public static bool 未初始化 = true;




        public static EventMod GetEventMod(string eventName)
        {
            return getevnet(eventName);
        }
        public static UnitBuffMod GetBuffMod(int ID)
        {
            return getbufmod(ID);
        }

        public static dCard GetCardMod(int ID)
        {
            return getCardMod(ID);
        }



        /// <summary>
        /// Elo-style rating change: 获胜概率 is the expected score against the opponent, and the result
        /// is K times the actual score minus the expected score.
        /// </summary>
        public static int 比赛结果后计算分数(int 自身分数, int 对手分数, bool 是获胜, int 自身参赛次数)
        {
            int 分数差 = 对手分数 - 自身分数;

            double 获胜概率 = 1 / (1 + Math.Pow(10, ((double)分数差) / 400));

            int K因子 = 32;
            // Fewer than 5 matches raise K to 50 minus 3 per match, with a negative count read as
            // 0: 0 matches give 50 and 4 give 38.
            if (自身参赛次数 < 5)
            {
                K因子 = 50 - Math.Max(0,自身参赛次数) * 3;
            }

            // Example: 1500 against 1600 with 10 matches gives an expected score of 1/(1+10^0.25)
            // ≈ 0.36, so a win gives round(32 × 0.64) = 20 and a loss round(-11.52) = -12.
            // Math.Round rounds halves to even.
            return (int)Math.Round(K因子 * ((是获胜 ? 1 : 0) - 获胜概率));
       


        }
    }
