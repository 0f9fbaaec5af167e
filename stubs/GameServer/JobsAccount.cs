// Stand-in for the game's server: account requests. Register, login (the UC session id is the
// account; the player data is pushed after a successful login, as Title expects), character
// creation from the project's 生成新手数据, player-data query, reconnect handshake, heartbeat,
// bulletin and compensation, login bulletin and daily login reward, tutorial step, red dots, rank
// list, GM login.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ixlabex;
using ProtoBuf;

public partial class GameServer
{
    /// <summary>Rank tiers sent as 段位设置: tier i+1 while the score is below its 分数 (the last is open-ended).</summary>
    public List<系统段位> RankTiers = Enumerable.Range(1, 10).Select(i => new 系统段位 { 段位 = i, 分数 = i < 10 ? 500 + i * 100 : 100000 }).ToList();

    /// <summary>The bulletin sent for C2S_查询公告信息.</summary>
    public string Bulletin = "欢迎来到游戏服务器（本地替身）";

    /// <summary>Compensations each account receives once, applied when sent (26).</summary>
    public List<补偿消息> Compensations = new List<补偿消息> { new 补偿消息("开服补偿", 100, 0, 0) { 补偿编号 = 1 } };

    /// <summary>The login bulletin (28) answered to every C2S_查询登录信息; empty sends none.</summary>
    public string LoginBulletin = "每日首次登录可领取金币奖励";

    /// <summary>Coins of the daily login reward (27, first C2S_查询登录信息 of a calendar day).</summary>
    public int DailyLoginCoins = 100;

    /// <summary>Money a new character starts with besides 生成新手数据's values.</summary>
    public int StartCoins = 500, StartDiamonds = 100, StartCrystal = 100;

    readonly Dictionary<string, string> registered = new Dictionary<string, string>();

    void RegisterAccountJobs()
    {
        On(MsgType.C2S_账号注册, Register);
        On(MsgType.C2S_账号登录, Login);
        On(MsgType.C2S_查询玩家数据, (c, d) => c.SendMsg(MsgType.S2C_查询玩家数据结果, PlayerDataReply(c)));
        On(MsgType.C2S_创建角色, CreateCharacter);
        On(MsgType.C2S_重连握手, Handshake);
        On(MsgType.C2S_心跳检测消息响应, (c, d) => { });
        On(MsgType.C2S_查询公告信息, BulletinAndCompensation);
        On(MsgType.C2S_查询登录信息, DailyLogin);
        On(MsgType.C2S_去掉战役红点, (c, d) => Change(c, a => a.Data.玩家新解锁战役.Clear()));
        On(MsgType.C2S_玩家历程推进, (c, d) => { int step = Read<消息_查看新套牌>(d).cardId; Change(c, a => a.Data.玩家历程 = step); });
        On(MsgType.C2S_查看新卡牌, (c, d) => { int id = Read<消息_查看新套牌>(d).cardId; Change(c, a => a.Data.新卡列表.RemoveAll(x => x == id)); });
        On(MsgType.C2S_查询排行榜, (c, d) => RankList(c, d, MsgType.S2C_查询排行榜结果));
        On(MsgType.C2S_查询PVP排行榜, (c, d) => RankList(c, d, MsgType.S2C_查询PVP排行榜结果));
        On(MsgType.C2S_切换服务器成功, (c, d) => { });
    }

    /// <summary>A record change with no reply of its own: apply it, then push 22.</summary>
    void Change(ClientLink c, Action<AccountRecord> change)
    {
        var a = Player(c);
        if (a == null) return;
        change(a);
        PushRecord(a);
    }

    static string Base64(玩家存档数据 d)
    {
        var ms = new MemoryStream();
        Serializer.Serialize(ms, d);
        return Convert.ToBase64String(ms.ToArray());
    }

    public int Tier(int score)
    {
        for (int i = 0; i < RankTiers.Count; i++) if (score < RankTiers[i].分数) return i + 1;
        return RankTiers.Count;
    }

    // ------------------------------------------------------------------ register / login

    /// <summary>15: the form's checks again (account 3-16 of A-Z 0-9 _, a password hash, an e-mail), unique account.</summary>
    void Register(ClientLink c, byte[] data)
    {
        var m = Read<消息_账号注册>(data);
        注册账号结果 r;
        string acc = m.账号 ?? "";
        if (acc.Length < 3 || acc.Length > 16) r = 注册账号结果.账号长度错误;
        else if (!Regex.IsMatch(acc, "^[A-Za-z0-9_]+$")) r = 注册账号结果.账号含有非法字符;
        else if (string.IsNullOrEmpty(m.密码) || m.密码.Length < 6) r = 注册账号结果.密码长度错误;
        else if (m.游戏大版本号 != ixlabex.Global.游戏大版本号 || m.游戏中版本号 != ixlabex.Global.游戏中版本号) r = 注册账号结果.版本错误;
        else if (string.IsNullOrEmpty(m.电子邮件) || !m.电子邮件.Contains("@") || !m.电子邮件.Contains(".")) r = 注册账号结果.邮件地址格式错误;
        else if (registered.ContainsKey(acc.ToUpper())) r = 注册账号结果.账号已被占用;
        else { registered[acc.ToUpper()] = m.密码; r = 注册账号结果.成功; }
        c.SendMsg(MsgType.S2C_账号注册结果, (int)r);
    }

    /// <summary>16 (0) then the unasked 18: 新账号 without a character, else the record.</summary>
    void Login(ClientLink c, byte[] data)
    {
        var m = Read<消息_账号登录>(data);
        if (string.IsNullOrEmpty(m.账号)) { c.SendMsg(MsgType.S2C_账号登录结果, (int)登录账号结果.账号长度错误); return; }
        if (m.游戏大版本号 != ixlabex.Global.游戏大版本号 || m.游戏中版本号 != ixlabex.Global.游戏中版本号)
        {
            c.SendMsg(MsgType.S2C_账号登录结果, (int)登录账号结果.版本错误);
            return;
        }
        var a = FindAccount(m.账号);
        if (a == null)
        {
            a = new AccountRecord { Key = m.账号 };
            accounts[a.Key] = a;
        }
        Bind(a, c);
        a.Token = Guid.NewGuid().ToString("N");
        c.SendMsg(MsgType.S2C_账号登录结果, (int)登录账号结果.成功);
        c.SendMsg(MsgType.S2C_查询玩家数据结果, PlayerDataReply(c));
        if (a.Data != null) DailyReset(a);
    }

    /// <summary>18 for the connection's account: 新账号, 成功, 有旧数据 (a room to return to), or 认证码错误 if not logged in.</summary>
    消息_查询玩家数据结果 PlayerDataReply(ClientLink c)
    {
        var a = c.Account;
        if (a == null) return new 消息_查询玩家数据结果((int)查询玩家数据结果.认证码错误);
        if (a.Data == null) return new 消息_查询玩家数据结果((int)查询玩家数据结果.新账号);
        int result = a.Room != null && !a.Room.Finished ? (int)查询玩家数据结果.有旧数据 : (int)查询玩家数据结果.成功;
        return new 消息_查询玩家数据结果(result, a.PlayerId, Base64(a.Data), 0, c.LocalAddress)
        {
            段位设置 = RankTiers,
            玩家每次可购买活力点数量 = ixlabex.Global.玩家每次可购买活力点数量,
            玩家每次购买活力点的价格 = ixlabex.Global.玩家每次购买活力点的价格,
            玩家每日可购买活力点的次数 = ixlabex.Global.玩家每日可购买活力点的次数,
        };
    }

    // ------------------------------------------------------------------ character

    /// <summary>
    /// 19: 0 with the new record made by 生成新手数据(name, StarterDeck) plus the start money and
    /// campaign 1 opened; 1 bad name, 2 a character exists, 3 name taken, 4 sensitive word,
    /// 5 no starter deck (card data missing), 6 not logged in.
    /// </summary>
    void CreateCharacter(ClientLink c, byte[] data)
    {
        var m = Read<消息_创建角色>(data);
        var a = c.Account;
        string name = (m.角色名称 ?? "").Trim();
        Func<int, string, 消息_创建角色结果> fail = (r, s) => new 消息_创建角色结果(r, s);
        消息_创建角色结果 reply;
        if (a == null) reply = fail(6, "尚未登录");
        else if (a.Data != null) reply = fail(2, "角色已存在");
        else if (name.Length < 1 || name.Length > 12) reply = fail(1, "角色名长度不正确");
        else if (accounts.Values.Any(x => x.Data != null && x.Data.名称 == name)) reply = fail(3, "角色名已被使用");
        else if (Data.HasSensitiveWord(name)) reply = fail(4, "角色名含有敏感词汇");
        else if (StarterDeck.Length < 30) reply = fail(5, "服务器缺少卡牌数据");
        else
        {
            var d = new 玩家存档数据();
            d.生成新手数据(name, StarterDeck);
            d.金钱 = StartCoins;
            d.钻石 = StartDiamonds;
            d.水晶 = StartCrystal;
            d.角色创建时间 = d.角色等级变化时间 = DateTime.Now;
            d.当前战役 = 1;
            var deck = d.套牌列表[0];
            Data.DeckRaces(deck);
            deck.可用 = deck.Deck.Count >= 30;
            deck.战斗力 = Data.DeckPower(deck.Deck, deck.战斗力);
            if (Data.War(1) != null) d.战役记录列表.Add(new 玩家战役记录 { 战役编号 = 1, 解锁状态 = 2 });
            UnlockTasks(d);
            a.Data = d;
            a.PlayerId = ++nextPlayerId;
            DailyReset(a);
            reply = new 消息_创建角色结果(0, "", a.PlayerId, Base64(d)) { 段位设置 = RankTiers };
            Log("[GameServer] " + c + " created character " + name + " (player " + a.PlayerId + ")");
        }
        c.SendMsg(MsgType.S2C_创建角色结果, reply);
    }

    // ------------------------------------------------------------------ reconnect handshake

    /// <summary>
    /// 17: the player id names the account (its token must match if the client sends one): 0 with
    /// a new token and the connection takes the account over; 3 (server restarted) for an unknown
    /// player, 4 for a wrong token.
    /// </summary>
    void Handshake(ClientLink c, byte[] data)
    {
        var m = Read<消息_重连握手数据>(data);
        var a = FindAccount(m.玩家ID);
        int result;
        if (a == null) result = 3;
        else if (!string.IsNullOrEmpty(m.会话令牌) && m.会话令牌 != a.Token) result = 4;
        else
        {
            Bind(a, c);
            a.Token = Guid.NewGuid().ToString("N");
            result = 0;
        }
        c.SendMsg(MsgType.S2C_重连握手结果, new 消息_重连握手结果数据(result == 0 ? a.Token : "", result));
    }

    // ------------------------------------------------------------------ bulletin, compensation, daily reward

    /// <summary>25 (the bulletin) and 26 (compensations not yet given to this account, applied now; 22 if any).</summary>
    void BulletinAndCompensation(ClientLink c, byte[] data)
    {
        var a = Player(c);
        if (a == null) return;
        var notice = new 消息_查询公告信息结果();
        if (!string.IsNullOrEmpty(Bulletin)) notice.noticeList.Add(new 公告信息(Bulletin, 60, DateTime.Today, DateTime.Today.AddDays(1)));
        c.SendMsg(MsgType.S2C_推送公告信息, notice);
        var comp = new 消息_查询补偿物品结果();
        foreach (var x in Compensations)
        {
            if (!a.CompensationsTaken.Add(x.补偿编号)) continue;
            a.Data.金钱 += x.Coin;
            a.Data.钻石 += x.Diamond;
            if (x.CardId > 0) AddCard(a.Data, x.CardId);
            comp.msgList.Add(x);
        }
        comp.是否有补偿 = comp.msgList.Count > 0;
        c.SendMsg(MsgType.S2C_推送补偿物品, comp);
        if (comp.是否有补偿) PushRecord(a);
    }

    /// <summary>28 (LoginBulletin), then 27 with DailyLoginCoins on the first query of a calendar day (then 22).</summary>
    void DailyLogin(ClientLink c, byte[] data)
    {
        var a = Player(c);
        if (a == null) return;
        if (!string.IsNullOrEmpty(LoginBulletin)) c.SendMsg(MsgType.S2C_登录系统公告, new 消息_登录系统公告 { 内容 = LoginBulletin });
        DailyReset(a);
        if (a.LastLoginReward.Date == DateTime.Today || DailyLoginCoins <= 0) return;
        a.LastLoginReward = DateTime.Today;
        a.Data.金钱 += DailyLoginCoins;
        AddTaskProgress(a, 界面枚举.公告界面);
        c.SendMsg(MsgType.S2C_查询登录信息结果, new 消息_获得奖励 { 金钱 = DailyLoginCoins, 奖励标题 = "每日登录奖励", 奖励说明 = "今日登录获得金币" });
        PushRecord(a);
    }

    /// <summary>New calendar day: daily tasks and the stamina purchase count start again.</summary>
    void DailyReset(AccountRecord a)
    {
        var d = a.Data;
        if (d.上次每日任务刷新时间.Date != DateTime.Today)
        {
            d.上次每日任务刷新时间 = DateTime.Today;
            foreach (var t in Data.Tasks.Where(t => t.TaskType == 任务类型.每日任务))
            {
                d.玩家已完成多次任务.Remove(t.TaskId);
                d.玩家任务完成进度.Remove(t.TaskId);
            }
            d.玩家已完成每日任务.Clear();
        }
        if (d.上次购买活力点的时间.Date != DateTime.Today) d.已购买活力点的次数 = 0;
    }

    // ------------------------------------------------------------------ rank list

    /// <summary>47/48: every character by 段位分数 (title 0) or by total wins (other titles), top 20; 段位 carries that score.</summary>
    void RankList(ClientLink c, byte[] data, MsgType reply)
    {
        var m = Read<消息_查询排行榜>(data);
        var a = Player(c);
        if (a == null) return;
        Func<玩家存档数据, int> key = d => m.titleIndex == 0 ? d.段位分数 : d.总获胜次数;
        var all = accounts.Values.Where(x => x.Data != null).OrderByDescending(x => key(x.Data)).ThenBy(x => x.PlayerId).ToList();
        var list = new List<排行榜>();
        for (int i = 0; i < all.Count && i < 20; i++)
            list.Add(new 排行榜(i + 1, all[i].PlayerId, all[i].Data.名称, key(all[i].Data)));
        var me = new 排行榜(all.IndexOf(a) + 1, a.PlayerId, a.Data.名称, key(a.Data));
        c.SendMsg(reply, new 消息_查询排行榜结果(me, list));
    }

    // ------------------------------------------------------------------ GM port

    /// <summary>GM_账号登录结果: 1 only for GmAccount with MD5(MD5(GmPassword)); 账号不存在 / 密码错误 otherwise.</summary>
    void GmLogin(ClientLink c, byte[] data)
    {
        var m = Read<消息_GM账号登录>(data);
        GM账号登录结果 r;
        if (string.IsNullOrEmpty(GmAccount) || string.IsNullOrEmpty(GmPassword) || m.账号 != GmAccount) r = GM账号登录结果.账号不存在;
        else if (!string.Equals(m.密码, Utils.GetMd5(Utils.GetMd5(GmPassword)), StringComparison.Ordinal)) r = GM账号登录结果.密码错误;
        else r = GM账号登录结果.成功;
        c.GmLoggedIn = r == GM账号登录结果.成功;
        c.SendMsg(MsgType.GM_账号登录结果, (int)r);
        Log("[GameServer] " + c + " GM login " + m.账号 + ": " + r);
    }
}
