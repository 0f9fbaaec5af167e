/*
 * Holds one player's mutable battle state: deck, library, hand, health, mana, per-round counters
 * and the client link used to message that player. The full constructor builds this state from a
 * deck and a link, and SendMsg routes outgoing messages through that link.
 */
using System;
using System.Collections.Generic;
using ixlabex;

public class playBattleData
{
    public string 名称;
    public int[] Deck;//整副套牌 仅对战开始前发送
    public bool 是AI = false;

    private int hp = 25;
    public int 生命
    {
        get
        {
            return hp;
        }
        set
        {
            if (value == hp) { return; }
            hp = value;
        }
    }

    public readonly int 最大法力 = 9;

    public readonly int 最大手牌数 = 9;

    public int 固定抓牌顺序 = -1;
    int mana;
    /// <summary>
    /// Derived from CardInHand.Count, so it always matches the dictionary and cannot be set
    /// directly.
    /// </summary>
    public int 手牌数
    {
        get
        {
            return CardInHand.Count;
        }
    }
    public int 剩余法力
    {
        get
        {
            return mana;
        }
        set
        {
            mana=value ;
        }
    }

    public int Index;
    public Dictionary<int, 手牌> CardInHand = new Dictionary<int, 手牌>();
    public List<int> CardInLib = new List<int>();
    public List<ixlabex.卡牌使用方案> 本轮部署方案 = new List<ixlabex.卡牌使用方案>();

    public LinkInClient 连接;
    public bool 结束部署;
    internal bool 已进入 = false;
    public bool 随机抓牌 = true;

    public 种族枚举 套牌种族1;
    public 种族枚举 套牌种族2;

    public int 段位;
    public int 国旗;
    public 手牌 本轮烧卡;
    internal int 疲劳惩罚 = 0;

    internal bool 重连中 = false;
    public int 本轮法力 = 0;

    internal bool 上局超时 = false;
    internal float 超时惩罚时间 = 0f;
    internal int 生物数 = 0;
    internal int 本轮使用生物牌数 = 0;
    internal int 本轮施法数 = 0;
    internal int 上轮受伤 = 0;
    internal int 上轮死亡数 = 0;

    public playBattleData(int index)
    {
        Index = index;
    }

    public playBattleData(string name, int[] deck, LinkInClient link, int index,
        bool is随机抓牌=true, int 段位=1, 种族枚举 种族1=种族枚举.无, 种族枚举 种族2=种族枚举.无,int 国旗=0)
    {
        Deck = deck;
        连接 = link;
        // A link without a base socket marks an AI player, and an AI player counts as entered at
        // once. link must not be null, or this line throws.
        是AI = link.baseSocket == null;
        已进入 = 是AI;
        Index = index;
        名称 = name;
        随机抓牌 = is随机抓牌;
        // -1 means random drawing, and 0 starts a fixed order. For example, is随机抓牌=false gives 0.
        固定抓牌顺序 = 随机抓牌 ? -1 : 0;
        // Copying into a new list lets draws remove cards from CardInLib without altering the Deck
        // array.
        CardInLib = new List<int>(deck);
        套牌种族1 = 种族1;
        套牌种族2 = 种族2;
        this.段位 = 段位;
        this.国旗 = 国旗;
    }

    public void SendMsg<T>(MsgType type, T OBJ)
    {
        // The cast to object forces a plain reference null check. Messages are dropped while
        // reconnecting, and also when there is no link, as with the index-only constructor.
        if ((object)连接 == null || 重连中) { return; }
        连接.SendMsg<T>(type, OBJ);
    }
    
}
