using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// C7 deck manager, C16 tasks, C17 rank list and C19 tutorial, played through the lobby's screens
/// by a new player who has just lost the tutorial battle.
/// </summary>
public class CollectionJobsTests
{
    /// A fresh player process: the client's statics as a new process has them (the kit resets the
    /// engine only; an open message box, the shop's unlock switch or card tables another test
    /// handed to DBtools would outlive a test).
    internal static ClientKit Start()
    {
        DBtools.未初始化 = true;
        MessageBox.isShow = false;
        UITool.isUnlockPack = false;
        UITool.重返教程 = false;
        PaySystem.MyOrderID = string.Empty;
        return new ClientKit();
    }

    /// Character names must differ on the shared server.
    internal static string NewName() { return "J" + Guid.NewGuid().ToString("N").Substring(0, 10).ToUpper(); }

    /// A new account's first login goes into the tutorial battle; the player surrenders it and
    /// leaves the result screen, back to the lobby.
    internal static void FirstLogin(ClientKit c, string name = null)
    {
        c.LogIn(name ?? NewName());
        LoseBattle(c);
    }

    /// The player surrenders the battle on screen and leaves the result screen.
    static void LoseBattle(ClientKit c)
    {
        var ui = ClientKit.Find<BattleUI_Sys>();
        Assert.True(c.Until(() => ui.State != null && ui.State.当前阶段 == 游戏阶段.部署阶段, 10), "the tutorial battle did not start");
        c.Do("call BattleUI_Sys 发起投降");
        Assert.True(c.Until(() => ui.失败画面.activeSelf, 10), "the surrender was not answered");
        c.Do("call BattleUI_Sys 返回菜单");
        c.Wait(1);
    }

    /// Logs out from the settings and logs in again (the same process, so PlayerPrefs stay).
    internal static void Relogin(ClientKit c)
    {
        c.Do("call GameSetting QuitLoginOnClick");
        Answer(c, "okBtn");
        Assert.True(c.Until(() => ClientKit.Find<Title>() != null && ClientKit.Find<Title>().btnUcLogin.gameObject.activeInHierarchy, 10), "Title did not come back");
        c.LogIn();
    }

    /// The text a script's field shows, as the show command prints it.
    internal static string Shown(ClientKit c, string script, string field)
    {
        var m = Regex.Match(c.Do("show " + script), "^  " + field + ": text \"(.*)\" \\[", RegexOptions.Multiline);
        return m.Success ? m.Groups[1].Value : null;
    }

    /// The message box's text, then the player closes it.
    internal static string Answer(ClientKit c, string button = "okBtn2")
    {
        Assert.True(c.Until(() => Live<MessageBoxWin>().Length > 0, 5), "no message box");
        c.Wait(0.1f);
        string text = Shown(c, "MessageBoxWin", "message");
        c.Do("call MessageBoxWin " + button);
        return text;
    }

    internal static T[] Live<T>() where T : Component { return Engine.FindComponents<T>().Where(x => !Engine.IsBlank(x)).ToArray(); }

    static string[] DeckNames() { return Live<Deck>().Select(d => d.DeckNameText.text).ToArray(); }

    /// The cards on the shown page, by name.
    static string[] Page() { return Live<CardOfPlayer>().Where(x => x.gameObject.activeSelf).Select(x => x.cardInfo.dCardInfo.Name).ToArray(); }

    /// The shown task rows: description and progress.
    static string[] TaskRows(ClientKit c)
    {
        return Live<TaskDetail>().Select((t, i) => t.gameObject.activeSelf ? Shown(c, "TaskDetail[" + i + "]", "taskDesc") + " " + Shown(c, "TaskDetail[" + i + "]", "progressText") : null)
            .Where(r => r != null).ToArray();
    }

    /// Drags a card of the list onto the open deck (the pointer over the deck panel).
    static void DragIntoDeck(ClientKit c, int slot)
    {
        c.Do("pointer 1500,500");
        c.Do("call CardOfPlayer[" + slot + "] OnBeginDrag");
        c.Do("call CardOfPlayer[" + slot + "] OnDrag null");
        c.Do("call CardOfPlayer[" + slot + "] OnEndDrag null");
    }

    [Fact]
    public void A_player_creates_fills_saves_renames_copies_and_deletes_a_deck_and_a_name_with_a_sensitive_word_is_refused()
    {
        using (var c = Start())
        {
            FirstLogin(c);
            c.Do("call GameMain EnterDeckManager");
            c.Do("call CardControl AddDeckBtn");
            c.Wait(1);
            string unnamed = LanguageTool.GetTextByKey("未命名卡组") + "1";
            Assert.Equal(new[] { "新手卡组", unnamed }, DeckNames());
            Assert.Equal(unnamed, c.Record.套牌列表[1].名称);

            // Two cards (one of them white, 帝国盾卫) into the new deck; a deck short of 30 is saved after the warning.
            c.Do("call Deck[1] DeckInfoBtn");
            DragIntoDeck(c, 0);
            DragIntoDeck(c, 2);
            Assert.Equal("<color=#B42626>2</color>", Shown(c, "CardControl", "CardNowNum"));
            Assert.Contains(Live<CardInDeck>(), r => r.CardNameText.text == "帝国盾卫");
            c.Do("call CardControl ConfirmDeckBtn");
            Answer(c, "okBtn");
            c.Wait(1);
            var cards = Live<CardOfPlayer>().Where((x, i) => i == 0 || i == 2).Select(x => x.cardInfo.dCardInfo.ID).OrderBy(id => id).ToArray();
            Assert.Equal(cards, c.Record.套牌列表[1].Deck);

            // The saved deck comes back with the record push (one message a frame, so it may queue
            // behind others); then the deck is opened again for its name, copy and delete.
            Assert.True(c.Until(() => Player.玩家数据.套牌列表[1].Deck.Count == 2, 5));
            c.Do("call Deck[1] DeckInfoBtn");
            c.Do("set DeckDetail ChangeNameInput 火焰之心");
            c.Wait(1);
            Assert.Equal("火焰之心", c.Record.套牌列表[1].名称);
            c.Do("set DeckDetail ChangeNameInput 管理员");
            c.Wait(1);
            Assert.Equal("名称中含有敏感字符，修改名称失败", Answer(c));
            Assert.Equal(new[] { "新手卡组", "火焰之心" }, DeckNames());
            Assert.Equal("火焰之心", c.Record.套牌列表[1].名称);

            // The copy is named after the deck and opened; then it is deleted after the question.
            c.Do("call DeckDetail CopyBtn");
            Answer(c, "okBtn");
            c.Wait(3);
            Assert.Equal(new[] { "新手卡组", "火焰之心", "火焰之心1" }, DeckNames());
            Assert.Equal(cards, c.Record.套牌列表[2].Deck);
            Assert.Equal(2, ClientKit.Find<DeckDetail>().deckIndex);
            c.Do("call DeckDetail DeleteDeckBtn");
            Assert.Contains("火焰之心1", Answer(c, "okBtn"));
            c.Wait(1);
            Assert.Equal(new[] { "新手卡组", "火焰之心" }, DeckNames());
            Assert.Equal(new[] { "新手卡组", "火焰之心" }, c.Record.套牌列表.Select(d => d.名称));

            // A card dragged out of the deck, to the screen's right edge, leaves it; saved, it stays out after reopening.
            c.Do("call Deck[1] DeckInfoBtn");
            var row = Live<CardInDeck>().First(r => r.gameObject.activeInHierarchy);
            string drag = "call CardInDeck[" + Array.IndexOf(Live<CardInDeck>(), row) + "] ";
            c.Do("pointer 1900,500");
            c.Do(drag + "OnBeginDrag 1,0");
            c.Do(drag + "OnDrag 1,0");
            c.Do(drag + "OnEndDrag 1,0");
            Assert.Equal("<color=#B42626>1</color>", Shown(c, "CardControl", "CardNowNum"));
            c.Do("call CardControl ConfirmDeckBtn");
            Answer(c, "okBtn");
            Assert.True(c.Until(() => Player.玩家数据.套牌列表[1].Deck.Count == 1, 5));
            c.Do("call Deck[1] DeckInfoBtn");
            Assert.Single(c.Record.套牌列表[1].Deck);
            Assert.Single(Live<CardInDeck>(), r => r.gameObject.activeInHierarchy);
        }
    }

    [Fact]
    public void The_card_list_is_sorted_by_cost_and_paged_six_a_page_and_filters_by_race_cost_rarity_and_type()
    {
        using (var c = Start())
        {
            FirstLogin(c);
            // The starter cards, cheapest first, then rarer, then by race and id. A player still in
            // the tutorial opens on page 2.
            c.Do("call GameMain EnterDeckManager");
            c.Wait(0.2f);
            Assert.Equal("2/2", Shown(c, "CardControl", "pageNumText"));
            Assert.Equal(new[] { "雪原猎手", "冰甲卫士", "帝国盾卫", "冬神祭司" }, Page());
            Assert.Equal("3/3", Shown(c, "CardOfPlayer[0]", "CountText"));

            // The filters for owned races come first (all, 冬神使徒, 帝国); a filter goes back to page 1.
            c.Do("call RaceFilter[2] RaceFilterBtn");
            Assert.Equal("帝国", Shown(c, "CardControl", "TitleText"));
            Assert.Equal("1/1", Shown(c, "CardControl", "pageNumText"));
            Assert.Equal(new[] { "帝国新兵", "帝国弓手", "帝国长枪兵", "帝国军医", "帝国盾卫" }, Page());
            c.Do("call ManaFilter[3] ManaBtn");
            Assert.Equal(new[] { "帝国军医", "帝国盾卫" }, Page());
            c.Do("set CardControl 隐藏白卡 true");
            Assert.Equal(new[] { "帝国军医" }, Page());
            c.Do("set CardControl 选择法术 true");
            Assert.Empty(Page());
            Assert.Equal("1/1", Shown(c, "CardControl", "pageNumText"));

            // Past the tutorial (whose guide holds the page) a swipe to the left turns the page; the
            // first swipe after opening only arms the turn (CardControl starts with isCanDargPage false).
            c.Record.玩家历程 = (int)UITool.Xinshou_Type.流程结束;
            Relogin(c);
            c.Do("call GameMain EnterDeckManager");
            c.Wait(0.2f);
            Assert.Equal("1/2", Shown(c, "CardControl", "pageNumText"));
            for (int i = 0; i < 2; i++)
            {
                c.Do("call DragMovePage OnDrag -60,0");
                c.Do("call DragMovePage OnEndDrag 0,0");
            }
            Assert.Equal("2/2", Shown(c, "CardControl", "pageNumText"));
        }
    }

    [Fact]
    public void The_task_list_shows_the_configured_tasks_with_their_progress_pays_a_finished_one_with_its_pack_and_opens_the_screen_of_another()
    {
        using (var c = Start())
        {
            FirstLogin(c);
            c.Do("call GameMain TaskBtn");
            c.Wait(0.2f);
            // The lost battle counts for the daily campaign task; daily tasks first, then by type and id.
            Assert.Equal(new[] { "完成1次战役挑战 1 / 1", "进行1场天梯对战 0 / 1", "组建一套30张卡牌的卡组 0 / 30", "在战役中获胜3次 0 / 3", "在商店购买5个卡包 0 / 5" }, TaskRows(c));

            int coins = c.Record.金钱;
            c.Do("call TaskDetail[0] taskBtn");
            c.Wait(1);
            // Its first claim also unlocks a pack; the player stays on the task screen (Cancel).
            string box = Answer(c, "cancelBtn");
            Assert.StartsWith(LanguageTool.GetTextByKey("获得金币") + 100, box);
            Assert.Contains(Global.ShopPackInfo[1].packName, box);
            Assert.Equal(1, c.Record.已解锁卡包[1]);
            Assert.Equal(coins + 100, c.Record.金钱);
            Assert.Equal(coins + 100, Player.玩家数据.金钱);
            Assert.Equal(new[] { "进行1场天梯对战 0 / 1", "组建一套30张卡牌的卡组 0 / 30", "在战役中获胜3次 0 / 3", "在商店购买5个卡包 0 / 5" }, TaskRows(c));

            // An unfinished task's button goes where it is done: the deck builder.
            c.Do("call TaskDetail[1] taskBtn");
            Assert.False(ClientKit.Find<TaskControl>().TaskCanvas.gameObject.activeInHierarchy);
            Assert.True(ClientKit.Find<CardControl>().DeckCanvas.gameObject.activeInHierarchy);
        }
    }

    [Fact]
    public void The_rank_list_shows_the_players_of_the_server_with_the_best_rank_score_first()
    {
        using (var c = Start())
        {
            string name = NewName();
            FirstLogin(c, name);
            // As if ranked wins had lifted the player to the top.
            c.Record.段位分数 = 1000000;
            c.Do("call GameMain RankListBtn");
            c.Wait(1);
            Assert.True(ClientKit.Find<RankListControl>().AchievementCanvas.gameObject.activeInHierarchy);
            var rows = Live<RankInfo>().Where(r => r.gameObject.activeSelf).ToArray();
            var players = ClientKit.Server.Accounts.Values.Where(a => a.Data != null).Select(a => a.Data.名称).ToList();
            Assert.Equal(Math.Min(20, players.Count), rows.Length);
            Assert.Equal(name, rows[0].NameText.text);
            // Each row's tier is its own player's; a score past the last threshold is the top tier.
            Assert.Equal("10", rows[0].段位.text);
            Assert.Equal((1000000 - 100000).ToString(), rows[0].段位分.text);
            var scores = ClientKit.Server.Accounts.Values.Where(a => a.Data != null).ToDictionary(a => a.Data.名称, a => a.Data.段位分数);
            Assert.All(rows, r => Assert.Equal(ClientKit.Server.Tier(scores[r.NameText.text]).ToString(), r.段位.text));
            if (rows.Length > 3) Assert.Equal("4", rows[3].RankIdText.text);
        }
    }

    [Fact]
    public void A_new_player_goes_straight_into_the_tutorial_battle_and_each_guide_step_is_saved_on_the_server_and_resumed_at_the_next_login()
    {
        using (var c = Start())
        {
            c.LogIn(NewName());
            var battle = ClientKit.Server.FindAccount(c.Account).Room.Battle;
            Assert.Contains("Battle", Engine.LoadedScenes);
            Assert.True(battle.Tutorial);
            Assert.Equal(new[] { 1, 1 }, new[] { battle.War, battle.Level });
            LoseBattle(c);

            // Back in the lobby the guide points at the campaign; showing a step moves the progress on.
            var guide = ClientKit.Find<Guide>();
            Assert.True(guide.Main.activeSelf);
            Assert.Equal("关卡挑战", guide.tipText.text);
            Assert.Equal(1, UITool.玩家历程);
            Assert.Equal(1, c.Record.玩家历程);
            c.Do("call GameMain EnterPVE");
            c.Wait(1);
            Assert.Equal(2, c.Record.玩家历程);

            // The next login resumes there: no new battle, the campaign opens on level 1's description.
            Relogin(c);
            Assert.DoesNotContain("Battle", Engine.LoadedScenes);
            Assert.True(UITool.重返教程);
            Assert.True(ClientKit.Find<ScenePVE>().CanvasPVE.gameObject.activeInHierarchy);
            Assert.Contains("goBattleDesc: object [shown]", c.Do("show WarMap"));
            Assert.Equal(PveDB.获取战役(1).获取关卡(1).名称, Shown(c, "WarMap", "textBattleName"));
            Assert.Equal(2, c.Record.玩家历程);

            // At the task step the guide opens the tasks; the finished campaign task's reward, with
            // its pack, takes the guide on to the shop (steps 5 and 6).
            c.Record.玩家历程 = 4;
            Relogin(c);
            Assert.True(ClientKit.Find<TaskControl>().TaskCanvas.gameObject.activeInHierarchy);
            Assert.Equal(5, UITool.玩家历程);
            c.Do("call TaskDetail[0] taskBtn");
            c.Wait(1);
            Answer(c);
            c.Wait(1);
            // The shop's own guide step has been shown too.
            Assert.Equal(7, UITool.玩家历程);
            Assert.Equal(7, c.Record.玩家历程);
            Assert.True(ClientKit.Find<ShopControl>().gameObject.activeInHierarchy);
        }
    }
}
