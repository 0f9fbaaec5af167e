using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using ixlabex;
using UnityEngine;
using Xunit;

/// <summary>C8–C11: the screens that lead into a battle and the rewards after it.</summary>
public class MatchJobsTests
{
    static void Do(ClientKit c, string line) { var r = c.Do(line); Assert.False(r.StartsWith("error"), line + ": " + r); }

    static T Find<T>(Func<T, bool> which) where T : Component { return Engine.FindComponents<T>().First(x => !Engine.IsBlank(x) && which(x)); }

    static string Ref<T>(T s) where T : Component { return typeof(T).Name + "[" + Engine.FindComponents<T>().Where(x => !Engine.IsBlank(x)).ToList().IndexOf(s) + "]"; }

    static object Get(object x, string name) { return x.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(x); }
    static bool Loading { get { return MessageTipControl.Instance.loadingObj.activeSelf; } }

    /// The message box shown now (its text), closed with its OK button.
    static string Answer(ClientKit c, string button = "okBtn2")
    {
        Assert.True(c.Until(() => ClientKit.Find<MessageBoxWin>() != null, 5), "no message box");
        c.Wait(0.1f);
        string text = ClientKit.Find<MessageBoxWin>().message.text;
        Do(c, "call MessageBoxWin " + button);
        return text;
    }

    /// Surrenders the battle on the screen and goes back to the lobby.
    static void GiveUp(ClientKit c)
    {
        var ui = ClientKit.Find<BattleUI_Sys>();
        Assert.True(c.Until(() => ui.State.当前阶段 == 游戏阶段.部署阶段, 30), "the battle did not start");
        Do(c, "call BattleUI_Sys 发起投降");
        Assert.True(c.Until(() => ui.失败画面.activeSelf, 10), "the surrender was not taken");
        Do(c, "call BattleUI_Sys 返回菜单");
        Assert.True(c.Until(() => !Engine.LoadedScenes.Contains("Battle") && !ClientKit.Server.Rooms.Any(r => r.Account.Key == c.Account), 10));
    }

    /// The shop's GM button: adds diamonds on the server, which pushes the whole record (with any fixture changes).
    static void AddDiamonds(ClientKit c, int diamonds)
    {
        int before = Player.玩家数据.钻石;
        Do(c, "set ShopControl TempAddCoinInput 0");
        Do(c, "set ShopControl TempAddDiamondInput " + diamonds);
        Do(c, "set ShopControl TempAddCrystalInput 0");
        Do(c, "call ShopControl AddMoney");
        Assert.True(c.Until(() => Player.玩家数据.钻石 == before + diamonds, 5));
    }

    [Fact]
    public void A_campaign_is_bought_on_the_world_map_stamina_bought_and_a_won_level_pays_its_first_win_reward()
    {
        using (var c = new ClientKit())
        {
            BattleJobsTests.LogIn(c, BattleJobsTests.Winning);
            GiveUp(c);
            // Six level clears open 炼狱之门 for 200 diamonds; no stamina left; a second deck of three cards.
            var war1 = c.Record.获取战役记录(1);
            war1.增加关卡记录(new 玩家关卡记录 { 编号 = 2, 胜利次数 = 3, 小岛胜利次数 = 3 });
            war1.增加关卡记录(new 玩家关卡记录 { 编号 = 3, 胜利次数 = 3, 小岛胜利次数 = 3 });
            c.Record.活力 = 0;
            c.Record.套牌列表.Add(new 套牌 { Deck = { 1, 2, 3 } });
            AddDiamonds(c, 300);
            int diamonds = Player.玩家数据.钻石;

            Do(c, "call GameMain EnterPVE");
            Do(c, "call ScenePVE ShowWorldMap");
            var hell = Find<EntryWar>(e => e.war.编号 == 3);
            Assert.Equal(EntryWar.战役状态.已解锁需购买, hell.warStatus);
            Do(c, "call " + Ref(hell) + " OnClick");
            Do(c, "call WorldMap BuyWar");
            Assert.Contains("炼狱之门", Answer(c));
            Assert.Equal(EntryWar.战役状态.已解锁, hell.warStatus);
            Assert.True(c.Until(() => Player.玩家数据.已购买战役.Contains(3) && Player.玩家数据.钻石 == diamonds - 200, 5));
            c.Wait(1);
            // Pressing buy again is refused (重复购买), and the loading overlay goes.
            Do(c, "call WorldMap BuyWar");
            Assert.Contains("已购买", Answer(c));
            c.Wait(1);
            Assert.False(Loading, "the loading overlay stayed up");
            Assert.Equal(diamonds - 200, c.Record.钻石);

            // With 炼狱之门's war map opened last, the tournament list still counts 新手试炼's levels for 远征星海.
            Do(c, "call " + Ref(hell) + " OnClick");
            Do(c, "call ScenePVE BackHome");
            Do(c, "call GameMain EnterTourments");
            Assert.True(c.Until(() => Engine.FindComponents<Tournament>().Any(t => !Engine.IsBlank(t) && t.tournament != null), 5), "no tournament list");
            Assert.Equal("全天开放", Find<Tournament>(t => t.tournament.编号 == 3).textDesc.text);
            Do(c, "call SceneTournament HideTournamentList");

            // Back to 新手试炼; the stamina button buys 10 for 50 diamonds.
            Do(c, "call GameMain EnterPVE");
            Do(c, "call ScenePVE ShowWorldMap");
            Do(c, "call " + Ref(Find<EntryWar>(e => e.war.编号 == 1)) + " OnClick");
            Do(c, "call WarMap 显示购买活力对话框");
            Answer(c, "okBtn");
            Assert.Contains("成功", Answer(c));
            Assert.True(c.Until(() => Player.玩家数据.活力 == 10 && Player.玩家数据.钻石 == diamonds - 250, 5));

            // Level 1 with the three-card deck is refused on the screen; nothing reaches the server.
            Do(c, "call " + Ref(Find<BattleItem>(b => b._关卡.编号 == 1)) + " OnClick");
            Do(c, "call WarMap ShowDeckList");
            Do(c, "call WarMap SelectDeck 1");
            var clock = Stopwatch.StartNew();
            Do(c, "call WarMap ChallengeBattle");
            Assert.Equal(LanguageTool.GetTextByKey("无法挑战_卡牌不足"), Answer(c));
            Assert.Equal(1, c.Record.总挑战次数);

            // The challenge button takes one press in three seconds of the wall clock.
            Do(c, "call WarMap SelectDeck 0");
            Thread.Sleep(Math.Max(0, 3100 - (int)clock.ElapsedMilliseconds));
            Do(c, "call WarMap ChallengeBattle");
            Assert.True(c.Until(() => Engine.LoadedScenes.Contains("Battle"), 5), "the level did not start");
            Assert.Equal(8u, c.Record.活力);
            BattleJobsTests.PlayOut(c);
            Assert.True(ClientKit.Find<BattleUI_Sys>().获胜画面.activeSelf, "the level was lost: " + BattleJobsTests.Snapshot(ClientKit.Find<BattleUI_Sys>().State));
            Do(c, "call BattleUI_Sys 返回菜单");

            // The first win of 新兵营: 100 coins and card 5 on the war map's reward window and in the record.
            var warMap = ClientKit.Find<WarMap>();
            Assert.True(c.Until(() => warMap.是否得到奖励消息, 10), "no reward came");
            Assert.Contains("goBattleBonus: object [shown]", c.Do("show WarMap"));
            Assert.Contains("textFinalBonus: text \"x100\" [shown]", c.Do("show WarMap"));
            Assert.Equal(1, Player.获取玩家关卡记录(1, 1).胜利次数);
            Assert.Contains(5, Player.玩家数据.拥有卡牌);
        }
    }

    [Fact]
    public void The_star_sea_expedition_is_entered_refreshed_and_a_won_level_pays_its_reward()
    {
        using (var c = new ClientKit())
        {
            BattleJobsTests.LogIn(c, BattleJobsTests.Winning);
            GiveUp(c);
            // The server's levels come from its random source: one whose refresh puts 新兵营 first.
            int seed = Enumerable.Range(1, 1000).First(n => { var r = new System.Random(n); ClientKit.Server.Data.MakeStarSea(r, 3); return ClientKit.Server.Data.MakeStarSea(r, 3)[0].名称 == "新兵营"; });
            var rng = ClientKit.Server.Rng;
            ClientKit.Server.Rng = new System.Random(seed);
            var pve = ClientKit.Find<PveTournament>();
            try
            {
                Do(c, "call GameMain EnterTourments");
                Assert.True(c.Until(() => Engine.FindComponents<Tournament>().Any(t => !Engine.IsBlank(t) && t.tournament != null), 5), "no tournament list");
                Do(c, "call " + Ref(Find<Tournament>(t => t.tournament.赛事类型 == 1)) + " OnClick");
                Assert.True(c.Until(() => pve.PveTourCanvas.activeSelf, 5), "the expedition did not open");
                var first = pve.mapList[0]._关卡;
                c.Wait(1);

                // A refresh brings new levels and ends its loading overlay.
                Do(c, "call PveTournament 一键刷新远征星海");
                Assert.True(c.Until(() => pve.mapList[0]._关卡 != first, 5), "no new levels");
                Assert.False((bool)Get(MessageTipControl.Instance, "isLoading"), "the loading overlay stays up");
            }
            finally { ClientKit.Server.Rng = rng; }
            // A level needs the ones before it cleared.
            Do(c, "call " + Ref(pve.mapList[1]) + " OnClick");
            Assert.Equal("完成<color=#00ff00>1</color>场远征星海", Answer(c));
            var level = pve.mapList[0]._关卡;
            Assert.Equal("新兵营", level.名称);
            Do(c, "call " + Ref(pve.mapList[0]) + " OnClick");
            Assert.Contains("battleAwardText: text \"X" + level.奖励数量 + "\" [shown]", c.Do("show PveTournament"));
            int coins = Player.玩家数据.金钱;
            Do(c, "call PveTournament 请求进入战斗");
            Assert.True(c.Until(() => Engine.LoadedScenes.Contains("Battle"), 5), "the level did not start");
            Assert.True(c.Until(() => ClientKit.Find<BattleUI_Sys>().P2Name.text == level.名称, 10), "not against the level's enemy");
            BattleJobsTests.PlayOut(c);
            Assert.True(ClientKit.Find<BattleUI_Sys>().获胜画面.activeSelf, "the level was lost: " + BattleJobsTests.Snapshot(ClientKit.Find<BattleUI_Sys>().State));
            Do(c, "call BattleUI_Sys 返回菜单");

            // Back on the expedition: the reward window, the coins, and the level marked cleared.
            Assert.True(c.Until(() => pve.goBonus.activeSelf && pve.PveTourCanvas.activeSelf, 10), "no reward window");
            Assert.Equal("X" + level.奖励数量, pve.AwardNumText.text);
            Assert.True(c.Until(() => Player.玩家数据.金钱 == coins + level.奖励数量, 5));
            Do(c, "call PveTournament GetAward");
            Assert.True(c.Until(() => pve.已通关关卡编号.Contains(0), 5));
            Assert.False(pve.goBonus.activeSelf);
        }
    }

    [Fact]
    public void A_ranked_match_is_searched_cancelled_found_and_surrendered_and_the_rank_result_shows_the_loss()
    {
        using (var c = new ClientKit())
        {
            // A deck above the ranked floor (战斗力 500): commons, rares, epics and legends of two races.
            BattleJobsTests.LogIn(c, Enumerable.Repeat(new[] { 5, 6, 7, 8, 23, 24, 25, 26, 27, 28 }, 3).SelectMany(x => x).ToArray());
            GiveUp(c);
            var main = ClientKit.Find<GameMain>();
            // Outside the server's open hours the panel gives way to the hours and a match is refused.
            int hour = DateTime.Now.Hour;
            ClientKit.Server.PvpOpenTimes = new System.Collections.Generic.List<OpenTime> { new OpenTime { StartTime = (hour + 2) % 24 + ":00", EndTime = (hour + 3) % 24 + ":00" } };
            try
            {
                Do(c, "call GameMain PVP_OnClick");
                Assert.True(c.Until(() => main.goInfo.activeSelf, 5), "the open hours were not shown");
                Assert.False(main.goPVP.activeSelf || main.buttonRankMatch.interactable);
                Do(c, "call GameMain 开始匹配_OnClick");
                Assert.True(c.Until(() => main.textPVP.text == "玩家对战未到开放时间", 5), "the match was not refused");
            }
            finally { ClientKit.Server.PvpOpenTimes = new System.Collections.Generic.List<OpenTime>(); }
            var clock = Stopwatch.StartNew();
            Do(c, "call GameMain PVP_OnClick");
            Assert.True(c.Until(() => main.goPVP.activeSelf, 5), "the PVP panel did not open");
            Assert.True(c.Until(() => ClientKit.Find<PvpDeck>() != null, 1), "no deck rows");
            Assert.Equal(Player.玩家数据.套牌列表[0].战斗力.ToString(), ClientKit.Find<PvpDeck>().attackValueText.text);
            Assert.True(main.buttonRankMatch.enabled, "ranked matching is not offered");

            // A second press within three seconds is refused; after them the search starts, and is cancelled: no opponent comes.
            Do(c, "call GameMain 开始匹配_OnClick");
            Assert.Equal(LanguageTool.GetTextByKey("无法匹配_稍候再试"), Answer(c));
            Thread.Sleep(Math.Max(0, 3100 - (int)clock.ElapsedMilliseconds));
            Do(c, "call GameMain 开始匹配_OnClick");
            clock.Restart();
            Assert.True(c.Until(() => main.goMatch.activeSelf && main.textPVP.text == LanguageTool.GetTextByKey("搜索对手"), 5), "no search");
            Do(c, "call GameMain 放弃PVP_OnClick");
            Assert.False(main.goMatch.activeSelf);
            c.Wait(ClientKit.Server.MatchSearchSeconds + 1);
            Assert.False(Engine.LoadedScenes.Contains("Battle"));
            Assert.Null(ClientKit.Server.FindAccount(c.Account).Match);

            // The search then finds the room's AI.
            Thread.Sleep(Math.Max(0, 3100 - (int)clock.ElapsedMilliseconds));
            Do(c, "call GameMain 开始匹配_OnClick");
            Assert.True(c.Until(() => Engine.LoadedScenes.Contains("Battle"), ClientKit.Server.MatchSearchSeconds + 5), "no battle");
            Assert.False(main.goPVP.activeSelf);
            var ui = ClientKit.Find<BattleUI_Sys>();
            Assert.True(c.Until(() => ui.State.当前阶段 == 游戏阶段.部署阶段, 30), "the battle did not start");
            Do(c, "call BattleUI_Sys 发起投降");
            Assert.True(c.Until(() => ui.失败画面.activeSelf, 10), "the surrender was not taken");
            Assert.Equal(BattleState.游戏结束原因.玩家投降, Get(ui, "结束原因"));
            Do(c, "call BattleUI_Sys 返回菜单");

            // The loss pays 10 coins and costs rating; closing the coins shows the rank result.
            Assert.True(c.Until(() => ((GameObject)Get(main, "goBattleBonus")).activeSelf, 10), "no result came");
            Assert.Contains("textFinalBonus: text \"x" + ClientKit.Server.RankedLossCoins + "\" [shown]", c.Do("show GameMain"));
            Do(c, "call GameMain CloseBattleBonus");
            Assert.True(main.pvpResult.gameObject.activeSelf, "no rank result");
            Assert.Equal(string.Format(LanguageTool.GetTextByKey("{0}场"), 0), main.pvpResult.textWin.text);
            Assert.True(Player.玩家数据.段位分数 < ixlabex.Global.玩家初始段位分数);
            Assert.Equal(Player.玩家数据.段位分数, c.Record.段位分数);
        }
    }

    [Fact]
    public void A_tournament_match_ends_a_players_day_and_the_rank_lists_and_the_claimed_reward_show_it()
    {
        using (var c = new ClientKit())
        {
            c.LogIn("赛手");
            GiveUp(c);
            var tour = ClientKit.Find<SceneTournament>();
            // Not yet played today: no place, so no reward.
            Do(c, "call GameMain EnterTourments");
            Assert.True(c.Until(() => Engine.FindComponents<Tournament>().Any(t => !Engine.IsBlank(t) && t.tournament != null), 5), "no tournament list");
            Do(c, "call " + Ref(Find<Tournament>(t => t.tournament.编号 == 1)) + " OnClick");
            Do(c, "call SceneTournament ShowBonus");
            string none = LanguageTool.GetTextByKey("我的奖励") + " <color=#00FF00>" + LanguageTool.GetTextByKey("无") + "</color>";
            Assert.True(c.Until(() => tour.textMyBonus.text == none, 5), tour.textMyBonus.text);
            Do(c, "call SceneTournament HideBonus");
            Do(c, "call SceneTournament HideTournamentList");

            // Today so far in 恶魔冲击: one win and two of its three losses.
            var now = DateTime.Now;
            ClientKit.Server.FindAccount(c.Account).TournamentRecords.Add(new 玩家赛事记录 { uid = 1, 赛事ID = 1, 参赛年份 = now.Year, 参赛月份 = now.Month, 参赛日期 = now.Day, 获胜场次 = 1, 失败场次 = 2 });
            Do(c, "call GameMain EnterTourments");
            Assert.True(c.Until(() => !tour.imageSync.gameObject.activeSelf, 5), "no tournament data");
            Assert.True(c.Until(() => Engine.FindComponents<Tournament>().Any(t => !Engine.IsBlank(t) && t.tournament != null), 5), "no tournament list");
            Do(c, "call " + Ref(Find<Tournament>(t => t.tournament.编号 == 1)) + " OnClick");
            Do(c, "call SceneTournament HideRule");
            Assert.Equal("1", tour.textWin.text);
            Assert.Equal("1", tour.textLose.text);

            Do(c, "call SceneTournament ShowRankList");
            Assert.True(c.Until(() => tour.RankFace.activeSelf, 5), "no rank list");
            Assert.Equal("1", tour.MyRankText.text);
            Do(c, "call SceneTournament ShowBonus");
            Assert.True(c.Until(() => new[] { tour.textRank1, tour.textRank2, tour.textRank3 }.Any(t => t.text.Contains("赛手")), 5), "not among the top three");
            Assert.Equal("金币x300", tour.textRankBonus3.text);
            Assert.True(c.Until(() => tour.textMyBonus.text.StartsWith(LanguageTool.GetTextByKey("可得奖励")), 5), tour.textMyBonus.text);
            Do(c, "call SceneTournament HideBonus");

            // Matched with the room's AI; the lost battle is the third loss.
            Do(c, "call SceneTournament StartTournamentOnClick");
            Assert.True(c.Until(() => tour.goMatch.activeSelf, 5), "no search");
            Assert.True(c.Until(() => Engine.LoadedScenes.Contains("Battle"), ClientKit.Server.MatchSearchSeconds + 5), "no battle");
            GiveUp(c);
            Assert.True(c.Until(() => tour.gobonus.activeSelf, 5), "no battle result");
            Assert.Equal("0", tour.textLose.text);

            // The day's end is announced and the reward claimed at once: the window shows the coins of the player's place.
            Assert.True(c.Until(() => tour.goBonusWindow.activeSelf, 5), "no reward window");
            var rec = ClientKit.Server.FindAccount(c.Account).TournamentRecords[0];
            Assert.Equal(2, rec.状态);
            Assert.Equal("x" + rec.金钱, tour.textBonusMoney.text);
            Assert.Contains(rec.名次等级说明, tour.textBonusDesc.text);
            Assert.True(c.Until(() => Player.玩家数据.金钱 == c.Record.金钱, 5));

            // Eliminated: a further match is refused, and the loading overlay goes.
            c.Wait(1);
            Do(c, "call SceneTournament StartTournamentOnClick");
            Assert.True(c.Until(() => tour.textPVP.text == LanguageTool.GetTextByKey("已被淘汰"), 5), "not refused");
            c.Wait(1);
            Assert.False(Loading, "the loading overlay stayed up");
        }
    }
}
