/*
 * Plays whole rooms with the AI at seat 0 and a scripted player at seat 1, using RulesKit's shared
 * card tables. The first test runs a game to its close, then round-trips the replay through
 * protobuf and compares it with the room's own record. The second test leaves the scripted seat
 * marked as never having joined and checks the room awards the game to seat 0.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ixlabex;
using Xunit;

/// <summary>R1 and R3: a room against the AI, from join to close, and its replay.</summary>
public class BattleRoomTests
{
    /// <summary>
    /// Repeats the given ids in order up to 30 cards, so Deck(1, 2, 3) gives 1, 2, 3, 1, 2, 3 and
    /// so on.
    /// </summary>
    static int[] Deck(params int[] ids) { return Enumerable.Range(0, 30).Select(i => ids[i % ids.Length]).ToArray(); }

    [Fact]
    public void A_room_plays_to_the_close_with_a_winner_and_records_a_replay_that_survives_protobuf()
    {
        RulesKit.Use(RulesKit.Unit(1, 1, 2, 3), RulesKit.Unit(2, 2, 3, 4), RulesKit.Unit(3, 3, 4, 5));
        var room = RulesKit.Room(Deck(1, 2, 3), Deck(1, 2, 3), out var link);
        // The join message carries the name "Bot", which the replay must later report as p1name.
        link.Push(MsgType.C2S_进入房间, new ProtoMsg<string, List<int>>("Bot", new List<int>()));
        RulesKit.Run(room, link, RulesKit.DeployUnits);

        Assert.Equal(游戏阶段.房间关闭阶段, room.当前阶段);
        Assert.Contains(room.游戏获胜方, new[] { 0, 1 });
        // A game can end either by the loser's life reaching zero or by the round limit; either
        // one satisfies this check.
        Assert.True(room.玩家状态[1 - room.游戏获胜方].生命 <= 0 || room.回合数 >= room.最大回合数);
        var ops = room.战斗录像.操作记录表;
        Assert.Contains(ops, o => o.类型 == 玩家操作记录类型.使用卡牌 && o.操作玩家 == 1);
        Assert.Contains(ops, o => o.类型 == 玩家操作记录类型.部署结束 && o.操作玩家 == 1);
        Assert.Contains(ops, o => o.类型 == 玩家操作记录类型.部署阶段结束);

        var ms = new MemoryStream();
        ProtoBuf.Serializer.Serialize(ms, room.战斗录像);
        ms.Position = 0;
        var back = ProtoBuf.Serializer.Deserialize<战斗录像存档>(ms);
        Assert.Equal(ops.Count, back.操作记录表.Count);
        Assert.Equal(ops.Select(o => o.类型), back.操作记录表.Select(o => o.类型));
        Assert.Equal(room.战斗录像.每回合初始状态.Count, back.每回合初始状态.Count);
        Assert.Equal("Bot", back.玩家信息.p1name);
        // Index 1 needs at least two recorded round states, and the hand card ids must match entry
        // by entry after the round trip.
        Assert.Equal(room.战斗录像.每回合初始状态[1].p1Hand.Select(h => h.ID), back.每回合初始状态[1].p1Hand.Select(h => h.ID));
    }

    [Fact]
    public void A_player_who_never_joins_loses_after_fifteen_seconds()
    {
        RulesKit.Use(RulesKit.Unit(1, 1, 2, 3));
        var link = new ScriptLink();
        // This room is built with the four-argument playBattleData constructor, not RulesKit.Room,
        // so that 已进入 can be set on seat 1 before the room is made.
        var p0 = new playBattleData("AI", Deck(1), new LinkInClient((System.Net.Sockets.Socket)null), 0);
        var p1 = new playBattleData("Bot", Deck(1), link, 1);
        p1.是AI = false;
        // The field is private, so reflection forces seat 1 to count as not yet joined.
        typeof(playBattleData).GetField("已进入", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(p1, false);
        var room = new BattleStateServer(p0, p1);
        // The deploy callback does nothing and no message is ever queued, so the seat stays silent
        // until the room closes.
        RulesKit.Run(room, link, (r, me, l) => { });
        Assert.Equal(0, room.游戏获胜方);
        // A round count of 0 shows the game ended before any round began.
        Assert.Equal(0, room.回合数);
    }
}
