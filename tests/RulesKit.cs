/*
 * Supplies card, buff and effect data to the rules engine through DBtools' lookup delegates, and
 * drives a battle room tick by tick. The lookups read static dictionaries that Use refills for
 * each test. That shared state is why parallel runs are turned off below. Room seats the AI and a
 * ScriptLink player. Run steps the room and calls a deploy callback once per round, and that
 * callback queues the player's moves as protobuf messages on the link.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ixlabex;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Cards, buffs and effects a test builds, handed to the rules through DBtools, and a room driver.
/// </summary>
public static class RulesKit
{
    public static readonly Dictionary<int, dCard> Cards = new Dictionary<int, dCard>();
    public static readonly Dictionary<int, UnitBuffMod> Buffs = new Dictionary<int, UnitBuffMod>();
    public static readonly Dictionary<string, EventMod> Events = new Dictionary<string, EventMod>();
    public static readonly List<string> Logs = new List<string>();

    public static void Use(params object[] items)
    {
        // Everything from the previous test is cleared first, so each call starts from exactly the
        // items it was given.
        Cards.Clear(); Buffs.Clear(); Events.Clear(); Logs.Clear();
        foreach (var it in items)
        {
            // Items are sorted by runtime type; a later item with the same ID or name replaces the
            // earlier one, and objects of other types are ignored.
            if (it is dCard c) Cards[c.ID] = c;
            else if (it is UnitBuffMod b) Buffs[b.ID] = b;
            else if (it is EventMod e) Events[e.名称] = e;
        }
        // Unknown card ids give null, while unknown buff ids and effect names throw
        // KeyNotFoundException from the dictionary indexer.
        DBtools.getCardMod = id => Cards.TryGetValue(id, out var c) ? c : null;
        DBtools.getbufmod = id => Buffs[id];
        DBtools.getevnet = name => Events[name];
        // Both debug and file logs go to Logs; the file name and folder are dropped.
        DBtools.DebugLog = s => Logs.Add(s);
        DBtools.WriteLogFile = (folder, file, text) => Logs.Add(text);
    }

    public static dCard_Unit Unit(int id, int cost, int atk, int life, 绑定触发效果 te = null, 种族枚举 race = 种族枚举.帝国)
    {
        return new dCard_Unit { ID = id, Name = "U" + id, Cost = cost, 类型 = 卡牌类型.单位, 种族 = race, 数据 = new UnitData { 攻击 = atk, 生命 = life }, 绑定触发效应 = te };
    }

    public static dCard_Other Spell(int id, int cost, string effect, 区域类型 side, 格子要求 cell)
    {
        return new dCard_Other { ID = id, Name = "S" + id, Cost = cost, 类型 = 卡牌类型.辅助, 效应1 = effect, 区域类型 = side, 格子要求 = cell };
    }

    public static EventMod Effect(string name, 单位异能触发时机 when, 效应类型 what, 效应范围 range, 影响阵营 side, int value,
        范围使用方式 how = 范围使用方式.全部, 效果数据 data = 效果数据.固定数值, 效应条件 cond = 效应条件.无)
    {
        return new EventMod
        {
            名称 = name, 触发时机 = when, 条件 = cond,
            符合条件效应 = new 效应数据 { 效果 = what, 范围 = range, 阵营 = side, 方式 = how, 数据类型 = data, 参数 = value },
            不符条件效应 = new 效应数据 { 效果 = 效应类型.无 },
        };
    }

    /// <summary>An AI room: the AI at seat 0, a scripted player at seat 1, both drawing in deck order.</summary>
    public static BattleStateServer Room(int[] aiDeck, int[] playerDeck, out ScriptLink link, List<战场初始单位> units = null)
    {
        link = new ScriptLink();
        var p0 = new playBattleData("AI", aiDeck, new LinkInClient((System.Net.Sockets.Socket)null), 0, false);
        var p1 = new playBattleData("Bot", playerDeck, link, 1, false);
        p1.是AI = false;
        var room = new BattleStateServer(p0, p1, units);
        // A fixed seed makes the room's random rolls repeat between runs.
        room.服务器独立RD = new Random(7);
        return room;
    }

    /// <summary>
    /// Ticks the room until it closes or stop says so. Each round, while the scripted seat has not
    /// ended its deployment, deploy is called once to queue its messages.
    /// </summary>
    public static void Run(BattleStateServer room, ScriptLink link, Action<BattleStateServer, playBattleData, ScriptLink> deploy,
        Func<BattleStateServer, bool> stop = null, float dt = 0.1f)
    {
        // Seat 1 is the scripted player, whose 结束部署 flag and hand are read each tick.
        var me = room.玩家状态[1];
        int deployedRound = -1;
        // The 100000-tick cap at 0.1 s per tick stops a room that never closes from hanging the
        // test run.
        for (int i = 0; i < 100000 && room.当前阶段 != 游戏阶段.房间关闭阶段; i++)
        {
            // stop is checked before each tick, so the room is left in the first state that
            // satisfies it.
            if (stop != null && stop(room)) return;
            // deployedRound ensures the callback runs once per round even though the phase lasts
            // many ticks.
            if (room.当前阶段 == 游戏阶段.部署阶段 && !me.结束部署 && deployedRound != room.回合数)
            {
                deployedRound = room.回合数;
                deploy(room, me, link);
            }
            room.更新(dt);
        }
    }

    /// <summary>Deploys every unit it can afford on free cells of its own half, then ends deployment.</summary>
    public static void DeployUnits(BattleStateServer room, playBattleData me, ScriptLink link)
    {
        // Mana is counted locally because the queued plays are not applied until the room next
        // ticks, so 剩余法力 does not drop yet.
        int mana = me.剩余法力;
        var taken = new HashSet<int>();
        foreach (var h in me.CardInHand)
        {
            if (h.Value.模板.类型 != 卡牌类型.单位 || h.Value.实际费用 > mana) continue;
            // Column 3 is the first column of seat 1's half; taken stops two queued units from
            // picking the same empty cell.
            var cell = FreeCell(room, 3, taken);
            // A full half ends the search, but deployment is still ended below.
            if (cell == null) break;
            mana -= h.Value.实际费用;
            link.Push(MsgType.C2S_使用卡牌, new 卡牌使用方案(h.Value.ID, h.Key, room.回合数, cell.X, cell.Y, true));
        }
        // Deployment is always ended, even when no unit could be played.
        link.Push(MsgType.C2S_结束部署, 1);
    }

    public static Vect FreeCell(BattleStateServer room, int fromX, HashSet<int> taken)
    {
        // Scans columns fromX to fromX + 2 and rows 0 to 2. The key x * 3 + y is distinct for each
        // cell, and Add both tests and reserves it in one step.
        for (int x = fromX; x < fromX + 3; x++)
            for (int y = 0; y < 3; y++)
                if (room.当前部署[x, y] == null && taken.Add(x * 3 + y))
                    return new Vect(x, y);
        return null;
    }

    /// <summary>
    /// Returns the newest log line; an empty log throws.
    /// </summary>
    public static string LastLog(BattleStateServer room) { return room.BattleLogs[room.BattleLogs.Count - 1]; }
}

/// <summary>A seat whose messages the test queues; the room reads them through RecvBattleMsg.</summary>
public class ScriptLink : LinkInClient
{
    /// <summary>
    /// Messages wait here in push order until the room reads them.
    /// </summary>
    readonly Queue<KeyValuePair<MsgType, byte[]>> queue = new Queue<KeyValuePair<MsgType, byte[]>>();

    public ScriptLink() : base((System.Net.Sockets.Socket)null) { }

    public void Push<T>(MsgType type, T body)
    {
        var ms = new MemoryStream();
        ProtoBuf.Serializer.Serialize(ms, body);
        // Stores the serialized bytes rather than the object, so the room decodes them just as it
        // would decode bytes off a socket.
        queue.Enqueue(new KeyValuePair<MsgType, byte[]>(type, ms.ToArray()));
    }

    public override MemoryStream RecvBattleMsg(out MsgType type, out bool hasmsg)
    {
        // Returns one message per call; when the queue is empty it reports no message, type none
        // and a null stream.
        hasmsg = queue.Count > 0;
        type = MsgType.none;
        if (!hasmsg) return null;
        var m = queue.Dequeue();
        type = m.Key;
        return new MemoryStream(m.Value);
    }
}
