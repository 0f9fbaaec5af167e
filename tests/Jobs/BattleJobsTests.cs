using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ixlabex;
using UnityEngine;
using Xunit;

/// <summary>
/// C12 and C13, with the battle screen's share of the shared rules: a battle played on the client's
/// battle screen against the server stand-in's room, and a replay of it.
/// </summary>
public class BattleJobsTests
{
    static object Get(object x, string name) { return x.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(x); }

    /// The typed reference ("Script[i]") of a live script.
    static string Ref<T>(T s) where T : Component { return typeof(T).Name + "[" + Engine.FindComponents<T>().Where(x => !Engine.IsBlank(x)).ToList().IndexOf(s) + "]"; }

    static void Do(ClientKit c, string line) { var r = c.Do(line); Assert.False(r.StartsWith("error"), line + ": " + r); }

    /// Drags a hand card onto the first cell that takes it (a unit: one with no unit planned), as the player does.
    static BattleCell Drag(ClientKit c, BattleUI_Sys ui, BattleUI_HandCard card)
    {
        Do(c, "call " + Ref(card) + " 拖动卡牌");
        var planned = ui.本地玩家数据.本轮部署方案.Where(p => p.单位类型).Select(p => ui.CellsGird[p.位置X, p.位置Y]).ToList();
        var cell = ui.CellsGird.Cast<BattleCell>().FirstOrDefault(x => (bool)Get(x, "格子可部署当前卡牌") && !planned.Contains(x));
        if (cell != null) Do(c, "call " + Ref(cell) + " OnMouseEnter");
        Do(c, "call " + Ref(card) + " EndDrag null");
        return cell;
    }

    /// Drags a hand card onto the burn zone, as the player does.
    static void Burn(ClientKit c, BattleUI_Sys ui, BattleUI_HandCard card)
    {
        Do(c, "call " + Ref(card) + " 拖动卡牌");
        Do(c, "call BattleUI_Sys Enter燃烧卡牌区域");
        Do(c, "call " + Ref(card) + " EndDrag null");
        c.Until(() => ui.本地玩家数据.本轮烧卡 != null, 2);
    }

    /// Taps through an in-battle tutorial step; false when none is running.
    static bool Tap(ClientKit c, BattleUI_Sys ui)
    {
        if (!(bool)Get(ui, "教学中")) return false;
        Do(c, (int)Get(ui, "教学攻击玩家顺序") > 0 ? "call BattleUI_Sys NextTutoAtk" : "call BattleUI_Sys 结束教学");
        return true;
    }

    /// Board (cells with unit, attack/life), both lives, both hands (with a card burnt this round) and the round.
    internal static string Snapshot(BattleState s)
    {
        var units = new List<string>();
        foreach (var u in s.当前部署) if (u != null) units.Add(u.X + "," + u.Y + ":" + u.ID + " " + u.数据.攻击 + "/" + u.数据.生命);
        Func<playBattleData, string> hand = p => string.Join(",", p.CardInHand.Values.Concat(p.本轮烧卡 == null ? new 手牌[0] : new[] { p.本轮烧卡 }).Select(h => h.ID).OrderBy(id => id));
        return string.Join(" ", units.OrderBy(u => u)) + " | lives " + s.玩家状态[0].生命 + "/" + s.玩家状态[1].生命
            + " | hands " + hand(s.玩家状态[0]) + " / " + hand(s.玩家状态[1]) + " | round " + s.回合数;
    }

    /// A deck of two races that beats 新兵营 (campaign 1's first level, whose AI draws in a fixed order)
    /// with PlayOut: three-cost units only, so every draw order plays alike (3000 of 3000 rooms won).
    internal static readonly int[] Winning = Enumerable.Repeat(new[] { 23, 24, 4 }, 10).SelectMany(x => x).ToArray();

    /// Logs a new account in with the given deck as its starting deck; its first battle then starts.
    internal static void LogIn(ClientKit c, int[] deck, string name = null)
    {
        var starter = ClientKit.Server.StarterDeck;
        ClientKit.Server.StarterDeck = deck;
        try { c.LogIn(name); }
        finally { ClientKit.Server.StarterDeck = starter; }
    }

    /// Plays the battle on the screen to its end: each round the affordable units, dearest first, then end of turn.
    internal static void PlayOut(ClientKit c, Action<BattleUI_Sys> eachRound = null)
    {
        var ui = ClientKit.Find<BattleUI_Sys>();
        int round = -1;
        while (c.Until(() => ui.获胜画面.activeSelf || ui.失败画面.activeSelf || (bool)Get(ui, "教学中") || ui.State.当前阶段 == 游戏阶段.部署阶段 && ui.State.回合数 != round, 60)
            && !ui.获胜画面.activeSelf && !ui.失败画面.activeSelf)
        {
            if (Tap(c, ui)) continue;
            round = ui.State.回合数;
            eachRound?.Invoke(ui);
            var units = ui.MyHandCards.Values.Where(h => h.已部署 == null && h.Cardmod is dCard_Unit).OrderByDescending(h => h.Card.实际费用).ToList();
            // With nothing affordable, another card is burnt for the one mana a unit lacks.
            var next = units.FirstOrDefault(h => h.Card.实际费用 == ui.本地玩家数据.剩余法力 + 1);
            if (ui.本地玩家数据.本轮烧卡 == null && next != null && units.Count > 1 && !units.Any(h => h.Card.实际费用 <= ui.本地玩家数据.剩余法力))
                Burn(c, ui, units.First(h => h != next));
            foreach (var card in units.Where(h => ui.MyHandCards.ContainsValue(h)))
                if (card.Card.实际费用 <= ui.本地玩家数据.剩余法力 && Drag(c, ui, card) != null) c.Until(() => card.已部署 != null, 1);
            Do(c, "call BattleUI_Sys EndTrun");
        }
        Assert.True(ui.获胜画面.activeSelf || ui.失败画面.activeSelf, "the battle did not end");
    }

    [Fact]
    public void The_first_battle_is_played_on_the_battle_screen_in_lockstep_with_the_room_to_its_end()
    {
        using (var c = new ClientKit())
        {
            // Twenty units and ten 寒冰禁锢, a spell any enemy cell takes (the first such cell is in column 0).
            LogIn(c, Enumerable.Repeat(new[] { 1, 2, 3, 4, 6 }, 4).SelectMany(x => x).Concat(Enumerable.Repeat(103, 10)).ToArray());
            var ui = ClientKit.Find<BattleUI_Sys>();
            var room = ClientKit.Server.Rooms.Single(r => r.Account.Key == c.Account);
            var server = room.Room;
            var me = server.玩家状态[1];
            Assert.True(c.Until(() => ui.State.当前阶段 == 游戏阶段.部署阶段, 30), "the battle did not start");
            Assert.Equal(1, ui.本机玩家编号);
            Assert.Equal("新兵营", ui.P2Name.text);

            // The connection drops; the next send finds it gone, the client reconnects and the room
            // sends the battle again: each hand card is drawn once.
            var account = ClientKit.Server.FindAccount(c.Account);
            string token = account.Token;
            account.Link.Dispose();
            Do(c, "call BattleUI_Sys EndTrun");
            Assert.True(ConnectionTests.UntilReal(c, () => account.Token != token && server.玩家状态[1].连接 == account.Link, 5), "no reconnect");
            Assert.True(c.Until(() => ui.State.当前阶段 == 游戏阶段.部署阶段 && ui.MyHandCards.Count == me.CardInHand.Count, 10), "the battle did not come back");
            c.Wait(1);
            Assert.Equal(ui.MyHandCards.Count + ui.EmHandCards.Count, Engine.FindComponents<BattleUI_HandCard>().Count(h => !Engine.IsBlank(h) && h.gameObject.activeInHierarchy));

            bool cancelled = false, burnt = false, spell = false;
            PlayOut(c, u =>
            {
                // (a) At each round boundary the screen's state is the room's.
                Assert.True(c.Until(() => server.当前阶段 == 游戏阶段.部署阶段 && server.回合数 == ui.State.回合数, 10));
                Assert.Equal(Snapshot(server), Snapshot(ui.State));
                int mana = ui.本地玩家数据.剩余法力;
                var card = ui.MyHandCards.Values.Where(h => h.Card.实际费用 <= mana).OrderBy(h => h.Cardmod is dCard_Unit ? 0 : 1).FirstOrDefault();
                if (!cancelled && card != null && Drag(c, ui, card) != null)
                {
                    // A card deployed from the screen is taken by the room; tapping it takes it back.
                    Assert.True(c.Until(() => card.已部署 != null, 2), "the room did not take the card");
                    Assert.Contains(me.本轮部署方案, p => p.卡牌guID == card.Card.GUID);
                    Assert.Equal(mana - card.Card.实际费用, me.剩余法力);
                    Do(c, "call " + Ref(card) + " click null");
                    Assert.True(c.Until(() => card.已部署 == null, 2), "the deployment was not cancelled");
                    Assert.DoesNotContain(me.本轮部署方案, p => p.卡牌guID == card.Card.GUID);
                    Assert.Equal(mana, ui.本地玩家数据.剩余法力);
                    Assert.Equal(mana, me.剩余法力);
                    cancelled = true;
                }
                var s = ui.MyHandCards.Values.FirstOrDefault(h => h.Cardmod is dCard_Other && h.Card.实际费用 <= ui.本地玩家数据.剩余法力);
                if (!spell && s != null)
                {
                    // (b) A spell (the first one that comes) is taken by the room as a spell.
                    Assert.NotNull(Drag(c, ui, s));
                    Assert.True(c.Until(() => s.已部署 != null, 2), "the room did not take the spell");
                    Assert.Contains(me.本轮部署方案, p => p.卡牌guID == s.Card.GUID && !p.单位类型);
                    spell = true;
                }
                mana = ui.本地玩家数据.剩余法力;
                var spare = ui.MyHandCards.Values.Where(h => h.已部署 == null).OrderBy(h => h.Cardmod is dCard_Unit).FirstOrDefault();
                if (!burnt && spare != null)
                {
                    // A card dropped on the burn zone is burnt for one mana.
                    Burn(c, ui, spare);
                    Assert.True(ui.本地玩家数据.本轮烧卡 != null, "the card was not burnt");
                    Assert.False(me.CardInHand.ContainsKey(spare.Card.GUID));
                    Assert.Equal(mana + 1, ui.本地玩家数据.剩余法力);
                    Assert.Equal(mana + 1, me.剩余法力);
                    burnt = true;
                }
            });
            Assert.True(cancelled && burnt, "cancel " + cancelled + ", burn " + burnt);
            // (b) The units the screen deployed were taken by the room as units.
            Assert.Contains(server.战斗录像.操作记录表, o => o.类型 == 玩家操作记录类型.使用卡牌 && o.操作玩家 == 1 && o.方案.单位类型);
            Assert.True(c.Until(() => room.Finished, 10));
            bool won = server.游戏获胜方 == 1;
            Assert.Equal(won, ui.获胜画面.activeSelf);
            Assert.Equal(!won, ui.失败画面.activeSelf);
            Assert.True(server.玩家状态[1 - server.游戏获胜方].生命 <= 0 || server.回合数 >= server.最大回合数);

            Do(c, "call BattleUI_Sys 返回菜单");
            Assert.True(c.Until(() => !Engine.LoadedScenes.Contains("Battle"), 5));
            Assert.True(c.Until(() => Player.玩家数据.总获胜次数 == (won ? 1 : 0) && Player.玩家数据.总挑战次数 == 1, 5));
        }
    }

    [Fact]
    public void A_finished_battle_is_listed_among_the_replays_and_plays_back_to_the_same_result()
    {
        using (var c = new ClientKit())
        {
            c.LogIn("观战者");
            var room = ClientKit.Server.Rooms.Single(r => r.Account.Key == c.Account);
            PlayOut(c);
            Assert.True(c.Until(() => room.Finished, 10));
            Do(c, "call BattleUI_Sys 返回菜单");
            Assert.True(c.Until(() => !Engine.LoadedScenes.Contains("Battle"), 5));

            var replays = ClientKit.Find<ReplayControl>();
            Do(c, "call GameMain EnterReplay");
            Assert.True(c.Until(() => replays.SceneCanvas.activeSelf, 5), "the replay list did not open");
            int i = replays.录像列表.FindIndex(r => r.ID == room.Room.战斗录像.ID);
            Assert.True(i >= 0);
            Assert.Contains((i + 1) + ". 新兵营 VS 观战者", replays.ListText.text);
            Do(c, "call ReplayControl 观看录像 " + i);
            Assert.True(c.Until(() => Engine.LoadedScenes.Contains("Battle"), 5), "the replay did not load");
            var ui = ClientKit.Find<BattleUI_Sys>();
            Assert.True(c.Until(() => ui.State.录像回放, 2));
            while (c.Until(() => (bool)Get(ui, "教学中") || ui.State.当前阶段 == 游戏阶段.战斗结束阶段, 200) && Tap(c, ui)) { }
            // (c) The playback ends where the room ended.
            Assert.Equal(游戏阶段.战斗结束阶段, ui.State.当前阶段);
            Assert.Equal(Snapshot(room.Room), Snapshot(ui.State));
            Do(c, "call BattleUI_Sys RepStop");
            Assert.True(c.Until(() => !Engine.LoadedScenes.Contains("Battle"), 5));
        }
    }
}
