// Stand-in for the game's server: the data it reads. The same files the client loads, through the
// client's own loaders where they serve: cards, buffs and effects with DataDB.读取配置
// (StreamingAssets/Datas/*.pb, persistent data first), campaigns with PveDB.Load, and the client's
// JSON configs (Resources/Config/*.json, the folder Engine.ResourcesPath names) through the JsonFx
// stand-in. DBtools' delegates are pointed at the loaded tables.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ixlabex;
using JsonFx.Json;
using UnityEngine;

public class GameData
{
    /// <summary>Copies of one card a deck may hold and that packs add before turning to crystal.</summary>
    public const int CopyLimit = 3;

    public global::CardPackConfig[] Packs = new global::CardPackConfig[0];
    public ixlabex.BuyCardsConfig BuyCards = new ixlabex.BuyCardsConfig();
    public global::TaskConfig[] Tasks = new global::TaskConfig[0];
    public DeckConfig DeckConfig;
    public List<string> SensitiveWords = new List<string>();
    public int[] StarterDeck = new int[0];

    public Dictionary<int, dCard> Cards { get { return DataDB.Cards_Dic; } }
    public List<战役> Wars { get { return PveDB.所有战役 ?? new List<战役>(); } }

    public 战役 War(int id) { return Wars.FirstOrDefault(w => w.编号 == id); }

    public dCard Card(int id)
    {
        dCard c;
        return DataDB.Cards_Dic.TryGetValue(id, out c) ? c : null;
    }

    /// <summary>Loads everything and wires DBtools (the rooms need all five delegates).</summary>
    public void Load(GameServer server)
    {
        DataDB.读取配置();
        PveDB.Load();
        // Set here rather than through DataDB.初始化, which wires only once per process (a host
        // may have rewired DBtools since) and never sets WriteLogFile; the lookups are DataDB's tables.
        DBtools.getCardMod = Card;
        DBtools.getbufmod = id => DataDB.Buffs_Dic[id];
        DBtools.getevnet = name => DataDB.Events_Dic[name];
        DBtools.DebugLog = s => UnityEngine.Debug.Log(s);
        DBtools.WriteLogFile = (folder, file, text) => server.KeepBattleLog(folder + "/" + file, text);

        Packs = ReadJson<global::CardPackConfig[]>("CardPackConfig") ?? new global::CardPackConfig[0];
        BuyCards = ReadBuyCards();
        Tasks = ReadJson<global::TaskConfig[]>("TaskConfig") ?? new global::TaskConfig[0];
        DeckConfig = ReadJson<DeckConfig>("DeckConfig");
        string words = ReadText("SensitiveWords");
        SensitiveWords = words == null ? new List<string>()
            : words.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).Select(w => w.Trim().ToUpper()).Where(w => w.Length > 0).ToList();
        StarterDeck = MakeStarterDeck();
    }

    static string ReadText(string name)
    {
        foreach (var ext in new[] { ".json", ".txt" })
        {
            string f = Path.Combine(Engine.ResourcesPath, "Config", name + ext);
            if (File.Exists(f)) return File.ReadAllText(f);
        }
        return null;
    }

    static T ReadJson<T>(string name) where T : class
    {
        string text = ReadText(name);
        if (text == null) { UnityEngine.Debug.LogWarning("[GameServer] no Resources/Config/" + name); return null; }
        try { return JsonReader.Deserialize<T>(text); }
        catch (Exception e) { UnityEngine.Debug.LogError("[GameServer] Config/" + name + ": " + e.Message); return null; }
    }

    /// <summary>The server's copy (ixlabex.BuyCardsConfig has RefreshTimeSpan); falls back to the client's shape.</summary>
    static ixlabex.BuyCardsConfig ReadBuyCards()
    {
        var b = ReadJson<ixlabex.BuyCardsConfig>("BuyCardsConfig");
        if (b == null)
        {
            var c = ReadJson<global::BuyCardsConfig>("BuyCardsConfig");
            b = new ixlabex.BuyCardsConfig();
            if (c != null)
            {
                b.CardRarityPrice = c.CardRarityPrice;
                b.RefreshCostDiamond = c.RefreshCostDiamond;
                b.ExchangeCrystalRate = c.ExchangeCrystalRate;
            }
        }
        if (b.CardRarityPrice == null) b.CardRarityPrice = new Dictionary<string, int>();
        if (b.ExchangeCrystalRate == null) b.ExchangeCrystalRate = new Dictionary<string, int>();
        return b;
    }

    public bool HasSensitiveWord(string text)
    {
        if (string.IsNullOrEmpty(text)) return false;
        string t = text.ToUpper();
        return SensitiveWords.Any(w => t.Contains(w));
    }

    // ------------------------------------------------------------------ cards

    public IEnumerable<dCard_Unit> Units()
    {
        return Cards.Values.OfType<dCard_Unit>().Where(u => u.类型 == 卡牌类型.单位);
    }

    /// <summary>
    /// The starter deck rule: 30 unit cards, up to CopyLimit copies each, the cheapest first (by
    /// Cost, then ID), from at most two races, all inside campaign 1's race mask (种族限制; 0 means
    /// no mask): first campaign 1's main race (主要种族; if 0, the allowed race with the most unit
    /// cards) for max(主要种族最少卡牌数量, 15) cards, then the allowed race with the most unit cards
    /// among the others for the rest (a second race lets the deck into 远征星海), then the main race
    /// again if the second ran short. Fewer than 30 cards only if the card data is that small.
    /// </summary>
    public int[] MakeStarterDeck()
    {
        var war = War(1);
        int mask = war == null ? 0 : war.种族限制;
        Func<种族枚举, bool> allowed = r => mask == 0 || ((1 << (int)r) & mask) != 0;
        var units = Units().Where(u => allowed(u.种族)).OrderBy(u => u.Cost).ThenBy(u => u.ID).ToList();
        if (units.Count == 0) return new int[0];
        var byRace = units.GroupBy(u => u.种族).OrderByDescending(g => g.Count()).ThenBy(g => (int)g.Key).ToList();
        种族枚举 main = war != null && war.主要种族 > 0 && units.Any(u => (int)u.种族 == war.主要种族) ? (种族枚举)war.主要种族 : byRace[0].Key;
        var second = byRace.Select(g => g.Key).Where(r => r != main).Select(r => (种族枚举?)r).FirstOrDefault();
        int mainCount = Math.Min(30, Math.Max(war == null ? 0 : war.主要种族最少卡牌数量, 15));

        var deck = new List<int>();
        Take(deck, units.Where(u => u.种族 == main), mainCount);
        if (second != null) Take(deck, units.Where(u => u.种族 == second.Value), 30);
        Take(deck, units.Where(u => u.种族 == main), 30);
        return deck.ToArray();
    }

    static void Take(List<int> deck, IEnumerable<dCard> cards, int upTo)
    {
        foreach (var c in cards)
            for (int i = deck.Count(id => id == c.ID); i < CopyLimit && deck.Count < upTo; i++)
                deck.Add(c.ID);
    }

    /// <summary>The AI's deck in ranked and tournament matches: 30 random unit cards of two random races.</summary>
    public int[] MakeAiDeck(System.Random rng)
    {
        var races = Units().GroupBy(u => u.种族).Where(g => g.Count() >= 3).Select(g => g.Key).OrderBy(r => (int)r).ToList();
        var picked = races.OrderBy(r => rng.Next()).Take(2).ToList();
        var pool = Units().Where(u => picked.Count == 0 || picked.Contains(u.种族)).OrderBy(u => rng.Next()).Cast<dCard>().ToList();
        var deck = new List<int>();
        Take(deck, pool, 30);
        Take(deck, Units().OrderBy(u => rng.Next()), 30);
        return deck.ToArray();
    }

    public static string RarityName(dCard c) { return c.稀有度.ToString(); }

    /// <summary>Random card of the given rarity or better (falls back to any card), excluding 白.</summary>
    public dCard RandomCard(System.Random rng, 卡牌稀有度 atLeast, Func<dCard, bool> filter = null)
    {
        var pool = Cards.Values.Where(c => c.ID > 0 && c.稀有度 >= atLeast && c.稀有度 > 卡牌稀有度.白 && (filter == null || filter(c))).OrderBy(c => c.ID).ToList();
        if (pool.Count == 0) pool = Cards.Values.Where(c => c.ID > 0 && (filter == null || filter(c))).OrderBy(c => c.ID).ToList();
        return pool.Count == 0 ? null : pool[rng.Next(pool.Count)];
    }

    /// <summary>A pack card: 普通 70 %, 稀有 22 %, 史诗 6 %, 传说 2 %, raised to atLeast.</summary>
    public dCard PackCard(System.Random rng, 卡牌稀有度 atLeast)
    {
        int roll = rng.Next(100);
        卡牌稀有度 r = roll < 2 ? 卡牌稀有度.传说 : roll < 8 ? 卡牌稀有度.史诗 : roll < 30 ? 卡牌稀有度.稀有 : 卡牌稀有度.普通;
        if (r < atLeast) r = atLeast;
        var exact = Cards.Values.Where(c => c.ID > 0 && c.稀有度 == r).OrderBy(c => c.ID).ToList();
        return exact.Count > 0 ? exact[rng.Next(exact.Count)] : RandomCard(rng, r);
    }

    /// <summary>Deck strength as the client computes it (DeckConfig.AttackConfig per rarity), else fallback.</summary>
    public int DeckPower(IEnumerable<int> deck, int fallback)
    {
        if (DeckConfig == null || DeckConfig.AttackConfig == null) return fallback;
        int sum = 0;
        foreach (var id in deck)
        {
            var c = Card(id);
            int v;
            if (c != null && DeckConfig.AttackConfig.TryGetValue(RarityName(c), out v)) sum += v;
        }
        return sum;
    }

    /// <summary>Races of a deck as the client orders them: distinct, ascending; counts per race.</summary>
    public void DeckRaces(套牌 deck)
    {
        var races = deck.Deck.Select(Card).Where(c => c != null).GroupBy(c => (int)c.种族).OrderBy(g => g.Key).ToList();
        deck.种族1 = races.Count > 0 ? races[0].Key : 0;
        deck.Race1Num = races.Count > 0 ? races[0].Count() : 0;
        deck.种族2 = races.Count > 1 ? races[1].Key : 0;
        deck.Race2Num = races.Count > 1 ? races[1].Count() : 0;
    }

    // ------------------------------------------------------------------ campaigns

    /// <summary>Wins that count toward campaign unlocks, as WorldMap.Refresh counts them.</summary>
    public int LevelClears(玩家存档数据 d)
    {
        int n = 0;
        foreach (var rec in d.战役记录列表)
        {
            var war = War(rec.战役编号);
            if (war == null) continue;
            foreach (var lr in rec.关卡记录列表)
            {
                var level = war.获取关卡(lr.编号);
                if (level != null) n += Math.Min(lr.胜利次数, level.完成所需通关次数);
            }
        }
        return n;
    }

    /// <summary>A campaign is open with a record, or when its clear count is met and it is free or bought.</summary>
    public bool CampaignOpen(玩家存档数据 d, 战役 war)
    {
        if (d.获取战役记录(war.编号) != null) return true;
        if (war.解锁战役需通关数 <= 0) return true;
        return LevelClears(d) >= war.解锁战役需通关数 && (war.解锁战役钻石价格 < 1 || d.已购买战役.Contains(war.编号));
    }

    /// <summary>A level is open with a record, or when its key (wins in the named campaign) is met (BattleItem).</summary>
    public bool LevelOpen(玩家存档数据 d, 战役 war, 关卡 level)
    {
        var rec = d.获取战役记录(war.编号);
        if (rec != null && rec.取得关卡记录(level.编号) != null) return true;
        if (level.挑战需完成的关卡数 <= 0) return true;
        int wins = 0;
        var keyWar = level.挑战需完成的战役编号 > 0 ? War(level.挑战需完成的战役编号) : null;
        var keyRec = keyWar == null ? null : d.获取战役记录(keyWar.编号);
        if (keyRec != null)
            foreach (var lr in keyRec.关卡记录列表)
            {
                var l = keyWar.获取关卡(lr.编号);
                if (l != null) wins += Math.Min(lr.小岛胜利次数, l.完成所需通关次数);
            }
        return wins >= level.挑战需完成的关卡数;
    }

    // ------------------------------------------------------------------ 远征星海

    /// <summary>
    /// 远征星海 levels made from the campaign levels (there is no data file of its own): random
    /// levels with enemy cards, each asking for as many cleared 远征星海 levels as its index, paying
    /// 100 coins per step and diamonds for the last. Without campaign data the enemy is an AI deck.
    /// </summary>
    public List<活动特殊关卡> MakeStarSea(System.Random rng, int count)
    {
        var levels = Wars.SelectMany(w => w.地图列表).SelectMany(m => m.关卡列表)
            .Where(l => l.出场敌方卡牌编号 != null && l.出场敌方卡牌编号.Count > 0).OrderBy(l => rng.Next()).Take(count).ToList();
        var list = new List<活动特殊关卡>();
        for (int i = 0; i < count; i++)
        {
            var l = i < levels.Count ? levels[i] : null;
            var deck = l != null ? new List<int>(l.出场敌方卡牌编号) : MakeAiDeck(rng).ToList();
            bool last = i == count - 1;
            list.Add(new 活动特殊关卡
            {
                编号 = i,
                挑战需完成的关卡数量 = i,
                名称 = l != null && !string.IsNullOrEmpty(l.名称) ? l.名称 : "远征星海" + (i + 1),
                图标名称 = l != null && !string.IsNullOrEmpty(l.图标名称) ? l.图标名称 : "warmap_map0_boss",
                关卡显示敌方卡牌编号 = l != null && l.关卡显示敌方卡牌编号 != null ? new List<int>(l.关卡显示敌方卡牌编号) : deck.Distinct().Take(3).ToList(),
                关卡图标显示卡牌编号 = l != null ? l.关卡图标显示卡牌编号 : deck.Count > 0 ? deck[0] : 0,
                出场敌方卡牌编号 = deck,
                开场敌方单位 = l != null && l.开场敌方单位 != null ? new List<战场初始单位>(l.开场敌方单位) : new List<战场初始单位>(),
                奖励数量 = last ? 20 : 100 * (i + 1),
                关卡奖励类型 = last ? 奖励类型._钻石_ : 奖励类型._金币_,
                坐标X = l != null ? l.坐标X : 0,
                坐标Y = l != null ? l.坐标Y : 0,
                是否随机抓牌 = l == null || l.是否随机抓牌,
            });
        }
        return list;
    }
}
