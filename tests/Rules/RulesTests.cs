/*
 * Checks the battle rules on a server room. Each test declares its cards and effects with
 * RulesKit.Use, builds a room from two 30-card decks, and runs it with a callback that pushes
 * player 1's client messages each round until a stop condition holds. It then reads the board,
 * hands, logs and replay. The board is 6 columns by 3 rows. Player 1's half is columns 3 to 5, and
 * player 0 holds only unaffordable cards. Some tests spawn units directly and inspect the trigger
 * table without running a battle.
 */
using System.Collections.Generic;
using System.Linq;
using ixlabex;
using Xunit;

/// <summary>R1, R2: the rules a battle rests on.</summary>
public class RulesTests
{
    /// <summary>
    /// Repeats the ids in turn up to 30 cards, so Deck(30, 30, 30, 40) yields three spells for
    /// every unit.
    /// </summary>
    static int[] Deck(params int[] ids) { return Enumerable.Range(0, 30).Select(i => ids[i % ids.Length]).ToArray(); }
    /// <summary>
    /// A cost no player can pay, so player 0 never deploys its card.
    /// </summary>
    const int 买不起 = 99;

    /// <summary>
    /// A round counts as started once its number is reached and the room is in the deploy phase.
    /// </summary>
    static bool RoundStarted(BattleStateServer room, int round) { return room.回合数 == round && room.当前阶段 == 游戏阶段.部署阶段; }

    [Fact]
    public void A_spell_hits_only_a_legal_target_and_a_unit_ability_fires_on_entry()
    {
        RulesKit.Use(RulesKit.Unit(10, 买不起, 0, 5), RulesKit.Spell(30, 1, "火球", 区域类型.敌区域, 格子要求.有单位),
            RulesKit.Effect("火球", 单位异能触发时机.法术_登场阶段, 效应类型.伤害, 效应范围.所在格, 影响阵营.敌方, 3),
            RulesKit.Unit(40, 1, 1, 9, new 绑定触发效果 { 效应_自身l = "登场加攻" }),
            RulesKit.Effect("登场加攻", 单位异能触发时机.单位_登场阶段, 效应类型.加攻击, 效应范围.所在格, 影响阵营.我方, 2));
        var room = RulesKit.Room(Deck(10), Deck(30, 30, 30, 40), out var link, new List<战场初始单位> { new 战场初始单位 { ID = 10, X = 1, Y = 1 } });
        RulesKit.Run(room, link, (r, me, l) =>
        {
            var spells = me.CardInHand.Where(h => h.Value.ID == 30).Select(h => h.Key).ToList();
            var unit = me.CardInHand.First(h => h.Value.ID == 40).Key;
            // Cell (4, 1) is on player 1's own half, so the enemy-area spell is refused.
            l.Push(MsgType.C2S_使用卡牌, new 卡牌使用方案(30, spells[0], r.回合数, 4, 1, false)); // own half: refused
            // Cell (0, 0) is empty, so the spell that needs a unit is refused.
            l.Push(MsgType.C2S_使用卡牌, new 卡牌使用方案(30, spells[1], r.回合数, 0, 0, false)); // no unit there: refused
            // Hits the unit 10 at (1, 1), which has 5 life, for 3 damage, leaving the 2 that is
            // checked below.
            l.Push(MsgType.C2S_使用卡牌, new 卡牌使用方案(30, spells[2], r.回合数, 1, 1, false));
            // Unit 40 enters with attack 1, and its entry ability adds 2 for the expected 3.
            l.Push(MsgType.C2S_使用卡牌, new 卡牌使用方案(40, unit, r.回合数, 3, 0, true));
            l.Push(MsgType.C2S_结束部署, 1);
        }, r => RoundStarted(r, 2));

        Assert.Equal(2, room.当前部署[1, 1].数据.生命);
        Assert.Equal(3, room.当前部署[3, 0].数据.攻击);
        // Only the two accepted plays are recorded, not the refused spells.
        Assert.Equal(2, room.战斗录像.操作记录表.Count(o => o.类型 == 玩家操作记录类型.使用卡牌));
    }

    [Fact]
    public void A_cost_modifier_lowers_a_held_card_each_round()
    {
        var card = RulesKit.Unit(50, 5, 1, 1);
        card.费用修正 = 费用修正类型.每回合减1费;
        RulesKit.Use(card, RulesKit.Unit(10, 买不起, 0, 5));
        var room = RulesKit.Room(Deck(10), Deck(50), out var link);
        RulesKit.Run(room, link, (r, me, l) => l.Push(MsgType.C2S_结束部署, 1), r => RoundStarted(r, 2));

        // Sorted by hand key: the four cards held since the start dropped from 5 to 4 at the new
        // round, and the card just drawn still costs 5.
        var costs = room.玩家状态[1].CardInHand.OrderBy(h => h.Key).Select(h => h.Value.实际费用).ToArray();
        Assert.Equal(new[] { 4, 4, 4, 4, 5 }, costs);
    }

    [Fact]
    public void The_game_ends_by_life_by_the_round_limit_and_by_surrender()
    {
        RulesKit.Use(RulesKit.Unit(10, 买不起, 0, 5), RulesKit.Unit(60, 1, 9, 9), RulesKit.Unit(61, 1, 1, 99));

        var byLife = RulesKit.Room(Deck(10), Deck(60), out var link);
        // Units with attack 9 and life 9 face no defenders, so player 0's life reaches zero and
        // player 1 wins.
        RulesKit.Run(byLife, link, RulesKit.DeployUnits);
        Assert.Equal(1, byLife.游戏获胜方);
        Assert.True(byLife.玩家状态[0].生命 <= 0);
        Assert.Equal("Bot获胜,原因：玩家生命为0", byLife.BattleLogs.Last(l => l.Contains("获胜")));

        var byRounds = RulesKit.Room(Deck(10), Deck(61), out link);
        RulesKit.Run(byRounds, link, (r, me, l) =>
        {
            // A single unit with attack 1 and life 99 is played in round 1. The game then runs to
            // the round limit.
            if (r.回合数 == 1) l.Push(MsgType.C2S_使用卡牌, new 卡牌使用方案(61, me.CardInHand.Keys.First(), 1, 3, 1, true));
            l.Push(MsgType.C2S_结束部署, 1);
        });
        Assert.Equal(1, byRounds.游戏获胜方);
        Assert.Equal(byRounds.最大回合数, byRounds.回合数);
        // Player 0 ends 11 below a life of 25.
        Assert.Equal(25 - 11, byRounds.玩家状态[0].生命);
        Assert.Contains("回合数上限", byRounds.BattleLogs.Last(l => l.Contains("获胜")));

        var bySurrender = RulesKit.Room(Deck(60), Deck(60), out link);
        // Player 1 sends the defeat message in round 1. Player 0 wins, and the replay records it
        // as player 1's surrender.
        RulesKit.Run(bySurrender, link, (r, me, l) => l.Push(MsgType.S2C_游戏失败, 1));
        Assert.Equal(0, bySurrender.游戏获胜方);
        Assert.Equal(1, bySurrender.回合数);
        Assert.Contains(bySurrender.战斗录像.操作记录表, o => o.类型 == 玩家操作记录类型.投降 && o.操作玩家 == 1);
    }

    [Fact]
    public void A_row_ability_reaches_the_other_cells_of_its_row_on_either_half()
    {
        RulesKit.Use(RulesKit.Unit(80, 1, 0, 5, new 绑定触发效果 { 效应_横排友军 = "横排" }),
            RulesKit.Effect("横排", 单位异能触发时机.单位_回合结束, 效应类型.加攻击, 效应范围.所在格, 影响阵营.我方, 1));
        var room = RulesKit.Room(Deck(80), Deck(80), out _);
        foreach (int X in new[] { 1, 4 })
        {
            room.生成战场单位(80, X, 2, 0);
            // X / 3 * 3 gives the first column of X's half: X = 1 gives columns 0 to 2, and X = 4
            // gives 3 to 5. Every other cell of the row gains one trigger, and the unit's own cell
            // gains none.
            for (int x = X / 3 * 3; x < X / 3 * 3 + 3; x++)
                Assert.Equal(x == X ? 0 : 1, room.触发效应容器容器表[x, 2].Dic[单位异能触发时机.单位_回合结束].Count);
        }
    }

    [Fact]
    public void An_enemy_ability_registers_on_the_opposite_half_and_a_neighbour_ability_stays_on_its_own_half()
    {
        RulesKit.Use(RulesKit.Unit(81, 1, 0, 5, new 绑定触发效果 { 效应_敌军 = "敌军" }), RulesKit.Unit(82, 1, 0, 5, new 绑定触发效果 { 效应_四周8格友军 = "四周" }),
            RulesKit.Effect("敌军", 单位异能触发时机.单位_回合结束, 效应类型.加攻击, 效应范围.所在格, 影响阵营.敌方, 1),
            RulesKit.Effect("四周", 单位异能触发时机.单位_攻击前, 效应类型.加攻击, 效应范围.所在格, 影响阵营.我方, 1));
        var room = RulesKit.Room(Deck(81), Deck(81), out _);
        // The enemy ability of the unit at (1, 1) registers on all nine cells of the other half.
        room.生成战场单位(81, 1, 1, 0);
        // The unit at (3, 1) registers its neighbour ability on the five cells around it within
        // columns 3 and 4. Column 2 is on the other half and is left out.
        room.生成战场单位(82, 3, 1, 0);
        for (int x = 0; x < 6; x++)
            for (int y = 0; y < 3; y++)
            {
                Assert.Equal(x >= 3 ? 1 : 0, room.触发效应容器容器表[x, y].Dic[单位异能触发时机.单位_回合结束].Count);
                Assert.Equal(x >= 3 && x <= 4 && !(x == 3 && y == 1) ? 1 : 0, room.触发效应容器容器表[x, y].Dic[单位异能触发时机.单位_攻击前].Count);
            }
    }

    [Fact]
    public void A_cell_effect_on_its_side_plus_itself_hits_the_trigger_cell_once()
    {
        RulesKit.Use(RulesKit.Unit(10, 买不起, 0, 5), RulesKit.Unit(83, 1, 0, 10, new 绑定触发效果 { 效应_自身l = "落石" }),
            RulesKit.Effect("落石", 单位异能触发时机.单位_登场阶段, 效应类型.坠落伤害, 效应范围.竖排, 影响阵营.我方_加自身, 2));
        var room = RulesKit.Room(Deck(10), Deck(83), out var link);
        RulesKit.Run(room, link, (r, me, l) =>
        {
            l.Push(MsgType.C2S_使用卡牌, new 卡牌使用方案(83, me.CardInHand.Keys.First(), r.回合数, 3, 1, true));
            l.Push(MsgType.C2S_结束部署, 1);
        }, r => RoundStarted(r, 2));

        // The falling damage of 2 hits the unit at (3, 1), which has 10 life, once, not twice,
        // leaving 8.
        Assert.Equal(8, room.当前部署[3, 1].数据.生命);
    }

    [Fact]
    public void A_revive_of_two_puts_each_unit_on_a_free_cell_and_a_clone_keeps_the_abilities_of_its_buffs()
    {
        var buff = new UnitBuffMod { ID = 1, 数据 = new UnitData(), 添加触发效应 = new 绑定触发效果 { 效应_自身l = "回合加攻" } };
        RulesKit.Use(RulesKit.Unit(10, 买不起, 0, 5), RulesKit.Unit(11, 买不起, 0, 5), buff,
            RulesKit.Unit(84, 1, 0, 5, new 绑定触发效果 { 效应_自身l = "复活" }),
            RulesKit.Unit(85, 1, 0, 5, new 绑定触发效果 { 效应_自身l = "加护", 效应_自身2 = "复制" }),
            RulesKit.Effect("复活", 单位异能触发时机.单位_登场阶段, 效应类型.复活本轮死亡友军, 效应范围.前方, 影响阵营.我方, 2),
            RulesKit.Effect("加护", 单位异能触发时机.单位_登场阶段, 效应类型.加BUFF, 效应范围.所在格, 影响阵营.我方, 1),
            RulesKit.Effect("复制", 单位异能触发时机.单位_登场阶段, 效应类型.复制目标_到场上, 效应范围.所在格, 影响阵营.我方, 0),
            RulesKit.Effect("回合加攻", 单位异能触发时机.单位_回合结束, 效应类型.加攻击, 效应范围.所在格, 影响阵营.我方, 1));
        var revive = RulesKit.Room(Deck(10), Deck(84), out var link);
        RulesKit.Run(revive, link, (r, me, l) =>
        {
            // Marks two of player 1's units as dead this round before the reviving unit is played.
            r.本轮各方死亡单位[1] = new List<int> { 10, 11 };
            l.Push(MsgType.C2S_使用卡牌, new 卡牌使用方案(84, me.CardInHand.Keys.First(), r.回合数, 4, 1, true));
            l.Push(MsgType.C2S_结束部署, 1);
        }, r => RoundStarted(r, 2));
        var mine = new List<int>();
        foreach (var u in revive.当前部署) if (u != null && u.X >= 3) mine.Add(u.ID);
        // Player 1's half must hold both revived units plus the reviver.
        Assert.Equal(new[] { 10, 11, 84 }, mine.OrderBy(id => id));

        var clone = RulesKit.Room(Deck(10), Deck(85), out link);
        RulesKit.Run(clone, link, (r, me, l) =>
        {
            l.Push(MsgType.C2S_使用卡牌, new 卡牌使用方案(85, me.CardInHand.Keys.First(), r.回合数, 4, 1, true));
            l.Push(MsgType.C2S_结束部署, 1);
        }, r => r.当前部署[1, 1] != null);
        var copy = clone.当前部署[1, 1];
        Assert.Single(copy.Buff列表);
        // The copy keeps its one buff and the end-of-round trigger that buff adds, owned by the
        // copy itself.
        Assert.Contains(clone.触发效应容器容器表[1, 1].Dic[单位异能触发时机.单位_回合结束], t => t.所属 == copy);
    }

    [Fact]
    public void An_effect_taking_as_many_targets_as_own_units_counts_units_not_attack()
    {
        RulesKit.Use(RulesKit.Unit(10, 买不起, 0, 5), RulesKit.Unit(71, 买不起, 0, 5),
            RulesKit.Unit(70, 1, 0, 5, new 绑定触发效果 { 效应_自身l = "数伤" }),
            RulesKit.Effect("数伤", 单位异能触发时机.单位_登场阶段, 效应类型.伤害, 效应范围.全场, 影响阵营.敌方, 1, 范围使用方式.根据我方生物数));
        var units = new List<战场初始单位> { new 战场初始单位 { ID = 71, X = 5, Y = 0 } };
        for (int y = 0; y < 3; y++) units.Add(new 战场初始单位 { ID = 10, X = 0, Y = y });
        units.Add(new 战场初始单位 { ID = 10, X = 1, Y = 0 });
        var room = RulesKit.Room(Deck(10), Deck(70), out var link, units);
        RulesKit.Run(room, link, (r, me, l) =>
        {
            // With unit 71 already down, this entry makes two own units, both with attack 0. Two
            // enemy targets are therefore hit, while counting attack would hit none.
            l.Push(MsgType.C2S_使用卡牌, new 卡牌使用方案(70, me.CardInHand.Keys.First(), r.回合数, 3, 1, true));
            l.Push(MsgType.C2S_结束部署, 1);
        }, r => RoundStarted(r, 2));

        var enemies = new List<战场单位>();
        foreach (var u in room.当前部署) if (u != null && u.X < 3) enemies.Add(u);
        // Two of the enemy units with 5 life take 1 damage each.
        Assert.Equal(2, enemies.Count(u => u.数据.生命 == 4));
    }

    [Fact]
    public void A_player_burns_one_card_a_round()
    {
        RulesKit.Use(RulesKit.Unit(10, 买不起, 0, 5), RulesKit.Unit(1, 1, 2, 3));
        var room = RulesKit.Room(Deck(10), Deck(1), out var link);
        RulesKit.Run(room, link, (r, me, l) =>
        {
            // Asks to burn two cards in the same round. Only one may go through.
            foreach (var guid in me.CardInHand.Keys.Take(2)) l.Push(MsgType.C2S_申请烧卡, new ProtoMsg<int, int>(guid, r.回合数));
            l.Push(MsgType.C2S_结束部署, 1);
        }, r => RoundStarted(r, 2));

        Assert.Equal(1, room.战斗录像.操作记录表.Count(o => o.类型 == 玩家操作记录类型.烧卡 && o.操作回合 == 1));
        // A hand of 4, plus 1 drawn at round 2, minus the 1 card burned.
        Assert.Equal(4 + 1 - 1, room.玩家状态[1].手牌数);
    }

    [Fact]
    public void Rating_change_follows_the_elo_rule_with_a_larger_factor_for_new_players()
    {
        // With equal ratings the expected score is 0.5, so a win gains half the factor: 16 after
        // 10 games and 25 after none.
        Assert.Equal(16, DBtools.比赛结果后计算分数(500, 500, true, 10));
        Assert.Equal(-16, DBtools.比赛结果后计算分数(500, 500, false, 10));
        Assert.Equal(25, DBtools.比赛结果后计算分数(500, 500, true, 0));
        // A win from the lower rating gains more than the same win from the higher one.
        Assert.True(DBtools.比赛结果后计算分数(500, 900, true, 10) > DBtools.比赛结果后计算分数(900, 500, true, 10));
    }
}
