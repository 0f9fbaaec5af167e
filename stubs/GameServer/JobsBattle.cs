// Stand-in for the game's server: battles. A PVE level (10053), a 远征星海 level (10065), a ranked
// match (10050) or a tournament match (10058) leaves a pending battle; the client's C2S_进入房间
// then creates the project's own BattleStateServer room: the room's AI at seat 0 (the only seat it
// plays) and the client's connection at seat 1. The room runs on the dt given to Tick until
// 房间关闭阶段; then the record changes, 22 is pushed (so screens reading the record see the new
// values) and the reward the screen waits for is sent (54 with its 战斗类型, 55, 56). The stand-in
// is the only player, so a match's opponent is the room's AI. Replays are kept for 10067/10068.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ixlabex;
using ProtoBuf;

public partial class GameServer
{
    /// <summary>PVE 战斗类型 WarMap shows (GameMain shows it too); the tutorial battle uses BattleState.BattleType.新手剧情.</summary>
    public const int PveBattleType = 2;
    /// <summary>Coins for a ranked win / loss and per tournament win.</summary>
    public int RankedWinCoins = 50, RankedLossCoins = 10, TournamentWinCoins = 50;

    /// <summary>
    /// Ranked open periods from PVP_OPEN_HOURS ("HH:mm-HH:mm", comma-separated): sent as the open
    /// day's and every day's periods, with the day the server started as its open date; a ranked
    /// match outside them gets 9. Empty: open all day, and no open date is sent.
    /// </summary>
    public List<OpenTime> PvpOpenTimes = (Environment.GetEnvironmentVariable("PVP_OPEN_HOURS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries)
        .Select(p => p.Split('-')).Select(p => new OpenTime { StartTime = p[0].Trim(), EndTime = p[1].Trim() }).ToList();
    readonly DateTime openDate = DateTime.Today;

    /// <summary>The tournaments of C2S_请求所有赛事数据: 编号 1 a match tournament, 编号 3 远征星海 (赛事类型 1); open all day.</summary>
    public List<赛事> Tournaments = new List<赛事>
    {
        new 赛事
        {
            编号 = 1, 名称 = "恶魔冲击", 提示 = "每日赛事", 背景大图名称 = "activity1", 赛事规则说明 = "失败3次即被淘汰，按胜场排名发奖",
            开放周期 = 127, 开放起始小时 = 0, 开放起始分钟 = 0, 开放结束小时 = 24, 开放结束分钟 = 0, 淘汰失败次数 = 3, 赛事类型 = 0,
            名次奖励 = new List<赛事奖励>
            {
                new 赛事奖励 { 最低名次 = 1, 金钱 = 500, 水晶 = 50, 名次等级说明 = "冠军" },
                new 赛事奖励 { 最低名次 = 2, 金钱 = 400, 水晶 = 30, 名次等级说明 = "亚军" },
                new 赛事奖励 { 最低名次 = 3, 金钱 = 300, 水晶 = 20, 名次等级说明 = "季军" },
                new 赛事奖励 { 最低名次 = 100, 金钱 = 100, 名次等级说明 = "参与奖" },
            },
            奖励说明 = "按当日胜场排名",
        },
        new 赛事
        {
            编号 = 3, 名称 = "远征星海", 提示 = "远征星海", 背景大图名称 = "activity3", 赛事规则说明 = "远征星海",
            开放周期 = 127, 开放起始小时 = 0, 开放起始分钟 = 0, 开放结束小时 = 24, 开放结束分钟 = 0, 淘汰失败次数 = 0, 赛事类型 = 1,
            名次奖励 = new List<赛事奖励>(), 奖励说明 = "",
        },
    };

    void RegisterBattleJobs()
    {
        On(MsgType.C2S_请求挑战关卡, ChallengeLevel);
        On(MsgType.C2S_查询PVP开放时间, (c, d) => c.SendMsg(MsgType.S2C_查询PVP开放时间结果, new 消息_查询PVP开放时间结果
        {
            玩家PVP战斗力下限 = ixlabex.Global.玩家PVP战斗力下限, 服务器开放时间 = PvpOpenTimes.Count > 0 ? openDate : default(DateTime), 开放日PVP时间段 = PvpOpenTimes, 平日PVP时间段 = PvpOpenTimes,
        }));
        On(MsgType.C2S_匹配对手, (c, d) => StartMatch(c, Read<消息_匹配对手>(d), BattleKind.Ranked));
        On(MsgType.C2S_放弃匹配对手, (c, d) => CancelMatch(c));
        On(MsgType.C2S_赛事匹配对手, (c, d) => StartMatch(c, Read<消息_匹配对手>(d), BattleKind.Tournament));
        On(MsgType.C2S_赛事放弃匹配对手, (c, d) => CancelMatch(c));
        On(MsgType.C2S_战前准备就绪, Ready);
        On(MsgType.C2S_断线重回战斗, ReturnToBattle);
        On(MsgType.C2S_放弃战斗, AbandonBattle);
        On(MsgType.C2S_请求所有赛事数据, (c, d) => { var a = Player(c); if (a != null) c.SendMsg(MsgType.S2C_下发所有赛事数据, new 消息_下发所有赛事数据 { 所有赛事 = Tournaments, 玩家所有赛事记录 = a.TournamentRecords }); });
        On(MsgType.C2S_查询玩家赛事奖励, TournamentReward);
        On(MsgType.C2S_查询赛事前三名奖励, TopThree);
        On(MsgType.C2S_领取玩家赛事奖励, ClaimTournamentReward);
        On(MsgType.C2S_查询赛事排行榜, TournamentRankList);
        On(MsgType.C2S_请求进入远征星海, (c, d) => EnterStarSea(c, false));
        On(MsgType.C2S_一键刷新远征星海, (c, d) => EnterStarSea(c, true));
        On(MsgType.C2S_请求挑战远征星海, ChallengeStarSea);
        On(MsgType.C2S_请求录像列表, ReplayList);
        On(MsgType.C2S_请求录像数据, ReplayData);
    }

    // ------------------------------------------------------------------ PVE

    /// <summary>
    /// 53: 1 (OK) when the campaign and level exist (else 4) and are open (else 5), the deck has
    /// 30 cards and the stamina is enough (else 3); the level's 挑战所需活力值 is taken and the
    /// challenge counted (总挑战次数, the level's 挑战次数), then 22.
    /// </summary>
    void ChallengeLevel(ClientLink c, byte[] data)
    {
        var m = Read<消息_请求挑战关卡>(data);
        var a = Player(c);
        if (a == null) return;
        var d = a.Data;
        var war = Data.War(m.战役编号);
        var level = war == null ? null : war.获取关卡(m.关卡编号);
        int r;
        if (level == null) r = 4;
        else if (!Data.CampaignOpen(d, war) || !Data.LevelOpen(d, war, level)) r = 5;
        else if (m.使用套牌编号 < 0 || m.使用套牌编号 >= d.套牌列表.Count || d.套牌列表[m.使用套牌编号].Deck.Count < 30 || d.活力 < level.挑战所需活力值) r = 3;
        else if (a.Room != null && !a.Room.Finished) r = 6;
        else r = (int)请求挑战关卡结果.OK;
        if (r == (int)请求挑战关卡结果.OK)
        {
            bool tutorial = d.总挑战次数 == 0 && war.编号 == 1 && level.编号 == 1;
            d.活力 -= level.挑战所需活力值;
            d.总挑战次数++;
            LevelRecord(d, war.编号, level.编号).挑战次数++;
            a.Match = null;
            a.Pending = new PendingBattle { Kind = BattleKind.PVE, War = war.编号, Level = level.编号, DeckIndex = m.使用套牌编号, Tutorial = tutorial };
        }
        c.SendMsg(MsgType.S2C_请求挑战关卡结果, new 消息_请求挑战关卡结果(r, m.战役编号, m.关卡编号));
        if (r == (int)请求挑战关卡结果.OK) PushRecord(a);
    }

    static 玩家关卡记录 LevelRecord(玩家存档数据 d, int war, int level)
    {
        var wr = d.获取战役记录(war);
        if (wr == null)
        {
            wr = new 玩家战役记录 { 战役编号 = war, 解锁状态 = 2 };
            d.战役记录列表.Add(wr);
        }
        var lr = wr.取得关卡记录(level);
        if (lr == null)
        {
            lr = new 玩家关卡记录 { 编号 = level };
            wr.增加关卡记录(lr);
        }
        return lr;
    }

    // ------------------------------------------------------------------ matches

    /// <summary>
    /// Ranked (50) or tournament (71, read by the client as 消息_匹配对手结果): 10 (searching) at
    /// once, 1 (matched, 服务器IP = the address the client connected to) after MatchSearchSeconds;
    /// 2 for a bad deck or tournament, 8 for a player the tournament eliminated today.
    /// </summary>
    void StartMatch(ClientLink c, 消息_匹配对手 m, BattleKind kind)
    {
        var a = Player(c);
        if (a == null) return;
        var d = a.Data;
        var reply = kind == BattleKind.Ranked ? MsgType.S2C_匹配对手结果 : MsgType.S2C_赛事匹配对手结果;
        int r = 10;
        if (m.套牌编号 < 0 || m.套牌编号 >= d.套牌列表.Count || d.套牌列表[m.套牌编号].Deck.Count < 30 || (a.Room != null && !a.Room.Finished)) r = 2;
        else if (kind == BattleKind.Ranked && PvpOpenTimes.Count > 0 && !PvpOpenTimes.Any(p => DateTime.Now.TimeOfDay >= TimeSpan.Parse(p.StartTime) && DateTime.Now.TimeOfDay < TimeSpan.Parse(p.EndTime))) r = 9;
        else if (kind == BattleKind.Tournament)
        {
            var t = Tournaments.FirstOrDefault(x => x.编号 == m.匹配类型 && x.赛事类型 != 1);
            var rec = t == null ? null : TodayRecord(a, t.编号, false);
            if (t == null) r = 2;
            else if (rec != null && t.淘汰失败次数 > 0 && rec.失败场次 >= t.淘汰失败次数) r = 8;
        }
        c.SendMsg(reply, new 消息_匹配对手结果(r));
        a.Match = r == 10 ? new MatchState { Kind = kind, Tournament = m.匹配类型, DeckIndex = m.套牌编号, Timer = MatchSearchSeconds } : null;
    }

    void CancelMatch(ClientLink c)
    {
        var a = Player(c);
        if (a != null && a.Match != null && !a.Match.Matched) a.Match = null;
    }

    void TickMatch(AccountRecord a, float dt)
    {
        var m = a.Match;
        if (m == null) return;
        m.Timer -= dt;
        if (m.Timer > 0) return;
        if (!m.Matched)
        {
            m.Matched = true;
            m.Timer = ReadyTimeoutSeconds;
            if (a.Link == null) { a.Match = null; return; }
            var reply = m.Kind == BattleKind.Ranked ? MsgType.S2C_匹配对手结果 : MsgType.S2C_赛事匹配对手结果;
            a.Link.SendMsg(reply, new 消息_匹配对手结果(1, AiOpponentId, a.Link.LocalAddress));
            Log("[GameServer] " + a.Link + " matched with the room's AI");
        }
        else
        {
            if (a.Link != null) a.Link.SendMsg(MsgType.S2C_战前准备超时, new 消息_战前准备完毕());
            a.Match = null;
        }
    }

    /// <summary>The 对手ID a match names (the room's AI).</summary>
    public const ulong AiOpponentId = 1;

    /// <summary>51 for a matched player: the battle starts on its C2S_进入房间.</summary>
    void Ready(ClientLink c, byte[] data)
    {
        var a = Player(c);
        if (a == null) return;
        var m = a.Match;
        if (m == null || !m.Matched) { Log("[GameServer] " + c + " ready without a match"); return; }
        a.Match = null;
        a.Pending = new PendingBattle { Kind = m.Kind, DeckIndex = m.DeckIndex, Tournament = m.Tournament };
        c.SendMsg(MsgType.S2C_战前准备完毕, new 消息_战前准备完毕((int)BattleState.BattleType.PVP积分, AiOpponentId));
    }

    // ------------------------------------------------------------------ rooms

    /// <summary>The five battle codes: to the seat's queue in a battle; C2S_进入房间 with a pending battle opens the room.</summary>
    void RouteBattle(ClientLink c, MsgType type, byte[] data)
    {
        if (c.Battle != null && !c.Battle.Finished)
        {
            c.QueueBattle(type, data);
            return;
        }
        var a = c.Account;
        if (type == MsgType.C2S_进入房间 && a != null && a.Data != null && a.Pending != null)
        {
            try { OpenRoom(c, a); }
            catch (Exception e) { Log("[GameServer] " + c + " room could not open: " + e); a.Pending = null; return; }
            c.QueueBattle(type, data);
            return;
        }
        Log("[GameServer] " + c + " battle message " + type + " outside a battle, dropped");
    }

    void OpenRoom(ClientLink c, AccountRecord a)
    {
        var p = a.Pending;
        a.Pending = null;
        var d = a.Data;
        var deck = d.套牌列表[Math.Min(Math.Max(0, p.DeckIndex), d.套牌列表.Count - 1)];
        var br = new BattleRoom { Battle = p, Account = a, ScoreBefore = d.段位分数 };
        string aiName;
        int[] aiDeck;
        bool aiRandom = true;
        List<战场初始单位> units = null;
        int aiTier = 1;
        if (p.Kind == BattleKind.PVE)
        {
            br.Level = Data.War(p.War).获取关卡(p.Level);
            aiName = string.IsNullOrEmpty(br.Level.名称) ? "AI" : br.Level.名称;
            aiDeck = (br.Level.出场敌方卡牌编号 ?? new List<int>()).ToArray();
            aiRandom = br.Level.是否随机抓牌;
            units = br.Level.开场敌方单位;
        }
        else if (p.Kind == BattleKind.StarSea)
        {
            br.StarSeaLevel = a.StarSea[p.StarSeaIndex];
            aiName = br.StarSeaLevel.名称;
            aiDeck = (br.StarSeaLevel.出场敌方卡牌编号 ?? new List<int>()).ToArray();
            aiRandom = br.StarSeaLevel.是否随机抓牌;
            units = br.StarSeaLevel.开场敌方单位;
        }
        else
        {
            aiName = "AI对手";
            aiDeck = Data.MakeAiDeck(Rng);
            aiTier = Tier(d.段位分数);
        }
        // Only unit cards can stand on the board at the start (the room throws otherwise).
        if (units != null) units = units.Where(u => Data.Card(u.ID) is dCard_Unit).ToList();
        var ai = new playBattleData(aiName, aiDeck, new LinkInClient((System.Net.Sockets.Socket)null), 0, aiRandom, aiTier);
        var me = new playBattleData(d.名称, deck.Deck.ToArray(), c, 1, true, Tier(d.段位分数), (种族枚举)deck.种族1, (种族枚举)deck.种族2, 0);
        br.Room = new BattleStateServer(ai, me, units);
        br.Room.服务器独立RD = new Random(Rng.Next());
        rooms.Add(br);
        a.Room = br;
        c.Battle = br;
        Log(string.Format("[GameServer] {0} room opened: {1} vs {2} ({3})", c, d.名称, aiName, p.Kind));
    }

    void TickRooms(float dt)
    {
        foreach (var br in rooms.ToArray())
        {
            var seat = br.Room.玩家状态[1].连接 as ClientLink;
            bool gone = seat == null || !links.Contains(seat);
            br.DisconnectedFor = gone ? br.DisconnectedFor + dt : 0;
            if (gone && !br.Surrendered && AbandonedRoomSeconds > 0 && br.DisconnectedFor > AbandonedRoomSeconds)
                Surrender(br, "its player stayed away");
            try { br.Room.更新(dt); }
            catch (Exception e)
            {
                Log("[GameServer] room of " + br.Account.Key + " failed: " + e);
                br.Room.游戏获胜方 = 0;
                if (seat != null) seat.SendMsg(MsgType.S2C_游戏失败, BattleState.游戏结束原因.玩家投降);
                br.Room.当前阶段 = 游戏阶段.房间关闭阶段;
            }
            if (br.Room.当前阶段 == 游戏阶段.房间关闭阶段) FinishRoom(br);
        }
    }

    /// <summary>Ends a room through the room's own surrender message on its seat.</summary>
    void Surrender(BattleRoom br, string why)
    {
        var seat = br.Room.玩家状态[1].连接 as ClientLink;
        if (seat == null) return;
        br.Surrendered = true;
        seat.QueueBattle(MsgType.S2C_游戏失败, Serialize(1));
        Log("[GameServer] room of " + br.Account.Key + " surrendered: " + why);
    }

    static byte[] Serialize<T>(T body)
    {
        var ms = new MemoryStream();
        Serializer.Serialize(ms, body);
        return ms.ToArray();
    }

    /// <summary>10054: the live room takes this connection as its seat 1 (the room resends the battle state).</summary>
    void ReturnToBattle(ClientLink c, byte[] data)
    {
        var a = Player(c);
        if (a == null) return;
        var br = a.Room;
        if (br == null || br.Finished)
        {
            // Nothing to return to: the battle screen ends as a loss instead of waiting forever.
            c.SendMsg(MsgType.S2C_游戏失败, BattleState.游戏结束原因.玩家投降);
            return;
        }
        var old = br.Room.玩家状态[1].连接 as ClientLink;
        if (old != null && old != c) old.Battle = null;
        if (br.Room.当前阶段 == 游戏阶段.等待玩家加入阶段) br.Room.玩家状态[1].连接 = c;
        else if (old != c) br.Room.玩家重连(1, c);
        c.Battle = br;
        br.DisconnectedFor = 0;
    }

    /// <summary>10069: gives up the live room (the room's surrender).</summary>
    void AbandonBattle(ClientLink c, byte[] data)
    {
        var a = Player(c);
        if (a != null && a.Room != null && !a.Room.Finished && !a.Room.Surrendered) Surrender(a.Room, "abandoned");
    }

    /// <summary>Room closed: keep the replay, change the record, push 22, send the reward.</summary>
    void FinishRoom(BattleRoom br)
    {
        br.Finished = true;
        rooms.Remove(br);
        var a = br.Account;
        if (a.Room == br) a.Room = null;
        var seat = br.Room.玩家状态[1].连接 as ClientLink;
        if (seat != null && seat.Battle == br) seat.Battle = null;
        bool won = br.Room.游戏获胜方 == 1;
        KeepReplay(br);
        Log(string.Format("[GameServer] room of {0} closed: {1} ({2}, round {3})", a.Key, won ? "won" : "lost", br.Kind, br.Room.回合数));
        switch (br.Kind)
        {
            case BattleKind.PVE: FinishPve(br, won); break;
            case BattleKind.StarSea: FinishStarSea(br, won); break;
            case BattleKind.Ranked: FinishRanked(br, won); break;
            case BattleKind.Tournament: FinishTournament(br, won); break;
        }
    }

    void Send<T>(AccountRecord a, MsgType type, T body)
    {
        if (a.Link != null) a.Link.SendMsg(type, body);
    }

    /// <summary>
    /// 54 with 战斗类型 2 (新手剧情 1 for the first battle): a win counts on the level; the 1st, 2nd
    /// and 3rd win pay 首胜/两胜/三胜 money and cards; the level's last needed win counts in 总通关次数.
    /// </summary>
    void FinishPve(BattleRoom br, bool won)
    {
        var a = br.Account;
        var d = a.Data;
        var msg = new 消息_胜利奖励 { 战斗类型 = br.Battle.Tutorial ? (int)BattleState.BattleType.新手剧情 : PveBattleType, 是否获胜 = won };
        if (won)
        {
            var level = br.Level;
            int clearsBefore = Data.LevelClears(d);
            var lr = LevelRecord(d, br.Battle.War, br.Battle.Level);
            lr.胜利次数++;
            lr.小岛胜利次数++;
            d.总获胜次数++;
            List<int> cards = null;
            if (lr.胜利次数 == 1) { msg.金钱奖励 = level.首胜奖励金钱数; cards = level.首胜奖励卡牌编号; }
            else if (lr.胜利次数 == 2) { msg.金钱奖励 = level.两胜奖励金钱数; cards = level.两胜奖励卡牌编号; }
            else if (lr.胜利次数 == 3) { msg.金钱奖励 = level.三胜奖励金钱数; cards = level.三胜奖励卡牌编号; }
            if (lr.胜利次数 == level.完成所需通关次数) d.总通关次数++;
            d.金钱 += msg.金钱奖励;
            foreach (var id in cards ?? new List<int>())
            {
                if (id <= 0) continue;
                msg.卡牌奖励.Add(id);
                int dust = AddCard(d, id);
                if (dust > 0) msg.卡牌分解.Add(id);
            }
            int clearsAfter = Data.LevelClears(d);
            foreach (var w in Data.Wars)
                if (d.获取战役记录(w.编号) == null && w.解锁战役需通关数 > 0 && clearsBefore < w.解锁战役需通关数 && clearsAfter >= w.解锁战役需通关数
                    && !d.玩家新解锁战役.Contains(w.编号))
                    d.玩家新解锁战役.Add(w.编号);
            AddTaskProgress(a, 界面枚举.西服入门战役界面, 界面枚举.Neutral, 界面枚举.Order, 界面枚举.Chaos, 界面枚举.Eden, 界面枚举.Olden, 界面枚举.Frost);
        }
        AddTaskProgress(a, 界面枚举.PVE界面);
        PushRecord(a);
        Send(a, MsgType.S2C_胜利奖励, msg);
    }

    /// <summary>54 with 战斗类型 PVP积分 (3): 段位分数 moves by DBtools.比赛结果后计算分数 against an equal-rated opponent.</summary>
    void FinishRanked(BattleRoom br, bool won)
    {
        var a = br.Account;
        var d = a.Data;
        int delta = DBtools.比赛结果后计算分数(d.段位分数, d.段位分数, won, d.段位参赛次数);
        d.段位分数 = Math.Max(0, d.段位分数 + delta);
        d.段位参赛次数++;
        d.PVP次数++;
        if (won) { d.段位获胜场次++; d.PVP获胜次数++; d.总获胜次数++; }
        AddTaskProgress(a, 界面枚举.PVP, 界面枚举.天梯);
        d.段位历史最佳 = Math.Max(d.段位历史最佳, Tier(d.段位分数));
        int coins = won ? RankedWinCoins : RankedLossCoins;
        d.金钱 += coins;
        PushRecord(a);
        Send(a, MsgType.S2C_胜利奖励, new 消息_胜利奖励 { 战斗类型 = (int)BattleState.BattleType.PVP积分, 金钱奖励 = coins, 是否获胜 = won });
    }

    /// <summary>
    /// 55: a win pays TournamentWinCoins; a loss counts toward elimination. When the player is
    /// eliminated with wins, the day's record becomes claimable and 76 (赛事结果颁布) is pushed.
    /// </summary>
    void FinishTournament(BattleRoom br, bool won)
    {
        var a = br.Account;
        var d = a.Data;
        var t = Tournaments.FirstOrDefault(x => x.编号 == br.Battle.Tournament);
        var rec = TodayRecord(a, br.Battle.Tournament, true);
        if (won) { rec.获胜场次++; d.金钱 += TournamentWinCoins; d.总获胜次数++; }
        else rec.失败场次++;
        int limit = t == null ? 0 : t.淘汰失败次数;
        bool eliminated = limit > 0 && rec.失败场次 >= limit;
        bool claimable = eliminated && rec.获胜场次 > 0 && rec.状态 == 0;
        if (claimable) rec.状态 = 1;
        UpdateRanks(br.Battle.Tournament);
        Send(a, MsgType.S2C_推送玩家赛事记录, a.TournamentRecords);
        PushRecord(a);
        Send(a, MsgType.S2C_赛事胜利奖励, new 消息_赛事胜利奖励
        {
            奖励数量 = won ? TournamentWinCoins : 0, 是否获胜 = won, 剩余负场 = Math.Max(0, limit - rec.失败场次), 关卡奖励类型 = 奖励类型._金币_,
            赛事编号 = br.Battle.Tournament, 已胜利场次 = rec.获胜场次,
        });
        if (claimable) Send(a, MsgType.S2C_赛事结果颁布, br.Battle.Tournament);
    }

    /// <summary>56: a win clears the level and pays its 奖励数量 of its 关卡奖励类型; a loss bans the deck's races.</summary>
    void FinishStarSea(BattleRoom br, bool won)
    {
        var a = br.Account;
        var d = a.Data;
        var level = br.StarSeaLevel;
        if (won)
        {
            if (!d.远征星海已通关关卡编号.Contains(br.Battle.StarSeaIndex)) d.远征星海已通关关卡编号.Add(br.Battle.StarSeaIndex);
            if (level.关卡奖励类型 == 奖励类型._钻石_) d.钻石 += level.奖励数量; else d.金钱 += level.奖励数量;
            d.总获胜次数++;
        }
        else
        {
            var deck = d.套牌列表[Math.Min(Math.Max(0, br.Battle.DeckIndex), d.套牌列表.Count - 1)];
            foreach (var race in new[] { deck.种族1, deck.种族2 })
                if (race > 0 && !d.远征星海无法使用的种族.Contains(race)) d.远征星海无法使用的种族.Add(race);
        }
        PushRecord(a);
        Send(a, MsgType.S2C_远征星海胜利奖励, new 消息_远征星海胜利奖励
        {
            奖励数量 = won ? level.奖励数量 : 0, 是否获胜 = won, 无法使用的种族 = new List<int>(d.远征星海无法使用的种族), 关卡奖励类型 = level.关卡奖励类型,
        });
    }

    // ------------------------------------------------------------------ tournaments

    玩家赛事记录 TodayRecord(AccountRecord a, int tournament, bool create)
    {
        var now = DateTime.Now;
        var rec = a.TournamentRecords.FirstOrDefault(r => r.赛事ID == tournament && r.参赛年份 == now.Year && r.参赛月份 == now.Month && r.参赛日期 == now.Day);
        if (rec == null && create)
        {
            rec = new 玩家赛事记录 { uid = (ulong)a.TournamentRecords.Count + 1, 赛事ID = tournament, 参赛年份 = now.Year, 参赛月份 = now.Month, 参赛日期 = now.Day };
            a.TournamentRecords.Add(rec);
        }
        return rec;
    }

    /// <summary>Today's records of a tournament over all accounts, most wins first.</summary>
    List<KeyValuePair<AccountRecord, 玩家赛事记录>> Standings(int tournament)
    {
        return accounts.Values.Where(x => x.Data != null)
            .Select(x => new KeyValuePair<AccountRecord, 玩家赛事记录>(x, TodayRecord(x, tournament, false)))
            .Where(p => p.Value != null).OrderByDescending(p => p.Value.获胜场次).ThenBy(p => p.Value.失败场次).ThenBy(p => p.Key.PlayerId).ToList();
    }

    void UpdateRanks(int tournament)
    {
        var s = Standings(tournament);
        var t = Tournaments.FirstOrDefault(x => x.编号 == tournament);
        for (int i = 0; i < s.Count; i++)
        {
            s[i].Value.名次 = i + 1;
            var prize = Prize(t, i + 1);
            s[i].Value.名次等级说明 = prize == null ? null : prize.名次等级说明;
        }
    }

    static 赛事奖励 Prize(赛事 t, int rank)
    {
        return t == null || t.名次奖励 == null ? null : t.名次奖励.FirstOrDefault(p => rank <= p.最低名次);
    }

    /// <summary>72: today's record of the tournament (状态 0 not yet, 1 claimable, 2 claimed).</summary>
    void TournamentReward(ClientLink c, byte[] data)
    {
        int id = Read<int>(data);
        var a = Player(c);
        if (a == null) return;
        UpdateRanks(id);
        c.SendMsg(MsgType.S2C_查询玩家赛事奖励结果, TodayRecord(a, id, false) ?? new 玩家赛事记录 { 赛事ID = id });
    }

    /// <summary>73: the top three of today by wins.</summary>
    void TopThree(ClientLink c, byte[] data)
    {
        int id = Read<int>(data);
        var s = Standings(id).Take(3).ToList();
        c.SendMsg(MsgType.S2C_查询赛事前三名奖励结果, new 消息_查询赛事前三名奖励结果
        {
            查询结果 = 0, 赛事编号 = id, 前三名玩家名字列表 = s.Select(p => p.Key.Data.名称).ToList(), 前三名玩家胜场数 = s.Select(p => p.Value.获胜场次).ToList(),
        });
    }

    /// <summary>74: today's standings (names and wins) and the player's wins.</summary>
    void TournamentRankList(ClientLink c, byte[] data)
    {
        int id = Read<int>(data);
        var a = Player(c);
        if (a == null) return;
        var s = Standings(id).Take(50).ToList();
        var mine = TodayRecord(a, id, false);
        c.SendMsg(MsgType.S2C_查询赛事排行榜结果, new 消息_查询赛事排行榜结果
        {
            查询结果 = 0, 赛事编号 = id, 胜场数 = mine == null ? 0 : mine.获胜场次,
            玩家名字列表 = s.Select(p => p.Key.Data.名称).ToList(), 玩家胜场数 = s.Select(p => p.Value.获胜场次).ToList(),
        });
    }

    /// <summary>75: a claimable record pays its rank's 名次奖励 (money, crystal, fixed cards) and becomes claimed; 23 and 22 follow.</summary>
    void ClaimTournamentReward(ClientLink c, byte[] data)
    {
        int id = Read<int>(data);
        var a = Player(c);
        if (a == null) return;
        var reply = new 消息_获得赛事奖励();
        var t = Tournaments.FirstOrDefault(x => x.编号 == id);
        UpdateRanks(id);
        var rec = TodayRecord(a, id, false);
        if (rec != null && rec.状态 == 1)
        {
            var prize = Prize(t, rec.名次);
            var got = new 玩家赛事奖励 { 赛事编号 = id, 赛事名称 = t == null ? "" : t.名称, 赛事日期 = DateTime.Today, 名次等级说明 = rec.名次等级说明 };
            if (prize != null)
            {
                a.Data.金钱 += prize.金钱;
                a.Data.水晶 += prize.水晶;
                got.金钱 = prize.金钱;
                rec.金钱 = prize.金钱;
                rec.水晶 = prize.水晶;
                foreach (var card in prize.固定卡牌 ?? new List<int>()) AddCard(a.Data, card);
                if (prize.固定卡牌 != null && prize.固定卡牌.Count > 0) got.卡牌编号1 = rec.卡牌1 = prize.固定卡牌[0];
            }
            rec.状态 = 2;
            reply.所有奖励.Add(got);
        }
        c.SendMsg(MsgType.S2C_获得赛事奖励, reply);
        if (reply.所有奖励.Count > 0)
        {
            c.SendMsg(MsgType.S2C_推送玩家赛事记录, a.TournamentRecords);
            PushRecord(a);
        }
    }

    // ------------------------------------------------------------------ 远征星海

    /// <summary>77 (结果 0): banned races, cleared level indexes and the levels; a refresh (10066) makes new levels and clears both lists (22).</summary>
    void EnterStarSea(ClientLink c, bool refresh)
    {
        var a = Player(c);
        if (a == null) return;
        var d = a.Data;
        if (refresh || a.StarSea == null)
        {
            a.StarSea = Data.MakeStarSea(Rng, StarSeaLevelCount);
            if (refresh)
            {
                d.远征星海已通关关卡编号.Clear();
                d.远征星海无法使用的种族.Clear();
            }
        }
        d.远征星海进入时间 = DateTime.Now;
        c.SendMsg(MsgType.S2C_请求进入远征星海结果, new 消息_请求进入远征星海结果(0, new List<int>(d.远征星海无法使用的种族), new List<int>(d.远征星海已通关关卡编号), a.StarSea));
        if (refresh) PushRecord(a);
    }

    /// <summary>78: 1 for an uncleared level whose earlier levels are cleared, with a 30-card deck of two races none banned.</summary>
    void ChallengeStarSea(ClientLink c, byte[] data)
    {
        var m = Read<消息_请求挑战远征星海>(data);
        var a = Player(c);
        if (a == null) return;
        var d = a.Data;
        if (a.StarSea == null) a.StarSea = Data.MakeStarSea(Rng, StarSeaLevelCount);
        int i = m.关卡编号;
        var deck = m.使用套牌编号 >= 0 && m.使用套牌编号 < d.套牌列表.Count ? d.套牌列表[m.使用套牌编号] : null;
        bool ok = i >= 0 && i < a.StarSea.Count && !d.远征星海已通关关卡编号.Contains(i)
            && d.远征星海已通关关卡编号.Count >= a.StarSea[i].挑战需完成的关卡数量
            && deck != null && deck.Deck.Count == 30 && deck.种族2 > 0
            && !d.远征星海无法使用的种族.Contains(deck.种族1) && !d.远征星海无法使用的种族.Contains(deck.种族2)
            && (a.Room == null || a.Room.Finished);
        if (ok)
        {
            a.Match = null;
            a.Pending = new PendingBattle { Kind = BattleKind.StarSea, StarSeaIndex = i, DeckIndex = m.使用套牌编号 };
        }
        c.SendMsg(MsgType.S2C_请求挑战远征星海结果, new 消息_请求挑战远征星海结果(ok ? 1 : 0, 0, i));
    }

    // ------------------------------------------------------------------ replays

    void KeepReplay(BattleRoom br)
    {
        var r = br.Room.战斗录像;
        if (r == null || r.玩家信息 == null) return;   // the room never started (no one joined)
        r.ID = ++nextReplayId;
        int sum = br.Kind == BattleKind.Ranked || br.Kind == BattleKind.Tournament ? 2 * br.ScoreBefore : 0;
        // The client reads the reply to 10068 first as an int (field 1 = 双方分数和); 2 means "not found".
        r.双方分数和 = sum == 2 ? 3 : sum;
        replays.Add(r);
        while (replays.Count > MaxReplays) replays.RemoveAt(0);
    }

    /// <summary>79: every kept replay's ID, 录像时间, 玩家信息 and 双方分数和 (no rounds).</summary>
    void ReplayList(ClientLink c, byte[] data)
    {
        var cache = new 战斗录像缓存();
        foreach (var r in replays)
            cache.战斗录像列表.Add(new 战斗录像存档 { ID = r.ID, 录像时间 = r.录像时间, 玩家信息 = r.玩家信息, 双方分数和 = r.双方分数和 });
        c.SendMsg(MsgType.S2C_请求录像列表结果, cache);
    }

    /// <summary>80: the whole 战斗录像存档, or root int 2 if unknown (or too big for one frame).</summary>
    void ReplayData(ClientLink c, byte[] data)
    {
        long id = Read<long>(data);
        var r = replays.FirstOrDefault(x => x.ID == id);
        if (r != null && Serialize(r).Length <= 65533) c.SendMsg(MsgType.S2C_请求录像数据结果, r);
        else c.SendMsg(MsgType.S2C_请求录像数据结果, 2);
    }

    internal void KeepBattleLog(string name, string text)
    {
        battleLogs.Add(name + Environment.NewLine + text);
        while (battleLogs.Count > 20) battleLogs.RemoveAt(0);
        Log("[GameServer] battle log " + name + " (" + (text ?? "").Length + " chars)");
    }
}
