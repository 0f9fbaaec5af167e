// Stand-in for the game's server: lobby requests that change the record. Decks, card packs, the
// black market, the shop's GM buttons, stamina, campaign purchase, payment and tasks. Each change
// answers with the reply the client's handler waits for and then pushes 22 (the whole record).
// Prices come from the data the client shows: CardPackConfig coin/diamond, BuyCardsConfig
// CardRarityPrice / RefreshCostDiamond / ExchangeCrystalRate, ixlabex.Global stamina values,
// 战役.解锁战役钻石价格, TaskConfig rewards.
using System;
using System.Collections.Generic;
using System.Linq;
using ixlabex;

public partial class GameServer
{
    /// <summary>Decks a player may have.</summary>
    public int MaxDecks = 10;
    /// <summary>Black market slots (the shop shows six).</summary>
    public int BlackMarketSlots = 6;

    /// <summary>The products of C2S_请求商品列表信息 (Price in cents, Diamond delivered once paid).</summary>
    public List<商品信息> Products = new List<商品信息>
    {
        new 商品信息 { ProductID = "diamond_60", ProductName = "60钻石", IconName = "shop_img_diamond", DescText = "60钻石", Price = 600, Diamond = 60, UnlockPackIndex = -1 },
        new 商品信息 { ProductID = "diamond_300", ProductName = "300钻石", IconName = "shop_img_diamond", DescText = "300钻石", Price = 3000, Diamond = 300, UnlockPackIndex = -1 },
        new 商品信息 { ProductID = "diamond_980", ProductName = "980钻石", IconName = "shop_img_diamond", DescText = "980钻石", Price = 9800, Diamond = 980, UnlockPackIndex = -1 },
    };

    /// <summary>Orders handed out by C2S_购买商品, by order id.</summary>
    public readonly Dictionary<string, Order> Orders = new Dictionary<string, Order>();

    public class Order
    {
        public string Id;
        public AccountRecord Account;
        public 商品信息 Product;
        public bool Delivered;
    }

    void RegisterLobbyJobs()
    {
        On(MsgType.C2S_新建套牌, NewDeck);
        On(MsgType.C2S_复制套牌, (c, d) => SaveDeck(c, d, true));
        On(MsgType.C2S_修改套牌名, RenameDeck);
        On(MsgType.C2S_保存当前套牌, (c, d) => SaveDeck(c, d, false));
        On(MsgType.C2S_删除当前套牌, DeleteDeck);
        On(MsgType.C2S_进入卡包购买, (c, d) => EnterPackShop(c));
        On(MsgType.C2S_临时解锁卡包, (c, d) => { if (c.Account != null) c.Account.UnlockAllPacks = true; EnterPackShop(c); });
        On(MsgType.C2S_购买卡包, BuyPack);
        On(MsgType.C2S_进入黑市商店, EnterBlackMarket);
        On(MsgType.C2S_查询刷新钻石, (c, d) => { var a = Player(c); if (a != null) c.SendMsg(MsgType.S2C_查询刷新钻石结果, new 消息_查询刷新钻石结果(RefreshCost, a.Data.钻石)); });
        On(MsgType.C2S_刷新黑市商店, RefreshBlackMarket);
        On(MsgType.C2S_购买单卡, BuyCard);
        On(MsgType.C2S_临时加钱, TempAddMoney);
        On(MsgType.C2S_临时添加所有卡, (c, d) => Change(c, a =>
        {
            foreach (var id in Data.Cards.Keys.Where(id => id > 0).ToList())
                while (a.Data.拥有卡牌.Count(x => x == id) < GameData.CopyLimit) AddCard(a.Data, id);
        }));
        On(MsgType.C2S_购买活力, BuyStamina);
        On(MsgType.C2S_购买战役, BuyCampaign);
        On(MsgType.C2S_请求商品列表信息, (c, d) => c.SendMsg(MsgType.S2C_商品列表信息, Products.ToArray()));
        On(MsgType.C2S_购买商品, PlaceOrder);
        On(MsgType.C2S_请求订单发货, DeliverOrder);
        On(MsgType.C2S_领取任务奖励, ClaimTask);
    }

    // ------------------------------------------------------------------ cards

    /// <summary>
    /// Adds one copy; a card already owned CopyLimit times turns into crystal
    /// (ExchangeCrystalRate of its rarity, 5 if unset) instead. Returns the crystal given.
    /// </summary>
    int AddCard(玩家存档数据 d, int id)
    {
        var card = Data.Card(id);
        if (d.拥有卡牌.Count(x => x == id) >= GameData.CopyLimit)
        {
            int dust;
            if (card == null || !Data.BuyCards.ExchangeCrystalRate.TryGetValue(GameData.RarityName(card), out dust)) dust = 5;
            d.水晶 += dust;
            return dust;
        }
        if (!d.拥有卡牌.Contains(id) && !d.新卡列表.Contains(id)) d.新卡列表.Add(id);
        d.拥有卡牌.Add(id);
        return 0;
    }

    /// <summary>Every card of the deck is owned at least as many times as it is used.</summary>
    bool Owns(玩家存档数据 d, List<int> deck)
    {
        foreach (var g in deck.GroupBy(x => x))
            if (d.拥有卡牌.Count(x => x == g.Key) < g.Count()) return false;
        return true;
    }

    // ------------------------------------------------------------------ decks (29-33, 结果 1 = success)

    void NewDeck(ClientLink c, byte[] data)
    {
        var m = Read<消息_新建套牌>(data);
        var a = Player(c);
        if (a == null) return;
        var d = a.Data;
        if (d.套牌列表.Count >= MaxDecks || string.IsNullOrEmpty(m.套牌名))
        {
            c.SendMsg(MsgType.S2C_新建套牌结果, new 消息_保存套牌相关信息结果(0));
            return;
        }
        var deck = new 套牌 { 名称 = m.套牌名, 战斗力 = 0 };
        d.套牌列表.Add(deck);
        c.SendMsg(MsgType.S2C_新建套牌结果, new 消息_保存套牌相关信息结果(1, deck, d.套牌列表.Count - 1));
        PushRecord(a);
    }

    /// <summary>
    /// Save (32) or save-and-copy (30): the deck at 套牌索引值 takes the sent cards (all owned, at
    /// most 30, at most two races); a copy also appends the same deck named name+"1", as the client
    /// does. The reply carries the saved deck.
    /// </summary>
    void SaveDeck(ClientLink c, byte[] data, bool copy)
    {
        var m = Read<消息_保存当前套牌>(data);
        var a = Player(c);
        if (a == null) return;
        var d = a.Data;
        var type = copy ? MsgType.S2C_复制套牌结果 : MsgType.S2C_保存当前套牌结果;
        var cards = m.Deck ?? new List<int>();
        int races = cards.Select(Data.Card).Where(x => x != null).Select(x => x.种族).Distinct().Count();
        if (m.套牌索引值 < 0 || m.套牌索引值 >= d.套牌列表.Count || cards.Count > 30 || races > 2 || !Owns(d, cards)
            || (copy && d.套牌列表.Count >= MaxDecks))
        {
            c.SendMsg(type, new 消息_保存套牌相关信息结果(0, m.套牌索引值));
            return;
        }
        var deck = d.套牌列表[m.套牌索引值];
        deck.Deck = new List<int>(cards);
        Data.DeckRaces(deck);
        deck.可用 = deck.Deck.Count == 30;
        deck.战斗力 = Data.DeckPower(deck.Deck, m.attackValue);
        if (copy)
        {
            d.套牌列表.Add(new 套牌
            {
                名称 = deck.名称 + "1", Deck = new List<int>(deck.Deck), 可用 = deck.可用, 种族1 = deck.种族1, 种族2 = deck.种族2,
                Race1Num = deck.Race1Num, Race2Num = deck.Race2Num, 战斗力 = deck.战斗力,
            });
        }
        SetTaskProgress(a, 界面枚举.牌组界面, deck.Deck.Count);
        c.SendMsg(type, new 消息_保存套牌相关信息结果(1, deck, m.套牌索引值));
        PushRecord(a);
    }

    /// <summary>31: 1 renamed, 3 sensitive word, 0 bad index or empty name.</summary>
    void RenameDeck(ClientLink c, byte[] data)
    {
        var m = Read<消息_修改套牌名>(data);
        var a = Player(c);
        if (a == null) return;
        var d = a.Data;
        string name = (m.套牌名 ?? "").Trim();
        if (m.套牌索引值 < 0 || m.套牌索引值 >= d.套牌列表.Count || name.Length == 0)
            c.SendMsg(MsgType.S2C_修改套牌名结果, new 消息_保存套牌相关信息结果(0, m.套牌索引值));
        else if (Data.HasSensitiveWord(name))
            c.SendMsg(MsgType.S2C_修改套牌名结果, new 消息_保存套牌相关信息结果(3, m.套牌索引值));
        else
        {
            var deck = d.套牌列表[m.套牌索引值];
            deck.名称 = name;
            c.SendMsg(MsgType.S2C_修改套牌名结果, new 消息_保存套牌相关信息结果(1, deck, m.套牌索引值));
            PushRecord(a);
        }
    }

    /// <summary>33: removes the deck (never the last one).</summary>
    void DeleteDeck(ClientLink c, byte[] data)
    {
        var m = Read<消息_删除当前套牌>(data);
        var a = Player(c);
        if (a == null) return;
        var d = a.Data;
        if (m.套牌索引值 < 0 || m.套牌索引值 >= d.套牌列表.Count || d.套牌列表.Count <= 1)
        {
            c.SendMsg(MsgType.S2C_删除当前套牌结果, new 消息_保存套牌相关信息结果(0, m.套牌索引值));
            return;
        }
        d.套牌列表.RemoveAt(m.套牌索引值);
        c.SendMsg(MsgType.S2C_删除当前套牌结果, new 消息_保存套牌相关信息结果(1, m.套牌索引值));
        PushRecord(a);
    }

    // ------------------------------------------------------------------ card packs

    global::CardPackConfig Pack(int packIndex)
    {
        return Data.Packs.FirstOrDefault(p => p.packIndex == packIndex);
    }

    /// <summary>34: coins, diamonds, 结果 1 and every pack of CardPackConfig (the client applies its unlock rules).</summary>
    void EnterPackShop(ClientLink c)
    {
        var a = Player(c);
        if (a == null) return;
        c.SendMsg(MsgType.S2C_进入卡包购买结果, new 消息_进入卡包购买结果(a.Data.金钱, a.Data.钻石, 结果信息._成功_,
            Data.Packs.Select(p => p.packIndex).Distinct().ToList()));
    }

    /// <summary>
    /// 35: a pack costs its CardPackConfig coin (or diamond, when the request pays in diamonds).
    /// A pack that is not isInfinity needs a purchase left in 已解锁卡包 (used up here) unless the
    /// shop's unlock button was pressed. Five cards (PackCard; the fifth at least 稀有, or 史诗 in a
    /// diamond-only pack), rarest last; cards beyond the copy limit turn into crystal (dustNum).
    /// </summary>
    void BuyPack(ClientLink c, byte[] data)
    {
        var m = Read<消息_购买卡包>(data);
        var a = Player(c);
        if (a == null) return;
        var d = a.Data;
        var pack = Pack(m.购买卡包索引);
        bool diamonds = m.卡包花费钻石 > 0 && m.卡包花费金币 <= 0;
        int left;
        d.已解锁卡包.TryGetValue(m.购买卡包索引, out left);
        bool allowed = pack != null && (pack.isInfinity || a.UnlockAllPacks || left > 0);
        // A pack without a price in the chosen currency cannot be bought with it.
        bool affordable = pack != null && (diamonds ? pack.diamond > 0 && d.钻石 >= pack.diamond : pack.coin > 0 && d.金钱 >= pack.coin);
        if (!allowed || !affordable || Data.Cards.Count == 0)
        {
            c.SendMsg(MsgType.S2C_购买卡包结果, new 消息_购买卡包结果(d.金钱, d.钻石, new List<int>(), 0, new bool[5], new int[5], new List<int>(d.拥有卡牌)));
            return;
        }
        if (diamonds) d.钻石 -= pack.diamond; else d.金钱 -= pack.coin;
        if (!pack.isInfinity && !a.UnlockAllPacks) d.已解锁卡包[pack.packIndex] = left - 1;
        int bought;
        d.玩家购买卡包次数.TryGetValue(pack.packIndex, out bought);
        d.玩家购买卡包次数[pack.packIndex] = bought + 1;

        // The fifth card is at least 稀有, at least 史诗 in a diamond-only pack.
        var fifth = pack.coin <= 0 ? 卡牌稀有度.史诗 : 卡牌稀有度.稀有;
        var cards = Enumerable.Range(0, 5).Select(i => Data.PackCard(Rng, i == 4 ? fifth : 卡牌稀有度.普通)).OrderBy(x => x.稀有度).ToList();
        var isNew = new bool[5];
        var dust = new int[5];
        for (int i = 0; i < 5; i++)
        {
            isNew[i] = !d.拥有卡牌.Contains(cards[i].ID);
            dust[i] = AddCard(d, cards[i].ID);
        }
        AddTaskProgress(a, 界面枚举.商店, 界面枚举.商店卡包);
        int remaining;
        d.已解锁卡包.TryGetValue(pack.packIndex, out remaining);
        c.SendMsg(MsgType.S2C_购买卡包结果, new 消息_购买卡包结果(d.金钱, d.钻石, cards.Select(x => x.ID).ToList(), 结果信息._成功_, isNew, dust, new List<int>(d.拥有卡牌))
        {
            剩余可购买次数 = remaining,
        });
        PushRecord(a);
    }

    // ------------------------------------------------------------------ black market

    int RefreshCost { get { return Data.BuyCards.RefreshCostDiamond > 0 ? Data.BuyCards.RefreshCostDiamond : 10; } }
    float RefreshSeconds { get { return Data.BuyCards.RefreshTimeSpan > 0 ? Data.BuyCards.RefreshTimeSpan : 3600f; } }

    /// <summary>New stock: BlackMarketSlots random cards whose rarity has a CardRarityPrice.</summary>
    void Restock(AccountRecord a)
    {
        var prices = Data.BuyCards.CardRarityPrice;
        var cards = new int[BlackMarketSlots];
        for (int i = 0; i < cards.Length; i++)
        {
            var card = Data.RandomCard(Rng, 卡牌稀有度.普通, x => prices.ContainsKey(GameData.RarityName(x)));
            cards[i] = card != null && prices.ContainsKey(GameData.RarityName(card)) ? card.ID : -1;
        }
        a.Data.黑市商店卡组 = cards;
        a.Data.黑市商店卡组购买记录 = new bool[cards.Length];
        a.Data.黑市刷新钻石数 = RefreshCost;
        a.Data.上次刷新时间 = DateTime.Now;
        a.BlackMarketTimer = RefreshSeconds;
        a.BlackMarketStocked = true;
    }

    /// <summary>36: crystal, refresh price, the stock (restocked when its timer ran out), bought flags, seconds left (> 0).</summary>
    void EnterBlackMarket(ClientLink c, byte[] data)
    {
        var a = Player(c);
        if (a == null) return;
        var d = a.Data;
        bool restocked = !a.BlackMarketStocked || a.BlackMarketTimer <= 0 || d.黑市商店卡组 == null;
        if (restocked) Restock(a);
        c.SendMsg(MsgType.S2C_进入黑市商店结果, new 消息_进入黑市商店结果(d.水晶, RefreshCost, d.黑市商店卡组, d.黑市商店卡组购买记录,
            TimeSpan.FromSeconds(Math.Max(1, Math.Ceiling(a.BlackMarketTimer)))));
        if (restocked) PushRecord(a);
    }

    /// <summary>38: RefreshCostDiamond diamonds for a new stock (结果 0 if short).</summary>
    void RefreshBlackMarket(ClientLink c, byte[] data)
    {
        var a = Player(c);
        if (a == null) return;
        var d = a.Data;
        if (d.钻石 < RefreshCost)
        {
            c.SendMsg(MsgType.S2C_刷新黑市商店结果, new 消息_刷新黑市商店结果(d.水晶, RefreshCost, d.黑市商店卡组 ?? new int[0], 0, 0));
            return;
        }
        d.钻石 -= RefreshCost;
        d.每天刷新次数++;
        Restock(a);
        c.SendMsg(MsgType.S2C_刷新黑市商店结果, new 消息_刷新黑市商店结果(d.水晶, RefreshCost, d.黑市商店卡组, (int)RefreshSeconds, 结果信息._成功_));
        PushRecord(a);
    }

    /// <summary>39: the slot's card for CardRarityPrice[rarity] crystal; CardId 0 if the slot is sold or wrong.</summary>
    void BuyCard(ClientLink c, byte[] data)
    {
        var m = Read<消息_购买单卡>(data);
        var a = Player(c);
        if (a == null) return;
        var d = a.Data;
        var stock = d.黑市商店卡组;
        bool slotOk = stock != null && m.cardIndex >= 0 && m.cardIndex < stock.Length && stock[m.cardIndex] == m.cardId
            && !d.黑市商店卡组购买记录[m.cardIndex];
        var card = Data.Card(m.cardId);
        int price;
        if (!slotOk || card == null || !Data.BuyCards.CardRarityPrice.TryGetValue(GameData.RarityName(card), out price))
        {
            c.SendMsg(MsgType.S2C_购买单卡结果, new 消息_购买单卡结果(0, 0, d.水晶, new List<int>(d.拥有卡牌)));
            return;
        }
        if (d.水晶 < price)
        {
            c.SendMsg(MsgType.S2C_购买单卡结果, new 消息_购买单卡结果(m.cardId, 0, d.水晶, new List<int>(d.拥有卡牌)));
            return;
        }
        d.水晶 -= price;
        d.黑市商店卡组购买记录[m.cardIndex] = true;
        AddCard(d, m.cardId);
        AddTaskProgress(a, 界面枚举.商店卷轴);
        c.SendMsg(MsgType.S2C_购买单卡结果, new 消息_购买单卡结果(m.cardId, 结果信息._成功_, d.水晶, new List<int>(d.拥有卡牌)));
        PushRecord(a);
    }

    /// <summary>46: the shop's GM button adds the amounts and answers the new totals.</summary>
    void TempAddMoney(ClientLink c, byte[] data)
    {
        var m = Read<消息_临时加钱>(data);
        var a = Player(c);
        if (a == null) return;
        var d = a.Data;
        d.金钱 += m.coin;
        d.钻石 += m.diamond;
        d.水晶 += m.crystal;
        c.SendMsg(MsgType.S2C_临时加钱结果, new 消息_临时加钱(d.金钱, d.钻石, d.水晶));
        PushRecord(a);
    }

    // ------------------------------------------------------------------ stamina, campaigns

    /// <summary>40: ixlabex.Global.玩家每次购买活力点的价格 diamonds for ixlabex.Global.玩家每次可购买活力点数量 stamina, ixlabex.Global.玩家每日可购买活力点的次数 a day.</summary>
    void BuyStamina(ClientLink c, byte[] data)
    {
        var a = Player(c);
        if (a == null) return;
        var d = a.Data;
        DailyReset(a);
        购买活力结果 r;
        if (d.已购买活力点的次数 >= ixlabex.Global.玩家每日可购买活力点的次数) r = 购买活力结果.失败_购买次数用完;
        else if (d.钻石 < ixlabex.Global.玩家每次购买活力点的价格) r = 购买活力结果.失败_钻石不足;
        else
        {
            d.钻石 -= ixlabex.Global.玩家每次购买活力点的价格;
            d.活力 += (uint)ixlabex.Global.玩家每次可购买活力点数量;
            d.已购买活力点的次数++;
            d.上次购买活力点的时间 = DateTime.Now;
            r = 购买活力结果.成功;
        }
        c.SendMsg(MsgType.S2C_购买活力结果, (int)r);
        if (r == 购买活力结果.成功) PushRecord(a);
    }

    /// <summary>41: a campaign whose clear count is met costs its 解锁战役钻石价格 diamonds.</summary>
    void BuyCampaign(ClientLink c, byte[] data)
    {
        int id = Read<int>(data);
        var a = Player(c);
        if (a == null) return;
        var d = a.Data;
        var war = Data.War(id);
        购买战役结果 r;
        if (war == null || war.解锁战役钻石价格 < 1 || Data.LevelClears(d) < war.解锁战役需通关数) r = 购买战役结果.战役错误;
        else if (d.已购买战役.Contains(id)) r = 购买战役结果.重复购买;
        else if (d.钻石 < war.解锁战役钻石价格) r = 购买战役结果.钻石不足;
        else
        {
            d.钻石 -= war.解锁战役钻石价格;
            d.已购买战役.Add(id);
            if (d.获取战役记录(id) == null) d.战役记录列表.Add(new 玩家战役记录 { 战役编号 = id, 解锁状态 = 2 });
            r = 购买战役结果.购买成功;
        }
        c.SendMsg(MsgType.S2C_购买战役结果, (int)r);
        if (r == 购买战役结果.购买成功) PushRecord(a);
    }

    // ------------------------------------------------------------------ payment

    /// <summary>43: a new order for a listed product.</summary>
    void PlaceOrder(ClientLink c, byte[] data)
    {
        var m = Read<消息_购买商品>(data);
        var a = Player(c);
        if (a == null) return;
        var p = Products.FirstOrDefault(x => x.ProductID == m.商品标识);
        if (p == null) { Log("[GameServer] " + c + " unknown product " + m.商品标识); return; }
        var o = new Order { Id = string.Format("GS{0}-{1:D6}", a.PlayerId, ++a.OrderCount), Account = a, Product = p };
        Orders[o.Id] = o;
        c.SendMsg(MsgType.S2C_购买商品订单, new 订单信息 { 订单编号 = o.Id, 商品标识 = p.ProductID, 商品名称 = p.ProductName, 价格数量 = p.Price, 渠道名称 = m.渠道名称 });
    }

    /// <summary>
    /// 45: delivery succeeds (U8SDK充值成功, the diamonds and pack unlock, then 22) only for an
    /// order of this account that the billing stand-in reported paid (UCGameSdk.IsPaid); a
    /// delivered order answers App_Store订单已发货; anything else U8SDK充值失败.
    /// </summary>
    void DeliverOrder(ClientLink c, byte[] data)
    {
        string id = Read<string>(data);
        var a = Player(c);
        if (a == null) return;
        Order o;
        订单发货结果 r;
        if (id == null || !Orders.TryGetValue(id, out o) || o.Account != a || !UCGameSdk.IsPaid(id)) r = 订单发货结果.U8SDK充值失败;
        else if (o.Delivered) r = 订单发货结果.App_Store订单已发货;
        else
        {
            o.Delivered = true;
            a.Data.钻石 += o.Product.Diamond;
            if (o.Product.UnlockPackIndex >= 0 && o.Product.UnlockPackNum > 0)
            {
                int n;
                a.Data.已解锁卡包.TryGetValue(o.Product.UnlockPackIndex, out n);
                a.Data.已解锁卡包[o.Product.UnlockPackIndex] = n + o.Product.UnlockPackNum;
            }
            r = 订单发货结果.U8SDK充值成功;
        }
        Log("[GameServer] " + c + " order " + id + ": " + r);
        c.SendMsg(MsgType.S2C_订单发货结果, (int)r);
        if (r == 订单发货结果.U8SDK充值成功) PushRecord(a);
    }

    // ------------------------------------------------------------------ tasks

    /// <summary>
    /// Task progress: each event adds 1 to every task whose GotoFace is one of the screens the
    /// event belongs to: a finished PVE battle PVE界面, a PVE win 西服入门战役界面 and the race
    /// screens, a finished ranked match PVP and 天梯, a pack
    /// 商店 and 商店卡包, a black-market card 商店卷轴, the daily login reward 公告界面. A saved
    /// deck sets 牌组界面 tasks to at least its card count (SetTaskProgress).
    /// </summary>
    void AddTaskProgress(AccountRecord a, params 界面枚举[] faces)
    {
        foreach (var t in Data.Tasks.Where(t => faces.Contains(t.GotoFace)))
        {
            int n;
            a.Data.玩家任务完成进度.TryGetValue(t.TaskId, out n);
            a.Data.玩家任务完成进度[t.TaskId] = n + 1;
        }
        UnlockTasks(a.Data);
    }

    void SetTaskProgress(AccountRecord a, 界面枚举 face, int atLeast)
    {
        foreach (var t in Data.Tasks.Where(t => t.GotoFace == face))
        {
            int n;
            a.Data.玩家任务完成进度.TryGetValue(t.TaskId, out n);
            a.Data.玩家任务完成进度[t.TaskId] = Math.Max(n, atLeast);
        }
    }

    /// <summary>A locked task (IsLock 1) unlocks once 总通关次数 reaches its UnlockCondition.</summary>
    void UnlockTasks(玩家存档数据 d)
    {
        foreach (var t in Data.Tasks)
            if ((t.IsLock == 1 || t.UnlockCondition > 0) && !d.玩家已解锁任务.Contains(t.TaskId) && d.总通关次数 >= t.UnlockCondition)
            {
                d.玩家已解锁任务.Add(t.TaskId);
                d.是否有新任务提醒 = true;
            }
    }

    /// <summary>
    /// 49: step taskIndex of the task, if its progress reached TaskCount[taskIndex]: RewardType /
    /// RewardNum (coins, diamonds, or a random card for 卡包), UnlockPackId / UnlockPackNum added
    /// to 已解锁卡包; the step is recorded (single and cumulative tasks in 玩家已完成单次任务, daily in
    /// 玩家已完成每日任务, and every non-single one in 玩家已完成多次任务 as the client reads them).
    /// </summary>
    void ClaimTask(ClientLink c, byte[] data)
    {
        var m = Read<消息_领取任务奖励>(data);
        var a = Player(c);
        if (a == null) return;
        var d = a.Data;
        DailyReset(a);
        var t = Data.Tasks.FirstOrDefault(x => x.TaskId == m.任务编号);
        int step = m.taskIndex;
        int progress, done;
        d.玩家任务完成进度.TryGetValue(m.任务编号, out progress);
        bool single = t != null && (t.TaskType == 任务类型.单次任务 || t.TaskType == 任务类型.累计任务);
        // The client sends the step after the last one claimed (0 for the first).
        int expected = single || t == null || !d.玩家已完成多次任务.TryGetValue(t.TaskId, out done) ? 0 : done + 1;
        bool already = t == null || (single && d.玩家已完成单次任务.Contains(t.TaskId));
        if (t == null || already || step != expected || t.TaskCount == null || step >= t.TaskCount.Length || progress < t.TaskCount[step]
            || (t.TaskType == 任务类型.每日任务 && d.玩家已完成每日任务.Contains(t.TaskId)))
        {
            c.SendMsg(MsgType.S2C_领取任务结果, new 消息_领取任务奖励结果((结果信息)0));
            return;
        }
        var kind = t.RewardType != null && step < t.RewardType.Length ? t.RewardType[step] : 奖励类型.无;
        int num = t.RewardNum != null && step < t.RewardNum.Length ? t.RewardNum[step] : 0;
        string name = "";
        int cardId = 0;
        if (kind == 奖励类型._金币_) d.金钱 += num;
        else if (kind == 奖励类型._钻石_) d.钻石 += num;
        else if (kind == 奖励类型.卡包)
        {
            var card = Data.RandomCard(Rng, 卡牌稀有度.稀有);
            if (card != null) { cardId = card.ID; name = card.Name; for (int i = 0; i < Math.Max(1, num); i++) AddCard(d, card.ID); }
        }
        int packPos = -1, packNum = 0;
        if (t.UnlockPackId != null && step < t.UnlockPackId.Length && t.UnlockPackId[step] >= 0)
        {
            int packId = t.UnlockPackId[step];
            packNum = t.UnlockPackNum != null && step < t.UnlockPackNum.Length ? t.UnlockPackNum[step] : 0;
            int have;
            d.已解锁卡包.TryGetValue(packId, out have);
            d.已解锁卡包[packId] = have + packNum;
            // The client reads 解锁卡包ID as a position in its ShopPackInfo array.
            packPos = Array.FindIndex(Data.Packs, p => p.packIndex == packId);
        }
        if (single) d.玩家已完成单次任务.Add(t.TaskId);
        else
        {
            if (t.TaskType == 任务类型.每日任务) d.玩家已完成每日任务.Add(t.TaskId);
            d.玩家已完成多次任务[t.TaskId] = step;
        }
        d.是否有新任务提醒 = false;
        UnlockTasks(d);
        c.SendMsg(MsgType.S2C_领取任务结果, new 消息_领取任务奖励结果(结果信息._成功_, kind, num, name, packPos, packNum, cardId));
        PushRecord(a);
    }
}
