/*
 * Resolves one fired ability against a BattleState. The constructor only stores the ability, its
 * owner, the trigger cell, the card and an optional subject unit. 记录触发时数据 then fixes two
 * trigger-time values through 获取参数, and 符合条件 reports whether the ability's condition holds.
 * 根据效果类型结算 applies one effect record and returns how long the client should wait. It picks targets
 * through the lazy iterators 迭代范围内单位 and 迭代范围内格子, which filter the 6×3 board by range and camp and
 * then trim the result through 计算随机次数. Everything shares the board, the cell states, the freeze
 * counters and st.RD, so the order of random draws follows the order of these calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

    /// <summary>
    /// Holds one triggered ability, its owner, the cell where it fired and the unit it fired for.
    /// It resolves the ability's effects against a BattleState. Board cells are [X, Y] with X from
    /// 0 to 5 and Y from 0 to 2. X / 3 is the owning player's index, so player 0 holds X 0–2 and
    /// player 1 holds X 3–5.
    /// </summary>
    public class TriggeredEvent  //异能触发者
    {
        /// <summary>
        /// The ability definition. Its 条件 drives 符合条件 and the race-linked default branch of 获取参数.
        /// Its two effect records feed 记录触发时数据. Its 名称, 说明文本 and 说明参数 appear in server logs and in
        /// the client hint.
        /// </summary>
        public EventMod Mod;//异能
        /// <summary>
        /// Column of the trigger cell, 0 to 5. Every range filter, every row-position condition and
        /// the origin of every client effect is measured from this cell.
        /// </summary>
        public int 触发坐标X;
        /// <summary>
        /// Row of the trigger cell, 0 to 2. The row-based counts in 获取参数 and 计算随机次数 and the row
        /// conditions all read this row.
        /// </summary>
        public int 触发坐标Y;        
        /// <summary>
        /// Owner of the ability. Its Index, 0 or 1, splits "own" from "enemy" everywhere as Index
        /// and 1 - Index. Own mana, hand count, mana cap and spell count are read from this object,
        /// while the opponent's values come from st.玩家状态.
        /// </summary>
        public playBattleData OwenPlayer;//异能的拥有者
        /// <summary>
        /// Filled by 记录触发时数据 when the ability fires. It is used as the value of every effect whose
        /// data type is not read per target.
        /// </summary>
        public int 触发时参数_符合;
        /// <summary>
        /// Counterpart of 触发时参数_符合, filled from the non-matching effect's data type and parameter
        /// in the same call.
        /// </summary>
        public int 触发时参数_不符;
        /// <summary>
        /// This may be null. Every data type that reads this unit then yields 0, and every
        /// condition that reads it yields false.
        /// </summary>
        public 战场单位 主体单位;//目标
        /// <summary>
        /// Card the ability came from. Its 类型 matters in three places: support cards force the hint
        /// for some ranges, creature cards are never resisted on their own cell, and creature cards
        /// play the card-produced animation when cards are granted.
        /// </summary>
        public dCard 相关卡牌;
        /// <summary>
        /// Only stores references and computes nothing. Both trigger-time values stay 0 until
        /// 记录触发时数据 runs. Ut defaults to null for abilities that have no subject unit.
        /// </summary>
        public TriggeredEvent(EventMod EventMod,int 触发坐标X, int 触发坐标Y, playBattleData pID,dCard co, 战场单位 Ut = null)
        {
            this.Mod = EventMod;
            this.触发坐标X = 触发坐标X;
            this.触发坐标Y = 触发坐标Y;
            this.OwenPlayer = pID;
            相关卡牌 = co;
            主体单位 = Ut;
        }
        /// <summary>        
        /// 在异能触发时确定一部分结果，以便同一触发者的多个效应结果事先就确定下来，不会造成中间结果不一致而导致各自结算不确定的情况。
        /// 如“求速度、法术强度最高的敌方生物，加buff”判断最高值    
        /// 其次是避免新出场的单位、被打死的单位影响结果
        /// </summary>
        /// <param name="st"></param>
        public void 记录触发时数据(BattleState st)
        {
            // Both values are taken from the same board and the same 主体单位 in one step, even though
            // only one effect is used later. 获取参数 never draws from st.RD, so this call leaves the
            // random sequence unchanged.
            this.触发时参数_符合 = 获取参数(st, 主体单位, Mod.符合条件效应.数据类型, Mod.符合条件效应.参数);
            this.触发时参数_不符 = 获取参数(st, 主体单位, Mod.不符条件效应.数据类型, Mod.不符条件效应.参数);
        }

        /// <summary>
        /// Works out a value from 基本值 and the board or player state at trigger time. Most types are
        /// "base plus count" or "base times count". With base 2 and three own units, 加我方生物数 gives 5
        /// and 乘以我方生物数 gives 6.
        /// </summary>
        private int 获取参数(BattleState st,战场单位 Ut,效果数据 type, int 基本值)
        {
            // Counter shared by the cases that count occupied cells. Only one case runs per call,
            // so it always starts from 0.
            int t = 0;
            // Every branch returns. The choice in the default branch depends on Mod.条件, not on the
            // data type. So an unlisted data type gives 0 here unless the ability's condition is
            // race-linked.
            switch (type)
            {
                // The base comes back unchanged. No random draw is made for this data type here.
                case 效果数据.随机数值:
                    return 基本值;                    
                // Race-linked conditions reuse the condition number as a race code. Conditions
                // 1000–1099 add the number of the owner's units of race (条件 - 1000) to the base.
                // Conditions 1100–1199 multiply the base by the number of units of race (条件 -
                // 1100). With base 2 and three matching units, that gives 5 or 6. Any other
                // condition yields 0.
                default:
                    // The per-target data types, such as 乘以目标攻击, also land in this branch.
                    // 结算时获取效应参数 recomputes them for each target and does not read the value
                    // produced here.
                    int 条件 = (int)Mod.条件;
                    if (条件 >= 1000 && 条件 < 1100)
                    {
                        // Counted by 所属玩家INDEX instead of by column, so the owner's units of that
                        // race count wherever they stand. Units carrying 消灭印记 count too.
                        int cost = 0;
                        { foreach (var b1 in st.当前部署) { if (b1 != null && b1.所属玩家INDEX == this.OwenPlayer.Index && (int)b1.单位模版.种族 == 条件 - 1000) { cost += 1; } } }
                        // Example: condition 1003, base 1, two matching units, giving 1 + 2 = 3.
                        return 基本值 + cost;
                    }
                    if (条件 >= 1100 && 条件 < 1200)
                    {
                        int cost = 0;
                        { foreach (var b1 in st.当前部署) { if (b1 != null && b1.所属玩家INDEX == this.OwenPlayer.Index && (int)b1.单位模版.种族 == 条件 - 1100) { cost += 1; } } }
                        // With no matching unit the product is 0 whatever the base is.
                        return 基本值 * cost;
                    }
                    return 0;
                case 效果数据.固定数值:
                    return 基本值;
                case 效果数据.乘以对方剩余法力值:
                    // 1 - Index selects the opponent: an owner of index 0 reads player 1's state,
                    // and an owner of index 1 reads player 0's state.
                    return 基本值 * st.玩家状态[(1 - OwenPlayer.Index)].剩余法力;
                case 效果数据.乘以对方手牌数:
                    return 基本值 * st.玩家状态[(1 - OwenPlayer.Index)].手牌数;
                case 效果数据.乘以我方剩余法力值:
                    // The owner's values are read from OwenPlayer, while the opponent's values
                    // come from st.玩家状态.
                    return 基本值 * OwenPlayer.剩余法力;
                case 效果数据.乘以我方手牌数:
                    return 基本值 * OwenPlayer.手牌数;
                case 效果数据.乘以我方横排生物数:
                    // Counts the owner's three cells in the trigger row. Units marked for removal
                    // still count here.
                    for (int ii = 0; ii < 3; ++ii) { if (st.当前部署[ii + OwenPlayer.Index * 3, 触发坐标Y] != null) { ++t; } }
                    return 基本值 * t;
                case 效果数据.乘以我方生物数:
                    // Counts every occupied cell of the owner's 3×3 half.
                    for (int ii = 0; ii < 3; ++ii) { for (int jj = 0; jj < 3; ++jj) { if (st.当前部署[ii + OwenPlayer.Index * 3, jj] != null) { ++t; } } }
                    return 基本值 * t;
                case 效果数据.乘以攻击:
                    // A missing subject unit gives 0, so the effect's value collapses to nothing
                    // instead of failing.
                    if (Ut == null) { return 0; }
                    // A negative attack is clamped to 0, so a debuffed unit never makes the value
                    // negative.
                    return 基本值 * Math.Max(0, Ut.数据.攻击);
                case 效果数据.乘以敌方横排生物数:
                    // The enemy half starts at X = (1 - Index) * 3.
                    for (int ii = 0; ii < 3; ++ii) { if (st.当前部署[ii + (1 - OwenPlayer.Index) * 3, 触发坐标Y] != null) { ++t; } }
                    return 基本值 * t;
                case 效果数据.乘以敌方生物数:
                    // The nested loop covers the opponent's nine cells. For owner 0 that is X 3 to
                    // 5.
                    for (int ii = 0; ii < 3; ++ii) { for (int jj = 0; jj < 3; ++jj) { if (st.当前部署[ii + (1 - OwenPlayer.Index) * 3, jj] != null) { ++t; } } }
                    return 基本值 * t;
                case 效果数据.乘以本轮双方死亡数:
                    // 本轮死亡数 counts deaths on both sides this round. 本轮各方死亡数, below, holds one
                    // count per player index.
                    return 基本值 * st.本轮死亡数;
                case 效果数据.乘以本轮我方死亡数:
                    return 基本值 * st.本轮各方死亡数[OwenPlayer.Index];
                case 效果数据.乘以本轮敌方死亡数:
                    return 基本值 * st.本轮各方死亡数[1 - OwenPlayer.Index];
                // Unlike attack and life, the round statistics of the subject unit are used
                // without clamping.
                case 效果数据.乘以本轮受伤:
                    if (Ut == null) { return 0; }
                    return 基本值 * Ut.本轮受到伤害;
                case 效果数据.乘以本轮对玩家伤害:
                    if (Ut == null) { return 0; }
                    return 基本值 * Ut.本轮对玩家造成伤害;
                case 效果数据.乘以本轮消灭单位数:
                    if (Ut == null) { return 0; }
                    return 基本值 * Ut.本轮消灭单位数;
                case 效果数据.乘以本轮造成伤害:
                    if (Ut == null) { return 0; }
                    return 基本值 * Ut.本轮造成伤害;
                case 效果数据.乘以生命:
                    if (Ut == null) { return 0; }
                    // Life is clamped at 0 in the same way as attack.
                    return 基本值 * Math.Max(0, Ut.数据.生命);
                case 效果数据.加对方剩余法力值:
                    return 基本值 + st.玩家状态[(1 - OwenPlayer.Index)].剩余法力;
                case 效果数据.加对方手牌数:
                    return 基本值 + st.玩家状态[(1 - OwenPlayer.Index)].手牌数;
                case 效果数据.加我方剩余法力值:
                    return 基本值 + OwenPlayer.剩余法力;
                case 效果数据.加我方手牌数:
                    return 基本值 + OwenPlayer.手牌数;
                case 效果数据.加我方横排生物数:
                    for (int ii = 0; ii < 3; ++ii) { if (st.当前部署[ii + OwenPlayer.Index * 3, 触发坐标Y] != null) { ++t; } }
                    return 基本值 + t;
                case 效果数据.加我方生物数:
                    for (int ii = 0; ii < 3; ++ii) { for (int jj = 0; jj < 3; ++jj) { if (st.当前部署[ii + OwenPlayer.Index * 3, jj] != null) { ++t; } } }
                    return 基本值 + t;
                case 效果数据.加攻击:
                    if (Ut == null) { return 0; }
                    return 基本值 + Math.Max(0, Ut.数据.攻击);
                case 效果数据.加敌方横排生物数:
                    for (int ii = 0; ii < 3; ++ii) { if (st.当前部署[ii + (1 - OwenPlayer.Index) * 3, 触发坐标Y] != null) { ++t; } }
                    return 基本值 + t;
                case 效果数据.加敌方生物数:
                    for (int ii = 0; ii < 3; ++ii) { for (int jj = 0; jj < 3; ++jj) { if (st.当前部署[ii + (1 - OwenPlayer.Index) * 3, jj] != null) { ++t; } } }
                    return 基本值 + t;
                case 效果数据.加本轮双方死亡数:
                    return 基本值 + st.本轮死亡数;
                case 效果数据.加本轮我方死亡数:
                    return 基本值 + st.本轮各方死亡数[OwenPlayer.Index];
                case 效果数据.加本轮敌方死亡数:
                    return 基本值 + st.本轮各方死亡数[1 - OwenPlayer.Index];
                case 效果数据.加敌方生命:
                    // Player life is read from st.玩家状态 for both sides, including the owner's side
                    // below.
                    return 基本值 + st.玩家状态[(1 - OwenPlayer.Index)].生命;
                case 效果数据.加我方生命:
                    return 基本值 + st.玩家状态[(OwenPlayer.Index)].生命;
                case 效果数据.加本轮受伤:
                    if (Ut == null) { return 0; }
                    return 基本值 + Ut.本轮受到伤害;
                case 效果数据.加本轮对玩家伤害:
                    if (Ut == null) { return 0; }
                    return 基本值 + Ut.本轮对玩家造成伤害;
                case 效果数据.加本轮消灭单位数:
                    if (Ut == null) { return 0; }
                    return 基本值 + Ut.本轮消灭单位数;
                case 效果数据.加本轮造成伤害:
                    if (Ut == null) { return 0; }
                    return 基本值 + Ut.本轮造成伤害;
                case 效果数据.加生命:
                    if (Ut == null) { return 0; }
                    return 基本值 + Math.Max(0, Ut.数据.生命);
                // Cost comes from the unit's template, not from its current data, and is clamped
                // at 0.
                case 效果数据.加Cost:
                    if (Ut == null) { return 0; }
                    return 基本值 + Math.Max(0, Ut.单位模版.Cost);
                case 效果数据.乘以Cost:
                    if (Ut == null) { return 0; }
                    return 基本值 * Math.Max(0, Ut.单位模版.Cost);
                case 效果数据.乘以我方法力值上限:
                    // 本轮法力 is the value used for the owner's mana cap.
                    return 基本值 * OwenPlayer.本轮法力;
                case 效果数据.加我方法力值上限:
                    return 基本值 + OwenPlayer.本轮法力;
                case 效果数据.加冰封格数:
                    // 冰封格数 is the whole-board frozen count. 双方冰封格数, below, is the per-side count
                    // indexed by X / 3 of each frozen cell.
                    return 基本值 + st.冰封格数;
                case 效果数据.乘以冰封格数:
                    return 基本值 * st.冰封格数;
                case 效果数据.加我方冰封格数:
                    return 基本值 + st.双方冰封格数[OwenPlayer.Index];
                case 效果数据.乘以我方冰封格数:
                    return 基本值 * st.双方冰封格数[OwenPlayer.Index];
                case 效果数据.加敌方冰封格数:
                    return 基本值 + st.双方冰封格数[1 - OwenPlayer.Index];
                // Despite its different name, 乘以低方冰封格数 reads the same opponent entry as 加敌方冰封格数,
                // here multiplied.
                case 效果数据.乘以低方冰封格数:
                    return 基本值 * st.双方冰封格数[1 - OwenPlayer.Index];
                case 效果数据.加本轮施法数:
                    // The owner's spell count this round comes from OwenPlayer. The enemy's count
                    // comes from st.玩家状态.
                    return 基本值 + OwenPlayer.本轮施法数;
                case 效果数据.乘以本轮施法数:
                    return 基本值 * OwenPlayer.本轮施法数;
                case 效果数据.加本轮敌方施法数:
                    return 基本值 + st.玩家状态[1 - OwenPlayer.Index].本轮施法数;
                case 效果数据.乘以本轮敌方施法数:
                    return 基本值 * st.玩家状态[1 - OwenPlayer.Index].本轮施法数;
            }
        }
        /// <summary>
        /// Decides whether the ability applies. Chance conditions draw from st.RD, so each call
        /// uses up one random number. Call it exactly once per trigger to keep the random sequence
        /// in step.
        /// </summary>
        public bool 符合条件(BattleState st) //异能符合判定
        {
            // Holds the roll only so that it can be logged.
            int t = 0;
            // Logging runs only when st is a BattleStateServer. Each returned value is computed
            // the same way on either state type.
            switch (this.Mod.条件)
            {
                case 效应条件.一半概率:
                    // The draw is made before the log check, so st.RD advances the same way
                    // whether or not a log is written.
                    t = st.RD.Next(2);
                    if(st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "，结果：", t);
                    // Only a roll of 1 passes. Next(2), Next(3) and Next(4) give a 1-in-2, 1-in-3
                    // and 1-in-4 chance.
                    return t == 1;
                case 效应条件.概率三分之一:
                    t = st.RD.Next(3);
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "，结果：", t);
                    return t == 1;
                case 效应条件.概率四分之一:
                    t = st.RD.Next(4);
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "，结果：", t);
                    return t == 1;
                case 效应条件.本轮受到过伤害:
                    // With no subject unit, every damage-history condition fails and logs why.
                    if (主体单位 == null) {if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "，无主体单位！"); return false; }
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "，受伤：", 主体单位.本轮受到伤害);
                    return 主体单位.本轮受到伤害 > 0;
                case 效应条件.本轮造成过伤害:
                    if (主体单位 == null) { if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "，无主体单位！"); return false; }
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "，造成伤害：", 主体单位.本轮造成伤害);
                    return 主体单位.本轮造成伤害 > 0;
                case 效应条件.本轮造成过单位伤害:
                    if (主体单位 == null) { if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "，无主体单位！"); return false; }
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "，生物伤害：", 主体单位.本轮对生物造成伤害);
                    return 主体单位.本轮对生物造成伤害 > 0;
                case 效应条件.本轮造成过国王伤害:
                    if (主体单位 == null) { if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "，无主体单位！"); return false; }
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "，玩家伤害：", 主体单位.本轮对玩家造成伤害);
                    return 主体单位.本轮对玩家造成伤害 > 0;
                case 效应条件.友方有生物:
                    // The outer break stops the scan at the first living friendly unit.
                    bool isU1 = false;
                    // Units carrying 消灭印记 are treated as already gone, so a unit marked this step
                    // does not count.
                    for (int ii = 0; ii < 3; ++ii) { if (isU1) { break; } for (int jj = 0; jj < 3; ++jj) { var ut = st.当前部署[ii + OwenPlayer.Index * 3, jj]; if (ut != null && !ut.消灭印记) { isU1 = true; break; } } }
                    // Empty or fully marked owner halves give false.
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", isU1);
                    return isU1;
                case 效应条件.该格外有其他友方生物:
                    // Skips the trigger cell itself and then looks for any other living friendly
                    // unit.
                    for (int ii = 0; ii < 3; ++ii) { for (int jj = 0; jj < 3; ++jj) { if (触发坐标X == ii + OwenPlayer.Index * 3 && 触发坐标Y == jj) { continue; } var ut = st.当前部署[ii + OwenPlayer.Index * 3, jj]; if (ut != null && !ut.消灭印记) { if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：有"); return true; } } }
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：无");
                    return false;
                case 效应条件.该格有生物:
                    // Reads the board at the trigger cell instead of 主体单位, so whatever unit stands
                    // there now is tested, and a marked unit counts as absent.
                    bool isU2 = st.当前部署[触发坐标X, 触发坐标Y] != null && !st.当前部署[触发坐标X, 触发坐标Y].消灭印记;
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", isU2);
                    return isU2;
                case 效应条件.该格为冰封:
                    // An equality test on the cell state, unlike the flag test used in 迭代范围内格子.
                    bool isIce = st.格子状态[触发坐标X, 触发坐标Y] == 格子状态枚举.冰封;
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", isIce);
                    return isIce;
                case 效应条件.全场被冰封:
                    // 18 is the whole board, 6 columns by 3 rows.
                    if (st.冰封格数 < 18) { if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：否"); return false; }
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：是");
                    return true;
                case 效应条件.该格为上列:
                    // The row conditions do not depend on side: row 0 is 上列, row 2 is 下列 and row 1
                    // is 中列.
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", 触发坐标Y == 0);
                    return 触发坐标Y == 0;
                case 效应条件.该格为下列:
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", 触发坐标Y == 2);
                    return 触发坐标Y == 2;
                case 效应条件.该格为中列:
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", 触发坐标Y == 1);
                    return 触发坐标Y == 1;
                case 效应条件.该格为中排:
                    // Column meaning depends on side. Player 0 has front X=2, middle X=1 and back
                    // X=0. Player 1 has front X=3, middle X=4 and back X=5.
                    if (OwenPlayer.Index == 0) { if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", 触发坐标X == 1); return 触发坐标X == 1; }
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", 触发坐标X == 4);
                    return 触发坐标X == 4;
                case 效应条件.该格为前排:
                    if (OwenPlayer.Index == 0) { if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", 触发坐标X == 2); return 触发坐标X == 2; }
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", 触发坐标X == 3);
                    return 触发坐标X == 3;
                case 效应条件.该格为敌方:
                    // 该格为敌方 is true when the trigger cell lies in the other player's half: X 3 to
                    // 5 for owner 0, and X 0 to 2 for owner 1.
                    if (OwenPlayer.Index == 0) { if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", 触发坐标X > 2); return 触发坐标X > 2; }
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", 触发坐标X < 3);
                    return 触发坐标X < 3;
                case 效应条件.该格为后排:
                    if (OwenPlayer.Index == 0) { if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", 触发坐标X == 0); return 触发坐标X == 0; }
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", 触发坐标X == 5);
                    return 触发坐标X == 5;
                case 效应条件.该格生物为刚进场:
                    // 新进单位 is read from the subject unit. A missing subject gives false.
                    if (主体单位 == null) { if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "，无主体单位！"); return false; }
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", 主体单位.新进单位);
                    return 主体单位.新进单位;
                case 效应条件.敌方横排无生物:
                    // Fails at the first living enemy in the trigger row. Example: owner 0 with
                    // trigger row 1 and only a marked unit at (4,1) passes.
                    for (int ii = 0; ii < 3; ++ii)
                    { var ut = st.当前部署[ii + (1 - OwenPlayer.Index) * 3, 触发坐标Y]; if (ut != null && !ut.消灭印记) { if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：有"); return false; } }
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：无");
                    return true;
                case 效应条件.敌方有生物:
                    // Mirror of 敌方横排无生物 over the whole enemy half. It returns true at the first
                    // living, unmarked enemy.
                    for (int ii = 0; ii < 3; ++ii) { for (int jj = 0; jj < 3; ++jj) { var ut = st.当前部署[ii + (1 - OwenPlayer.Index) * 3, jj]; if (ut != null && !ut.消灭印记) { if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：有"); return true; } } }
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：无");
                    return false;
                case 效应条件.对面生物刚进场:
                    战场单位 b2 = null;
                    // Scans the enemy columns in the trigger row, nearest to the owner first. For
                    // player 0 that is X 3 to 5, and for player 1 it is X 2 down to 0. Only the
                    // first living unit found is tested.
                    if (OwenPlayer.Index == 0) { for (int ii = 3; ii < 6; ++ii) { if (st.当前部署[ii, 触发坐标Y] != null && !st.当前部署[ii, 触发坐标Y].消灭印记) { b2 = st.当前部署[ii, 触发坐标Y]; break; } } }
                    else { for (int ii = 2; ii >= 0; --ii) { if (st.当前部署[ii, 触发坐标Y] != null && !st.当前部署[ii, 触发坐标Y].消灭印记) { b2 = st.当前部署[ii, 触发坐标Y]; break; } } }
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：无生物"); if (b2 == null) { return false; }
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", b2.新进单位);
                    return b2.新进单位;
                case 效应条件.本轮己方烧过卡:
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", st.玩家状态[OwenPlayer.Index].本轮烧卡 != null);
                    // Passes when the owner's 本轮烧卡 is set to anything non-null.
                    return st.玩家状态[OwenPlayer.Index].本轮烧卡 != null;
                case 效应条件.生命高于对手:
                    // The comparison is strict, so equal life fails. The same holds for creatures
                    // and hand size below.
                    bool is2 = st.玩家状态[OwenPlayer.Index].生命 > st.玩家状态[1 - OwenPlayer.Index].生命;
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", is2); return is2;
                case 效应条件.生物多于对手:
                    // Creature counts come from the stored 生物数 of each player, not from a board
                    // scan.
                    bool is3 = st.玩家状态[OwenPlayer.Index].生物数 > st.玩家状态[1 - OwenPlayer.Index].生物数;
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", is3);
                    return is3;
                case 效应条件.手牌多于对手:
                    bool is4 = st.玩家状态[OwenPlayer.Index].手牌数 > st.玩家状态[1 - OwenPlayer.Index].手牌数;
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", is4);
                    return is4;
                case 效应条件.本轮敌方烧过卡:
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", st.玩家状态[1 - OwenPlayer.Index].本轮烧卡 != null);
                    return st.玩家状态[1 - OwenPlayer.Index].本轮烧卡 != null;
                case 效应条件.积尸1:
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", st.本轮死亡数);
                    // Each 积尸N passes with at least N deaths on both sides this round. Example:
                    // three deaths pass 积尸1 to 积尸3 and fail 积尸4 and above.
                    return st.本轮死亡数 >= 1;
                case 效应条件.积尸2:
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", st.本轮死亡数);
                    return st.本轮死亡数 >= 2;
                case 效应条件.积尸3:
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", st.本轮死亡数);
                    return st.本轮死亡数 >= 3;
                case 效应条件.积尸4:
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", st.本轮死亡数);
                    return st.本轮死亡数 >= 4;
                case 效应条件.积尸5:
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", st.本轮死亡数);
                    return st.本轮死亡数 >= 5;
                case 效应条件.积尸6:
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", st.本轮死亡数);
                    return st.本轮死亡数 >= 6;
                case 效应条件.积尸7:
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", st.本轮死亡数);
                    return st.本轮死亡数 >= 7;
                case 效应条件.积尸8:
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", st.本轮死亡数);
                    return st.本轮死亡数 >= 8;
                case 效应条件.积尸9:
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", st.本轮死亡数);
                    return st.本轮死亡数 >= 9;
                case 效应条件.友方生物死亡:
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", st.本轮各方死亡数[OwenPlayer.Index]);
                    // Only deaths on the owner's side count, and one is enough.
                    return st.本轮各方死亡数[OwenPlayer.Index] >= 1;
                case 效应条件.该格生物有传承:
                    if (主体单位 == null) { if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "，无主体单位！"); return false; }
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", 主体单位.数据.传承 > 0);
                    // Passes only for a subject unit with a 传承 value above 0.
                    return 主体单位.数据.传承 > 0;
                case 效应条件.我方有手牌:
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", st.玩家状态[OwenPlayer.Index].手牌数 > 0);
                    return st.玩家状态[OwenPlayer.Index].手牌数 > 0 ;
                case 效应条件.敌方有手牌:
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", st.玩家状态[1-OwenPlayer.Index].手牌数 > 0); 
                    return st.玩家状态[1-OwenPlayer.Index].手牌数 > 0 ;
                case 效应条件.相邻格有生物:
                    // Only null is checked for the neighbours, so a marked unit next to the
                    // trigger cell still counts.
                    bool r1 = false;
                    // X=2 and X=5 are the last columns of each half, and X=0 and X=3 the first, so
                    // a neighbour across the halves' border is never checked.
                    if (触发坐标X != 2 && 触发坐标X != 5) r1 = r1 || st.当前部署[触发坐标X + 1, 触发坐标Y] != null;
                    if (触发坐标X != 0 && 触发坐标X != 3) r1 = r1 || st.当前部署[触发坐标X - 1, 触发坐标Y] != null;
                    if (触发坐标Y < 2) r1 = r1 || st.当前部署[触发坐标X, 触发坐标Y + 1] != null;
                    if (触发坐标Y > 0) r1 = r1 || st.当前部署[触发坐标X, 触发坐标Y - 1] != null;
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", r1);
                    return r1;
                case 效应条件.横排有其他友军:
                    bool r = false;
                    // Only the trigger's own half of the row is checked.
                    int start = 触发坐标X > 2 ? 3 : 0;
                    // Example: trigger (4,1) checks (3,1) and (5,1). Any unit there counts,
                    // including a marked unit.
                    for (int i = 0; i < 3; ++i)
                    {
                        if (start + i != 触发坐标X)
                        {
                            r = r || st.当前部署[start + i, 触发坐标Y] != null;
                        }
                    }
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", r);
                    return r;
                case 效应条件.本轮使用多张生物牌:
                    // Passes with at least one creature card played this round.
                    bool r2 = st.玩家状态[OwenPlayer.Index].本轮使用生物牌数 > 0;                    
                    if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", r2);
                    return r2;
                default:
                    // Conditions 1000–1020 test whether the owner has any unit of race (条件 -
                    // 1000). Every other unlisted condition always passes.
                    int 条件 = (int)Mod.条件;
                    // This band, 1000 to 1020, is narrower than the 1000 to 1099 race band in
                    // 获取参数. A condition from 1021 to 1099, or from 1100 to 1199, falls through to
                    // true here.
                    if (条件 >= 1000 && 条件 <= 1020)
                    {
                        bool has = false;
                        // foreach over the 2-D board covers all 18 cells. Marked units count here.
                        foreach (var b1 in st.当前部署) { if (b1 != null && b1.所属玩家INDEX == this.OwenPlayer.Index && (int)b1.单位模版.种族 == 条件 - 1000) { has = true; break; } }
                        if (st is BattleStateServer) st.Log(Mod.名称, " 效应条件判断:", Mod.条件, "：", has);
                        return has;
                    }
                    // An ability whose condition has no case here always applies.
                    return true;           
            }
        }
        /// <summary>
        /// Maps a column to its wave order so effects sweep outward from the centre line. Fronts 2
        /// and 3 give 0, middles 1 and 4 give 1, and backs 0 and 5 give 2.
        /// </summary>
        public int 计算所在排顺序(int X)
        {
            // Any X other than 1 to 4, including 0, 5 and out-of-range values, gives 2.
            switch (X)
            {
                case 2:case 3:
                    return 0;//前排 或 后排  同时结算
                case 1:case 4:
                    return 1;
                default:                
                    return 2;                    
            }
        }
        /// <summary>
        /// 对此TriggeredEvent（异能触发者）根据其触发值 结算时效果类型效应类型
        /// </summary>
        /// <param name="battleState"></param>
        /// <param name="效果类型"></param>
        /// <param name="触发时参数"></param>
        /// <returns></returns>
        public float 根据效果类型结算(BattleState battleState, 效应数据 效果类型, int 触发时参数,TriggeredEvent te)
        {
            // Set by the effect cases. After the switch it decides whether the hint, the trigger
            // effect and the target effects play.
            bool someEfectHappen = false;
            // 需要提示的单位位置
            List<Vect> 提示格 = new List<Vect>();
            // Filled by the range iterators as they run. It is read after the switch, to decide
            // whether to show the hint and where to play per-cell effects.
            List<Vect> 影响格 = new List<Vect>();
            // The default is harmful. The beneficial cases overwrite it before iterating.
            var 提示类型 = BattleState.异能提示类型.有害;
            // Record which half of the board was hit. 目标所在拳头中心播放 uses them to place one effect per
            // half.
            bool leftS = false;
            bool rightS = false;
            // te may be null only in this log line. Later cases read te.Mod and te.相关卡牌 through
            // 检测抵抗 and the card-grant cases.
            if (battleState is BattleStateServer) battleState.Log("结算异能:", te == null ? "?" : te.Mod.名称, "，类型：", 效果类型.效果);
            // Each case either walks targets through one of the iterators or acts on players
            // directly. All of them leave 提示格, 影响格, the side flags and someEfectHappen for the
            // shared display code after the switch.
            switch (效果类型.效果)
            {
                case 效应类型.伤害:
                    // The unit iterators are lazy. Each target's damage is applied before the next
                    // target is chosen, so earlier hits in the same loop can change later choices.
                    foreach (var ut in 迭代范围内单位(效果类型.范围, 效果类型.阵营, 效果类型.方式, battleState, 影响格))
                    {
                        leftS |= ut.X < 3;
                        rightS |= ut.X >= 3;
                        // The cell is counted before the zero check. A 0 value still takes a delay
                        // slot and still shows a hint.
                        提示格.Add(new Vect(ut.X, ut.Y));
                        someEfectHappen = true;
                        var 结算时参数 = 结算时获取效应参数(ut, 效果类型.数据类型, 触发时参数, 效果类型.参数);
                        if (结算时参数 != 0)
                        {
                            int lIndex = 计算所在排顺序(ut.X);
                            // Example: 结算点延迟 0.3, 位置推进间隔延迟 0.2 and 结算点间隔延迟 0.1. The second target,
                            // in column X = 4, gets 0.3 + 1×0.2 + 1×0.1 = 0.6.
                            var 算出延迟时间 = 效果类型.结算点延迟 + lIndex * 效果类型.位置推进间隔延迟 + (提示格.Count - 1) * 效果类型.结算点间隔延迟;
                            // A resisted target still counts in 提示格 and sets someEfectHappen. 检测抵抗
                            // plays the shield effect at the same delay.
                            if (!检测抵抗(battleState, 效果类型, te, ut, 算出延迟时间))
                            {
                                // 主体单位 is the damage source and may be null for abilities with no
                                // subject.
                                battleState.单位受伤(主体单位, ut, 结算时参数, 算出延迟时间);
                            }
                        }
                    }
                    break;
                case 效应类型.多次伤害:
                    // Passing true lets the same unit be picked more than once. A unit leaves the
                    // pool only when it is marked for removal or has no life left after a hit.
                    foreach (var ut in 迭代范围内单位(效果类型.范围, 效果类型.阵营, 效果类型.方式, battleState, 影响格, true))
                    {
                        leftS |= ut.X < 3;
                        rightS |= ut.X >= 3;
                        提示格.Add(new Vect(ut.X, ut.Y));
                        someEfectHappen = true;
                        // The value is recomputed for every hit from the unit's data at that
                        // moment. So 加目标生命 and similar types follow the target's current stats.
                        var 结算时参数 = 结算时获取效应参数(ut, 效果类型.数据类型, 触发时参数, 效果类型.参数);
                        if (结算时参数 != 0)
                        {
                            int lIndex = 计算所在排顺序(ut.X);
                            var 算出延迟时间 = 效果类型.结算点延迟 + lIndex * 效果类型.位置推进间隔延迟 + (提示格.Count - 1) * 效果类型.结算点间隔延迟;
                            if (!检测抵抗(battleState, 效果类型, te, ut, 算出延迟时间))
                            {
                                battleState.单位受伤(主体单位, ut, 结算时参数, 算出延迟时间);
                            }
                        }
                    }
                    break;
                // 参数 is used as the key passed to DBtools.GetBuffMod. 数据类型 is not read for buff
                // effects, so their value does not scale.
                case 效应类型.加BUFF:
                    提示类型 = BattleState.异能提示类型.有益;
                    foreach (var ut in 迭代范围内单位(效果类型.范围, 效果类型.阵营, 效果类型.方式, battleState, 影响格))
                    {
                        提示格.Add(new Vect(ut.X, ut.Y));
                        someEfectHappen = true;
                        leftS |= ut.X < 3;
                        rightS |= ut.X >= 3;
                        var lIndex = 计算所在排顺序(ut.X);
                        var 算出延迟时间 = 效果类型.结算点延迟 + lIndex * 效果类型.位置推进间隔延迟 + (提示格.Count - 1) * 效果类型.结算点间隔延迟;
                        if (!检测抵抗(battleState, 效果类型, te, ut, 算出延迟时间))
                        {
                            // The buff definition is fetched again for each target that does not
                            // resist.
                            var buff = DBtools.GetBuffMod(效果类型.参数);
                            battleState.操作BUFF(ut, buff, 算出延迟时间);
                            // The floating text appears only when the buff has a 说明.
                            if (!string.IsNullOrEmpty(buff.说明))
                            {
                                battleState.客户端提示单位静止异能(ut.X, ut.Y, buff.说明, 算出延迟时间);
                            }                            
                        }
                    }
                    break;
                case 效应类型.加BUFF并冰封:
                    // The freeze happens only inside the non-resisted branch, so a resisting unit
                    // keeps its cell unfrozen.
                    提示类型 = BattleState.异能提示类型.有害;
                    foreach (var ut in 迭代范围内单位(效果类型.范围, 效果类型.阵营, 效果类型.方式, battleState, 影响格))
                    {
                        提示格.Add(new Vect(ut.X, ut.Y));
                        someEfectHappen = true;
                        leftS |= ut.X < 3;
                        rightS |= ut.X >= 3;
                        var lIndex = 计算所在排顺序(ut.X);
                        var 算出延迟时间 = 效果类型.结算点延迟 + lIndex * 效果类型.位置推进间隔延迟 + (提示格.Count - 1) * 效果类型.结算点间隔延迟;
                        if (!检测抵抗(battleState, 效果类型, te, ut, 算出延迟时间))
                        {
                            var buff = DBtools.GetBuffMod(效果类型.参数);
                            battleState.操作BUFF(ut, buff, 算出延迟时间);
                            if (!string.IsNullOrEmpty(buff.说明))
                            {
                                battleState.客户端提示单位静止异能(ut.X, ut.Y, buff.说明, 算出延迟时间);
                            }
                            // A cell is counted only on its first freeze, so 冰封格数 and 双方冰封格数 stay
                            // equal to the real number of frozen cells.
                            if (battleState.格子状态[ut.X, ut.Y] != 格子状态枚举.冰封)
                            {
                                battleState.格子状态[ut.X, ut.Y] = 格子状态枚举.冰封;
                                battleState.冰封格数++;
                                // X / 3 gives the side that owns the cell, and its per-side
                                // counter is increased.
                                battleState.双方冰封格数[ut.X / 3]++;
                                if (battleState is BattleStateServer) battleState.Log("x", ut.X, "y", ut.Y, "  格子被冰封");
                                battleState.客户端表现冰封格子(ut.X, ut.Y, 算出延迟时间);
                            }
                        }
                    }
                    break;
                case 效应类型.传承:
                    // 传承 has no resistance check, so every unit in range receives the buff. 提示类型
                    // stays at the harmful default.
                    foreach (var ut in 迭代范围内单位(效果类型.范围, 效果类型.阵营, 效果类型.方式, battleState, 影响格))
                    {
                        提示格.Add(new Vect(ut.X, ut.Y));
                        someEfectHappen = true;
                        leftS |= ut.X < 3;
                        rightS |= ut.X >= 3;
                        var lIndex = 计算所在排顺序(ut.X);
                        var 算出延迟时间 = 效果类型.结算点延迟 + lIndex * 效果类型.位置推进间隔延迟 + (提示格.Count - 1) * 效果类型.结算点间隔延迟;
                        // The buff adds 参数 to 传承, 攻击 and 生命 alike. Example: 参数 2 gives +2/+2 with
                        // 传承 2.
                        var buff = new UnitBuffMod()
                        {
                            BUFF类型 = BUFF类型枚举.有益,
                            ID = 200000099,
                            回合结束消失 = false,
                            数据 = new UnitData()
                            {
                                传承 = 效果类型.参数,
                                攻击 = 效果类型.参数,
                                生命 = 效果类型.参数,
                            },
                            说明 = "传承" + 效果类型.参数,
                        };
                        // The gain-inheritance trigger fires only for a unit that had no 传承 before
                        // and is not silenced. A unit that already has it just gets the buff
                        // added.
                        if (ut.数据.传承 <= 0 && ut.数据.沉默 <= 0)//传承没有角标而覆盖了已有传承值
                        {
                            // The trigger fires before the buff is applied, while the unit still
                            // reads as having no 传承.
                            battleState.个体单位触发异能(ut, 单位异能触发时机.单位_获得传承时); //传承触发
                        }
                        // Inheritance uses a fixed 1.9 s delay rather than the computed wave
                        // delay.
                        battleState.操作BUFF(ut, buff, 1.5f + 0.4f,true);
                        // Plays the effect from the trigger cell to the target cell without delay.
                        battleState.客户端表现对目标特效(ut.所属玩家INDEX, "chuan", 触发坐标X, 触发坐标Y, ut.X, ut.Y, 0);
                    }
                    break;
                case 效应类型.召唤单位:
                    提示类型 = BattleState.异能提示类型.有益;
                    // Only empty cells are offered, so a summon never lands on an occupied cell.
                    foreach (var g in 迭代范围内格子(效果类型.范围, 效果类型.阵营, 效果类型.方式, battleState, true, 影响格, 格子状态枚举.空))
                    {
                        提示格.Add(new Vect(g.X, g.Y));
                        someEfectHappen = true;
                        leftS |= g.X < 3;
                        rightS |= g.X >= 3;
                        var lIndex = 计算所在排顺序(g.X);
                        var 算出延迟时间 = 效果类型.结算点延迟 + lIndex * 效果类型.位置推进间隔延迟 + (提示格.Count - 1) * 效果类型.结算点间隔延迟;
                        // Each empty cell yielded receives a unit, with staggered delays computed
                        // in the same way as for damage.
                        battleState.生成战场单位(效果类型.参数, g.X, g.Y, 算出延迟时间);
                        // The default summon hint is shown only when no target effect ID is
                        // configured, so a configured effect replaces it.
                        if (string.IsNullOrEmpty(效果类型.目标特效ID))
                        {
                            battleState.客户端提示单位静止异能(g.X, g.Y, "头顶提示_召唤", 算出延迟时间);
                        }
                    }
                    break;
                case 效应类型.坠落伤害:
                    提示类型 = BattleState.异能提示类型.有害;
                    // Cells are walked rather than units, so empty cells in range are visited. The
                    // default state filter, 格子状态枚举.空, still limits which cells appear.
                    foreach (var g in 迭代范围内格子(效果类型.范围, 效果类型.阵营, 效果类型.方式, battleState, false, 影响格))
                    {
                        提示格.Add(new Vect(g.X, g.Y));
                        someEfectHappen = true;
                        leftS |= g.X < 3;
                        rightS |= g.X >= 3;
                        var ut = battleState.当前部署[g.X, g.Y];
                        var lIndex = 计算所在排顺序(g.X);
                        var 算出延迟时间 = 效果类型.结算点延迟 + lIndex * 效果类型.位置推进间隔延迟 + (提示格.Count - 1) * 效果类型.结算点间隔延迟;
                        // Only a living, unmarked unit takes the hit. A dead or marked one sends
                        // the hit to the player instead.
                        if (ut != null && !ut.消灭印记 && ut.数据.生命 > 0)
                        {
                            var 结算时参数 = 结算时获取效应参数(ut, 效果类型.数据类型, 触发时参数, 效果类型.参数);
                            if (结算时参数 != 0 && !检测抵抗(battleState, 效果类型, te, ut, 算出延迟时间))
                            {
                                battleState.单位受伤(主体单位, ut, 结算时参数, 算出延迟时间);
                            }
                        }
                        else
                        {
                            // When no living unit stands on the cell, the owner of that half is
                            // damaged instead, with the trigger-time value.
                            battleState.玩家受伤(g.X / 3, 触发时参数, 主体单位, 算出延迟时间);
                        }
                    }
                    break;
                case 效应类型.坠落伤害并冰冻:
                    提示类型 = BattleState.异能提示类型.有害;
                    foreach (var g in 迭代范围内格子(效果类型.范围, 效果类型.阵营, 效果类型.方式, battleState, false, 影响格))
                    {
                        提示格.Add(new Vect(g.X, g.Y));
                        someEfectHappen = true;
                        leftS |= g.X < 3;
                        rightS |= g.X >= 3;
                        var ut = battleState.当前部署[g.X, g.Y];
                        var lIndex = 计算所在排顺序(g.X);
                        var 算出延迟时间 = 效果类型.结算点延迟 + lIndex * 效果类型.位置推进间隔延迟 + (提示格.Count - 1) * 效果类型.结算点间隔延迟;
                        if (ut != null && !ut.消灭印记 && ut.数据.生命 > 0)
                        {
                            var 结算时参数 = 结算时获取效应参数(ut, 效果类型.数据类型, 触发时参数, 效果类型.参数);
                            // A resisted or zero hit skips the rest of this cell, so that cell is
                            // not frozen either.
                            if (结算时参数 == 0 || 检测抵抗(battleState, 效果类型, te, ut, 算出延迟时间))
                            {
                                continue;
                            }
                            battleState.单位受伤(主体单位, ut, 结算时参数, 算出延迟时间);
                        }
                        else
                        {
                            battleState.玩家受伤(g.X / 3, 触发时参数, 主体单位, 算出延迟时间);
                        }
                        // An empty cell reaches this step after the player damage. A damaged
                        // unit's cell reaches it too. The same first-freeze guard keeps both
                        // counters in step.
                        if (battleState.格子状态[g.X, g.Y] != 格子状态枚举.冰封)
                        {
                            battleState.格子状态[g.X, g.Y] = 格子状态枚举.冰封;
                            battleState.冰封格数++;
                            battleState.双方冰封格数[g.X / 3]++;
                            if (battleState is BattleStateServer) battleState.Log("x", g.X, "y", g.Y, "  格子被冰封");
                            battleState.客户端表现冰封格子(g.X, g.Y, 算出延迟时间);
                        }
                    }
                    break;
                case 效应类型.回手:
                    // The unit leaves the board and the card of its template goes to its own
                    // owner's hand, through the 1.4 s offset explained below.
                    foreach (var ut in 迭代范围内单位(效果类型.范围, 效果类型.阵营, 效果类型.方式, battleState, 影响格))
                    {
                        提示格.Add(new Vect(ut.X, ut.Y));
                        someEfectHappen = true;
                        leftS |= ut.X < 3;
                        rightS |= ut.X >= 3;
                        var lIndex = 计算所在排顺序(ut.X);
                        var 算出延迟时间 = 效果类型.结算点延迟 + lIndex * 效果类型.位置推进间隔延迟 + (提示格.Count - 1) * 效果类型.结算点间隔延迟;
                        if (!检测抵抗(battleState, 效果类型, te, ut, 算出延迟时间))
                        {
                            battleState.单位离场(ut, BattleState.单位离场表现枚举.回手, 算出延迟时间);
                            // The card is granted 1.4 s after the unit starts leaving so the
                            // visuals line up. It goes to the unit's own owner.
                            battleState.玩家获得特定卡牌(battleState.玩家状态[ut.所属玩家INDEX], ut.单位模版.ID, BattleState.获得卡牌表现枚举.从场上获得, 算出延迟时间 + 1.4f);
                        }
                    }
                    break;
                case 效应类型.我方国王受伤:
                    // No iterator is used, so 提示格 stays empty. The side flags mark the owner's
                    // half: owner 0 is left and owner 1 is right.
                    leftS |= OwenPlayer.Index == 0;
                    rightS |= OwenPlayer.Index == 1;                    
                    someEfectHappen = battleState.玩家受伤(OwenPlayer.Index, 触发时参数, 主体单位, 效果类型.结算点延迟);
                    break;
                case 效应类型.对手抓牌:
                    leftS |= OwenPlayer.Index == 1;
                    rightS |= OwenPlayer.Index == 0;                    
                    // The opponent draws 触发时参数 cards. The effect counts as having happened when at
                    // least one card was drawn.
                    someEfectHappen = battleState.抓牌(触发时参数, battleState.玩家状态[1 - OwenPlayer.Index], 效果类型.结算点延迟) > 0;
                    break;
                case 效应类型.对手获得固定卡牌:
                    leftS |= OwenPlayer.Index == 1;
                    rightS |= OwenPlayer.Index == 0;
                    // The default of one copy covers every mode other than the random-count modes.
                    int c = 1;
                    // For this effect the random-count modes set how many copies are given, from 1
                    // to 6.
                    switch (效果类型.方式)
                    {
                        case 范围使用方式.范围内随机2:
                            c = 2; break;
                        case 范围使用方式.范围内随机3:
                            c = 3; break;
                        case 范围使用方式.范围内随机4:
                            c = 4; break;
                        case 范围使用方式.范围内随机5:
                            c = 5; break;
                        case 范围使用方式.范围内随机6:
                            c = 6; break;
                        default:
                            break;
                    }                    
                    playBattleData ppp = battleState.玩家状态[1 - OwenPlayer.Index];
                    for (int i = 0; i < c; ++i)
                    {
                        // The grant is shown one second after 结算点延迟.
                        var 获得卡结果 = battleState.玩家获得特定卡牌(ppp, 效果类型.参数, BattleState.获得卡牌表现枚举.从场上获得, 效果类型.结算点延迟 + 1);
                        // Only the last grant decides whether an effect happened.
                        someEfectHappen = 获得卡结果 >= 0;
                        // The card type is read through te. Cards from a creature also play the
                        // card-produced animation from the trigger cell.
                        if (获得卡结果 >= 0 && te.相关卡牌.类型 == 卡牌类型.生物)
                        {
                            battleState.表现异能产生卡牌(new Vect(触发坐标X, 触发坐标Y), 效果类型.参数, 效果类型.结算点延迟);
                        }
                    }
                    break;
                case 效应类型.对手随机弃牌:
                    leftS |= OwenPlayer.Index == 1;
                    rightS |= OwenPlayer.Index == 0;                    
                    for (int i = 0; i < 触发时参数; ++i)
                    {
                        // Discards are spaced 0.2 s apart. Example: three discards at 0, 0.2 and
                        // 0.4 s after 结算点延迟. Any success counts.
                        someEfectHappen |= battleState.随机失去卡牌(battleState.玩家状态[1 - OwenPlayer.Index], 效果类型.结算点延迟 + i * 0.2f);
                    }
                    break;
                case 效应类型.我方国王获得生命:
                    leftS |= OwenPlayer.Index == 0;
                    rightS |= OwenPlayer.Index == 1;
                    // Heals the owner by the trigger-time value at 结算点延迟.
                    someEfectHappen = battleState.玩家回复生命(OwenPlayer.Index, 触发时参数, 效果类型.结算点延迟);
                    break;
                case 效应类型.抢夺单位_到场上:
                    foreach (var b in 迭代范围内单位(效果类型.范围, 效果类型.阵营, 效果类型.方式, battleState, 影响格))
                    {
                        提示格.Add(new Vect(b.X, b.Y));
                        leftS |= b.X < 3;
                        rightS |= b.X >= 3;                        
                        var lIndex = 计算所在排顺序(b.X);
                        var 算出延迟时间 = 效果类型.结算点延迟 + lIndex * 效果类型.位置推进间隔延迟 + (提示格.Count - 1) * 效果类型.结算点间隔延迟;
                        someEfectHappen = true;
                        if (!检测抵抗(battleState, 效果类型, te, b, 算出延迟时间))
                        {
                            // The unit passes to the ability owner's control unless it resists.
                            battleState.心灵操控单位(b, OwenPlayer, 算出延迟时间);
                        }
                    }
                    break;
                case 效应类型.抢夺单位_到手牌:
                    foreach (var ut in 迭代范围内单位(效果类型.范围, 效果类型.阵营, 效果类型.方式, battleState, 影响格))
                    {
                        提示格.Add(new Vect(ut.X, ut.Y));
                        someEfectHappen = true;
                        leftS |= ut.X < 3;
                        rightS |= ut.X >= 3;
                        var lIndex = 计算所在排顺序(ut.X);
                        var 算出延迟时间 = 效果类型.结算点延迟 + lIndex * 效果类型.位置推进间隔延迟 + (提示格.Count - 1) * 效果类型.结算点间隔延迟;
                        if (!检测抵抗(battleState, 效果类型, te, ut, 算出延迟时间))
                        {
                            battleState.单位离场(ut, BattleState.单位离场表现枚举.回手, 算出延迟时间);
                            // Unlike 回手, the card goes to the ability owner's hand.
                            battleState.玩家获得特定卡牌(battleState.玩家状态[OwenPlayer.Index], ut.单位模版.ID, BattleState.获得卡牌表现枚举.从场上获得, 算出延迟时间 + 1.4f);                            
                        }
                    }
                    break;
                case 效应类型.敌方国王受伤:
                    leftS |= OwenPlayer.Index == 1;
                    rightS |= OwenPlayer.Index == 0;
                    
                    // Damages the opponent by the trigger-time value, with 主体单位 as the source.
                    someEfectHappen = battleState.玩家受伤(1-OwenPlayer.Index, 触发时参数, 主体单位, 效果类型.结算点延迟);
                    break;
                case 效应类型.吸取对方生命:
                    leftS |= OwenPlayer.Index == 1;
                    rightS |= OwenPlayer.Index == 0;                    
                    someEfectHappen = battleState.玩家受伤(1 - OwenPlayer.Index, 触发时参数, 主体单位, 效果类型.结算点延迟);
                    // The second result overwrites the first, so only the heal result counts as
                    // the effect happening.
                    someEfectHappen = battleState.玩家回复生命(OwenPlayer.Index, 触发时参数, 效果类型.结算点延迟);
                    break;
                case 效应类型.吸取我方生命:
                    leftS |= OwenPlayer.Index == 1;
                    rightS |= OwenPlayer.Index == 0;                    
                    // The owner takes the hit and the opponent heals the same amount. As with the
                    // other drain, only the heal's result is kept.
                    someEfectHappen = battleState.玩家受伤(OwenPlayer.Index, 触发时参数, 主体单位, 效果类型.结算点延迟);
                    someEfectHappen = battleState.玩家回复生命(1 - OwenPlayer.Index, 触发时参数, 效果类型.结算点延迟);
                    break;
                case 效应类型.双方玩家受伤:
                    leftS = true;
                    rightS = true;                    
                    // Player 1 is hit before player 0. Only player 0's result is kept in
                    // someEfectHappen.
                    someEfectHappen = battleState.玩家受伤(1, 触发时参数, 主体单位, 效果类型.结算点延迟);
                    someEfectHappen = battleState.玩家受伤(0, 触发时参数, 主体单位, 效果类型.结算点延迟);
                    break;
                case 效应类型.敌方国王获得生命:
                    leftS |= OwenPlayer.Index == 1;
                    rightS |= OwenPlayer.Index == 0;
                    // Heals the opponent by the trigger-time value.
                    someEfectHappen = battleState.玩家回复生命(1-OwenPlayer.Index, 触发时参数, 效果类型.结算点延迟);
                    break;
                case 效应类型.替换单位:
                    foreach (var b in 迭代范围内单位(效果类型.范围, 效果类型.阵营, 效果类型.方式, battleState, 影响格))
                    {
                        提示格.Add(new Vect(b.X, b.Y));
                        someEfectHappen = true;
                        leftS |= b.X < 3;
                        rightS |= b.X >= 3;
                        var lIndex = 计算所在排顺序(b.X);
                        var 算出延迟时间 = 效果类型.结算点延迟 + lIndex * 效果类型.位置推进间隔延迟 + (提示格.Count - 1) * 效果类型.结算点间隔延迟;
                        if (!检测抵抗(battleState, 效果类型, te, b, 算出延迟时间))
                        {
                            // The old unit vanishes instantly and the new one is spawned on the
                            // same cell with the same delay.
                            battleState.单位离场(b, BattleState.单位离场表现枚举.瞬间消失, 算出延迟时间);
                            // The spawned unit is kept so that the inherited buff can be applied
                            // to it.
                            var nn = battleState.生成战场单位(效果类型.参数, b.X, b.Y, 算出延迟时间);
                            // The replacement takes over the old unit's inheritance value as the
                            // same inheritance buff.
                            if (b.数据.传承 > 0)//传承传递
                            {
                                var buff = new UnitBuffMod()
                                {
                                    BUFF类型 = BUFF类型枚举.有益,
                                    ID = 200000099,
                                    回合结束消失 = false,
                                    数据 = new UnitData()
                                    {
                                        传承 = b.数据.传承,
                                        攻击 = b.数据.传承,
                                        生命 = b.数据.传承,
                                    },
                                    说明 = "传承" + b.数据.传承,
                                };
                                battleState.操作BUFF(nn, buff, 算出延迟时间);
                            }
                        }
                    }
                    break;
                case 效应类型.治疗单位:
                    foreach (var b in 迭代范围内单位(效果类型.范围, 效果类型.阵营, 效果类型.方式, battleState, 影响格))
                    {
                        // The value is computed before any bookkeeping. A zero value skips the
                        // unit entirely, with no hint cell and no delay slot, unlike 伤害.
                        var 结算时参数 = 结算时获取效应参数(b, 效果类型.数据类型, 触发时参数, 效果类型.参数);
                        if (结算时参数 != 0)
                        {
                            leftS |= b.X < 3;
                            rightS |= b.X >= 3;
                            提示格.Add(new Vect(b.X, b.Y));
                            someEfectHappen = true;
                            var lIndex = 计算所在排顺序(b.X);
                            var 算出延迟时间 = 效果类型.结算点延迟 + lIndex * 效果类型.位置推进间隔延迟 + (提示格.Count - 1) * 效果类型.结算点间隔延迟;
                            if (!检测抵抗(battleState, 效果类型, te, b, 算出延迟时间))
                            {
                                battleState.治疗单位(b, 结算时参数, 算出延迟时间);
                            }
                        }
                    }
                    break;
                case 效应类型.消灭:
                    // someEfectHappen is set only for units that do not resist, while their cells
                    // still join 提示格.
                    foreach (var b in 迭代范围内单位(效果类型.范围, 效果类型.阵营, 效果类型.方式, battleState, 影响格))
                    {
                        leftS |= b.X < 3;
                        rightS |= b.X >= 3;
                        提示格.Add(new Vect(b.X, b.Y));
                        var lIndex = 计算所在排顺序(b.X);
                        var 算出延迟时间 = 效果类型.结算点延迟 + lIndex * 效果类型.位置推进间隔延迟 + (提示格.Count - 1) * 效果类型.结算点间隔延迟; 
                        if (!检测抵抗(battleState, 效果类型, te, b, 算出延迟时间))
                        {
                            someEfectHappen = true;
                            // Only marks the unit. Removal of marked units happens elsewhere.
                            // Every check here treats a marked unit as gone.
                            b.消灭印记 = true;
                            if (battleState is BattleStateServer) battleState.Log(b.单位模版.Name, "(x", b.X, "y", b.Y, ")标记消灭");
                            // A damage visual with value 0 plays for the marked unit.
                            battleState.单位受伤表现(0, b, 算出延迟时间);
                        }
                    }
                    break;
                case 效应类型.幻像消失:
                    foreach (var b in 迭代范围内单位(效果类型.范围, 效果类型.阵营, 效果类型.方式, battleState, 影响格))
                    {
                        提示格.Add(new Vect(b.X, b.Y));
                        someEfectHappen = true;
                        leftS |= b.X < 3;
                        rightS |= b.X >= 3;
                        var lIndex = 计算所在排顺序(b.X);
                        var 算出延迟时间 = 效果类型.结算点延迟 + lIndex * 效果类型.位置推进间隔延迟 + (提示格.Count - 1) * 效果类型.结算点间隔延迟;
                        if (!检测抵抗(battleState, 效果类型, te, b, 算出延迟时间))
                        {
                            // The unit leaves with the 幻像消失 visual unless it resists.
                            battleState.单位离场(b, BattleState.单位离场表现枚举.幻像消失, 算出延迟时间);
                        }
                    }
                    break;
                case 效应类型.自己抓牌:
                    leftS |= OwenPlayer.Index == 0;
                    rightS |= OwenPlayer.Index == 1;                    
                    // The owner draws 触发时参数 cards.
                    someEfectHappen = battleState.抓牌(触发时参数, battleState.玩家状态[OwenPlayer.Index], 效果类型.结算点延迟) > 0;
                    break;
                case 效应类型.搜寻传说卡:
                    leftS |= OwenPlayer.Index == 0;
                    rightS |= OwenPlayer.Index == 1;
                    // Tries 搜寻传说 first. When it fails, the owner draws one ordinary card instead.
                    someEfectHappen = battleState.搜寻传说(battleState.玩家状态[OwenPlayer.Index], 效果类型.结算点延迟);
                    if (!someEfectHappen)
                    {
                        someEfectHappen = battleState.抓牌(1, battleState.玩家状态[OwenPlayer.Index], 效果类型.结算点延迟) > 0;
                    }
                    break;
                case 效应类型.洞察对方手牌X张:
                    leftS |= OwenPlayer.Index == 1;
                    rightS |= OwenPlayer.Index == 0;                    
                    // Applies 洞察 with 触发时参数 to the opponent's state. 暴露自己手牌X张 below applies it to
                    // the owner's state.
                    someEfectHappen = battleState.洞察(触发时参数, battleState.玩家状态[1 - OwenPlayer.Index], 效果类型.结算点延迟);
                    break;
                case 效应类型.暴露自己手牌X张:
                    leftS |= OwenPlayer.Index == 0;
                    rightS |= OwenPlayer.Index == 1;
                    someEfectHappen = battleState.洞察(触发时参数, battleState.玩家状态[OwenPlayer.Index], 效果类型.结算点延迟);
                    break;
                case 效应类型.自己补充手牌至X张:
                    // Example: target 5 with 2 cards in hand draws 3. Nothing happens when the
                    // target is 0 or less, or when the hand already holds that many.
                    if (触发时参数 > 0 && OwenPlayer.手牌数 < 触发时参数)
                    {
                        leftS |= OwenPlayer.Index == 0;
                        rightS |= OwenPlayer.Index == 1;
                        someEfectHappen = battleState.抓牌(触发时参数 - OwenPlayer.手牌数, OwenPlayer, 效果类型.结算点延迟) > 0;
                    }
                    break;
                case 效应类型.复活本轮死亡敌军:
                    提示类型 = BattleState.异能提示类型.有益;
                    // Only empty cells are offered. Each one calls 复活本轮死亡单位 for the enemy index
                    // with 触发时参数, and any positive result counts.
                    foreach (var g in 迭代范围内格子(效果类型.范围, 效果类型.阵营, 效果类型.方式, battleState, true, 影响格))
                    {
                        提示格.Add(new Vect(g.X, g.Y));
                        leftS |= g.X < 3;
                        rightS |= g.X >= 3;
                        var lIndex = 计算所在排顺序(g.X);
                        var 算出延迟时间 = 效果类型.结算点延迟 + lIndex * 效果类型.位置推进间隔延迟 + (提示格.Count - 1) * 效果类型.结算点间隔延迟;                        
                        // These use the shared 结算点延迟, not the per-cell delay just computed.
                        someEfectHappen |= battleState.复活本轮死亡单位(触发时参数, 1 - OwenPlayer.Index, 效果类型.结算点延迟, g.X, g.Y) > 0;
                    }
                    break;
                case 效应类型.复活本轮死亡友军:
                    提示类型 = BattleState.异能提示类型.有益;
                    // Same as the enemy revive, but for the owner's index.
                    foreach (var g in 迭代范围内格子(效果类型.范围, 效果类型.阵营, 效果类型.方式, battleState, true, 影响格))
                    {
                        提示格.Add(new Vect(g.X, g.Y));
                        leftS |= g.X < 3;
                        rightS |= g.X >= 3;
                        var lIndex = 计算所在排顺序(g.X);
                        var 算出延迟时间 = 效果类型.结算点延迟 + lIndex * 效果类型.位置推进间隔延迟 + (提示格.Count - 1) * 效果类型.结算点间隔延迟;
                        someEfectHappen |= battleState.复活本轮死亡单位(触发时参数, OwenPlayer.Index, 效果类型.结算点延迟, g.X, g.Y) > 0;
                    }
                    break;
                case 效应类型.转移到无敌军横排:
                    提示类型 = BattleState.异能提示类型.有益;
                    // Needs a subject unit. Without one nothing moves and no effect is shown
                    // unless a support-card hint applies.
                    if (主体单位 != null)
                    {
                        // Rows whose enemy half is entirely empty.
                        List<int> emptyRows = new List<int>();
                        for (int i = 0; i < 3; ++i)
                        {
                            // start picks the half opposite the trigger cell. A trigger in X 0 to
                            // 2 scans X 3 to 5, and a trigger in X 3 to 5 scans X 0 to 2.
                            int start = 触发坐标X < 3 ? 3 : 0;
                            if(battleState.当前部署[start + 0, i] != null | battleState.当前部署[start + 1, i] != null | battleState.当前部署[start + 2, i] != null)
                            {
                                
                            }
                            else
                            {
                                emptyRows.Add(i);
                            }
                        }
                        // Nothing moves when the unit's row already faces no enemy or when no such
                        // row exists.
                        if (emptyRows.Count != 0 && !emptyRows.Contains(触发坐标Y))
                        {
                            // Drops target rows where the unit's own column is occupied. This
                            // includes the unit's own row, which is already excluded above.
                            for(int i = 0; i < 3; ++i)
                            {
                                // Example: trigger (1,0) with empty enemy rows {1, 2}. If (1,2) is
                                // occupied, only row 1 remains, and Next(1) still makes one draw.
                                var bb = battleState.当前部署[触发坐标X, i];
                                if (bb!= null)
                                {
                                    emptyRows.Remove(i);
                                }
                            }
                            if (emptyRows.Count != 0)
                            {
                                someEfectHappen = true;
                                // Uses one random draw from st.RD only when a move happens.
                                int newY = emptyRows[battleState.RD.Next(emptyRows.Count)];
                                // Moves 主体单位 within its own column to the chosen row. The new cell
                                // becomes the only entry of 影响格.
                                battleState.转移单位(主体单位, OwenPlayer, 效果类型.结算点延迟, 触发坐标X, newY);
                                影响格.Add(new Vect(触发坐标X, newY));
                            }
                        }
                    }                    
                    break;
                case 效应类型.获得对手手牌:
                    var dMap = battleState.玩家状态[1 - OwenPlayer.Index].CardInHand;
                    // An empty opponent hand ends the case before the side flags are set.
                    if (dMap.Count == 0)
                    {
                        if (battleState is BattleStateServer) battleState.Log(battleState.玩家状态[1 - OwenPlayer.Index].名称 + "：无手牌，无法从其获得");
                        break;
                    }
                    leftS |= OwenPlayer.Index == 1;
                    rightS |= OwenPlayer.Index == 0;
                    // Works on a copy of the opponent's card IDs. Picks are random without
                    // repeats, up to 触发时参数, and stop early when the list runs out.
                    var dList = new List<int>();
                    foreach (var card in dMap.Values)
                    {
                        dList.Add(card.ID);
                    }
                    for (int i = 0; i < 触发时参数; ++i)
                    {
                        if (dList.Count == 0) break;
                        int n = battleState.RD.Next(dList.Count);
                        // Only the last grant decides someEfectHappen. Example: 触发时参数 3 with two
                        // cards makes two picks, Next(2) then Next(1).
                        someEfectHappen = battleState.玩家获得特定卡牌(OwenPlayer, dList[n], BattleState.获得卡牌表现枚举.从场上获得, 效果类型.结算点延迟, false) >= 0;
                        dList.RemoveAt(n);
                    }
                    break;
                case 效应类型.从对手牌库抓牌:
                    leftS |= OwenPlayer.Index == 0;
                    rightS |= OwenPlayer.Index == 1;                    
                    // Takes 触发时参数 cards from the opponent's deck into the owner's state, with no
                    // delay argument.
                    someEfectHappen = battleState.从对手牌库抓牌(触发时参数, battleState.玩家状态[OwenPlayer.Index]) > 0;
                    break;
                case 效应类型.双方抓牌:
                    leftS |= true;
                    rightS |= true;                    
                    // The owner draws first, then the opponent. Either draw succeeding counts.
                    someEfectHappen |= battleState.抓牌(触发时参数, battleState.玩家状态[OwenPlayer.Index], 效果类型.结算点延迟) > 0;
                    someEfectHappen |= battleState.抓牌(触发时参数, battleState.玩家状态[1 - OwenPlayer.Index], 效果类型.结算点延迟) > 0;
                    break;
                case 效应类型.自己获得固定卡牌:
                    leftS |= OwenPlayer.Index == 0;
                    rightS |= OwenPlayer.Index == 1;
                    // Same copy count rule as 对手获得固定卡牌, but the cards go to the owner.
                    int c2 = 1;
                    switch (效果类型.方式)
                    {
                        case 范围使用方式.范围内随机2:
                            c2 = 2; break;
                        case 范围使用方式.范围内随机3:
                            c2 = 3; break;
                        case 范围使用方式.范围内随机4:
                            c2 = 4; break;
                        case 范围使用方式.范围内随机5:
                            c2 = 5; break;
                        case 范围使用方式.范围内随机6:
                            c2 = 6; break;
                        default:
                            break;
                    }                                        
                    playBattleData pp = battleState.玩家状态[OwenPlayer.Index];
                    for (int i = 0; i < c2; ++i)
                    {
                        var 获得卡结果 = battleState.玩家获得特定卡牌(pp, 效果类型.参数, BattleState.获得卡牌表现枚举.从场上获得, 效果类型.结算点延迟 + 1);
                        someEfectHappen = 获得卡结果 >= 0;
                        if (获得卡结果 >= 0 && te.相关卡牌.类型 == 卡牌类型.生物)
                        {
                            battleState.表现异能产生卡牌(new Vect(触发坐标X, 触发坐标Y), 效果类型.参数, 效果类型.结算点延迟);
                        }
                    }
                    break;
                case 效应类型.自己随机弃牌:
                    leftS |= OwenPlayer.Index == 0;
                    rightS |= OwenPlayer.Index == 1;                    
                    for (int i = 0; i < 触发时参数; ++i)
                    {
                        // Same 0.2 s spacing as the opponent's random discard, applied to the
                        // owner.
                        someEfectHappen |= battleState.随机失去卡牌(battleState.玩家状态[OwenPlayer.Index],效果类型.结算点延迟 + i * 0.2f);
                    }
                    break;
                case 效应类型.复制目标_到手牌:
                    foreach (var b in 迭代范围内单位(效果类型.范围, 效果类型.阵营, 效果类型.方式, battleState, 影响格))
                    {
                        提示格.Add(new Vect(b.X, b.Y));
                        someEfectHappen = true;
                        leftS |= b.X < 3;
                        rightS |= b.X >= 3;
                        var lIndex = 计算所在排顺序(b.X);
                        var 算出延迟时间 = 效果类型.结算点延迟 + lIndex * 效果类型.位置推进间隔延迟 + (提示格.Count - 1) * 效果类型.结算点间隔延迟;
                        if (!检测抵抗(battleState, 效果类型, te, b, 算出延迟时间))
                        {
                            // The owner gains a card of the target's template 2 s after the visual
                            // starts. The target stays on the board.
                            battleState.玩家获得特定卡牌(battleState.玩家状态[OwenPlayer.Index], b.单位模版.ID, BattleState.获得卡牌表现枚举.从场上获得, 算出延迟时间 + 2f);
                            battleState.表现复制单位到手牌(b, 算出延迟时间);
                        }
                    }
                    break;
                case 效应类型.复制目标_到场上:
                    foreach (var b in 迭代范围内单位(效果类型.范围, 效果类型.阵营, 效果类型.方式, battleState, 影响格))
                    {
                        提示格.Add(new Vect(b.X, b.Y));
                        someEfectHappen = true;
                        leftS |= b.X < 3;
                        rightS |= b.X >= 3;
                        var lIndex = 计算所在排顺序(b.X);
                        var 算出延迟时间 = 效果类型.结算点延迟 + lIndex * 效果类型.位置推进间隔延迟 + (提示格.Count - 1) * 效果类型.结算点间隔延迟;
                        if (!检测抵抗(battleState, 效果类型, te, b, 算出延迟时间))
                        {
                            // Clones the target on the board unless it resists.
                            battleState.克隆战场单位(b, 算出延迟时间);
                        }
                        
                    }
                    break;
                case 效应类型.加攻击:
                    提示类型 = BattleState.异能提示类型.有益;
                    foreach (var b in 迭代范围内单位(效果类型.范围, 效果类型.阵营, 效果类型.方式, battleState, 影响格))
                    {
                        // Zero values are skipped before any bookkeeping. So are the other stat
                        // buffs below.
                        var 结算时参数 = 结算时获取效应参数(b, 效果类型.数据类型, 触发时参数, 效果类型.参数);
                        if (结算时参数 != 0)
                        {
                            提示格.Add(new Vect(b.X, b.Y));
                            someEfectHappen = true;
                            leftS |= b.X < 3;
                            rightS |= b.X >= 3;
                            var lIndex = 计算所在排顺序(b.X);
                            var 算出延迟时间 = 效果类型.结算点延迟 + lIndex * 效果类型.位置推进间隔延迟 + (提示格.Count - 1) * 效果类型.结算点间隔延迟;
                            if (!检测抵抗(battleState, 效果类型, te, b, 算出延迟时间))
                            {
                                // A fresh buff is built for each target and carries that target's
                                // own value. 回合结束消失 false keeps it after the round ends.
                                var buff = new UnitBuffMod()
                                {
                                    BUFF类型 = BUFF类型枚举.有益,
                                    ID = 200000001,
                                    回合结束消失 = false,
                                    数据 = new UnitData()
                                    {
                                        攻击 = 结算时参数,
                                    },
                                    说明 = "攻击+" + 结算时参数,
                                };
                                battleState.操作BUFF(b, buff, 算出延迟时间);
                            }
                        }
                    }
                    break;
                case 效应类型.加防御:
                    提示类型 = BattleState.异能提示类型.有益;
                    foreach (var b in 迭代范围内单位(效果类型.范围, 效果类型.阵营, 效果类型.方式, battleState, 影响格))
                    {
                        var 结算时参数 = 结算时获取效应参数(b, 效果类型.数据类型, 触发时参数, 效果类型.参数);
                        if (结算时参数 != 0)
                        {
                            提示格.Add(new Vect(b.X, b.Y));
                            someEfectHappen = true;
                            leftS |= b.X < 3;
                            rightS |= b.X >= 3;
                            var lIndex = 计算所在排顺序(b.X);
                            var 算出延迟时间 = 效果类型.结算点延迟 + lIndex * 效果类型.位置推进间隔延迟 + (提示格.Count - 1) * 效果类型.结算点间隔延迟;
                            if (!检测抵抗(battleState, 效果类型, te, b, 算出延迟时间))
                            {
                                var buff = new UnitBuffMod()
                                {
                                    BUFF类型 = BUFF类型枚举.有益,
                                    ID = 200000002,
                                    回合结束消失 = false,
                                    数据 = new UnitData()
                                    {
                                        生命 = 结算时参数,
                                    },
                                    说明 = "生命+" + 结算时参数,
                                };
                                battleState.操作BUFF(b, buff, 算出延迟时间);
                            }
                        }
                    }
                    break;
                case 效应类型.加攻防:
                    提示类型 = BattleState.异能提示类型.有益;
                    foreach (var b in 迭代范围内单位(效果类型.范围, 效果类型.阵营, 效果类型.方式, battleState, 影响格))
                    {
                        var 结算时参数 = 结算时获取效应参数(b, 效果类型.数据类型, 触发时参数, 效果类型.参数);
                        if (结算时参数 != 0)
                        {
                            提示格.Add(new Vect(b.X, b.Y));
                            someEfectHappen = true;
                            leftS |= b.X < 3;
                            rightS |= b.X >= 3;
                            var lIndex = 计算所在排顺序(b.X);
                            var 算出延迟时间 = 效果类型.结算点延迟 + lIndex * 效果类型.位置推进间隔延迟 + (提示格.Count - 1) * 效果类型.结算点间隔延迟;
                            if (!检测抵抗(battleState, 效果类型, te, b, 算出延迟时间))
                            {
                                // Adds the same value to both attack and life. Example: 2 gives
                                // +2/+2 with the text "+2+2".
                                var buff = new UnitBuffMod()
                                {
                                    BUFF类型 = BUFF类型枚举.有益,
                                    ID = 200000003,
                                    回合结束消失 = false,
                                    数据 = new UnitData()
                                    {
                                        生命 = 结算时参数,
                                        攻击 = 结算时参数,
                                    },
                                    说明 = "+" + 结算时参数 + "+" + 结算时参数,
                                };
                                battleState.操作BUFF(b, buff, 算出延迟时间);
                            }
                        }
                    }
                    break;
                case 效应类型.减攻击:
                    foreach (var b in 迭代范围内单位(效果类型.范围, 效果类型.阵营, 效果类型.方式, battleState, 影响格))
                    {
                        var 结算时参数 = 结算时获取效应参数(b, 效果类型.数据类型, 触发时参数, 效果类型.参数);
                        if (结算时参数 != 0)
                        {
                            提示格.Add(new Vect(b.X, b.Y));
                            someEfectHappen = true;
                            leftS |= b.X < 3;
                            rightS |= b.X >= 3;
                            var lIndex = 计算所在排顺序(b.X);
                            var 算出延迟时间 = 效果类型.结算点延迟 + lIndex * 效果类型.位置推进间隔延迟 + (提示格.Count - 1) * 效果类型.结算点间隔延迟;
                            if (!检测抵抗(battleState, 效果类型, te, b, 算出延迟时间))
                            {
                                // The value is negated into the buff. Example: 3 gives 攻击 -3 with
                                // the text "攻击-3".
                                var buff = new UnitBuffMod()
                                {
                                    BUFF类型 = BUFF类型枚举.有害,
                                    ID = 200000004,
                                    回合结束消失 = false,
                                    数据 = new UnitData()
                                    {
                                        攻击 = -结算时参数,
                                    },
                                    说明 = "攻击-" + 结算时参数,
                                };
                                battleState.操作BUFF(b, buff, 算出延迟时间);
                            }
                        }
                    }
                    break;
                case 效应类型.减防御:
                    foreach (var b in 迭代范围内单位(效果类型.范围, 效果类型.阵营, 效果类型.方式, battleState, 影响格))
                    {
                        var 结算时参数 = 结算时获取效应参数(b, 效果类型.数据类型, 触发时参数, 效果类型.参数);
                        if (结算时参数 != 0)
                        {
                            提示格.Add(new Vect(b.X, b.Y));
                            someEfectHappen = true;
                            leftS |= b.X < 3;
                            rightS |= b.X >= 3;
                            var lIndex = 计算所在排顺序(b.X);
                            var 算出延迟时间 = 效果类型.结算点延迟 + lIndex * 效果类型.位置推进间隔延迟 + (提示格.Count - 1) * 效果类型.结算点间隔延迟;
                            if (!检测抵抗(battleState, 效果类型, te, b, 算出延迟时间))
                            {
                                // Same as 减攻击, but on life.
                                var buff = new UnitBuffMod()
                                {
                                    BUFF类型 = BUFF类型枚举.有害,
                                    ID = 200000005,
                                    回合结束消失 = false,
                                    数据 = new UnitData()
                                    {
                                        生命 = -结算时参数,
                                    },
                                    说明 = "生命-" + 结算时参数,
                                };
                                battleState.操作BUFF(b, buff, 算出延迟时间);
                            }
                        }
                    }
                    break;
                case 效应类型.减攻防:
                    foreach (var b in 迭代范围内单位(效果类型.范围, 效果类型.阵营, 效果类型.方式, battleState, 影响格))
                    {
                        var 结算时参数 = 结算时获取效应参数(b, 效果类型.数据类型, 触发时参数, 效果类型.参数);
                        if (结算时参数 != 0)
                        {
                            提示格.Add(new Vect(b.X, b.Y));
                            someEfectHappen = true;
                            leftS |= b.X < 3;
                            rightS |= b.X >= 3;
                            var lIndex = 计算所在排顺序(b.X);
                            var 算出延迟时间 = 效果类型.结算点延迟 + lIndex * 效果类型.位置推进间隔延迟 + (提示格.Count - 1) * 效果类型.结算点间隔延迟;
                            if (!检测抵抗(battleState, 效果类型, te, b, 算出延迟时间))
                            {
                                // Both stats lose the same value. Example: 2 gives -2/-2.
                                var buff = new UnitBuffMod()
                                {
                                    BUFF类型 = BUFF类型枚举.有害,
                                    ID = 200000006,
                                    回合结束消失 = false,
                                    数据 = new UnitData()
                                    {
                                        生命 = -结算时参数,
                                        攻击 = -结算时参数,
                                    },
                                    说明 = "-" + 结算时参数 + "-" + 结算时参数,
                                };
                                battleState.操作BUFF(b, buff, 算出延迟时间);
                            }

                        }
                    }
                    break;
                case 效应类型.加临时攻击:
                    提示类型 = BattleState.异能提示类型.有益;
                    foreach (var b in 迭代范围内单位(效果类型.范围, 效果类型.阵营, 效果类型.方式, battleState, 影响格))
                    {
                        var 结算时参数 = 结算时获取效应参数(b, 效果类型.数据类型, 触发时参数, 效果类型.参数);
                        if (结算时参数 != 0)
                        {
                            提示格.Add(new Vect(b.X, b.Y));
                            someEfectHappen = true;
                            leftS |= b.X < 3;
                            rightS |= b.X >= 3;
                            var lIndex = 计算所在排顺序(b.X);
                            var 算出延迟时间 = 效果类型.结算点延迟 + lIndex * 效果类型.位置推进间隔延迟 + (提示格.Count - 1) * 效果类型.结算点间隔延迟;
                            if (!检测抵抗(battleState, 效果类型, te, b, 算出延迟时间))
                            {
                                // Unlike 加攻击, 回合结束消失 is true here, so this buff is temporary.
                                var buff = new UnitBuffMod()
                                {
                                    BUFF类型 = BUFF类型枚举.有益,
                                    ID = 200000007,
                                    回合结束消失 = true,
                                    数据 = new UnitData()
                                    {
                                        攻击 = 结算时参数,
                                    },
                                    说明 = "攻击+" + 结算时参数,
                                };
                                battleState.操作BUFF(b, buff, 算出延迟时间);
                            }
                        }
                    }
                    break;
                case 效应类型.减临时攻击:
                    foreach (var b in 迭代范围内单位(效果类型.范围, 效果类型.阵营, 效果类型.方式, battleState, 影响格))
                    {
                        var 结算时参数 = 结算时获取效应参数(b, 效果类型.数据类型, 触发时参数, 效果类型.参数);
                        if (结算时参数 != 0)
                        {
                            提示格.Add(new Vect(b.X, b.Y));
                            someEfectHappen = true;
                            leftS |= b.X < 3;
                            rightS |= b.X >= 3;
                            var lIndex = 计算所在排顺序(b.X);
                            var 算出延迟时间 = 效果类型.结算点延迟 + lIndex * 效果类型.位置推进间隔延迟 + (提示格.Count - 1) * 效果类型.结算点间隔延迟;
                            if (!检测抵抗(battleState, 效果类型, te, b, 算出延迟时间))
                            {
                                // Temporary attack loss, with 回合结束消失 true.
                                var buff = new UnitBuffMod()
                                {
                                    BUFF类型 = BUFF类型枚举.有害,
                                    ID = 200000008,
                                    回合结束消失 = true,
                                    数据 = new UnitData()
                                    {
                                        攻击 = -结算时参数,
                                    },
                                    说明 = "攻击-" + 结算时参数,
                                };
                                battleState.操作BUFF(b, buff, 算出延迟时间);
                            }
                        }
                    }
                    break;
                case 效应类型.冰封:
                    // Only cells passing the 正常 state filter are offered. The 冰封 check below still
                    // guards the counters. No resistance applies, because cells are frozen rather
                    // than units.
                    foreach (var g in 迭代范围内格子(效果类型.范围, 效果类型.阵营, 效果类型.方式, battleState, false, 影响格, 格子状态枚举.正常))
                    {
                        提示格.Add(new Vect(g.X, g.Y));
                        someEfectHappen = true;
                        leftS |= g.X < 3;
                        rightS |= g.X >= 3;
                        var lIndex = 计算所在排顺序(g.X);
                        var 算出延迟时间 = 效果类型.结算点延迟 + lIndex * 效果类型.位置推进间隔延迟 + (提示格.Count - 1) * 效果类型.结算点间隔延迟;
                        if (battleState.格子状态[g.X, g.Y] != 格子状态枚举.冰封)
                        {
                            battleState.格子状态[g.X, g.Y] = 格子状态枚举.冰封;
                            battleState.冰封格数++;
                            battleState.双方冰封格数[g.X / 3]++;
                            if (battleState is BattleStateServer) battleState.Log("x", g.X, "y", g.Y, "  格子被冰封");
                            battleState.客户端表现冰封格子(g.X, g.Y, 算出延迟时间);
                        }
                    }
                    break;
                case 效应类型.相邻换位:
                    foreach (var g in 迭代范围内单位(效果类型.范围, 效果类型.阵营, 效果类型.方式, battleState, 影响格))
                    {
                        提示格.Add(new Vect(g.X, g.Y));
                        leftS |= g.X < 3;
                        rightS |= g.X >= 3;
                        var lIndex = 计算所在排顺序(g.X);
                        var 算出延迟时间 = 效果类型.结算点延迟 + lIndex * 效果类型.位置推进间隔延迟 + (提示格.Count - 1) * 效果类型.结算点间隔延迟;
                        // The swap is attempted only for units that do not resist. someEfectHappen
                        // depends on 相邻换位 returning non-null.
                        if (!检测抵抗(battleState, 效果类型, te, g, 算出延迟时间))
                        {
                            // 结算点延迟 is counted twice in the delay passed here, since 算出延迟时间
                            // already contains it.
                            if (battleState.相邻换位(g, 效果类型.结算点延迟 + 算出延迟时间) != null)
                            {
                                someEfectHappen = true;
                            }
                        }
                    }
                    break;
                case 效应类型.加护甲:
                    提示类型 = BattleState.异能提示类型.有益;
                    foreach (var b in 迭代范围内单位(效果类型.范围, 效果类型.阵营, 效果类型.方式, battleState, 影响格))
                    {
                        // The per-target value becomes 普攻护甲 on a permanent buff.
                        var 结算时参数 = 结算时获取效应参数(b, 效果类型.数据类型, 触发时参数, 效果类型.参数);
                        if (结算时参数 != 0)
                        {
                            提示格.Add(new Vect(b.X, b.Y));
                            someEfectHappen = true;
                            leftS |= b.X < 3;
                            rightS |= b.X >= 3;
                            var lIndex = 计算所在排顺序(b.X);
                            var 算出延迟时间 = 效果类型.结算点延迟 + lIndex * 效果类型.位置推进间隔延迟 + (提示格.Count - 1) * 效果类型.结算点间隔延迟;
                            if (!检测抵抗(battleState, 效果类型, te, b, 算出延迟时间))
                            {
                                var buff = new UnitBuffMod()
                                {
                                    BUFF类型 = BUFF类型枚举.有益,
                                    ID = 200000012,
                                    回合结束消失 = false,
                                    数据 = new UnitData()
                                    {
                                        普攻护甲 = 结算时参数,
                                    },
                                    说明 = "护甲+" + 结算时参数,
                                };
                                battleState.操作BUFF(b, buff, 算出延迟时间);
                            }
                        }
                    }
                    break;
                case 效应类型.无:
                    // Returns at once: no hint, no effects and a wait of 0.
                    return 0;
                case 效应类型.提示对应格:
                    // Nothing changes on the board. The trigger cell is marked so the hint and the
                    // per-affected-cell effect have a target.
                    someEfectHappen = true;
                    影响格.Add(new Vect(触发坐标X, 触发坐标Y));
                    break;
            }
            // From here on the code only handles display and timing, using what the switch left in
            // the lists and flags.
            bool 需要提示特效和目标位置 = false;
            // Support cards show the hint and target cells even when nothing happened. This
            // applies to their own cell, or to a full row, column, 3×3 or cross that covered any
            // cell.
            if (相关卡牌 != null && 相关卡牌.类型 == 卡牌类型.辅助)//相关卡牌是辅助牌
            {
                if (效果类型.范围 == 效应范围.所在格)
                {
                    需要提示特效和目标位置 = true;
                }
                if (效果类型.方式 == 范围使用方式.全部 && 影响格.Count > 0)
                {
                    if (效果类型.范围 == 效应范围.横排 || 效果类型.范围 == 效应范围.竖排 || 效果类型.范围 == 效应范围.周围9格 || 效果类型.范围 == 效应范围.十字)
                    {
                        需要提示特效和目标位置 = true;
                    }
                }
            }
            float 触发时长 = 0;
            // 无触发提示 suppresses the hint entirely. The subject's action animation plays only when a
            // subject exists. The hint lasts 效应时长 + 1.
            if (!效果类型.无触发提示 && (需要提示特效和目标位置 || someEfectHappen))
            {                
                if (主体单位 != null)
                {
                    battleState.单位行动表现(主体单位, 效果类型.攻击动作, 效果类型.动作延迟);
                }
                battleState.客户端表现结算效应(触发坐标X, 触发坐标Y, OwenPlayer.Index, Mod.说明文本, Mod.说明参数, 效果类型.效应时长 + 1, 相关卡牌, 影响格, 提示类型);
                触发时长 = 效果类型.效应时长;
            }
            // 无效果时也播放特效 lets the trigger and target effects play even when nothing happened.
            if (someEfectHappen || 效果类型.无效果时也播放特效)
            {
                battleState.客户端表现特效(触发坐标X, 触发坐标Y, OwenPlayer.Index, 效果类型.触发特效ID);
                触发时长 = 效果类型.效应时长;
                switch (效果类型.特效播放方式)
                {
                    case 特效播放方式枚举.全场中心播放:
                        // Target column and row -1 and -1 mean the whole board.
                        battleState.客户端表现对目标特效(OwenPlayer.Index, 效果类型.目标特效ID, 触发坐标X, 触发坐标Y, -1, -1, 效果类型.目标特效延迟);
                        break;
                    case 特效播放方式枚举.目标所在拳头中心播放:
                        // Here a target column of 0 or 1 names a half, with row -1.
                        if (leftS)
                            battleState.客户端表现对目标特效(OwenPlayer.Index, 效果类型.目标特效ID, 触发坐标X, 触发坐标Y, 0, -1, 效果类型.目标特效延迟);
                        if (rightS)
                            battleState.客户端表现对目标特效(OwenPlayer.Index, 效果类型.目标特效ID, 触发坐标X, 触发坐标Y, 1, -1, 效果类型.目标特效延迟);
                        break;
                    case 特效播放方式枚举.目标所在横列中心播放:
                        // With no hint cells, the effect plays on the trigger cell's own half and
                        // row, provided an ID is set.
                        if (提示格.Count == 0)
                        {
                            if (!string.IsNullOrEmpty(效果类型.目标特效ID))
                            {
                                // The column index -1 - side names the centre of that half's row.
                                // -1 is player 0's half and -2 is player 1's half.
                                battleState.客户端表现对目标特效(OwenPlayer.Index, 效果类型.目标特效ID, 触发坐标X, 触发坐标Y, -1 - 触发坐标X / 3, 触发坐标Y, 效果类型.目标特效延迟);
                            }
                        }
                        else
                        {
                            // Plays once per (half, row) pair that holds at least one hinted cell.
                            for (int indexPai = 0; indexPai < 2; ++indexPai)
                            {
                                for (int indexlie = 0; indexlie < 3; ++indexlie)
                                {
                                    // Example: hint cells (1,0) and (4,2) play at (-1,0) and at
                                    // (-2,2).
                                    if (提示格.Exists(x => (x.X < 3) == (indexPai == 0) && x.Y == indexlie))
                                    {
                                        battleState.客户端表现对目标特效(OwenPlayer.Index, 效果类型.目标特效ID, 触发坐标X, 触发坐标Y, -1 - indexPai, indexlie, 效果类型.目标特效延迟);
                                    }
                                }
                            }
                        }
                        break;
                    case 特效播放方式枚举.目标所在竖排每格播放:
                        if (提示格.Count > 0)
                        {
                            for (int i = 0; i < 3; ++i)
                            {
                                // Uses the column of the first hinted cell and plays on all three
                                // of its rows.
                                battleState.客户端表现对目标特效(OwenPlayer.Index, 效果类型.目标特效ID, 触发坐标X, 触发坐标Y, 提示格[0].X, i, 效果类型.目标特效延迟);
                            }                            
                        }
                        break;
                    // Each hint cell gets the same stagger as its hit, with 目标特效延迟 in place of
                    // 结算点延迟, because i matches the 提示格 index used when the hit was scheduled.
                    case 特效播放方式枚举.每个目标格播放一次:
                        if (提示格.Count == 0)
                        {
                            if (!string.IsNullOrEmpty(效果类型.目标特效ID))
                            {
                                battleState.客户端表现对目标特效(OwenPlayer.Index, 效果类型.目标特效ID, 触发坐标X, 触发坐标Y, 触发坐标X, 触发坐标Y, 效果类型.目标特效延迟);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < 提示格.Count; ++i)
                            {
                                var 格 = 提示格[i];
                                int lIndex = 计算所在排顺序(格.X);
                                float delay2 = 效果类型.目标特效延迟 + lIndex * 效果类型.位置推进间隔延迟 + i * 效果类型.结算点间隔延迟;
                                battleState.客户端表现对目标特效(OwenPlayer.Index, 效果类型.目标特效ID, 触发坐标X, 触发坐标Y, 格.X, 格.Y, delay2);
                            }
                        }
                        break;
                    case 特效播放方式枚举.每个影响格播放一次:
                        // 影响格 may hold every cell in range, not only the targets, so this can play
                        // on empty cells.
                        if (影响格.Count == 0)
                        {
                            if (!string.IsNullOrEmpty(效果类型.目标特效ID))
                            {
                                battleState.客户端表现对目标特效(OwenPlayer.Index, 效果类型.目标特效ID, 触发坐标X, 触发坐标Y, 触发坐标X, 触发坐标Y, 效果类型.目标特效延迟);
                            }
                        }
                        else
                        {
                            var i = 0;
                            foreach (var 格 in 影响格)
                            {
                                int lIndex = 计算所在排顺序(格.X);
                                float delay2 = 效果类型.目标特效延迟 + lIndex * 效果类型.位置推进间隔延迟 + i * 效果类型.结算点间隔延迟;
                                battleState.客户端表现对目标特效(OwenPlayer.Index, 效果类型.目标特效ID, 触发坐标X, 触发坐标Y, 格.X, 格.Y, delay2);
                                ++i;
                            }
                        }
                        break;
                }
            }
            if(触发时长>0)
            {
                // Example: 效应时长 1.0, 结算点间隔延迟 0.2 and three targets give 1.0 + 0.5 + 0.6 = 2.1 s.
                触发时长 += 0.5f;//效应时间后继续等待0.5秒
            }
            // With a positive interval, each hint cell adds one more interval to the wait.
            if(效果类型.结算点间隔延迟 >0 && 提示格.Count >0)
            {
                触发时长 += 效果类型.结算点间隔延迟 * 提示格.Count;//多个目标时需给足前置动作时间
            }
            // Returns 0 when nothing was shown and there is no interval.
            return 触发时长;
        }

        /// <summary>
        /// Returns true when the target ignores this effect, and shows the matching shield effect.
        /// A creature card acting on its own cell is never resisted.
        /// </summary>
        private bool 检测抵抗(BattleState battleState, 效应数据 效果类型, TriggeredEvent te, 战场单位 ut,float 算出延迟时间)
        {
            // This test runs first, so a creature card's own-cell effect bypasses both 辟邪 and 帷幕.
            if (效果类型.范围 == 效应范围.所在格 && te.相关卡牌.类型 == 卡牌类型.生物) { return false; }
            // 辟邪 only blocks abilities owned by the other player. 帷幕 below blocks abilities from
            // either side.
            if (ut.数据.辟邪 > 0 & OwenPlayer.Index != ut.所属玩家INDEX)
            {
                if (battleState is BattleStateServer) battleState.Log(ut.单位模版.Name, "(x", ut.X, "y", ut.Y, ")辟邪抵抗");
                battleState.客户端表现对目标特效(ut.所属玩家INDEX, "hexshield", ut.X, ut.Y, ut.X, ut.Y, 算出延迟时间);
                return true; 
            }
            // 帷幕 is checked second. A unit with both, hit by an enemy ability, shows only the 辟邪
            // effect.
            if (ut.数据.帷幕 > 0)
            {
                if (battleState is BattleStateServer) battleState.Log(ut.单位模版.Name, "(x", ut.X, "y", ut.Y, ")帷幕抵抗");
                battleState.客户端表现对目标特效(ut.所属玩家INDEX, "hexshieldr", ut.X, ut.Y, ut.X, ut.Y, 算出延迟时间);
                return true; 
            }
            return false;
        }

        /// <summary>
        /// 注意：此函数调用时，列表影响格需要为空
        /// </summary>
        /// <param name="范围"></param>
        /// <param name="阵营"></param>
        /// <param name="方式"></param>
        /// <param name="st"></param>
        /// <param name="仅空格"></param>
        /// <param name="影响格"></param>
        /// <param name="格子状态"></param>
        /// <returns></returns>
        IEnumerable<Vect> 迭代范围内格子(效应范围 范围, 影响阵营 阵营, 范围使用方式 方式, BattleState st, bool 仅空格, List<Vect> 影响格,格子状态枚举 格子状态 = 格子状态枚举.空)
        {
            // Walks cells column by column and row by row, so 影响格 is filled in that order. The
            // order matters for seeded random picks.
            for (int i = 0; i < 6; ++i)
            {
                for (int j = 0; j < 3; ++j)
                {
                    // With 仅空格, occupied cells are dropped before any other test.
                    if (仅空格 && st.当前部署[i, j] != null) continue;
                    // A cell passes only when every flag of its state is also set in 格子状态.
                    if ((st.格子状态[i, j] | 格子状态) != 格子状态) continue; 
                    // In each camp, X / 3 is compared with the owner's index to tell own cells
                    // from enemy ones.
                    switch (阵营)
                    {
                        case 影响阵营.我方:
                            if (i / 3 != this.OwenPlayer.Index) { continue; }
                            break;
                        case 影响阵营.敌方:
                            if (i / 3 == this.OwenPlayer.Index) { continue; }
                            break;
                        case 影响阵营.我方_除自身:
                            if (i / 3 != this.OwenPlayer.Index) { continue; }
                            if (this.触发坐标X == i && this.触发坐标Y == j) continue;
                            break;
                        case 影响阵营.敌方_除自身:
                            if (i / 3 == this.OwenPlayer.Index) { continue; }
                            if (this.触发坐标X == i && this.触发坐标Y == j) continue;
                            break;
                        case 影响阵营.我方_加自身:
                            if (i / 3 != this.OwenPlayer.Index) { continue; }
                            // The trigger cell is left out here and added back after the loop, so
                            // it is yielded once and never takes part in the random pick.
                            if (this.触发坐标X == i && this.触发坐标Y == j) continue;
                            break;
                        case 影响阵营.敌方_加自身:
                            if (i / 3 == this.OwenPlayer.Index) { continue; }
                            if (this.触发坐标X == i && this.触发坐标Y == j) continue;
                            break;
                        // 全场_除自身 has no side filter. It only drops the trigger cell.
                        case 影响阵营.全场_除自身:
                            if (this.触发坐标X == i && this.触发坐标Y == j) continue;
                            break;
                        // Other camp values pass without a filter, including the race camps that
                        // 迭代范围内单位 handles.
                        default:
                            break;  
                    }
                    // Kept cells are only collected into 影响格 here. Apart from 所在格, nothing is
                    // yielded until the scan ends.
                    switch (范围)
                    {
                        case 效应范围.上下两格:
                            // Example: trigger (2,1) keeps (2,0) and (2,2).
                            if ((i != this.触发坐标X) || (Math.Abs(j - this.触发坐标Y) != 1)) continue;
                            影响格.Add(new Vect(i, j));
                            break;
                        case 效应范围.上方:
                            // Keeps the cell whose row is one greater, so a trigger in row 2 has
                            // no such cell.
                            if (i != this.触发坐标X || (j - this.触发坐标Y != 1)) continue;
                            影响格.Add(new Vect(i, j));
                            break;
                        case 效应范围.下方:
                            if (i != this.触发坐标X || (j - this.触发坐标Y != -1)) continue;
                            影响格.Add(new Vect(i, j));
                            break;
                        case 效应范围.上方横排:
                            // A whole row across all six columns, still subject to the camp filter
                            // above.
                            if (j - this.触发坐标Y != 1) continue;
                            影响格.Add(new Vect(i, j));
                            break;
                        case 效应范围.下方横排:
                            if (j - this.触发坐标Y != -1) continue;
                            影响格.Add(new Vect(i, j));
                            break;
                        case 效应范围.其他横排:
                            // Every row except the trigger's. Two rows remain.
                            if (j == this.触发坐标Y) continue;
                            影响格.Add(new Vect(i, j));
                            break;
                        case 效应范围.其他竖排:
                            if (i == this.触发坐标X) continue;
                            影响格.Add(new Vect(i, j));
                            break;
                        case 效应范围.前后两格:
                            // The two horizontal neighbours. Example: from X = 2 this includes X =
                            // 3 in the other half, if the camp allows it.
                            if ((j != this.触发坐标Y) || Math.Abs(i - this.触发坐标X) != 1) continue;
                            影响格.Add(new Vect(i, j));
                            break;
                        case 效应范围.前方:
                            if (j != this.触发坐标Y)
                            {
                                continue;
                            }
                            // Owner 0 faces increasing X and owner 1 faces decreasing X. Example:
                            // owner 0 at X = 2 gets (3, Y).
                            if (this.OwenPlayer.Index == 0) //前排在右
                            {
                                if (i - this.触发坐标X != 1)
                                {
                                    continue;
                                }
                                影响格.Add(new Vect(i, j));
                                break;
                            }
                            if (i - this.触发坐标X != -1)
                            {
                                continue;
                            }                            
                            影响格.Add(new Vect(i, j));
                            break;
                        case 效应范围.前方竖排:                            
                            // The whole column one step forward, in all three rows.
                            if (this.OwenPlayer.Index == 0) //前排在右
                            {
                                if (i - this.触发坐标X != 1)
                                {
                                    continue;
                                }
                                影响格.Add(new Vect(i, j));
                                break;
                            }
                            if (i - this.触发坐标X != -1)
                            {
                                continue;
                            }                            
                            影响格.Add(new Vect(i, j));
                            break;
                        case 效应范围.十字:
                            if ((Math.Abs(i - this.触发坐标X) + Math.Abs(j - this.触发坐标Y) != 1))
                            {
                                // Together with the distance test, this lets through the four
                                // neighbours and the trigger cell itself.
                                if (this.触发坐标Y != j) { continue; }
                                if (this.触发坐标X != i) { continue; }
                            }
                            影响格.Add(new Vect(i, j));
                            break;
                        case 效应范围.后方:
                            if (j != this.触发坐标Y)
                            {
                                continue;
                            }
                            // Backward is the opposite direction. Owner 0 at X = 0 has no such
                            // cell.
                            if (this.OwenPlayer.Index == 0) //前排在右
                            {
                                if (i - this.触发坐标X != -1)
                                {
                                    continue;
                                }
                                影响格.Add(new Vect(i, j));
                                break;
                            }
                            if (i - this.触发坐标X != 1)
                            {
                                continue;
                            }                            
                            影响格.Add(new Vect(i, j));
                            break;
                        case 效应范围.后方竖排:                            
                            if (this.OwenPlayer.Index == 0) //前排在右
                            {
                                if (i - this.触发坐标X != -1)
                                {
                                    continue;
                                }
                                影响格.Add(new Vect(i, j));
                                break;
                            }
                            if (i - this.触发坐标X != 1)
                            {
                                continue;
                            }                            
                            影响格.Add(new Vect(i, j));
                            break;
                        case 效应范围.周围9格:
                            // Example: trigger (0,0) keeps (0,0), (0,1), (1,0) and (1,1). Near the
                            // border the square reaches into the other half.
                            if (Math.Abs(j - this.触发坐标Y) > 1) continue;
                            if (Math.Abs(i - this.触发坐标X) > 1) continue;
                            影响格.Add(new Vect(i, j));
                            break;                        
                        case 效应范围.对面敌人:
                            if (j != this.触发坐标Y) continue;
                            // Only occupied cells are candidates. The occupant's 消灭印记 is not
                            // checked here.
                            if (st.当前部署[i, j] == null) continue;
                            // Skips the owner's own half, so only enemy cells in the trigger row
                            // are candidates.
                            if (OwenPlayer.Index == 0 == (i < 3)) continue;                            
                            // Only one entry is kept at index 0: the enemy cell nearest the centre
                            // line. With a tie, the earlier cell stays.
                            if (影响格.Count > 0)
                            {
                                // Example: owner 0 measures from 0, so enemy X 3, 4 and 5 are at
                                // 3, 4 and 5 and X = 3 wins. Owner 1 measures from 5, so X = 2
                                // wins.
                                int middleIndex = OwenPlayer.Index == 0 ? 0 : 5;
                                if (Math.Abs(影响格[0].X - middleIndex) <= Math.Abs(i - middleIndex)) { continue; }
                                else
                                {
                                    影响格[0] = new Vect(i, j);
                                    continue;
                                }                                
                            }
                            影响格.Add(new Vect(i, j));
                            break;
                        case 效应范围.所在格:
                            // The trigger cell is returned as is, skipping the camp filter, 影响格
                            // and random selection. The cell-state check above still applies to
                            // it.
                            yield return new Vect(this.触发坐标X, this.触发坐标Y);
                            yield break;
                        case 效应范围.横排:
                            // The trigger row across the board, filtered by camp.
                            if (this.触发坐标Y != j) { continue; }
                            影响格.Add(new Vect(i, j));
                            break;
                        case 效应范围.竖排:
                            if (this.触发坐标X != i) { continue; }
                            影响格.Add(new Vect(i, j));
                            break;
                        // Every cell that passed the earlier filters.
                        case 效应范围.全场:
                            影响格.Add(new Vect(i, j));
                            break;
                        // A range missing from this switch, such as 对面最后敌人, contributes no cells.
                        default:
                            continue;
                    }
                }
            }
            #region 系列卡
            // The trigger cell, yielded here, is the last entry of 影响格; 自身 keeps it out of the
            // count and the pick below.
            int 自身 = 0;
            // The state filter and the camp filter are not applied to the trigger cell here. Only
            // the 仅空格 rule is.
            if (影响阵营.敌方_加自身 == 阵营 || 影响阵营.我方_加自身 == 阵营)
            {
                if (!仅空格 || st.当前部署[this.触发坐标X, this.触发坐标Y] == null)
                {
                    影响格.Add(new Vect(this.触发坐标X, this.触发坐标Y));
                    自身 = 1;
                    // The trigger cell is yielded before any random pick, so consumers handle it
                    // first.
                    yield return new Vect(this.触发坐标X, this.触发坐标Y);
                }
            }
            // No candidates and no trigger cell means nothing is yielded.
            if (影响格.Count == 0) yield break;            
            int 候选数 = 影响格.Count - 自身;
            // For 全部 the count is left at the number of cells, so every cell is returned.
            int 让随机数大于0 = this.计算随机次数(方式, st, 候选数);
            // Caps the count at the candidates available, so a mode asking for 3 among 2 cells
            // returns both.
            if (让随机数大于0 > 候选数) { 让随机数大于0 = 候选数; }
            // When every candidate is wanted, they are yielded in scan order with no draws from
            // st.RD.
            if (候选数 == 让随机数大于0)
            {
                for (int i = 0; i < 候选数; ++i)
                {
                    yield return 影响格[i];
                }
                yield break;
            }
            List<Vect> g2 = new List<Vect>();
            foreach (var g in 影响格) { g2.Add(g); }
            // Removes the trigger cell, if present, from the end of the copy so that it cannot be
            // picked twice.
            g2.RemoveRange(候选数, 自身);
            // In random modes 影响格 is rebuilt to hold only the picked cells. For 全部 it keeps every
            // candidate.
            if (方式 != 范围使用方式.全部)
            {
                影响格.Clear();
            }
            // Example: four candidates with 范围内随机2 make two draws, Next(4) then Next(3).
            for (int ppp = 0; ppp < 让随机数大于0; ++ppp)
            {
                // Picks without replacement from a copy, so the same cell is never yielded twice.
                int idx = st.RD.Next(g2.Count);
                yield return g2[idx];
                if (方式 != 范围使用方式.全部)
                {
                    影响格.Add(g2[idx]);
                }
                g2.RemoveAt(idx); //随机出一个
            }
            #endregion
        }
        
        /// <summary>
        /// Data types that read the target are worked out per target at resolve time. All other
        /// types use the value fixed when the ability fired.
        /// </summary>
        private int 结算时获取效应参数(战场单位 ut,效果数据 v,int 触发时参数,int 基础值)
        {
            // Example: base 2 with 乘以目标攻击 and target attack 3 gives 6. Unlike 获取参数, no clamp at 0
            // is applied, so a negative stat gives a negative value.
            switch (v)
            {
                case 效果数据.乘以目标攻击:
                    return (基础值) * ut.数据.攻击;                    
                case 效果数据.乘以目标费用:
                    return (基础值) * ut.单位模版.Cost;                    
                case 效果数据.乘以目标生命:
                    return (基础值) * ut.数据.生命;                   
                case 效果数据.加目标攻击:
                    return (基础值) + ut.数据.攻击;
                case 效果数据.加目标费用:
                    return (基础值) + ut.单位模版.Cost;
                case 效果数据.加目标生命:
                    return (基础值) + ut.数据.生命;
                default:
                    // For every other type the trigger-time value is returned and the base is
                    // ignored.
                    return 触发时参数;
            }            
        }
        /// <summary>
        /// Yields the living, unmarked units in range. 提示格 receives the hint cells: for 全部 every
        /// cell in range including empty ones, otherwise only the picked units' cells. With 多次,
        /// picks are made with replacement, up to 99 times.
        /// </summary>
        private IEnumerable<战场单位> 迭代范围内单位(效应范围 范围, 影响阵营 阵营, 范围使用方式 方式, BattleState st, List<Vect> 提示格, bool 多次 = false)
        {
            // The pool of living, unmarked units in range, in board scan order.
            List<战场单位> list = new List<战场单位>(); 
            // With a single-cell range only the trigger's own unit is considered. It must still be
            // alive, unmarked and on the field.
            if (范围 == 效应范围.所在格 )
            {
                // The trigger cell becomes a hint cell even when no valid unit stands there.
                提示格.Add(new Vect(触发坐标X, 触发坐标Y));
                if (this.主体单位 != null)
                {
                    // 已离场 is checked only for the subject unit. Board units below are filtered by
                    // 消灭印记 and life.
                    if (!this.主体单位.消灭印记 && this.主体单位.数据.生命 > 0 && !this.主体单位.已离场)
                    {
                        yield return this.主体单位;
                    }
                }
                yield break;
            }
            // The scan runs column by column and, within each column, row by row. This order
            // decides which unit wins ties and which index each random draw maps to.
            for (int i = 0; i < 6; ++i)
            {
                for (int j = 0; j < 3; ++j)
                {
                    // This switch has no default, so a range not listed here, such as 全场, keeps
                    // every cell.
                    switch (范围)
                    {
                        case 效应范围.上下两格:
                            if (i != this.触发坐标X) continue;
                            if (Math.Abs(j - this.触发坐标Y) != 1) continue;
                            break;
                        case 效应范围.上方:
                            if (i != this.触发坐标X) continue;
                            if (j - this.触发坐标Y != 1) continue;
                            break;
                        case 效应范围.下方:
                            if (i != this.触发坐标X) continue;
                            if (j - this.触发坐标Y != -1) continue;
                            break;
                        case 效应范围.上方横排:
                            if (j - this.触发坐标Y != 1) continue;                            
                            break;
                        case 效应范围.下方横排:
                            if (j - this.触发坐标Y != -1) continue;
                            break;
                        case 效应范围.其他横排:
                            if (j == this.触发坐标Y) continue;                            
                            break;
                        case 效应范围.其他竖排:
                            if (i == this.触发坐标X) continue;
                            break;
                        case 效应范围.前后两格:
                            if (j != this.触发坐标Y) continue;
                            if (Math.Abs(i - this.触发坐标X) != 1) continue;
                            break;
                        case 效应范围.前方:
                            if (j != this.触发坐标Y) continue;
                            if (this.OwenPlayer.Index == 0) if (i - this.触发坐标X != 1) continue;
                            if (this.OwenPlayer.Index == 1) if (i - this.触发坐标X != -1) continue;
                            break;
                        case 效应范围.前方竖排:
                            // The whole column one step forward, with the same direction rule as
                            // in 迭代范围内格子.
                            if (this.OwenPlayer.Index == 0) if (i - this.触发坐标X != 1) continue;
                            if (this.OwenPlayer.Index == 1) if (i - this.触发坐标X != -1) continue;
                            break;
                        case 效应范围.十字:
                            if ((Math.Abs(i - this.触发坐标X) + Math.Abs(j - this.触发坐标Y) != 1))
                            {
                                if (this.触发坐标Y != j) { continue; }
                                if (this.触发坐标X != i) { continue; }
                            }
                            break;
                        case 效应范围.后方:
                            if (j != this.触发坐标Y) continue;
                            if (this.OwenPlayer.Index == 0) if (i - this.触发坐标X != -1) continue;
                            if (this.OwenPlayer.Index == 1) if (i - this.触发坐标X != 1) continue;
                            break;
                        case 效应范围.后方竖排:
                            if (this.OwenPlayer.Index == 0) if (i - this.触发坐标X != -1) continue;
                            if (this.OwenPlayer.Index == 1) if (i - this.触发坐标X != 1) continue;
                            break;
                        case 效应范围.周围9格:
                            if (Math.Abs(j - this.触发坐标Y) > 1) { continue; }
                            if (Math.Abs(i - this.触发坐标X) > 1) { continue; }
                            break;
                        // The camp filter below decides the side, and the post-processing keeps
                        // just one unit.
                        case 效应范围.对面敌人:
                            if (j != this.触发坐标Y) { continue; }
                            break;
                        case 效应范围.对面最后敌人:
                            if (j != this.触发坐标Y) { continue; }
                            break;
                        case 效应范围.所在格:
                            yield break;                            
                        case 效应范围.横排:
                            if (j != this.触发坐标Y) { continue; }
                            break;
                        case 效应范围.竖排:
                            if (i != this.触发坐标X) { continue; }
                            break;
                    }
                    // Same camp rules as in 迭代范围内格子. The default branch adds the race-camp filter.
                    switch (阵营)
                    {
                        case 影响阵营.我方:
                            if (i / 3 != this.OwenPlayer.Index) { continue; }
                            break;
                        case 影响阵营.敌方:
                            if (i / 3 == this.OwenPlayer.Index) { continue; }
                            break;
                        case 影响阵营.我方_除自身:
                            if (i / 3 != this.OwenPlayer.Index) { continue; }
                            if (this.触发坐标X == i && this.触发坐标Y == j) continue;
                            break;
                        case 影响阵营.敌方_除自身:
                            if (i / 3 == this.OwenPlayer.Index) { continue; }
                            if (this.触发坐标X == i && this.触发坐标Y == j) continue;
                            break;
                        case 影响阵营.我方_加自身:
                            if (i / 3 != this.OwenPlayer.Index) { continue; }
                            if (this.触发坐标X == i && this.触发坐标Y == j) continue;
                            break;
                        case 影响阵营.敌方_加自身:
                            if (i / 3 == this.OwenPlayer.Index) { continue; }
                            if (this.触发坐标X == i && this.触发坐标Y == j) continue;
                            break;
                        case 影响阵营.全场_除自身:
                            if (this.触发坐标X == i && this.触发坐标Y == j) continue;
                            break;
                        default:
                            int 种族阵营 = (int)阵营;
                            // Camp values 100–119 select the owner's units of race (阵营 - 100), on
                            // any cell in range.
                            if (种族阵营 >= 100 && 种族阵营 < 120)
                            {
                                // For race camps the cell must hold one of the owner's units of
                                // that race. Other unlisted camp values pass.
                                var u = st.当前部署[i, j];
                                if (u == null || u.所属玩家INDEX != this.OwenPlayer.Index || (int)u.单位模版.种族 != 种族阵营 - 100)
                                {
                                    continue;
                                }
                            }
                            break;
                    }
                    // The cell joins the hint list before the unit check, so empty cells in range
                    // become hint cells.
                    提示格.Add(new Vect(i, j));
                    var UT = st.当前部署[i, j];
                    // Only living, unmarked units enter the pool.
                    if (UT != null && !UT.消灭印记 && UT.数据.生命 > 0)
                    {
                        list.Add(UT);
                    }
                }
            }
            if (效应范围.对面敌人 == 范围)
            {
                // Hints are cleared, so only the chosen unit's cell remains. With no unit, the
                // hint list stays empty.
                提示格.Clear();
                if (list.Count > 1)
                {
                    战场单位 ux = list[0];
                    // Picks the unit nearest the centre line. For player 0 that is the lowest
                    // enemy X and for player 1 the highest. With a tie, the first unit found
                    // stays.
                    int middleIndex = OwenPlayer.Index == 0 ? 0 : 5;
                    // Example: owner 0 with enemy units at X = 4 and X = 3 gives distances 4 and
                    // 3, so X = 3 is chosen.
                    for (int i = 1; i < list.Count; ++i) 
                    { 
                        战场单位 uu = list[i]; 
                        if (Math.Abs(uu.X - middleIndex) < Math.Abs(ux.X - middleIndex)) { ux = uu; } 
                    }
                    提示格.Add(new Vect(ux.X, ux.Y));
                    yield return ux;
                    yield break;
                }
                if (list.Count == 1) 
                {
                    提示格.Add(new Vect(list[0].X, list[0].Y));
                    yield return list[0]; 
                    yield break;
                }
                yield break;
            }
            if (效应范围.对面最后敌人 == 范围)
            {
                提示格.Clear();
                if (list.Count > 1)
                {
                    战场单位 ux = list[0];
                    // The reference column is flipped, so this picks the enemy unit farthest back.
                    int middleIndex = OwenPlayer.Index == 0 ? 5 : 0;
                    for (int i = 1; i < list.Count; ++i) 
                    {
                        战场单位 uu = list[i];
                        // Example: owner 0 measures from 5. Units at X = 3 and X = 5 have
                        // distances 2 and 0, so X = 5 is chosen.
                        if (Math.Abs(uu.X - middleIndex) < Math.Abs(ux.X - middleIndex)) { ux = uu; } 
                    }
                    提示格.Add(new Vect(ux.X,ux.Y));
                    yield return ux; 
                    yield break;
                }
                if (list.Count == 1) 
                {
                    提示格.Add(new Vect(list[0].X, list[0].Y));
                    yield return list[0]; 
                    yield break;
                }
                yield break;
            }
            #region 系列卡
            // The own-cell camps exclude the trigger cell from the scan and yield the subject unit
            // here instead, before any unit from the pool.
            if (影响阵营.敌方_加自身 == 阵营 || 影响阵营.我方_加自身 == 阵营)
            {
                if (this.主体单位 != null)
                {
                    if (!this.主体单位.消灭印记 && this.主体单位.数据.生命 > 0 && !this.主体单位.已离场)
                    {
                        提示格.Add(new Vect(this.触发坐标X, this.触发坐标Y));
                        yield return this.主体单位;
                    }
                }                                                
            }
            if (list.Count == 0)
            {
                // In random modes every hint cell is dropped, the own cell's included. In 全部 mode
                // the range cells remain.
                if (方式 != 范围使用方式.全部) { 提示格.Clear(); };
                yield break; 
            }            
            // 多次 passes 99, so the count comes only from the mode's own cap. For example, 范围内随机3
            // yields three hits even with one target.
            int 让随机数大于0 = this.计算随机次数(方式, st, 多次 ? 99 : list.Count);
            // When every unit is wanted, they are yielded in board order without using any random
            // draws.
            if (!多次 && list.Count == 让随机数大于0)
            {
                // In random modes the hint list is rebuilt to hold only the units actually
                // yielded.
                if (方式 != 范围使用方式.全部) { 提示格.Clear(); }
                for (int i = 0; i < list.Count; ++i) 
                {
                    if (方式 != 范围使用方式.全部)
                    {
                        提示格.Add(new Vect(list[i].X, list[i].Y));
                    }
                    yield return list[i]; 
                }
                yield break; 
            }
            if (方式 != 范围使用方式.全部) { 提示格.Clear(); }
            // Example: three units with 范围内随机2 make two draws, Next(3) then Next(2). With 多次 and
            // 全部 the loop runs up to 99 times unless the pool empties.
            for (int ii = 0; ii < 让随机数大于0; ++ii)
            {
                if (list.Count == 0) { yield break; }
                int idx = st.RD.Next(list.Count);
                if (方式 != 范围使用方式.全部)
                {
                    提示格.Add(new Vect(list[idx].X, list[idx].Y));
                }
                yield return list[idx];
                if (!多次)
                {
                    list.RemoveAt(idx);
                }
                else{
                    // With repeats allowed, a unit stays in the pool until the hits just applied
                    // have killed or marked it.
                    if (list[idx].消灭印记 || list[idx].数据.生命 <= 0) 
                    {
                        list.RemoveAt(idx);
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// Caps num by the given mode. Modes not listed, such as 全部, leave num unchanged. A result
        /// of 0 means no target is chosen.
        /// </summary>
        private int 计算随机次数(范围使用方式 方式, BattleState st, int num)
        {
            // Counter for the modes that count cells.
            int num2 = 0;
            switch (方式)
            {
                // Each fixed mode takes the smaller of its cap and num. Example: 范围内随机3 with two
                // candidates gives 2.
                case 范围使用方式.范围内随机1: num = Math.Min(1, num); break;
                case 范围使用方式.范围内随机2: num = Math.Min(2, num); break;
                case 范围使用方式.范围内随机3: num = Math.Min(3, num); break;
                case 范围使用方式.范围内随机4: num = Math.Min(4, num); break;
                case 范围使用方式.范围内随机5: num = Math.Min(5, num); break;
                case 范围使用方式.范围内随机6: num = Math.Min(6, num); break;
                case 范围使用方式.根据敌方生物数:
                    // Counts occupied cells in the opponent's half, marked units included.
                    for (int p = 0; p < 3; ++p) { for (int s = 0; s < 3; ++s) { if (st.当前部署[p + (1 - OwenPlayer.Index) * 3, s] != null) { ++num2; } } }
                    num = Math.Min(num2, num);
                    break;
                case 范围使用方式.根据触发者攻击力:
                    // With no subject the count is 0. A negative attack gives a negative count,
                    // and the pick loops then make no picks.
                    if (this.主体单位 == null) { num2 = 0; }
                    else
                    {
                        num2 = this.主体单位.数据.攻击;                        
                    }                    
                    num = Math.Min(num2, num);
                    break; 
                case 范围使用方式.根据我方生物数:
                    for (int p = 0; p < 3; ++p) { for (int s = 0; s < 3; ++s) { if (st.当前部署[p + OwenPlayer.Index * 3, s] != null) { ++num2; } } }
                    num = Math.Min(num2, num);
                    break;
                case 范围使用方式.根据对方手牌数:
                    // The opponent's hand size comes from st.玩家状态, while the owner's values come
                    // from OwenPlayer.
                    num = Math.Min(st.玩家状态[1 - OwenPlayer.Index].手牌数, num);
                    break;
                case 范围使用方式.根据我方剩余法力值:
                    num = Math.Min(OwenPlayer.剩余法力, num);
                    break;
                case 范围使用方式.根据我方手牌数:
                    num = Math.Min(OwenPlayer.手牌数, num);
                    break;
                case 范围使用方式.根据我方横排生物数:
                    // Counts the owner's occupied cells in the trigger row.
                    for (int q = 0; q < 3; ++q) { if (st.当前部署[q + OwenPlayer.Index * 3, 触发坐标Y] != null) { ++num2; } }
                    num = Math.Min(num2, num);
                    break;
                case 范围使用方式.根据敌方横排生物数:
                    for (int q = 0; q < 3; ++q) { if (st.当前部署[q + (1 - OwenPlayer.Index) * 3, 触发坐标Y] != null) { ++num2; } }
                    num = Math.Min(num2, num);
                    break;
                case 范围使用方式.根据本轮双方死亡数:
                    // Caps by the round's deaths on both sides. The two cases below cap by one
                    // side's deaths.
                    num = Math.Min(st.本轮死亡数, num);
                    break;
                case 范围使用方式.根据本轮我方死亡数:
                    num = Math.Min(st.本轮各方死亡数[OwenPlayer.Index], num);
                    break;
                case 范围使用方式.根据本轮敌方死亡数:
                    num = Math.Min(st.本轮各方死亡数[1 - OwenPlayer.Index], num);
                    break;
                case 范围使用方式.根据冰封格数:
                    // Counts frozen cells directly from the grid rather than from 冰封格数.
                    foreach (var s in st.格子状态) { if (s == 格子状态枚举.冰封) { ++num2; } }
                    num = Math.Min(num2, num);
                    break;
            }
            // The capped count. The callers still clamp it to the number of candidates.
            return num;
        }
    }
