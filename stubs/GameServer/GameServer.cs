// Stand-in for the game's server, which is not in the repository and is not rebuilt. It listens on
// 127.0.0.1 only (the gate port and the GM port), speaks the project's framing through LinkInClient
// (the constructor that takes an accepted socket), keeps one in-memory record per account (a
// 玩家存档数据 made by the project's own 生成新手数据) and hosts the project's own battle rooms
// (BattleStateServer) with the room's AI at seat 0. Nothing persists between runs.
//
// This file: listening, connections, dispatch, accounts, timers. The requests are answered in
// JobsAccount.cs, JobsLobby.cs and JobsBattle.cs; GameData.cs loads the data files.
//
// Time: Tick(dt) never blocks and measures time only with dt (rooms, stamina, match countdowns,
// heartbeats), so a test can drive it on a simulated clock. Calendar dates (daily resets, the
// tournament record date the client compares with DateTime.Now) use the wall-clock date.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using ixlabex;
using ProtoBuf;

public partial class GameServer
{
    // ------------------------------------------------------------------ settings

    /// <summary>Address the server binds and names in its replies.</summary>
    public const string LoopbackAddress = "127.0.0.1";

    /// <summary>Gate port (client connection); 0 binds a free port.</summary>
    public int GatePort { get; private set; }
    /// <summary>GM tool port; 0 binds a free port, -1 disables it.</summary>
    public int GmPort { get; private set; }

    /// <summary>
    /// The only GM account accepted on the GM port and its plain password. Taken from the
    /// environment variables GM_ACCOUNT and GM_PASSWORD; with either unset every GM login is
    /// refused (there is no built-in account).
    /// </summary>
    public string GmAccount = Environment.GetEnvironmentVariable("GM_ACCOUNT");
    public string GmPassword = Environment.GetEnvironmentVariable("GM_PASSWORD");

    /// <summary>Seconds a match search takes before the room's AI is found as opponent.</summary>
    public float MatchSearchSeconds = 3f;
    /// <summary>Seconds a matched player has to send the ready message (then 52 战前准备超时).</summary>
    public float ReadyTimeoutSeconds = 60f;
    /// <summary>Seconds between heartbeats (24) to logged-in clients; 0 or less sends none.</summary>
    public float HeartbeatSeconds = 30f;
    /// <summary>Seconds a battle may wait for its disconnected player before it is surrendered.</summary>
    public float AbandonedRoomSeconds = 300f;
    /// <summary>Number of 远征星海 levels sent (must not exceed the screen's slots).</summary>
    public int StarSeaLevelCount = 3;
    /// <summary>Replays kept (newest first out when full).</summary>
    public int MaxReplays = 50;
    /// <summary>Random source for packs, the black market, AI decks and 远征星海 levels.</summary>
    public Random Rng = new Random();
    /// <summary>Receives one line per request and per notable event.</summary>
    public Action<string> Log = Console.WriteLine;

    /// <summary>Cards, levels and the client's JSON configs, loaded by Start.</summary>
    public readonly GameData Data = new GameData();

    /// <summary>
    /// The 30 cards every new character starts with (picked by GameData.MakeStarterDeck at Start;
    /// may be replaced before characters are created).
    /// </summary>
    public int[] StarterDeck { get { return Data.StarterDeck; } set { Data.StarterDeck = value ?? new int[0]; } }

    // ------------------------------------------------------------------ state (read access for tests)

    public IReadOnlyDictionary<string, AccountRecord> Accounts { get { return accounts; } }
    public IReadOnlyList<ClientLink> Links { get { return links; } }
    public IReadOnlyList<BattleRoom> Rooms { get { return rooms; } }
    public IReadOnlyList<战斗录像存档> Replays { get { return replays; } }
    /// <summary>Logs the rooms wrote through DBtools.WriteLogFile, newest last.</summary>
    public IReadOnlyList<string> BattleLogs { get { return battleLogs; } }
    public bool Running { get; private set; }

    public AccountRecord FindAccount(string key)
    {
        AccountRecord a;
        return key != null && accounts.TryGetValue(key, out a) ? a : null;
    }

    public AccountRecord FindAccount(ulong playerId)
    {
        foreach (var a in accounts.Values) if (a.PlayerId == playerId && a.Data != null) return a;
        return null;
    }

    // ------------------------------------------------------------------ types

    /// <summary>One account: the UC session id is its key; Data is null until a character exists.</summary>
    public class AccountRecord
    {
        public string Key;
        public ulong PlayerId;
        public 玩家存档数据 Data;
        public string Token;
        /// <summary>The connection the account is logged in on (null while offline).</summary>
        public ClientLink Link;
        /// <summary>Tournament records (not part of 玩家存档数据); pushed with 23.</summary>
        public List<玩家赛事记录> TournamentRecords = new List<玩家赛事记录>();
        /// <summary>The battle the next C2S_进入房间 starts.</summary>
        public PendingBattle Pending;
        /// <summary>The live room the player sits in (seat 1).</summary>
        public BattleRoom Room;
        /// <summary>A ranked or tournament match being searched or waiting for ready.</summary>
        public MatchState Match;
        /// <summary>The 远征星海 levels offered now (indexes are the client's 关卡编号).</summary>
        public List<活动特殊关卡> StarSea;
        public HashSet<int> CompensationsTaken = new HashSet<int>();
        public DateTime LastLoginReward;
        public float StaminaTimer;
        public float BlackMarketTimer;
        public bool BlackMarketStocked;
        /// <summary>Set by the shop's GM button (C2S_临时解锁卡包): every pack may be bought.</summary>
        public bool UnlockAllPacks;
        public int OrderCount;
    }

    public enum BattleKind { PVE, StarSea, Ranked, Tournament }

    public class PendingBattle
    {
        public BattleKind Kind;
        public int DeckIndex;
        public int War, Level;          // PVE
        public bool Tutorial;           // PVE: the account's first battle (campaign 1 level 1)
        public int StarSeaIndex;        // 远征星海
        public int Tournament;          // tournament 编号
    }

    public class MatchState
    {
        public BattleKind Kind;          // Ranked or Tournament
        public int Tournament;
        public int DeckIndex;
        public bool Matched;
        public float Timer;
    }

    /// <summary>A hosted BattleStateServer: the AI at seat 0, the account's connection at seat 1.</summary>
    public class BattleRoom
    {
        public BattleStateServer Room;
        public PendingBattle Battle;
        public AccountRecord Account;
        public 关卡 Level;
        public 活动特殊关卡 StarSeaLevel;
        public int ScoreBefore;
        public float DisconnectedFor;
        public bool Surrendered;
        public bool Finished;
        public BattleKind Kind { get { return Battle.Kind; } }
    }

    /// <summary>
    /// Every accepted socket. The room's seat 1 is this same link: the room sends through its
    /// SendMsg (to the real socket) and reads the battle messages queued here by the dispatcher
    /// through RecvBattleMsg. MsgType.none queued here tells the room its player is gone.
    /// </summary>
    public class ClientLink : LinkInClient
    {
        public readonly int Id;
        public readonly bool IsGm;
        public AccountRecord Account;
        public BattleRoom Battle;
        public bool GmLoggedIn;
        readonly Queue<KeyValuePair<MsgType, byte[]>> battleQueue = new Queue<KeyValuePair<MsgType, byte[]>>();
        readonly string localAddress;

        public ClientLink(Socket socket, int id, bool gm) : base(socket)
        {
            Id = id;
            IsGm = gm;
            try { localAddress = ((IPEndPoint)socket.LocalEndPoint).Address.ToString(); }
            catch (Exception) { localAddress = LoopbackAddress; }
        }

        /// <summary>This machine's address as the client connected to it (what it compares with).</summary>
        public string LocalAddress { get { return localAddress; } }

        public void QueueBattle(MsgType type, byte[] data)
        {
            battleQueue.Enqueue(new KeyValuePair<MsgType, byte[]>(type, data ?? new byte[0]));
        }

        public override MemoryStream RecvBattleMsg(out MsgType type, out bool hasmsg)
        {
            type = MsgType.none;
            hasmsg = battleQueue.Count > 0;
            if (!hasmsg) return null;
            var m = battleQueue.Dequeue();
            type = m.Key;
            return new MemoryStream(m.Value);
        }

        /// <summary>The socket is gone: disposed, invalidated, or closed by the peer.</summary>
        public bool Closed
        {
            get
            {
                var s = baseSocket;
                if (s == null || !isValid) return true;
                try { return s.Poll(0, SelectMode.SelectRead) && s.Available == 0; }
                catch (Exception) { return true; }
            }
        }

        public override string ToString() { return "#" + Id + (Account != null ? "(" + Account.Key + ")" : ""); }
    }

    // ------------------------------------------------------------------ fields

    readonly Dictionary<string, AccountRecord> accounts = new Dictionary<string, AccountRecord>();
    readonly List<ClientLink> links = new List<ClientLink>();
    readonly List<BattleRoom> rooms = new List<BattleRoom>();
    readonly List<战斗录像存档> replays = new List<战斗录像存档>();
    readonly List<string> battleLogs = new List<string>();
    readonly Dictionary<MsgType, Action<ClientLink, byte[]>> handlers = new Dictionary<MsgType, Action<ClientLink, byte[]>>();
    TcpListener gateListener, gmListener;
    int nextLinkId;
    ulong nextPlayerId = 10000;
    long nextReplayId;
    float heartbeatTimer;
    long heartbeatCount;

    /// <summary>The five codes the room reads from a seat (S2C_游戏失败 is the surrender request).</summary>
    static readonly HashSet<MsgType> BattleCodes = new HashSet<MsgType>
    {
        MsgType.C2S_使用卡牌, MsgType.C2S_申请烧卡, MsgType.C2S_结束部署, MsgType.C2S_进入房间, MsgType.S2C_游戏失败,
    };

    /// <param name="gatePort">gate port; -1 takes ixlabex.Global.GATE_SERVER_PORT, 0 a free port</param>
    /// <param name="gmPort">GM port; -1 takes ixlabex.Global.GM管理端口, 0 a free port</param>
    public GameServer(int gatePort = -1, int gmPort = -1)
    {
        GatePort = gatePort < 0 ? ixlabex.Global.GATE_SERVER_PORT : gatePort;
        GmPort = gmPort < 0 ? ixlabex.Global.GM管理端口 : gmPort;
        RegisterAccountJobs();
        RegisterLobbyJobs();
        RegisterBattleJobs();
    }

    void On(MsgType type, Action<ClientLink, byte[]> handler) { handlers[type] = handler; }

    // ------------------------------------------------------------------ host API

    /// <summary>Loads the data files and binds 127.0.0.1 on the gate and GM ports.</summary>
    public void Start()
    {
        if (Running) return;
        Data.Load(this);
        gateListener = new TcpListener(IPAddress.Parse(LoopbackAddress), GatePort);
        gateListener.Start();
        GatePort = ((IPEndPoint)gateListener.LocalEndpoint).Port;
        gmListener = new TcpListener(IPAddress.Parse(LoopbackAddress), GmPort);
        gmListener.Start();
        GmPort = ((IPEndPoint)gmListener.LocalEndpoint).Port;
        Running = true;
        Log(string.Format("[GameServer] listening on {0}:{1} (gate) and {0}:{2} (GM); {3} cards, {4} campaigns, starter deck {5} cards; GM account {6}",
            LoopbackAddress, GatePort, GmPort, Data.Cards.Count, Data.Wars.Count, StarterDeck.Length,
            string.IsNullOrEmpty(GmAccount) || string.IsNullOrEmpty(GmPassword) ? "not set (GM logins refused)" : GmAccount));
    }

    /// <summary>
    /// One server step: accept, read every queued message of every connection and answer it, run
    /// the timers and every room for dt seconds (finishing closed rooms), flush every link.
    /// </summary>
    public void Tick(float dt)
    {
        if (!Running) return;
        if (dt < 0 || float.IsNaN(dt)) dt = 0;
        Accept(gateListener, false);
        Accept(gmListener, true);
        foreach (var c in links.ToArray())
        {
            if (c.Closed) { Drop(c); continue; }
            MsgType type;
            byte[] data;
            while (links.Contains(c) && (data = c.RecMsg(out type)) != null)
                Dispatch(c, type, data);
        }
        TickAccounts(dt);
        TickRooms(dt);
        foreach (var c in links) c.FlushMsg();
    }

    /// <summary>Tells logged-in clients the server closes (20 服务器关闭), then closes everything.</summary>
    public void Stop()
    {
        if (!Running) return;
        Running = false;
        foreach (var c in links)
        {
            if (c.Account != null) c.SendMsg(MsgType.S2C_账号注销结果, (int)账号注销结果.服务器关闭);
            c.FlushMsg();
            c.Dispose();
        }
        links.Clear();
        try { gateListener.Stop(); } catch (Exception) { }
        try { gmListener.Stop(); } catch (Exception) { }
        Log("[GameServer] stopped");
    }

    // ------------------------------------------------------------------ connections

    void Accept(TcpListener listener, bool gm)
    {
        while (listener != null && listener.Pending())
        {
            Socket s;
            try { s = listener.AcceptSocket(); }
            catch (Exception) { break; }
            try { s.SendBufferSize = 1 << 20; } catch (Exception) { }
            var c = new ClientLink(s, ++nextLinkId, gm);
            links.Add(c);
            Log(string.Format("[GameServer] {0} connected on the {1} port from {2}", c, gm ? "GM" : "gate", s.RemoteEndPoint));
        }
    }

    /// <summary>Forgets a closed connection; a seat it held gets MsgType.none (disconnect).</summary>
    void Drop(ClientLink c)
    {
        links.Remove(c);
        var a = c.Account;
        if (a != null && a.Link == c)
        {
            a.Link = null;
            if (a.Match != null) { Log("[GameServer] " + c + " match search dropped"); a.Match = null; }
        }
        if (c.Battle != null && !c.Battle.Finished) c.QueueBattle(MsgType.none, null);
        c.Dispose();
        Log("[GameServer] " + c + " disconnected");
    }

    void Dispatch(ClientLink c, MsgType type, byte[] data)
    {
        Log(string.Format("[GameServer] {0} -> {1} ({2}) {3} B", c, type, (int)type, data.Length));
        if (c.IsGm)
        {
            if (type == MsgType.GM_账号登录) Guard(c, type, () => GmLogin(c, data));
            else Log("[GameServer] " + c + " unhandled on the GM port: " + (int)type);
            return;
        }
        if (BattleCodes.Contains(type))
        {
            RouteBattle(c, type, data);
            return;
        }
        Action<ClientLink, byte[]> h;
        if (handlers.TryGetValue(type, out h)) Guard(c, type, () => h(c, data));
        else Log("[GameServer] " + c + " unhandled request " + type + " (" + (int)type + ")");
    }

    void Guard(ClientLink c, MsgType type, Action a)
    {
        try { a(); }
        catch (Exception e) { Log("[GameServer] " + c + " " + type + " failed: " + e); }
    }

    static T Read<T>(byte[] data)
    {
        return Serializer.Deserialize<T>(new MemoryStream(data));
    }

    /// <summary>The account of a logged-in connection with a character, else null (logged).</summary>
    AccountRecord Player(ClientLink c)
    {
        if (c.Account != null && c.Account.Data != null) return c.Account;
        Log("[GameServer] " + c + " request ignored: no character logged in");
        return null;
    }

    /// <summary>22: the whole record, after every change.</summary>
    void PushRecord(AccountRecord a)
    {
        if (a.Data != null && a.Link != null) a.Link.SendMsg(MsgType.S2C_同步玩家数据, a.Data);
    }

    /// <summary>Binds an account to a connection; a different live connection is logged out (20).</summary>
    void Bind(AccountRecord a, ClientLink c)
    {
        if (a.Link != null && a.Link != c)
        {
            var old = a.Link;
            old.SendMsg(MsgType.S2C_账号注销结果, (int)账号注销结果.账号在其他设备登录);
            old.Account = null;
            if (a.Match != null) a.Match = null;
            Log("[GameServer] " + a.Key + " logged in again; " + old + " told 账号在其他设备登录");
        }
        if (c.Account != null && c.Account != a && c.Account.Link == c) c.Account.Link = null;
        c.Account = a;
        a.Link = c;
    }

    // ------------------------------------------------------------------ timers

    void TickAccounts(float dt)
    {
        heartbeatTimer += dt;
        bool beat = HeartbeatSeconds > 0 && heartbeatTimer >= HeartbeatSeconds;
        if (beat) heartbeatTimer = 0;
        foreach (var a in accounts.Values)
        {
            if (beat && a.Link != null) a.Link.SendMsg(MsgType.S2C_心跳检测消息, new 消息_心跳检测("heartbeat", ++heartbeatCount));
            if (a.Data == null) continue;
            TickStamina(a, dt);
            if (a.BlackMarketTimer > 0) a.BlackMarketTimer -= dt;
            TickMatch(a, dt);
        }
    }

    /// <summary>Stamina: one point every ixlabex.Global.玩家活力恢复时间间隔 seconds up to the cap; pushes 21.</summary>
    void TickStamina(AccountRecord a, float dt)
    {
        var d = a.Data;
        if (d.活力 >= d.活力值上限) { a.StaminaTimer = 0; return; }
        a.StaminaTimer += dt;
        bool changed = false;
        while (a.StaminaTimer >= ixlabex.Global.玩家活力恢复时间间隔 && d.活力 < d.活力值上限)
        {
            a.StaminaTimer -= ixlabex.Global.玩家活力恢复时间间隔;
            d.活力++;
            changed = true;
        }
        if (changed)
        {
            d.上次恢复活力时间 = DateTime.Now;
            PushStatus(a);
        }
    }

    /// <summary>21: stamina, diamonds and the seconds to the next stamina point.</summary>
    void PushStatus(AccountRecord a)
    {
        if (a.Link == null || a.Data == null) return;
        float left = a.Data.活力 >= a.Data.活力值上限 ? 0 : ixlabex.Global.玩家活力恢复时间间隔 - a.StaminaTimer;
        a.Link.SendMsg(MsgType.S2C_推送玩家状态, new 消息_推送玩家状态(a.Data.活力, a.Data.钻石, 0, left));
    }
}
