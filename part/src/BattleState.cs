/*
 * Runs the rules of a two-player card battle on a 6×3 grid and changes only data; every visible
 * effect goes out through abstract or virtual presentation hooks that subclasses implement. 经过时间
 * takes elapsed time and advances a phase state machine. At round start it settles statistics,
 * ends the game at the round cap, refills hands and mana and re-prices cards. During the clash it
 * steps the 对垒过程 coroutine once the negative delay that coroutine left in 阶段经过时间 has elapsed.
 * Columns 0–2 and 3–5 are the two halves, and each cell has a trigger container into which units
 * and buffs register effects; triggered effects go into one queue sorted by 结算顺序, which 效应结算
 * drains from the highest value down, settling deaths and victory whenever it empties. Within this
 * class the grid is written only by 单位入场 and 单位离场, which keep trigger registrations, creature
 * counts and 协战 bonuses matched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ixlabex;
using MathNet.Numerics.Random;

/// <summary>
/// 战斗过程只说明数据变化，不牵扯任何动画问题
/// </summary>
public abstract class BattleState
{

    /// <summary>
    /// Selects which branch of the switch in 经过时间 runs on each tick; the phase handlers and the
    /// clash coroutine move it forward.
    /// </summary>
    public 游戏阶段 当前阶段 = 游戏阶段.等待玩家加入阶段;

    /// <summary>
    /// Starts at 0 and is raised at the start of each round, so the first round is 1; it also picks
    /// 4 draws instead of 1 and feeds the mana formula.
    /// </summary>
    public int 回合数 = 0;

    /// <summary>
    /// 部署阶段的剩余时间
    /// </summary>
    public float 部署剩余时间 = 0;

    /// <summary>
    /// Reset to 0 on phase changes; 对垒过程 sets it negative as a countdown, and the coroutine is only
    /// advanced again once ticks have added it back up to 0 or more.
    /// </summary>
    public float 阶段经过时间 = 0;

    /// <summary>
    /// When null, Log does nothing, so logging is switched on by assigning a list.
    /// </summary>
    public List<string> BattleLogs;

    public bool 录像回放;

    /// <summary>
    /// Set to 0 at every round start, so it measures time since the current round began.
    /// </summary>
    public float 回合经过时间;

    /// <summary>
    /// Joins all parts into one line with no separators and skips null parts; for example Log("a",
    /// 3, null, "b") adds "a3b".
    /// </summary>
    public void Log(params object[] ptext)
    {
        if (BattleLogs == null) return;

        string line = "";
        foreach (object ov in ptext)
        {
            if (ov != null)
            {
                // Strings are appended as they are and everything else through ToString, which
                // yields the same text for strings.
                if (!(ov is string))
                    line += ov.ToString();
                else
                    line += ov as string;
            }
        }
        BattleLogs.Add(line);
    }


    /// <summary>
    /// 战场格子
    /// </summary>
    public 战场单位[,] 当前部署 = new 战场单位[6, 3];

    /// <summary>
    /// One trigger container per cell, indexed [x, y] like 当前部署; 注册触发事件 adds entries to the cells
    /// an effect covers and removes them again when called with In = false.
    /// </summary>
    public 触发效应容器[,] 触发效应容器容器表 = new 触发效应容器[6,3];

    /// <summary>
    /// Every cell starts as 正常; any other state counts as frozen in 触发冰封效果.
    /// </summary>
    public 格子状态枚举[,] 格子状态 = new 格子状态枚举[6,3];

    /// <summary>
    /// 游戏参加者
    /// </summary>
    public playBattleData[] 玩家状态 = new playBattleData[2];

    /// <summary>
    /// 本次战斗使用随机数
    /// </summary>
    public MersenneTwister RD = new MersenneTwister();

    /// <summary>
    /// 战斗记录
    /// </summary>
    public 战斗记录 本次战斗记录 = new 战斗记录();

    /// <summary>
    /// 最大回合数
    /// </summary>
    public readonly int 最大回合数 = 12;

    /// <summary>
    /// 本轮死亡数
    /// </summary>
    public int 本轮死亡数 = 0;

    /// <summary>
    /// 本轮各方死亡数
    /// </summary>
    public int[] 本轮各方死亡数 = new int[2];

    /// <summary>
    /// 本轮各方死亡的单位
    /// </summary>
    public List<int>[] 本轮各方死亡单位 = new List<int>[2];

    /// <summary>
    /// 总死亡数
    /// </summary>
    public int 总死亡数 = 0;

    /// <summary>
    /// 卡牌流水号
    /// </summary>
    public int 卡牌流水号 = 0;

    /// <summary>
    /// The clash coroutine created on entering 对垒开始阶段 and stepped by 经过时间 during 对垒动画阶段; it is
    /// cleared to null once the clash end phase has waited its second.
    /// </summary>
    private IEnumerator unitproc = null;

    private const float 普攻延迟 = 0.5f;

    /// <summary>
    /// 冰封格数
    /// </summary>
    public int 冰封格数;

    public int[] 双方冰封格数 = new int[2];

    /// <summary>
    /// Applied to units on frozen cells at round end; 回合结束消失 is false, so 临时性BUFF消除 does not remove
    /// it.
    /// </summary>
    private UnitBuffMod 冰封BUFF = new UnitBuffMod
    {
        ID = 200000100,
        BUFF类型 = BUFF类型枚举.有害,
        回合结束消失 = false,
        数据 = new UnitData() { 攻击 = -1 },
        说明 = "冰封-1攻击"
    };

    /// <summary>
    /// The counterpart given instead of 冰封BUFF to 冬神使徒 units standing on frozen cells.
    /// </summary>
    private UnitBuffMod 冰封加BUFF = new UnitBuffMod
    {
        ID = 200000101,
        BUFF类型 = BUFF类型枚举.有益,
        回合结束消失 = false,
        数据 = new UnitData() { 攻击 = 1 },
        说明="冰封+1攻击"
    };



    /// <summary>
    /// Queue of triggered effects kept in ascending 结算顺序 by 已触发效应加入; 效应结算 takes entries from the
    /// tail, so higher values resolve first.
    /// </summary>
    public List<TriggeredEvent> 已触发效应 = new List<TriggeredEvent>();

    /// <summary>
    /// 寻找空格时的查询顺序
    /// </summary>
    private Vect[] 查询位置顺序 = new Vect[]
    {
        new Vect(1, 0), new Vect(-1, 0), new Vect(0, 1), new Vect(0, -1),
        new Vect(1, 1), new Vect(1, -1), new Vect(-1, 1), new Vect(-1, -1),
        new Vect(2, 0), new Vect(-2, 0), new Vect(0, 2), new Vect(0, -2),
        new Vect(2, 1), new Vect(2, -1), new Vect(-2, 1), new Vect(-2, -1),
        new Vect(1, 2), new Vect(-1, 2), new Vect(1, -2), new Vect(-1, -2),
        new Vect(2, 2), new Vect(2, -2), new Vect(-2, 2), new Vect(-2, -2)
    };

    /// <summary>
    /// Fills every cell with an empty trigger container and a 正常 state, because 注册触发事件 and 个体单位触发异能
    /// index these arrays without null checks.
    /// </summary>
    public BattleState()
    {
        for (int x = 0; x < 6; x++)
            for (int y = 0; y < 3; y++)
            {
                触发效应容器容器表[x, y] = new 触发效应容器();
                格子状态[x, y] = 格子状态枚举.正常;
            }
    }


   
    /// <summary>
    /// Yielded after each exchange of attacks in 单位行动; 对垒过程 turns it into a negative 阶段经过时间, that
    /// is, a wait of this many seconds.
    /// </summary>
    protected float 单位动画时间 = 1f;

    #region 阶段处理与表现

    /// <summary>
    /// Phase hooks called from 经过时间: this one on every tick while waiting for players, 部署阶段处理 and
    /// 己方结束阶段处理 on every tick of their phases, and the others once at their transitions.
    /// </summary>
    public abstract void 等待玩家加入阶段处理(float deltaTime);

    public abstract void 战斗开始阶段处理();

    public abstract void 回合开始阶段处理();

    public abstract void 部署阶段处理();

    public abstract void 己方结束阶段处理();

    public abstract void 单位阶段结束处理();

    public abstract void 对垒结束阶段处理();

    public abstract void 战斗结束阶段处理();

    /// <summary>
    /// 玩家回复生命 also calls this, passing the healed amount as a negative dam.
    /// </summary>
    public abstract void 玩家受伤表现(int dam, int pindex, float 结算延迟);

    public abstract void 单位受伤表现(int dam, 战场单位 target, float 结算延迟);

    public abstract void 单位行动表现(战场单位 atker, 攻击动作枚举 动作, float 延迟时间 = 0f);

    public abstract void 更新单位显示(战场单位 ut, float 结算延迟);

    public abstract void 拳头相撞动画();

    public abstract void 客户端更新手牌费用(playBattleData p, 手牌 item);

    public abstract void 客户端中心提示(string text, params object[] ps);

    public abstract void 客户端获得卡牌表现(int pINDEX, 手牌 card, float 延迟, 获得卡牌表现枚举 表现方式);

    public abstract void 客户端恢复法力表现(int index, int 剩余法力);

    public abstract void 客户端表现烧卡(int v, int item);

    public abstract void 客户端提示使用法术(dCard 相关卡牌, playBattleData owenPlayer, int 触发坐标X, int 触发坐标Y, float 提示时间);

    public abstract void 客户端表现对目标特效(int index, string 目标格特效ID, int 触发坐标X, int 触发坐标Y, int x, int y, float 结算延迟);

    public abstract void 心灵操控表现(战场单位 ut, int x, int y, float 结算延迟);

    public abstract void 客户端表现特效(int 触发坐标X, int 触发坐标Y, int index, string 触发特效ID);

    public abstract void 客户端表现结算效应(int 触发坐标X, int 触发坐标Y, int index, string 说明, int 说明参数, float 持续时间, dCard 相关卡牌, List<Vect> 影响区域 = null, 异能提示类型 type = 异能提示类型.烧卡);

    public abstract void 客户端表现暴露卡牌(int seeguid, playBattleData p, float delay);

    public abstract void 客户端提示单位静止异能(int x, int y, string key, float 结算延迟, params object[] ps);

    public abstract void 客户端表现冰封格子(int x, int y, float v);

    public abstract void 治疗单位表现(战场单位 target, int heal, float 动画时间);

    public abstract void 死亡处理表现(战场单位 ut);

    #endregion

    #region 战场生物管理


    /// <summary>
    /// 显示单位生成动画
    /// </summary>
    public virtual void 显示生成单位(int id, int x, int y,float 结算延迟,单位生成表现枚举 表现) { }

    /// <summary>
    /// 根据战场模版生成一个战场单位
    /// </summary>
    public 战场单位 生成战场单位(int Id, int X, int Y, float 结算延迟)
    {
        // Builds the unit from the card template looked up by Id; the same Id is passed on to the
        // spawn presentation.
        战场单位 ut = new 战场单位(DBtools.GetCardMod(Id), X, Y);
        
        Log("生成单位：",ut.单位模版.Name);

        // Passing true marks it as a new unit, so 单位入场 applies the template's 自带BUFF instead of
        // re-registering existing buffs.
        单位入场(ut, X, Y, true);

        显示生成单位(Id, X, Y, 结算延迟,单位生成表现枚举.渐入);

        return ut;
    }

    /// <summary>
    /// 注册触发事件
    /// </summary>
    private void 注册触发事件(绑定触发效果 效果, int X, int Y, 战场单位 UT, bool In = true)
    {
        // In = true registers each listed effect and In = false removes it, so leaving the board
        // must pass the same effect, cell and unit that entry did.
        if (效果 == null) return;

        // Self effects register only on the unit's own cell.
        if (!string.IsNullOrEmpty(效果.效应_自身l)) 触发效应容器容器表[X, Y].注册(效果.效应_自身l, In, UT); 
        if (!string.IsNullOrEmpty(效果.效应_自身2)) 触发效应容器容器表[X, Y].注册(效果.效应_自身2, In, UT); 

        // Registers on the other two cells of the same column, whichever half they lie in.
        if (!string.IsNullOrEmpty(效果.效应_竖排友军))
        {
            for (int y = 0; y < 3; y++)
            {
                if (Y != y)
                    触发效应容器容器表[X, y].注册(效果.效应_竖排友军, In, UT);
            }
        }

        if (!string.IsNullOrEmpty(效果.效应_横排友军))
        {
            for (int x = 0; x < 3; x++)
            {
                // (X < 3 ? 0 : 3) is the first column of the unit's own half; a unit at (4,1)
                // registers on (3,1) and (5,1).
                if ((X < 3 ? 0 : 3) + x != X)
                {
                    触发效应容器容器表[(X < 3 ? 0 : 3) + x, Y].注册(效果.效应_横排友军, In, UT);
                }
            }
        }

        if (!string.IsNullOrEmpty(效果.效应_敌军))
        {
            for (int x = 0; x < 3; x++)
            {
                for (int y = 0; y < 3; y++)
                {
                    // This registers on all nine cells of the opposite half, as 效应_对面横排敌军
                    // does for one row.
                    触发效应容器容器表[(X < 3 ? 3 : 0) + x, y].注册(效果.效应_敌军, In, UT);
                }
            }
        }
        // Registers on the three cells of the same row in the opposite half; a unit at (1,2)
        // covers (3,2), (4,2) and (5,2).
        if (!string.IsNullOrEmpty(效果.效应_对面横排敌军))
        {
            for (int x = 0; x < 3; x++)
            {
                触发效应容器容器表[(X < 3 ? 3 : 0) + x, Y].注册(效果.效应_对面横排敌军, In, UT);
            }
        }

        // Covers the other eight cells of the unit's own half.
        if (!string.IsNullOrEmpty(效果.效应_其他友军))
        {
            for (int x = X < 3 ? 0 : 3; x < 3 + (X < 3 ? 0 : 3); x++)
            {
                for (int y = 0; y < 3; y++)
                {
                    if (!(x == X && y == Y))
                        触发效应容器容器表[x, y].注册(效果.效应_其他友军, In, UT);
                }
            }
        }

        // Manhattan distance 1 within the own half, so a unit in column 2 gets no neighbour in
        // column 3; at (2,1) this is (1,1), (2,0) and (2,2).
        if (!string.IsNullOrEmpty(效果.效应_十字友军))
        {
            for (int x = X < 3 ? 0 : 3; x < 3 + (X < 3 ? 0 : 3); x++)
            {
                for (int y = 0; y < 3; y++)
                {
                    if (Math.Abs(x - X) + Math.Abs(y - Y) == 1)
                        触发效应容器容器表[x, y].注册(效果.效应_十字友军, In, UT);
                }
            }
        }
        if (!string.IsNullOrEmpty(效果.效应_四周8格友军))
        {
            // The 3×3 neighbourhood is clipped to the unit's own half, so it never reaches across
            // the centre line.
            for (int x = X - 1; x < X + 2; x++)
                if (x >= (X < 3 ? 0 : 3) && x <= (X < 3 ? 2 : 5))
                {
                    for (int y = Y - 1; y < Y + 2; y++)
                        if (y >= 0 && y <= 2)
                        {
                            if (!(x == X && y == Y))
                                触发效应容器容器表[x, y].注册(效果.效应_四周8格友军, In, UT);
                        }

                }
        }
        // Covers every cell of both halves except the unit's own.
        if (!string.IsNullOrEmpty(效果.效应_全场))
        {
            for (int x = 0; x < 6; x++)
                for (int y = 0; y < 3; y++)
                {
                    if (!(x == X && y == Y))
                        触发效应容器容器表[x, y].注册(效果.效应_全场, In, UT);
                }
        }
        // Only the cells directly above and below; a unit in row 0 or 2 gets one cell.
        if (!string.IsNullOrEmpty(效果.效应_上下两格))
        {
            for (int y = Y - 1; y < Y + 2; y++)
            {
                if (y >= 0 && y <= 2 && y != Y)
                    触发效应容器容器表[X, y].注册(效果.效应_上下两格, In, UT);
            }
        }

    }

    #endregion

    /// <summary>
    /// 计算流逝的时间
    /// </summary>
    public void 经过时间(float deltaTime)
    {
        // Both clocks grow on every tick whatever the phase.
        阶段经过时间 += deltaTime;
        回合经过时间 += deltaTime;
        // The deployment countdown only runs when neither player is AI.
        if (玩家状态[0].是AI == false && 玩家状态[1].是AI == false) 部署剩余时间 -= deltaTime;

        switch (当前阶段)
        {
            
            case 游戏阶段.等待玩家加入阶段:
                等待玩家加入阶段处理(deltaTime);
                break;
            case 游戏阶段.战斗开始阶段:
                // The battle start phase waits 2 seconds, then moves on to round start and calls
                // the start hook.
                if (阶段经过时间 >= 2.0f)
                {
                    //进入下一个阶段
                    当前阶段 = 游戏阶段.回合开始阶段;
                    阶段经过时间 = 0f;
                    //通知玩家战斗开始
                    战斗开始阶段处理();
                }
                break;
            // Round start runs in one tick: it settles statistics, resets the 45 second deployment
            // timer, raises 回合数 and either ends the game or resupplies and re-prices before
            // entering deployment.
            case 游戏阶段.回合开始阶段:
                    //清空统计数据
                    清算统计数字();
                    //读取部署时长
                    部署剩余时间 = 45f;
                    //回合数增加
                    回合数++;
                    //UI显示的计时 回合经过时间=表现出来已经过去了的时间
                    回合经过时间 = 0;
                    //回合数达到上限时判定胜负
                    if (回合数 >= 最大回合数)
                    {
                        // When 回合数 reaches 最大回合数 (12) the round is not played; the player with
                        // more life wins, so eleven full rounds are played.
                        if (玩家状态[0].生命 < 玩家状态[1].生命)
                        {
                            游戏结束(1, 游戏结束原因.回合数上限);
                        }
                        else if (玩家状态[0].生命 > 玩家状态[1].生命)
                        {
                            游戏结束(0, 游戏结束原因.回合数上限);
                        }
                        else
                        {
                            // Equal life at the cap picks a winner with a generator reseeded from
                            // the current millisecond, replacing the battle's generator RD.
                            RD = new MersenneTwister(Math.Abs(DateTime.Now.Millisecond));
                            游戏结束(RD.Next(2), 游戏结束原因.回合数平局随机胜负);
                        }
                        // Returning here skips resupply and the move to deployment, leaving the
                        // phase to 游戏结束.
                        return;
                    }
                    //执行回合开始补给
                    回合开始补给();
                    //调整双方手牌费用
                    修正手牌费用();
                    //触发部署前洞察异能
                    部署前洞察();

                    //进入下一个阶段
                    当前阶段 = 游戏阶段.部署阶段;
                    // Resetting here gives the deployment phase its own elapsed time.
                    阶段经过时间 = 0f;
                    回合开始阶段处理();
                break;

            case 游戏阶段.部署阶段:
                部署阶段处理();
                break;
            case 游戏阶段.己方结束部署等待对手阶段:
                己方结束阶段处理();
                break;
            case 游戏阶段.对垒开始阶段:
                // Creates the coroutine and switches phase in one tick; it is first advanced on a
                // later tick.
                unitproc = 对垒过程();
                当前阶段 = 游戏阶段.对垒动画阶段;
                break;
            case 游戏阶段.对垒动画阶段:
                // 对垒过程 sets 阶段经过时间 negative before each yield, so MoveNext waits until that delay
                // has passed; a delay of 0 continues on the next tick.
                if (阶段经过时间 >= 0f)
                {
                    unitproc.MoveNext();
                }
                break;
            case 游戏阶段.对垒结束阶段:
                // Waits one second after the coroutine set this phase and reset the timer, then
                // hands over to the end hook.
                if (阶段经过时间 >= 1f)
                {
                    unitproc = null;
                    对垒结束阶段处理();
                }
                break;
            case 游戏阶段.战斗结束阶段:
                战斗结束阶段处理();
                break;
            case 游戏阶段.房间关闭阶段:
                break;
        }
    }

    /// <summary>
    /// 部署前触发单位的洞察与暴露
    /// </summary>
    private void 部署前洞察()
    {
        // Checks every occupied cell and only units whose 部署前洞察 or 部署前暴露 is positive.
        foreach (战场单位 sy in 当前部署)
        {
            if (sy != null)
            {
                if (sy.数据.部署前洞察 > 0)
                {
                    // 部署前洞察 reveals that many cards from the opponent's hand.
                    洞察(sy.数据.部署前洞察, 玩家状态[1-sy.所属玩家INDEX], 0);
                    客户端表现对目标特效(sy.所属玩家INDEX,"dongcha", sy.X, sy.Y,sy.X,sy.Y, 0);
                }
                if (sy.数据.部署前暴露 > 0)
                {
                    // 部署前暴露 reveals cards from the owner's own hand.
                    洞察(sy.数据.部署前暴露, 玩家状态[sy.所属玩家INDEX], 0);
                    客户端表现对目标特效(sy.所属玩家INDEX, "insight", sy.X, sy.Y, sy.X, sy.Y,  0);
                }
            }
        }
    }

    /// <summary>
    /// 用自己or对手上轮死亡或受伤数量修正手牌费用
    /// </summary>
    private void 修正手牌费用()
    {
        // Player 1 is re-priced first; each card's correction depends only on board state and the
        // last-round figures, so the order changes only the order of the client updates.
        修正某玩家手牌费用(玩家状态[1]);
        修正某玩家手牌费用(玩家状态[0]);

    }

    private void 修正某玩家手牌费用(playBattleData pc)
    {
        // Each case overwrites 费用修正 with a value built from current or last-round figures; the
        // per-round and per-spell types are left as they are because other methods accumulate
        // them.
        foreach (手牌 card in pc.CardInHand.Values)
        {
            费用修正类型 ffix = card.模板.费用修正;
            switch (ffix)
            {
                case 费用修正类型.减上轮我方受伤:
                    // A negative correction lowers the cost; with 4 damage taken last round, the
                    // card gets -4.
                    card.费用修正 = -pc.上轮受伤;

                    break;
                case 费用修正类型.减上轮我方死亡数:
                    card.费用修正 = -pc.上轮死亡数;

                    break;
                case 费用修正类型.减上轮敌方受伤:
                    card.费用修正 = -玩家状态[1 - pc.Index].上轮受伤;

                    break;
                case 费用修正类型.减上轮敌方死亡数:
                    card.费用修正 = -玩家状态[1 - pc.Index].上轮死亡数;

                    break;
                case 费用修正类型.减上轮生物死亡数:

                    // Counts deaths on both sides; 2 and 3 last-round deaths give -5.
                    card.费用修正 = -玩家状态[0].上轮死亡数- 玩家状态[1].上轮死亡数;
                    break;
                case 费用修正类型.减冰封数:

                    // 冰封格数 is read as it stands at pricing time.
                    card.费用修正 = -冰封格数;

                    break;
                case 费用修正类型.减双方手牌差:

                    // With 5 cards in my hand and 3 in the opponent's, the correction is -2; with
                    // fewer cards than the opponent it becomes an increase.
                    card.费用修正 = -pc.手牌数 + 玩家状态[1 - pc.Index].手牌数;

                    break;
                case 费用修正类型.减双方生物数差:

                    card.费用修正 = -pc.生物数 + 玩家状态[1 - pc.Index].生物数;

                    break;
                case 费用修正类型.减双方血量差:

                    // Life difference works the same way: 20 own life against 15 gives -5.
                    card.费用修正 = -pc.生命 + 玩家状态[1 - pc.Index].生命;

                    break;
                case 费用修正类型.减我方手牌数:

                    card.费用修正 = -pc.手牌数;

                    break;
                case 费用修正类型.减我方生物数:

                    card.费用修正 = -pc.生物数;

                    break;
                case 费用修正类型.减我方血量:

                    card.费用修正 = -pc.生命;

                    break;
                case 费用修正类型.减敌方手牌数:

                    card.费用修正 = -玩家状态[1 - pc.Index].手牌数;

                    break;
                case 费用修正类型.减敌方生物数:

                    card.费用修正 = -玩家状态[1 - pc.Index].生物数;

                    break;
                case 费用修正类型.减敌方血量:

                    card.费用修正 = -玩家状态[1 - pc.Index].生命;

                    break;
                case 费用修正类型.加冰封数:

                    card.费用修正 = 冰封格数;

                    break;
                case 费用修正类型.加双方手牌差:

                    card.费用修正 = pc.手牌数 - 玩家状态[1 - pc.Index].手牌数;

                    break;
                case 费用修正类型.加双方生物数差:

                    card.费用修正 = pc.生物数 - 玩家状态[1 - pc.Index].生物数;

                    break;
                case 费用修正类型.加双方血量差:

                    card.费用修正 = pc.生命 - 玩家状态[1 - pc.Index].生命;

                    break;
                case 费用修正类型.加我方手牌数:

                    card.费用修正 = pc.手牌数;

                    break;
                case 费用修正类型.加我方生物数:

                    card.费用修正 = pc.生物数;

                    break;
                case 费用修正类型.加我方血量:

                    card.费用修正 = pc.生命;

                    break;
                case 费用修正类型.加敌方手牌数:

                    card.费用修正 = 玩家状态[1 - pc.Index].手牌数;

                    break;
                case 费用修正类型.加敌方生物数:

                    card.费用修正 = 玩家状态[1 - pc.Index].生物数;

                    break;
                case 费用修正类型.加敌方血量:

                    card.费用修正 = 玩家状态[1 - pc.Index].生命;

                    break;

                case 费用修正类型.操控冬神生物减1费:
                    // Race discounts start at 0 and become -1 (or -2 below) as soon as any unit of
                    // that race owned by this player is on the grid; more such units do not add
                    // more.
                    card.费用修正 = 0;
                    foreach (战场单位 ut in 当前部署)
                    {
                        if (ut != null && ut.所属玩家INDEX == pc.Index && ut.单位模版.种族 == 种族枚举.冬神使徒)
                        {
                            card.费用修正 = -1;
                            break;
                        }
                    }
                    break;
                case 费用修正类型.操控冬神生物减2费:
                    card.费用修正 = 0;
                    foreach (战场单位 ut in 当前部署)
                    {
                        if (ut != null && ut.所属玩家INDEX == pc.Index && ut.单位模版.种族 == 种族枚举.冬神使徒)
                        {
                            card.费用修正 = -2;
                            break;
                        }
                    }
                    break;
                case 费用修正类型.操控地狱生物减1费:
                    card.费用修正 = 0;
                    foreach (战场单位 ut in 当前部署)
                    {
                        if (ut != null && ut.所属玩家INDEX == pc.Index && ut.单位模版.种族 == 种族枚举.炼狱深渊)
                        {
                            card.费用修正 = -1;
                            break;
                        }
                    }
                    break;
                case 费用修正类型.操控地狱生物减2费:
                    card.费用修正 = 0;
                    foreach (战场单位 ut in 当前部署)
                    {
                        if (ut != null && ut.所属玩家INDEX == pc.Index && ut.单位模版.种族 == 种族枚举.炼狱深渊)
                        {
                            card.费用修正 = -2;
                            break;
                        }
                    }
                    break;
                case 费用修正类型.操控天港生物减1费:
                    card.费用修正 = 0;
                    foreach (战场单位 ut in 当前部署)
                    {
                        if (ut != null && ut.所属玩家INDEX == pc.Index && ut.单位模版.种族 == 种族枚举.天堂港)
                        {
                            card.费用修正 = -1;
                            break;
                        }
                    }
                    break;
                case 费用修正类型.操控天港生物减2费:
                    card.费用修正 = 0;
                    foreach (战场单位 ut in 当前部署)
                    {
                        if (ut != null && ut.所属玩家INDEX == pc.Index && ut.单位模版.种族 == 种族枚举.天堂港)
                        {
                            card.费用修正 = -2;
                            break;
                        }
                    }
                    break;
                case 费用修正类型.操控帝国生物减1费:
                    card.费用修正 = 0;
                    foreach (战场单位 ut in 当前部署)
                    {
                        if (ut != null && ut.所属玩家INDEX == pc.Index && ut.单位模版.种族 == 种族枚举.帝国)
                        {
                            card.费用修正 = -1;
                            break;
                        }
                    }
                    break;
                case 费用修正类型.操控帝国生物减2费:
                    card.费用修正 = 0;
                    foreach (战场单位 ut in 当前部署)
                    {
                        if (ut != null && ut.所属玩家INDEX == pc.Index && ut.单位模版.种族 == 种族枚举.帝国)
                        {
                            card.费用修正 = -2;
                            break;
                        }
                    }
                    break;
                case 费用修正类型.操控禅意生物减1费:
                    card.费用修正 = 0;
                    foreach (战场单位 ut in 当前部署)
                    {
                        if (ut != null && ut.所属玩家INDEX == pc.Index && ut.单位模版.种族 == 种族枚举.禅意谷)
                        {
                            card.费用修正 = -1;
                            break;
                        }
                    }
                    break;
                case 费用修正类型.操控禅意生物减2费:
                    card.费用修正 = 0;
                    foreach (战场单位 ut in 当前部署)
                    {
                        if (ut != null && ut.所属玩家INDEX == pc.Index && ut.单位模版.种族 == 种族枚举.禅意谷)
                        {
                            card.费用修正 = -2;
                            break;
                        }
                    }
                    break;
                case 费用修正类型.操控蛮石生物减1费:
                    card.费用修正 = 0;
                    foreach (战场单位 ut in 当前部署)
                    {
                        if (ut != null && ut.所属玩家INDEX == pc.Index && ut.单位模版.种族 == 种族枚举.蛮石旷野)
                        {
                            card.费用修正 = -1;
                            break;
                        }
                    }
                    break;
                case 费用修正类型.操控蛮石生物减2费:
                    card.费用修正 = 0;
                    foreach (战场单位 ut in 当前部署)
                    {
                        if (ut != null && ut.所属玩家INDEX == pc.Index && ut.单位模版.种族 == 种族枚举.蛮石旷野)
                        {
                            card.费用修正 = -2;
                            break;
                        }
                    }
                    break;
                case 费用修正类型.操控隐秘生物减1费:
                    card.费用修正 = 0;
                    foreach (战场单位 ut in 当前部署)
                    {
                        if (ut != null && ut.所属玩家INDEX == pc.Index && ut.单位模版.种族 == 种族枚举.隐秘者)
                        {
                            card.费用修正 = -1;
                            break;
                        }
                    }
                    break;
                case 费用修正类型.操控隐秘生物减2费:
                    card.费用修正 = 0;
                    foreach (战场单位 ut in 当前部署)
                    {
                        if (ut != null && ut.所属玩家INDEX == pc.Index && ut.单位模版.种族 == 种族枚举.隐秘者)
                        {
                            card.费用修正 = -2;
                            break;
                        }
                    }
                    break;
                // These four types keep the value already held, which 补给某玩家 and 法术触发 change step
                // by step.
                case 费用修正类型.正常:

                    break;
                case 费用修正类型.每回合减1费:

                    break;
                case 费用修正类型.每回合加1费:

                    break;
                case 费用修正类型.每结算一次法术减1费:

                    break;
            }
            // Every card in hand is pushed to the client after pricing, changed or not.
            客户端更新手牌费用(pc, card);
        }
    }

    /// <summary>
    /// 清空
    /// </summary>
    private void 清算统计数字()
    {
        // Runs at round start before 回合数 is raised; it turns this round's death counts into 上轮死亡数,
        // which the cost corrections read shortly after.
        本轮死亡数 = 0;
        // Each side's count is copied before it is zeroed; swapping these lines would always copy
        // 0.
        玩家状态[0].上轮死亡数 = 本轮各方死亡数[0];
        本轮各方死亡数[0] = 0;
        玩家状态[1].上轮死亡数 = 本轮各方死亡数[1];
        本轮各方死亡数[1] = 0;
        // Fresh lists also clear the pool that 复活本轮死亡单位 draws from, so only units that died in the
        // current round can be revived.
        本轮各方死亡单位[0] = new List<int>();
        本轮各方死亡单位[1] = new List<int>();

        // Clears each player's burned card so 对垒过程 plays no burn presentation unless one is set
        // again.
        玩家状态[0].本轮烧卡 = null;
        玩家状态[1].本轮烧卡 = null;

        // Per-round counters on every unit on the grid are reset, including 已触发攻击前异能, so
        // pre-attack abilities can fire again and 本轮攻击次数 restarts the extra-attack count.
        foreach (战场单位 监控ut in 当前部署)
        {
            if (监控ut != null)
            {
                监控ut.本轮对生物造成伤害 = 0;
                监控ut.本轮对玩家造成伤害 = 0;
                监控ut.本轮受到伤害 = 0;
                监控ut.本轮造成伤害 = 0;
                监控ut.本轮受到新单位伤害 = 0;
                监控ut.新进单位 = false;
                监控ut.本轮伤害过自己的单位.Clear();
                监控ut.本轮消灭单位数 = 0;
                监控ut.已触发攻击前异能 = false;
                监控ut.本轮攻击次数 = 0;
            }
        }
    }

    public void 回合开始补给()
    {
        // Player 0 is supplied before player 1, which fixes the order in which RD is consumed for
        // random draws.
        Log(回合数,"回合开始补给");
        补给某玩家(玩家状态[0]);
        补给某玩家(玩家状态[1]);
    }

    private void 补给某玩家(playBattleData p)
    {
        // Per-round cost changes accumulate: a 每回合减1费 card held for three rounds carries -3.
        foreach (手牌 card in p.CardInHand.Values)
        {
            switch (card.模板.费用修正)
            {
                case 费用修正类型.每回合减1费:
                    card.费用修正--;

                    break;
                case 费用修正类型.每回合加1费:
                    card.费用修正++;

                    break;
                default:
                    break;
            }
            // Cost changes are applied before drawing, so cards drawn this round start without a
            // per-round step; 修正手牌费用 runs right after 回合开始补给.
            客户端更新手牌费用(p, card);
        }
        //抓牌（第1回合抓4张，之后每回合1张）
        抓牌(回合数 == 1 ? 4 : 1, p);
        //法术回复
        每轮法力回复(回合数, p);
    }

    #region 卡牌管理

    /// <summary>
    /// 从对方牌库抓牌
    /// </summary>
    internal int 从对手牌库抓牌(int 数量, playBattleData p)
    {
        // Draws copies of cards from the opponent's deck list into p's hand and returns how many
        // were given.
        int 抓牌数量 = 0;
        playBattleData 对玩家 = 玩家状态[1 - p.Index];
        // The opponent needs a configured deck; otherwise nothing is drawn and 0 is returned.
        if (对玩家.Deck == null || 对玩家.Deck.Length == 0)
        {
            Log(对玩家.名称, "：未配置牌库，无法抓牌");
            return 0;
        }

        for (int i = 0; i < 数量; i++)
        {
            // Each draw checks first p's hand limit and then that the opponent's library is not
            // empty, stopping with the count so far.
            if (p.CardInHand.Count >= p.最大手牌数)
            {
                Log(p.名称, "：手牌上限，无法抓牌");
                客户端中心提示("战场提示_手牌上限无法抓牌", p.名称);

                return 抓牌数量;
            }
            else if (对玩家.CardInLib.Count == 0)
            {
                Log(对玩家.名称, "：牌库已空无法抓牌");
                客户端中心提示("战场提示_无牌可抓", p.名称);

                return 抓牌数量;
            }

            抓牌数量++;

            // The card is picked at random from the opponent's Deck array, not from CardInLib, and
            // nothing is removed, so the opponent's library does not shrink.
            int 索引 = RD.Next(对玩家.Deck.Length);
            int 卡牌ID = 对玩家.Deck[索引];
            玩家获得特定卡牌(p, 卡牌ID,  获得卡牌表现枚举.从牌库获得);
        }

        return 抓牌数量;
    }

    /// <summary>
    /// 根据情况抓取指定数目张手牌，返回实际抓牌数
    /// </summary>
    public int 抓牌(int 数量, playBattleData p, float delay = 0f)
    {
        // A player without a configured deck draws nothing and the client is told.
        if (p.Deck == null || p.Deck.Length == 0)
        {
            Log(p.名称, "：无牌库配置，无法抓牌");
            客户端中心提示("paiku", p.名称);
            return 0;
        }

        int 抓牌数量 = 0;

        for (int i = 0; i < 数量; i++)
        {

            // Stops at the hand limit or an empty library and returns how many were drawn before
            // that, so a request for 4 with room for 2 returns 2.
            if (p.CardInHand.Count >= p.最大手牌数)
            {
                Log(p.名称, "：手牌上限，无法抓牌");
                客户端中心提示("战场提示_手牌上限无法抓牌", p.名称);
                return 抓牌数量;
            }
            else if (p.CardInLib.Count == 0)
            {
                Log(p.名称, "：牌库已空无法抓牌");
                客户端中心提示("战场提示_无牌可抓", p.名称);
                return 抓牌数量;
            }

            抓牌数量++;

            // Random mode takes a random card out of CardInLib, so each library card is drawn at
            // most once.
            if (p.随机抓牌)
            {
                int 索引 = RD.Next(p.CardInLib.Count);
                int 卡牌ID = p.CardInLib[索引];
                p.CardInLib.RemoveAt(索引);
                玩家获得特定卡牌(p, 卡牌ID,  获得卡牌表现枚举.从牌库获得,delay);
            }
            else
            {
                // Fixed mode walks Deck in order and wraps to the start: with 20 cards, after
                // index 19 it goes back to 0. CardInLib is not shrunk here, but its count still
                // gates drawing.
                if (p.固定抓牌顺序 >= p.Deck.Length)
                {
                    p.固定抓牌顺序 = 0;
                }

                int 卡牌ID = p.Deck[p.固定抓牌顺序];
                p.固定抓牌顺序++;
                玩家获得特定卡牌(p, 卡牌ID,  获得卡牌表现枚举.从牌库获得,delay);

            }

        }

        return 抓牌数量;
    }

    public bool 搜寻传说(playBattleData p,float delay=0f)
    {
        // Draws one random legendary card from the library and shows it; false means nothing was
        // drawn.
        if (p.Deck == null || p.Deck.Length == 0)
        {
            Log(p.名称, "：无牌库配置，无法抓牌");
            客户端中心提示("无牌库", p.名称);
            return false;
        }

        if (p.CardInHand.Count >= p.最大手牌数)
        {
            Log(p.名称, "：手牌上限，无法抓牌");
            客户端中心提示("战场提示_手牌上限无法抓牌", p.名称);
            return false;
        }
        else if (p.CardInLib.Count == 0)
        {
            Log(p.名称, "：牌库已空无法抓牌");
            客户端中心提示("战场提示_无牌可抓", p.名称);
            return false;
        }

        // Only random draw mode can search; fixed-order mode always returns false.
        if (p.随机抓牌)
        {
            List<int> 传说 = new List<int>();
            foreach (int cid in p.CardInLib)
            {
                if (DBtools.GetCardMod(cid).稀有度 == 卡牌稀有度.传说)
                {
                    传说.Add(cid);
                }
            }

            // A library with no legendary card leaves the hand unchanged and returns false.
            if (传说.Count == 0) return false;

            int 卡牌ID = 传说[RD.Next(传说.Count)];
            // Remove takes the first matching ID, which is enough because copies of one card are
            // interchangeable.
            p.CardInLib.Remove(卡牌ID);
            玩家获得特定卡牌(p, 卡牌ID,  获得卡牌表现枚举.从牌库并展示,delay);
        }
        else
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 玩家获得指定卡牌
    /// </summary>
    public int 玩家获得特定卡牌(playBattleData p, int ID,获得卡牌表现枚举 表现方式, float 延迟=0f, bool 暴露=false)
    {
        // Returns -1 when the hand is full and nothing is created.
        if (p.手牌数 >= p.最大手牌数)
        {
            客户端中心提示("战场提示_手牌上限无法抓牌", p.名称);
            return -1;
        }

        // The serial number is taken before the template lookup, so it is consumed even when the
        // lookup fails; hand GUIDs are never reused within a battle.
        int 元组ID = 卡牌流水号++;
        dCard card = DBtools.GetCardMod(ID);
        // The returned GUID is the key under which the card sits in CardInHand, as used by 失去卡牌
        // and 暴露指定手牌.
        if (card != null)
        {
            手牌 t = new 手牌(元组ID, card, 暴露);
            p.CardInHand.Add(元组ID, t);
            Log(p.名称, "：获得卡牌【", card.Name, "】手牌数=", p.手牌数);

            客户端获得卡牌表现(p.Index,t, 延迟,表现方式);

            return 元组ID;
        }

        // An unknown card ID is logged and reported as -1, like a full hand.
        Log(p.名称, "：获得卡牌异常ID=", ID);
        return -1;
    }



    #endregion


    /// <summary>
    /// 每轮回复法力
    /// </summary>
    internal void 每轮法力回复(int 回合数, playBattleData p)
    {
        // Extra mana is the sum over unsilenced units: own units add their 我方额外法力 and the
        // opponent's units add their 敌方额外法力, which can be negative.
        int 额外法力 = 0;
        foreach (战场单位 ut in 当前部署)
        {
            if (ut != null)
            {
                if (ut.所属玩家INDEX == p.Index && ut.数据.我方额外法力 != 0 && ut.数据.沉默 <= 0)
                {
                    额外法力 += ut.数据.我方额外法力;
                    客户端表现额外法力(p.Index, ut.数据.我方额外法力,ut.X,ut.Y);
                }
                if (ut.所属玩家INDEX != p.Index && ut.数据.敌方额外法力 != 0 && ut.数据.沉默 <= 0)
                {
                    额外法力 += ut.数据.敌方额外法力;
                    客户端表现额外法力(p.Index, ut.数据.敌方额外法力,ut.X, ut.Y);
                }
            }
        }
        // Base mana is 1 + 回合数, capped at 最大法力, then the extra is added and the result floored at
        // 0; round 3 with a cap of 10 and extra -1 gives min(10,4) - 1 = 3.
        p.剩余法力 = Math.Max(0, Math.Min(p.最大法力, 1 + 回合数) + 额外法力);
        p.本轮法力 = p.剩余法力;
        // Resets the end-of-deployment flag so both players must deploy again this round.
        p.结束部署 = false;
        Log(p.名称, "：回复法力：", p.剩余法力);
        客户端恢复法力表现(p.Index, p.剩余法力);
    }

    /// <summary>
    /// Default hooks do nothing; client-side subclasses override them to show the effect.
    /// </summary>
    public virtual void 客户端表现额外法力(int 所属玩家INDEX, int 我方额外法力, int x, int y) { }

    /// <summary>
    /// 对垒过程：烧卡、部署、登场异能、各排攻击、回合结束异能与冰封
    /// </summary>
    private IEnumerator 对垒过程()
    {
        // Each burned card gets its own one-second pause before the clash goes on.
        if (玩家状态[0].本轮烧卡 != null)
        {
            客户端表现烧卡(0, 玩家状态[0].本轮烧卡.ID);
            // A negative value makes 经过时间 wait that many seconds before the next MoveNext.
            阶段经过时间 = -1f;
            yield return 1;
        }
        if (玩家状态[1].本轮烧卡 != null)
        {
            客户端表现烧卡(1, 玩家状态[1].本轮烧卡.ID);
            阶段经过时间 = -1f;
            yield return 1;
        }

        //生成单位
        if (实施部署单位())
        {
            // A longer 1.3 second pause is only added when a creature entered; the yield below
            // happens either way.
            阶段经过时间 = -1.3f;
        }
        yield return 1;

        //触发法术异能
        法术触发(单位异能触发时机.法术_登场阶段);
        //触发单位异能
        触发(单位异能触发时机.单位_登场阶段);

        // 效应结算 yields the delay of each effect that takes time; those become waits, and a further
        // 0.7 seconds follows if there were any.
        bool 有效应 = false;
        foreach (float fl in 效应结算())
        {
            有效应 = true;
            阶段经过时间 = -fl;
            yield return 1;
        }
        if (有效应)
        {
            阶段经过时间 = -0.7f;
            yield return 1;
        }
        // Deaths settled in 效应结算 can end the game; the coroutine then stops without attacking.
        if (当前阶段 == 游戏阶段.战斗结束阶段)
        {
            yield break;
        }

        // The attack stage opens with a one-second animation.
        拳头相撞动画();
        阶段经过时间 = -1f;
        yield return 1;

        //先攻单位行动
        for (int i = 0; i < 3; i++)
        {
            // All three rows are played with first strikers only, then all three again with the
            // rest, so every first strike in every row lands before any normal attack.
            foreach (float fl in 单位行动(i, true))
            {
                阶段经过时间 = -fl;
                yield return 1;
            }
            if (当前阶段 == 游戏阶段.战斗结束阶段)
            {
                yield break;
            }
        }
        //普通单位行动
        for (int i = 0; i < 3; i++)
        {
            foreach (float fl in 单位行动(i, false))
            {
                阶段经过时间 = -fl;
                yield return 1;
            }
            if (当前阶段 == 游戏阶段.战斗结束阶段)
            {
                yield break;
            }
        }

        // End-of-round spells and unit abilities trigger and are resolved before freezing applies.
        法术触发(单位异能触发时机.法术_回合结束);
        触发(单位异能触发时机.单位_回合结束);

        有效应 = false;
        foreach (float fl in 效应结算())
        {
            有效应 = true;
            阶段经过时间 = -fl;
            yield return 1;
        }
        // Freezing adds its buffs after the round-end effects, with a one-second pause when any
        // unit was affected.
        if (触发冰封效果())
        {
            客户端中心提示("战场提示_冰封生效阶段提示");
            阶段经过时间 = -1f;
            yield return 1;
        }
        if (有效应)
        {
            阶段经过时间 = -1f;
            yield return 1;
        }
        if (当前阶段 == 游戏阶段.战斗结束阶段)
        {
            yield break;
        }

        // Round-scoped buffs are removed before the unit-end hook and the switch to 对垒结束阶段; 经过时间
        // then waits one second from the reset timer.
        临时性BUFF消除();
        单位阶段结束处理();
        阶段经过时间 = 0f;
        当前阶段 = 游戏阶段.对垒结束阶段;
    }

    /// <summary>
    /// 冰封格子上的单位获得冰封BUFF，返回是否有单位受影响
    /// </summary>
    private bool 触发冰封效果()
    {
        // Returns true when any unit stands on a cell whose state is not 正常.
        bool 有冰封 = false;
        foreach (战场单位 ut in 当前部署)
        {
            if (ut != null && 格子状态[ut.X, ut.Y] != 格子状态枚举.正常)
            {
                有冰封 = true;
                // 冬神使徒 units gain the +1 attack buff and every other race the -1 attack buff.
                if (ut.单位模版.种族 == 种族枚举.冬神使徒)
                {
                    ut.添加BUF(冰封加BUFF);
                    客户端表现对目标特效(0, "buf_B", ut.X, ut.Y, ut.X, ut.Y, 0.4f);
                }
                else
                {
                    // Buffs are added through 添加BUF directly, not through 操作BUFF, so no silence
                    // check, log line or trigger registration runs for them.
                    ut.添加BUF(冰封BUFF);
                    客户端表现对目标特效(0, "nef_B", ut.X, ut.Y, ut.X, ut.Y, 0.4f);
                }
                更新单位显示(ut, 0.8f);
            }
        }
        return 有冰封;
    }

    /// <summary>
    /// 移除回合结束消失的BUFF
    /// </summary>
    private void 临时性BUFF消除()
    {
        // Each unit's 回合结束消失 buffs go through 操作BUFF with 添加 = false, which also unregisters their
        // triggers.
        foreach (战场单位 ut in 当前部署)
        {
            if (ut != null)
            {
                // FindAll returns a new list, so removing buffs during the loop does not change
                // the sequence being walked.
                foreach (UnitBuffMod bf in ut.Buff列表.FindAll(x => x.回合结束消失))
                {
                    操作BUFF(ut, bf, 0f, false);
                }
            }
        }
    }

    /// <summary>
    /// 添加或删除BUFF
    /// </summary>
    public void 操作BUFF(战场单位 ut, UnitBuffMod buf, float 结算延迟, bool 添加 = true)
    {
        // Changes the buff list first, then refreshes display and triggers from the resulting
        // data.
        if (添加)
        {
            ut.添加BUF(buf);
        }
        else
        {
            ut.删除BUF(buf);
        }

        // A unit that is silenced after this change loses all of its 协战 attack bonus.
        if (ut.数据.沉默 > 0)
        {
            失去协战BUFF(ut, true);
        }

        if (this is BattleStateServer)
        {
            Log(ut.单位模版.Name, 添加 ? "+BUFF" : "-BUFF ", buf.ID, ":", buf.说明, "=", ut.数据.攻击, "/", ut.数据.生命);
        }

        更新单位显示(ut, 结算延迟);
        // Registration follows the add/remove flag, so removing a buff also removes the triggers
        // it brought, at the unit's current cell.
        注册触发事件(buf.添加触发效应, ut.X, ut.Y, ut, 添加);
    }

    /// <summary>
    /// 单位登场和 法器 生效
    /// </summary>
    protected bool 实施部署单位()
    {
        //有生物进场NewUnitAttack为true
        bool NewUnitAttack = false;
        // The call sits on the left of || so it runs for both players even when the first already
        // returned true.
        NewUnitAttack = 实施部署某玩家单位(玩家状态[0]) || NewUnitAttack;
        NewUnitAttack = 实施部署某玩家单位(玩家状态[1]) || NewUnitAttack;
        return NewUnitAttack;
    }


    /// <summary>
    /// 单位登场
    /// </summary>
    private bool 实施部署某玩家单位(playBattleData 玩家u)
    {
        // Returns whether this player put any creature on the grid this round.
        bool 有新生物进场 = false;

        // These counters are rebuilt from the deployment plan each round.
        玩家u.本轮使用生物牌数 = 0;
        玩家u.本轮施法数 = 0;

        //遍历部署方案
        for (int i = 0; i < 玩家u.本轮部署方案.Count; i++)
        {
            卡牌使用方案 fa = 玩家u.本轮部署方案[i];

            // Every planned card, creature or spell, leaves the hand at this point.
            失去卡牌(玩家u, fa.卡牌guID,失去卡牌表现枚举.正常,0f);

            if (fa.单位类型)
            {
                有新生物进场 = true;

                玩家u.本轮使用生物牌数++;

                生成战场单位(fa.卡牌ID, fa.位置X, fa.位置Y, 0f);

            }
            else
            {
                玩家u.本轮施法数++;
            }
        }
        // Creature plans are dropped once spawned; spell plans stay for 法术触发, which removes them
        // as they resolve.
        玩家u.本轮部署方案.RemoveAll(p => p.单位类型);
        
        return 有新生物进场;
    }

    public virtual void 弃牌提示(int PCindex,float delay,dCard 相关卡牌) { }
    /// <summary>
    /// 玩家随机失去一张手牌
    /// </summary>
    public bool 随机失去卡牌(playBattleData 玩家u,float 延迟)
    {
        // An empty hand returns false without picking anything.
        if (玩家u.手牌数== 0)
        {
            Log(玩家u.名称, "：没有手牌，无法弃牌");
            return false;
        }

        List<int> cka = new List<int>();

        foreach (int cardId in 玩家u.CardInHand.Keys)
        {
            cka.Add(cardId);
        }
        // Picks a random GUID from a copy of the keys so the dictionary is not changed while being
        // enumerated.
        int i = cka[RD.Next(cka.Count)];
        弃牌提示(玩家u.Index, 延迟, 玩家u.CardInHand[i].模板);
        失去卡牌(玩家u, i, 失去卡牌表现枚举.被弃掉,延迟);

        return true;
    }

    /// <summary>
    /// 玩家失去某张手牌
    /// </summary>
    public void 失去卡牌(playBattleData 玩家u, int GUID, 失去卡牌表现枚举 表现方式 = 失去卡牌表现枚举.正常, float 延迟 = 0)
    {
        // Does nothing when the hand is empty.
        if (玩家u.手牌数 == 0) return;

        if (this is BattleStateServer)
        {
            Log(玩家u.名称, "：失去卡牌【", 玩家u.CardInHand[GUID].模板.Name, "】，剩余手牌=", 玩家u.手牌数);
        }
        // The card is removed before the presentation call, so the client hook only receives its
        // GUID.
        玩家u.CardInHand.Remove(GUID);

        失去手牌客户端表现(玩家u, GUID,表现方式,延迟);
    }

    public virtual void 失去手牌客户端表现(playBattleData 玩家u, int GUID, 失去卡牌表现枚举 表现方式, float 延迟) { }
    /// <summary>
    /// 触发法术异能
    /// </summary>
    private void 法术触发(单位异能触发时机 type)
    {
        // Handles player 0's spells then player 1's; each spell resolves at the deployment trigger
        // unless its card is marked 回合结束结算, which waits for the round-end trigger.
        for (int i = 0; i < 2; i++)
        {
            playBattleData 玩家u = 玩家状态[i];
            //遍历部署方案
            for (int k = 0; k < 玩家u.本轮部署方案.Count; k++)
            {
                卡牌使用方案 fa = 玩家u.本轮部署方案[k];

                if (fa != null && !fa.单位类型)
                {
                    dCard_Other card = DBtools.GetCardMod(fa.卡牌ID) as dCard_Other;
                    // The same filter puts a spell in exactly one of the two trigger times.
                    if (type == 单位异能触发时机.法术_登场阶段 && !card.回合结束结算
                        || type == 单位异能触发时机.法术_回合结束 && card.回合结束结算)
                    {
                        //触发效应
                        触发效应(玩家u, card.效应1, fa.位置X, fa.位置Y, card);
                        触发效应(玩家u, card.效应2, fa.位置X, fa.位置Y, card);
                        //双重施法
                        if (有多重施法(玩家u))
                        {
                            // With double casting both effects are queued a second time, so the
                            // spell resolves twice.
                            触发效应(玩家u, card.效应1, fa.位置X, fa.位置Y, card);
                            触发效应(玩家u, card.效应2, fa.位置X, fa.位置Y, card);
                        }
                        // Each matching spell lowers every 每结算一次法术减1费 card in hand by one, and a
                        // double-cast spell still counts once.
                        foreach (手牌 mycard in 玩家u.CardInHand.Values)
                        {
                            switch (mycard.模板.费用修正)
                            {
                                case 费用修正类型.每结算一次法术减1费:
                                    mycard.费用修正--;
                                    break;

                            }
                            客户端更新手牌费用(玩家u, mycard);
                        }
                        //部署方案清空该法术
                        玩家u.本轮部署方案[k] = null;
                        if (this is BattleStateServer)
                        {
                            Log(玩家u.名称, type, "，触发：", card.Name);
                        }
                    }
                }
            }
            // Resolved spells were set to null inside the loop so indexes stay valid; they are
            // removed only afterwards.
            玩家u.本轮部署方案.RemoveAll(p => p == null);
        }
    }

    /// <summary>
    /// 玩家身上是否有多重施法
    /// </summary>
    private bool 有多重施法(playBattleData 玩家u)
    {
        // Any unsilenced unit of this player with 双重施法 is enough.
        foreach (战场单位 ut in 当前部署)
        {
            if (ut != null && ut.数据.双重施法 > 0 && ut.数据.沉默 <= 0 && ut.所属玩家INDEX == 玩家u.Index)
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// 执行效应模版
    /// </summary>
    private void 触发效应(playBattleData 玩家u, string 效应模版名, int X, int Y, dCard co = null)
    {
        if (!string.IsNullOrEmpty(效应模版名))
        { 
            // An empty or null effect name queues nothing.
            EventMod em = DBtools.GetEventMod(效应模版名);

            // The event records whatever unit is on (X, Y) now as its subject; 结算效应 later follows
            // that unit if it moves.
            TriggeredEvent te = new TriggeredEvent(em, X, Y, 玩家u, co,当前部署[X,Y]);
            if (this is BattleStateServer)
            {
                Log(co.Name, "(x" + X + "y" + Y + ")，触发异能：", em.名称);
            }

            已触发效应加入(te);
        }
    }

    /// <summary>
    /// 将TE按数值排序
    /// </summary>
    private void 已触发效应加入(TriggeredEvent te)
    {
        if (已触发效应.Count == 0)
        {
            已触发效应.Add(te);
        }
        else
        {
            // Inserts before the first entry with an equal or higher 结算顺序, keeping ascending
            // order; adding order 10 to [5, 10a] gives [5, 10b, 10a].
            int pos = 已触发效应.FindIndex(x => x.Mod.结算顺序 >= te.Mod.结算顺序);
            if (pos >= 0)
                已触发效应.Insert(pos, te);
            else
                已触发效应.Add(te);
        }
    }


    /// <summary>
    /// 触发异能
    /// </summary>
    private void 触发(单位异能触发时机 type)
    {
        // Every unit on the grid gets the trigger, scanned column by column.
        foreach (战场单位 ut in 当前部署)
        {
            if (ut != null)
            {
                个体单位触发异能(ut, type);
            }
        }
    }


    /// <summary>
    /// 处理队列中所有效应的结算
    /// </summary>
    private IEnumerable<float> 效应结算()
    {
        // Deaths already marked are settled before the queue is read, and a finished game stops
        // everything.
        if (单位死亡结算())
        {
            yield return 0.5f;
        }

        if (游戏胜负结算())
        {
            yield break;
        }
        while (已触发效应.Count > 0)
        {
            //判断出最高优先级
            int prior = 已触发效应[已触发效应.Count - 1].Mod.结算顺序;
            //结算这个优先级的所有效应
            List<TriggeredEvent> hs = new List<TriggeredEvent>();

            // Collects every entry sharing the highest 结算顺序 from the tail; with [5, 10b, 10a] the
            // group is [10a, 10b], so of equal values the earlier queued resolves first.
            for (int i = 已触发效应.Count - 1; i >= 0; i--)
            {
                TriggeredEvent te = 已触发效应[i];
                if (te.Mod.结算顺序 != prior) break;

                // Trigger-time data is recorded for the whole group before any of it resolves.
                te.记录触发时数据(this);

                hs.Add(te);
            }

            // Effects queued while this group resolves are sorted into the queue and handled in
            // later passes of the while loop.
            foreach (TriggeredEvent te in hs)
            {
                float time = 结算效应(te);
                // Each effect leaves the queue right after it resolves; only positive delays are
                // yielded.
                已触发效应.Remove(te);

                if (time > 0)
                {
                    yield return time;
                }
            }

            // Deaths and victory are checked only when the queue is empty; death abilities can
            // refill it, which keeps the loop running.
            if (已触发效应.Count <= 0)
            {
                if (单位死亡结算())
                {
                    yield return 0.5f;
                }
                if (游戏胜负结算())
                {
                    yield break;
                }
            }
        }
    }


    /// <summary>
    /// 结算某个效应
    /// </summary>
    private float 结算效应(TriggeredEvent te)
    {

        // A subject unit that moved since triggering carries the effect to its new cell; without
        // one, whatever unit now stands on the trigger cell becomes the subject.
        if (te.主体单位 != null)
        {
            te.触发坐标X = te.主体单位.X;
            te.触发坐标Y = te.主体单位.Y;
        }
        else
        {
            te.主体单位 = 当前部署[te.触发坐标X, te.触发坐标Y];
        }

        // The matching or the non-matching effect data is applied, and its delay is returned for
        // 效应结算 to yield.
        if (te.符合条件(this))
        {
            float delay = te.根据效果类型结算(this, te.Mod.符合条件效应, te.触发时参数_符合, te);
            // Spell cards of the 辅助 type also show their spell hint unless the effect suppresses
            // it.
            if (te.相关卡牌 != null && te.相关卡牌.类型 == 卡牌类型.辅助 && te.Mod.符合条件效应.无触发提示 == false)
            {
                客户端提示使用法术(te.相关卡牌, te.OwenPlayer, te.触发坐标X, te.触发坐标Y, delay);
            }
            return delay;
        }
        else
        {
            float delay = te.根据效果类型结算(this, te.Mod.不符条件效应, te.触发时参数_不符, te);
            if (te.相关卡牌 != null && te.相关卡牌.类型 == 卡牌类型.辅助 && te.Mod.不符条件效应.无触发提示 == false)
            {
                客户端提示使用法术(te.相关卡牌, te.OwenPlayer, te.触发坐标X, te.触发坐标Y, delay);
            }
            return delay;
        }
    }

    /// <summary>
    /// 结算单位行动（攻击）
    /// </summary>
    protected IEnumerable<float> 单位行动(int y, bool 先攻 = false)
    {
        // Pointers start at the front columns 2 and 3 and move outward as units finish attacking;
        // both are kept across the loop.
        int x左 = 2;
        int x右 = 3;
        while (当前阶段 != 游戏阶段.战斗结束阶段)
        {
            战场单位 右方最前排单位 = null;
            战场单位 左方最前排单位 = null;

            // Right side scans from 3 up to 5 and left side from 2 down to 0, each stopping at the
            // first unit that may attack in this pass.
            找出最前排单位(y, 先攻, ref x右, ref 右方最前排单位, 5, 1);
            找出最前排单位(y, 先攻, ref x左, ref 左方最前排单位, 0, -1);
            //双方都取不到单位则行动结束
            if (左方最前排单位 == null && 右方最前排单位 == null)
            {
                break;
            }


            //引发攻击前异能
            if (右方最前排单位 != null && 右方最前排单位.已触发攻击前异能 == false)
            {
                // Each unit's pre-attack abilities fire once per round; the flag is reset in
                // 清算统计数字.
                个体单位触发异能(右方最前排单位, 单位异能触发时机.单位_攻击前);
                右方最前排单位.已触发攻击前异能 = true;
            }
            if (左方最前排单位 != null && 左方最前排单位.已触发攻击前异能 == false)
            {
                个体单位触发异能(左方最前排单位, 单位异能触发时机.单位_攻击前);
                左方最前排单位.已触发攻击前异能 = true;
            }

            // Set when any pre-attack effect was resolved; the exchange is then abandoned and the
            // row is scanned again, since those effects may have moved or killed the units.
            bool 异能引起倒计时反转 = false;

            foreach (float fl in 效应结算())
            {
                异能引起倒计时反转 = true;
                yield return fl;
            }
            //如果在触发异能中游戏结束了，直接退出，不调用 单位动画时间
            if (当前阶段 == 游戏阶段.战斗结束阶段)
            {
                break;
            }


            //如果引起了倒计时反转，就不这个攻击顺位执行做完
            if (异能引起倒计时反转)
            {
                // The pointers are unchanged, so surviving units are found again, and their set
                // flag keeps pre-attack abilities from firing twice.
                continue;
            }

            if (左方最前排单位 != null)
            {
                左方最前排单位.本轮攻击次数++;
                // The pointer only moves past a unit once 本轮攻击次数 exceeds 额外攻击次数; a unit with
                // 额外攻击次数 1 is found again and attacks twice.
                if (左方最前排单位.本轮攻击次数 > 左方最前排单位.数据.额外攻击次数)
                    x左--;
            }

            if (右方最前排单位 != null)
            {
                右方最前排单位.本轮攻击次数++;
                if (右方最前排单位.本轮攻击次数 > 右方最前排单位.数据.额外攻击次数)
                    x右++;
            }


            // Repeats 0-second waits while the subclass holds the attack back.
            while (攻击前教学中(右方最前排单位,左方最前排单位))
            {
                yield return 0f;
            }

            // Both attacks are carried out before any death is settled, so a unit taken to 0 life
            // by the right side still strikes; removal waits for 效应结算.
            个体单位攻击(右方最前排单位);
            if (先攻 && 右方最前排单位 != null && 右方最前排单位.本轮攻击次数==1)
            {
                客户端提示单位静止异能(右方最前排单位.X, 右方最前排单位.Y, "头顶提示_先攻",0f);
            }
            个体单位攻击(左方最前排单位);
            if (先攻 && 左方最前排单位 != null && 左方最前排单位.本轮攻击次数==1)
            {
                客户端提示单位静止异能(左方最前排单位.X, 左方最前排单位.Y, "头顶提示_先攻", 0f);
            }

            // One animation wait covers the exchange of both attacks.
            yield return 单位动画时间;


            foreach (float fl in 效应结算())
            {
                yield return fl;
            }
            if (当前阶段 == 游戏阶段.战斗结束阶段)
            {
                break;
            }
            // After-attack abilities fire only when the exchange finished without ending the game,
            // and are resolved before the next exchange.
            个体单位触发异能(右方最前排单位, 单位异能触发时机.单位_攻击后);
            个体单位触发异能(左方最前排单位, 单位异能触发时机.单位_攻击后);

            foreach (float fl in 效应结算())
            {
                yield return fl;
            }
            if (当前阶段 == 游戏阶段.战斗结束阶段)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Subclasses can return true to hold the attack; the default never holds.
    /// </summary>
    protected virtual bool 攻击前教学中(战场单位 右方最前排单位, 战场单位 左方最前排单位) { return false; }

    private void 找出最前排单位(int y, bool 先攻, ref int 最前排X, ref 战场单位 最前排单位, int max, int add)
    {
        // Multiplying by add turns one test into x <= 5 when scanning right and x >= 0 when
        // scanning left.
        while (最前排X * add <= max * add)
        {
            战场单位 ut = 当前部署[最前排X, y];
            // Defenders (守军) and units with no attack are skipped, as are units whose first-strike
            // state does not match this pass.
            if (ut != null && ut.数据.守军 <= 0 && ut.数据.攻击 > 0)
            {
                if (先攻)
                {
                    if (ut.数据.先攻 <= 0)
                    {
                        最前排X += add;
                        continue;
                    }
                }
                else
                {
                    if (ut.数据.先攻 > 0)
                    {
                        最前排X += add;
                        continue;
                    }
                }
                最前排单位 = ut;
                break;
            }

            最前排X += add;
        }
    }

    public virtual void 表现异能产生卡牌(Vect 触发格,int ID,float 延迟) { }

    /// <summary>
    /// 单位换位
    /// </summary>
    internal bool 转移单位(战场单位 ut, playBattleData owenPlayer, float 延迟,int 转移位置X,int 转移位置Y)
    {
        // Moves the unit to the given cell without checks; the caller must pass an empty cell.
        Log(ut.单位模版.Name, " 转移单位");

        心灵操控表现(ut,转移位置X,转移位置Y,延迟);

        单位离场(ut, 单位离场表现枚举.瞬间消失);

        单位入场(ut, 转移位置X,转移位置Y);

        return true;
    }

    internal bool 心灵操控单位(战场单位 ut, playBattleData owenPlayer, float 延迟)
    {
        // Only an enemy unit can be taken; false is returned for one's own unit.
        if (ut.所属玩家INDEX == owenPlayer.Index)
        {
            return false;
        }

        // The target is the mirrored cell in the other half or the nearest free cell around it; no
        // free cell means failure.
        Vect target = 寻找对应空格(ut.X, ut.Y);

        if (target == null)
        {
            return false;
        }
        Log(ut.单位模版.Name, " 被操控");

        心灵操控表现(ut, target.X, target.Y, 延迟);

        // Leaving before entering removes the triggers and 协战 bonuses from the old cell before new
        // ones are set up at the target.
        单位离场(ut, 单位离场表现枚举.无, 延迟);

        单位入场(ut, target.X, target.Y);

        return true;
    }

    /// <summary>
    /// 战场单位入场
    /// </summary>
    private void 单位入场(战场单位 ut, int X, int Y, bool 新单位 = false)
    {
        // Clears the departed flag so 单位离场 will act on the unit again.
        ut.已离场 = false;
        ut.X = X;
        ut.Y = Y;
        当前部署[X, Y] = ut;
        玩家状态[ut.所属玩家INDEX].生物数++;
        // The template's triggers are registered at the entry cell; 单位离场 removes them with the
        // same arguments.
        注册触发事件(ut.单位模版.绑定触发效应, X, Y, ut);

        if (this is BattleStateServer)
        {
            Log(ut.单位模版.Name, "(x" + ut.X + "y" + ut.Y + ") 进场");
        }

        // A new unit gets its template's 自带BUFF through 操作BUFF, which also registers that buff's
        // triggers.
        if (新单位)
        {
            if (ut.单位模版.自带BUFF > 0)
            {
                操作BUFF(ut, DBtools.GetBuffMod(ut.单位模版.自带BUFF), 0.1f);
            }
        }
        else
        {
            // A unit moving in keeps its buffs, whose triggers were dropped by 单位离场, so they are
            // registered again here.
            for (int bi = 0; bi < ut.Buff列表.Count; bi++)
            {
                注册触发事件(ut.Buff列表[bi].添加触发效应, ut.X, ut.Y, ut);
            }
        }

        // 协战 is handled last, when the unit already sits on the grid and is counted as a
        // neighbour.
        引发协战(ut);
    }

    /// <summary>
    /// 引发相邻单位的协战，自身满足协战条件时也引发协战
    /// </summary>
    private void 引发协战(战场单位 ut)
    {
        // Each unsilenced 协战 neighbour gains one stack for the newcomer.
        foreach (Vect 坐标 in 迭代相邻格(ut.X, ut.Y))
        {
            战场单位 另一单位 = 当前部署[坐标.X, 坐标.Y];

            if (另一单位 != null && 另一单位.数据.协战 > 0 && 另一单位.数据.沉默 <= 0)
            {
                Log("引发相邻单位协战 x", 坐标.X," y" ,坐标.Y, " =", 另一单位.单位模版.Name);
                添加协战BUFF(另一单位,1);
            }
        }
        // The newcomer gains one stack per occupied neighbour; with 协战 2 and three neighbours it
        // gains +6 attack.
        if (ut.数据.协战 > 0 && ut.数据.沉默 <= 0)
        {
            int n = 计算相邻单位数(ut.X, ut.Y);
            if (n > 0)
            {
                Log("引发自身协战", n);
                添加协战BUFF(ut,n);
            }
        }
    }

    /// <summary>
    /// Counts occupied cells among the own-half neighbours.
    /// </summary>
    private int 计算相邻单位数(int x, int y)
    {
        int sum = 0;
        foreach (Vect 坐标 in 迭代相邻格(x, y))
        {
            if (当前部署[坐标.X, 坐标.Y] != null)
            {
                sum++;
            }
        }
        return sum;
    }

    private IEnumerable<Vect> 迭代相邻格(int x, int y)
    {
        // Left and right neighbours stay within the unit's half: column 2 only yields column 1 and
        // column 3 only yields column 4.
        if (x == 1 || x == 0)
            yield return new Vect(x + 1, y);

        if (x == 4 || x == 5)
            yield return new Vect(x - 1, y);

        if (x == 1 || x == 2)
            yield return new Vect(x - 1, y);

        if (x == 3 || x == 4)
            yield return new Vect(x + 1, y);

        // Rows 0 and 2 have a neighbour on one side only.
        if (y != 0)
            yield return new Vect(x, y - 1);

        if (y != 2)
            yield return new Vect(x, y + 1);
    }

    /// <summary>
    /// 失去协战BUFF
    /// </summary>
    private void 失去协战BUFF(战场单位 nu,bool 所有=false)
    {
        // The full form removes the whole accumulated bonus; the other form removes one
        // neighbour's share, 协战 points.
        if (所有)
        {
            nu.数据.攻击 -= nu.协战数;
            nu.协战数 = 0;
        }
        else
        {
            nu.数据.攻击 -= nu.数据.协战;
            nu.协战数 -= nu.数据.协战;
        }
        更新单位显示(nu,0);
    }

    /// <summary>
    /// 添加协战BUFF
    /// </summary>
    private void 添加协战BUFF(战场单位 ut,int num = 1)
    {
        // 协战数 tracks the bonus given so it can be taken back exactly on leaving or silence.
        ut.协战数 += ut.数据.协战 * num;
        ut.数据.攻击 += ut.数据.协战 * num;
        客户端表现对目标特效(ut.所属玩家INDEX, "xiezhan", ut.X, ut.Y,ut.X, ut.Y,  0);
        更新单位显示(ut, 0);
    }

    /// <summary>
    /// 相应位置没单位则返回，否则根据顺序查询周围单位，返回空格子中距离最近的一个
    /// </summary>
    private Vect 寻找对应空格(int x, int y)
    {
        // Starts from the mirror cell in the other half, (5 - x, y); for x = 1 that is column 4.
        Vect ff = new Vect(5 - x, y);

        if (当前部署[ff.X, ff.Y] == null)
            return ff;

        // Offsets are tried in order of distance; the first free cell wins, and null comes back
        // when none of the 24 is free.
        foreach (Vect v in 查询位置顺序)
        {
            int f1 = ff.Y + v.Y;

            if (f1 <= 2 && f1 >= 0)
            {
                // A positive X offset moves toward the centre line on either half; from (4,0),
                // offset (1,0) tries (3,0).
                int f2 = ff.X > 2 ? ff.X - v.X : ff.X + v.X;
                if (f2 >= 0 && f2 <= 5)
                {
                    // Cells that would cross into the other half are skipped, so the result stays
                    // on the mirror cell's half.
                    if (ff.X <= 2 && f2 >= 3 || ff.X >= 3 && f2 <= 2)
                    {
                        continue;
                    }

                    if (当前部署[f2, f1] == null)
                    {
                        return new Vect(f2, f1);
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// 查询某位置上的单位触发概定的异能
    /// </summary>
    public void 个体单位触发异能(战场单位 atker, 单位异能触发时机 type)
    {
        // A unit that has already left the grid, or whose cell is now empty, triggers nothing.
        if(atker == null || 当前部署[atker.X, atker.Y] == null)
        {
            return;
        }

        // Silence stops every ability of the unit, 传承 included.
        if (atker.数据.沉默 > 0)
        {
            return;
        }

        // A dying unit with 传承 queues a built-in event that passes the value to one random ally in
        // the cross around it.
        if (atker.数据.传承 > 0 && type == 单位异能触发时机.单位_死亡)
        {
            效应数据 t = new 效应数据
            {
                阵营 = 影响阵营.我方,
                范围 = 效应范围.十字,
                参数 = atker.数据.传承,
                数据类型 = 效果数据.固定数值,
                效应时长 = 2.1f,
                结算点延迟 = 1.0f,
                效果 = 效应类型.传承,
                方式 = 范围使用方式.范围内随机1,
                特效播放方式 = 特效播放方式枚举.每个目标格播放一次
            };

            // 结算顺序 15 sets where this event falls among queued effects of other orders.
            TriggeredEvent te = new TriggeredEvent(new EventMod
            {
                名称 = "传承",
                一次性 = false,
                说明文本 = "异能提示_传承",
                说明参数 = atker.数据.传承,
                条件 = 效应条件.无,
                结算顺序 = 15,
                符合条件效应 = t,
                不符条件效应 = new 效应数据
                {
                    效果 = 效应类型.无,
                    数据类型 = 效果数据.固定数值,
                },

            }, atker.X, atker.Y, 玩家状态[atker.所属玩家INDEX], atker.单位模版, atker);
            if (this is BattleStateServer) Log(atker.单位模版.Name, "x", atker.X, "y", atker.Y, "  触发传承");
            已触发效应加入(te);
        }
        

        // Looks up the effects registered on the unit's cell for this trigger time; these include
        // effects other units registered there.
        List<触发效应关系> list = 触发效应容器容器表[atker.X, atker.Y].Dic[type];

        if (list.Count == 0)
        {
            return;
        }

        for (int num = 0; num < list.Count; num++)
        {
            //专门封装了 一次性效果的 检测判断
            触发效应关系 cg = list[num];
            // One-time effects are recorded by name on the unit that owns the registration and
            // skipped once recorded.
            if (cg.mod.一次性 && cg.所属 != null)
            {
                if (cg.所属.已触发效应.Contains(cg.mod.名称))
                {
                    continue;
                }
                else
                {
                    cg.所属.已触发效应.Add(cg.mod.名称);
                }
            }

            // The effect is queued for the owner of the triggering unit, at its cell.
            触发效应(玩家状态[atker.所属玩家INDEX], list[num].mod.名称, atker.X, atker.Y,atker.单位模版);
        }

    }

    /// <summary>
    /// 随机复活本轮死亡单位
    /// </summary>
    internal int 复活本轮死亡单位(int 数量, int Index, float 结算点延迟, int X, int Y)
    {
        // Revives up to 数量 random units that died this round for side Index and returns how many
        // came back.
        int 复活数目 = 0;
        List<int> 死亡列表 = new List<int>();
        // A negative Index leaves the list empty, so nothing is revived.
        if (Index >= 0)
        {
            死亡列表 = 本轮各方死亡单位[Index];
        }

        for (int i = 0; i < 数量; i++)
        {
            if (死亡列表.Count == 0)
            {
                return 复活数目;
            }

            // Each revived unit takes a free cell: (X, Y) first, then the nearest free cell on
            // that half (寻找对应空格 mirrors the cell it is given).
            Vect 空格 = 寻找对应空格(5 - X, Y);
            if (空格 == null)
            {
                return 复活数目;
            }

            // The shared list of this round's dead is shrunk, so the same death cannot be revived
            // twice.
            int j = RD.Next(死亡列表.Count);

            生成战场单位(死亡列表[j], 空格.X, 空格.Y, 结算点延迟);

            死亡列表.RemoveAt(j);
            复活数目++;
        }
        return 复活数目;
    }

    internal void 单位切换攻防(战场单位 ut, float 结算延迟)
    {
        // Life becomes the old attack but at least 1, and attack becomes the old life; 0/5 turns
        // into 5/1.
        int t = ut.数据.生命;
        ut.数据.生命 = Math.Max(1, ut.数据.攻击);
        ut.数据.攻击 = t;

        if (this is BattleStateServer)
        {
            Log(ut.单位模版.Name, "  切换攻防=", ut.数据.攻击, "/", ut.数据.生命);
        }
        更新单位显示(ut, 结算延迟);
    }

    /// <summary>
    /// 对目标进行攻击
    /// </summary>
    protected void 个体单位攻击(战场单位 atker)
    {
        // Units that left the grid or are defenders or have no attack do not strike.
        if (atker == null || 当前部署[atker.X, atker.Y] == null)
        {
            return;
        }
        // Defenders never attack and units with 0 or less attack skip.
        if (atker.数据.守军 > 0 || atker.数据.攻击 <= 0)
        {
            return;
        }

        List<战场单位> targets = new List<战场单位>();

        // Without 穿透 the targets are the non-虚体 units of the same row in the opposite half,
        // ordered from the centre line outward.
        if (atker.数据.穿透 <= 0)
        {
            if (atker.X < 3)
            {
                for (int tx = 3; tx < 6; tx++)
                {
                    战场单位 tut = 当前部署[tx, atker.Y];
                    if (tut != null && tut.数据.虚体 <= 0)
                    {
                        targets.Add(tut);
                    }
                }
            }
            else
            {
                for (int tx = 2; tx >= 0; tx--)
                {
                    战场单位 tut = 当前部署[tx, atker.Y];
                    if (tut != null && tut.数据.虚体 <= 0)
                    {
                        targets.Add(tut);
                    }
                }
            }
        }
        else
        {
            // A 穿透 unit collects no targets, so its attack goes to the opposing player.
            客户端提示单位静止异能(atker.X, atker.Y, "头顶提示_穿透",0f);
        }

        // The first target takes the attack, or the player when there is none.
        int 剩余攻击力 = 攻击单位(atker, targets.Count > 0 ? targets[0] : null, atker.数据.攻击);

        // With 践踏 any leftover attack moves to the next target and finally to the player, whose
        // hit returns 0 and ends the loop.
        if (atker.数据.践踏 > 0)
        {
            bool flag = false;
            while (剩余攻击力 > 0)
            {
                flag = true;
                // The unit just hit is dropped before the next attack; when the list empties the
                // next call gets null and hits the player.
                targets.RemoveAt(0);

                Log(atker.单位模版.Name, "  践踏，剩余攻击力=", 剩余攻击力);

                剩余攻击力 = 攻击单位(atker, targets.Count > 0 ? targets[0] : null, 剩余攻击力);
            }
            if (flag)
            {
               客户端提示单位静止异能(atker.X, atker.Y, "头顶提示_践踏",0f);
            }
        }
    }

    private int 攻击单位(战场单位 atker,战场单位 target, int 剩余攻击力)
    {
        // No attack left means no hit and no animation.
        if (剩余攻击力 <= 0)
            return 0;

        单位行动表现(atker, 攻击动作枚举.普攻,0f);

        // A missing target means the opposing player takes the damage.
        if (target == null)
        {
            if (this is BattleStateServer) Log(atker.单位模版.Name, "(x", atker.X, "y", atker.Y, ")(", atker.数据.攻击, "/", atker.数据.生命, ")  攻击玩家");

            if (atker.数据.对国王额外伤害 > 0)
            {
                // A 对国王额外伤害 of 100 or more adds the unit's full attack; attack 3 then deals 6 to
                // the player.
                int extra = atker.数据.对国王额外伤害 >= 100 ? atker.数据.攻击 : atker.数据.对国王额外伤害; 
                if (this is BattleStateServer) Log(atker.单位模版.Name, "  对玩家额外伤害=", extra);
                客户端提示单位静止异能(atker.X, atker.Y, "头顶提示_对玩家伤害",0.5f, extra);
                玩家受伤(1 - atker.所属玩家INDEX, 剩余攻击力 + extra, atker,0.5f);

                if (atker.数据.回命 > 0)
                {
                    Log(atker.单位模版.Name, "  回命");
                    客户端表现对目标特效(atker.所属玩家INDEX, "lifelink", atker.X, atker.Y,atker.X, atker.Y,0.5f);
                    玩家回复生命(atker.所属玩家INDEX, 剩余攻击力 + extra,0.5f);
                }

                // Hitting a player consumes all remaining attack.
                return 0;
            }

            玩家受伤(1 - atker.所属玩家INDEX, 剩余攻击力, atker,0.5f);
            if (atker.数据.回命 > 0)
            {
                Log(atker.单位模版.Name, "  回命");
                客户端表现对目标特效(atker.所属玩家INDEX, "lifelink", atker.X, atker.Y,atker.X, atker.Y,0.5f);
                玩家回复生命(atker.所属玩家INDEX, 剩余攻击力,0.5f);
            }

            return 0;
        }

        if (this is BattleStateServer) Log(atker.单位模版.Name, "(", atker.数据.攻击, "/", atker.数据.生命, ")  攻击对面单位："
            , target.单位模版.Name, "(", target.数据.攻击, "/", target.数据.生命, ")");

        // 普攻护甲 counts only for attacks; dam is what the attack spends. Attack 4 against life 2
        // with 普攻护甲 1 gives dam 3, deals 2 and leaves 1 for trampling.
        int hujia = target.数据.普攻护甲>0? target.数据.普攻护甲 : 0;
        int dam = Math.Min(target.数据.生命 + hujia, 剩余攻击力);
        if (hujia > 0)
        {
            客户端表现对目标特效(target.所属玩家INDEX, "hujia", target.X, target.Y,target.X, target.Y, 0.5f);

            // When the attack cannot get past 普攻护甲 it is fully absorbed and nothing carries over.
            if (dam <= hujia)
            {
                return 0;
            }
        }

        // 单位受伤 then subtracts 护甲 as well, but the leftover below is still worked out from dam.
        单位受伤(atker, target, dam - hujia,0.5f);

        // 死触 marks the target for destruction even when 护甲 or immunity blocked the damage.
        if (atker.数据.死触 > 0)
        {
            客户端表现对目标特效(atker.所属玩家INDEX, "deathtouch", atker.X, atker.Y,target.X, target.Y, 0.5f);
            target.消灭印记 = true;
        }
        return 剩余攻击力 - dam;
    }

    /// <summary>
    /// 洞察
    /// </summary>
    internal bool 洞察(int 张数, playBattleData p, float delay)
    {
        // Reveals up to 张数 random hidden cards and returns whether any was revealed.
        int num = 0;
        List<int> list = new List<int>();
        foreach (手牌 o in p.CardInHand.Values)
        {
            // Only cards not yet revealed are candidates, so no card is revealed twice.
            if (o.暴露 == false)
            {
                list.Add(o.GUID);
            }
        }

        for (int i = 0; i < 张数; i++)
        {
            if (list.Count == 0) break;
            num++;

            int u = RD.Next(list.Count);
            int ID = list[u];
            list.Remove(ID);
            // Each pick is removed from the candidates before revealing.
            暴露指定手牌(p, delay, ID);
        }

        return num > 0;
    }

    /// <summary>
    /// 暴露指定手牌
    /// </summary>
    public void 暴露指定手牌(playBattleData p, float delay, int seeguid)
    {
        // The GUID must be in the hand, as the indexer is used directly.
        p.CardInHand[seeguid].暴露 = true;
        客户端表现暴露卡牌(seeguid, p, delay);
    }

    internal void 克隆战场单位(战场单位 ut, float 延迟)
    {
        // The clone goes to the mirrored cell or the nearest free cell there; when none is free,
        // nothing happens.
        Vect fv = 寻找对应空格(ut.X, ut.Y);
        if (fv == null) return;

        战场单位 st = new 战场单位(ut.单位模版, fv.X, fv.Y);

        // The clone enters as a unit that is not new, so no 自带BUFF is added; the source's buffs
        // follow.
        单位入场(st, fv.X, fv.Y);
        // Each copied buff also registers its triggers at the clone's cell.
        foreach (UnitBuffMod bb in ut.Buff列表)
        {
            st.添加BUF(bb);
            注册触发事件(bb.添加触发效应, st.X, st.Y, st);
        }
        // Current life is copied after the buffs, so the clone ends with the source's life.
        st.数据.生命 = ut.数据.生命;
        st.新进单位 = false;
        // Copying the names of spent one-time effects keeps them spent on the clone.
        st.已触发效应 = new List<string>();
        if (ut.已触发效应 != null)
        {
            foreach (string 已触发 in ut.已触发效应)
            {
                st.已触发效应.Add(已触发);
            }
        }
        显示生成单位(st.单位模版.ID, fv.X, fv.Y, 延迟, 单位生成表现枚举.克隆);
    }

    public bool 玩家受伤(int pIndex, int Dam, 战场单位 atker, float 结算延迟)
    {
        // Zero damage changes nothing and returns false.
        if (Dam == 0) return false;

        if (atker != null)
        {
            atker.本轮造成伤害 += Dam;
            atker.本轮对玩家造成伤害 += Dam;
        }

        玩家状态[pIndex].生命 -= Dam;
        // 上轮受伤 accumulates every hit and feeds the cost corrections.
        玩家状态[pIndex].上轮受伤 += Dam;

        if (this is BattleStateServer)
        {
            Log(玩家状态[pIndex].名称, "：受伤", Dam, " =", 玩家状态[pIndex].生命);
        }

        玩家受伤表现(Dam, pIndex, 结算延迟);

        return true;
    }

    public bool 玩家回复生命(int pIndex, int HEAL, float 结算延迟)
    {
        // Healing 0 returns false without a presentation.
        if (HEAL == 0) return false;

        玩家状态[pIndex].生命 += HEAL;

        if (this is BattleStateServer)
        {
            Log(玩家状态[pIndex].名称, "：获得生命:", HEAL, "  剩余：", 玩家状态[pIndex].生命);
        }

        // Healing reuses the damage presentation with a negative amount.
        玩家受伤表现(-HEAL, pIndex, 结算延迟);

        return true;
    }

    /// <summary>
    /// 单位受伤生命-= 实际伤害 = Doaam-护甲
    /// </summary>
    public void 单位受伤(战场单位 atker, 战场单位 target, int 实际伤害, float 结算延迟)
    {
        // Zero damage returns at once, before armour or statistics.
        if (实际伤害 == 0) return;

        // 护甲 absorbs the whole hit when the hit is no bigger; otherwise it is subtracted, so 5
        // damage against 护甲 2 deals 3.
        int hp = target.数据.护甲>0? target.数据.护甲 : 0;
        if (hp > 0)
        {
            if (实际伤害 <= hp)
            {
                if (this is BattleStateServer)
                {
                    Log(target.单位模版.Name, "(x", target.X, "y", target.Y, ")  受到伤害", 实际伤害, "被护甲抵抗", Math.Min(实际伤害, hp));
                }
                客户端提示单位静止异能(target.X, target.Y, "头顶提示_护甲抵抗",结算延迟, Math.Min(实际伤害, hp));
                return;
            }
            实际伤害 -= hp;
        }

        if (atker != null)
        {
            // 免疫新进单位伤害 blocks any damage from a unit that entered this round.
            if (target.数据.免疫新进单位伤害 > 0 && atker.新进单位)
            {
                if (this is BattleStateServer)
                {
                    Log(target.单位模版.Name, "(x", target.X, "y", target.Y, ")  受到伤害", 实际伤害, "免疫新单位伤害");
                }
                客户端提示单位静止异能(target.X, target.Y, "头顶提示_免疫新单位伤害",结算延迟);
                return;
            }

            atker.本轮造成伤害 += 实际伤害;
            atker.本轮对生物造成伤害 += 实际伤害;

            // Attackers are recorded so 单位死亡 can credit each with a kill.
            target.本轮伤害过自己的单位.Add(atker);

            if (atker.新进单位)
            {
                target.本轮受到新单位伤害 += 实际伤害;
            }

        }
        target.本轮受到伤害 += 实际伤害;
        target.数据.生命 -= 实际伤害;


        if (this is BattleStateServer)
        {
            Log(target.单位模版.Name, "(x", target.X, "y", target.Y, ")  受到伤害", 实际伤害, "=", target.数据.攻击, "/", target.数据.生命);
        }

        // Life at 0 or less only marks the unit; it leaves the grid in 单位死亡结算.
        if (target.数据.生命 <= 0)
        {
            if (this is BattleStateServer)
            {
                Log(target.单位模版.Name, "(x", target.X, "y", target.Y, ")  标记被消灭");
            }

            target.消灭印记 = true;
        }

        单位受伤表现(实际伤害, target, 结算延迟);
    }

    public virtual void 表现复制单位到手牌(战场单位 ut, float 算出延迟时间) { }

    /// <summary>
    /// 治疗单位
    /// </summary>
    public bool 治疗单位(战场单位 target, int heal, float 延迟)
    {
        // heal is the life to restore up to, not an amount; life 2 with heal 5 becomes 5 and shows
        // 3, and life 5 or more returns false.
        if (target.数据.生命 >= heal)
        {
            return false;
        }

        int 实际治疗量 = heal - target.数据.生命;
        target.数据.生命 = heal;
        if (this is BattleStateServer)
        {
            Log(target.单位模版.Name, "(x", target.X, "y", target.Y, ")  回复生命至", heal);
        }
        治疗单位表现(target, 实际治疗量, 延迟);

        return true;
    }

    /// <summary>
    /// 1.清理死亡单位，2.统计死亡数，3.触发阵亡异能（可能触发新异能）4.返回是否有死亡单位
    /// </summary>
    protected virtual bool 单位死亡结算()
    {
        // First pass removes every marked or lifeless unit and counts deaths by owner.
        int num = 0;
        int[] numpar = new int[2];
        for (int x = 0; x < 6; x++)
        {
            for (int y = 0; y < 3; y++)
            {
                战场单位 ut = 当前部署[x, y];
                if (ut != null)
                {
                    if (ut.消灭印记 || ut.数据.生命 <= 0)
                    {
                        num++;
                        numpar[ut.所属玩家INDEX]++;
                        Log(ut.单位模版.Name, "(x", x, "y", y, ")  死亡");
                        // The dead unit leaves its cell inside the scan; each cell is read only
                        // once, so removal does not disturb the loop.
                        单位死亡(ut);
                    }
                }
            }
        }
        if (num > 0)
        {

            // Second pass runs only when someone died; survivors then fire the death triggers once
            // per death.
            foreach (战场单位 ut in 当前部署)
            {
                if (ut != null)
                {
                    // Friendly deaths fire 其他单位死亡 and 其他友军死亡, enemy deaths 其他单位死亡 and 其他敌军死亡; a
                    // unit of player 0 sees two own and one enemy death as three 其他单位死亡.
                    for (int i = 0; i < numpar[ut.所属玩家INDEX]; i++)
                    {
                        个体单位触发异能(ut, 单位异能触发时机.单位_其他单位死亡);
                        个体单位触发异能(ut, 单位异能触发时机.单位_其他友军死亡);
                    }
                    for (int i = 0; i < numpar[1 - ut.所属玩家INDEX]; i++)
                    {
                        个体单位触发异能(ut, 单位异能触发时机.单位_其他单位死亡);
                        个体单位触发异能(ut, 单位异能触发时机.单位_其他敌军死亡);
                    }
                }
            }
        }
        return num > 0;
    }

    /// <summary>
    /// 游戏胜负结算
    /// </summary>
    private bool 游戏胜负结算()
    {
        // Both players at 0 or less pick a random winner from a generator reseeded from the
        // current millisecond.
        if (玩家状态[0].生命 <= 0 && 玩家状态[1].生命 <= 0)
        {
            RD = new MersenneTwister(Math.Abs(DateTime.Now.Millisecond));
            游戏结束(RD.Next(2), 游戏结束原因.平局随机胜负);
            return true;
        }
        else if (玩家状态[0].生命 <= 0)
        {
            游戏结束(1, 游戏结束原因.玩家生命为0);
            return true;
        }
        else if (玩家状态[1].生命 <= 0)
        {
            游戏结束(0, 游戏结束原因.玩家生命为0);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reasons passed to 游戏结束; this class raises 玩家生命为0, 回合数上限, 平局随机胜负 and 回合数平局随机胜负.
    /// </summary>
    public enum 游戏结束原因
    {
        玩家生命为0,
        对方掉线,
        玩家投降,
        回合数上限,
        平局随机胜负,
        回合数平局随机胜负
    }

    /// <summary>
    /// 游戏结束
    /// </summary>
    public abstract void 游戏结束(int 获胜方, 游戏结束原因 res = 游戏结束原因.玩家生命为0);

    /// <summary>
    /// 单位死亡的逻辑处理,播放死亡动画等
    /// </summary>
    public void 单位死亡(战场单位 ut)
    {
        // Death abilities fire first, because 个体单位触发异能 does nothing once 单位离场 has cleared the
        // cell.
        个体单位触发异能(ut, 单位异能触发时机.单位_死亡);
        本轮死亡数++;
        本轮各方死亡数[ut.所属玩家INDEX]++;
        if (本轮各方死亡单位[ut.所属玩家INDEX] == null)
        {
            本轮各方死亡单位[ut.所属玩家INDEX] = new List<int>();
        }
        // The template ID is kept for 复活本轮死亡单位.
        本轮各方死亡单位[ut.所属玩家INDEX].Add(ut.单位模版.ID);
        总死亡数++;

        // Every unit that damaged this one this round is credited with a kill.
        foreach (战场单位 guanghuanut in ut.本轮伤害过自己的单位)
        {
            guanghuanut.本轮消灭单位数++;
        }

        单位离场(ut, 单位离场表现枚举.渐隐消失);
        
        客户端表现结算效应(ut.X, ut.Y, ut.所属玩家INDEX, "异能提示_阵亡", 0, 0.5f, ut.单位模版, null, 异能提示类型.单位死亡);

        死亡处理表现(ut);

        // Life is forced to 0 after leaving the grid.
        ut.数据.生命 = 0;
    }


    /// <summary>
    /// 渐入 is used for newly spawned units and 克隆 for clones.
    /// </summary>
    public enum 单位生成表现枚举
    {
        瞬间切换,
        渐入,
        克隆
    }

    /// <summary>
    /// 无 skips the leave presentation entirely; 心灵操控单位 and 相邻换位 use it because they show their own
    /// animation.
    /// </summary>
    public enum 单位离场表现枚举
    {
        渐隐消失,
        瞬间消失,
        回手,
        无,
        幻像消失,
        抽取
    }

    public enum 失去卡牌表现枚举
    {
        正常,
        被弃掉,
        瞬间,
        放逐
    }

    public enum 异能提示类型
    {
        有害,
        有益,
        单位死亡,
        烧卡,
        弃牌,
        默认,
        失去卡牌,
        消耗区
    }

    public enum 获得卡牌表现枚举
    {
        直接出现,
        从牌库获得,
        从场上获得,
        从牌库并展示,
        复制对手手牌,
        添加
    }

    /// <summary>
    /// 战斗类型 of a battle's reward: 1 a challenged level, 3 a ranked match.
    /// </summary>
    public enum BattleType
    {
        新手剧情 = 1,
        PVP积分 = 3
    }

    /// <summary>
    /// 单位离场处理流程 -> 显示逻辑 ->　取消载入的触发异能 ->　消除协战BUFF -> 锁定已离场单位
    /// </summary>
    public void 单位离场(战场单位 ut, 单位离场表现枚举 表现方式 = 单位离场表现枚举.渐隐消失, float 表现延迟时间 = 0f)
    {
        // A null or already departed unit is ignored, so leaving twice cannot unregister twice or
        // lower 生物数 twice.
        if (ut == null || ut.已离场) return;

        // Template and buff triggers are removed from the current cell with the same arguments
        // that entry used.
        注册触发事件(ut.单位模版.绑定触发效应, ut.X, ut.Y, ut, false);
        for (int bj = 0; bj < ut.Buff列表.Count; bj++)
        {
            注册触发事件(ut.Buff列表[bj].添加触发效应, ut.X, ut.Y, ut, false);
        }
        // 生物数 goes down by one for the owner, balancing the increase made in 单位入场.
        玩家状态[ut.所属玩家INDEX].生物数--;

        // The cell is cleared before 协战 is handled, so the neighbours no longer count the
        // departing unit.
        当前部署[ut.X, ut.Y] = null;

        if (this is BattleStateServer)
        {
            Log(ut.单位模版.Name, "(x" + ut.X + "y" + ut.Y + ")  离场");
        }

        // With 无 no presentation hook is called.
        if (表现方式 != 单位离场表现枚举.无)
        {
            单位离场表现(ut, 表现延迟时间, 表现方式);
        }

        // Each unsilenced 协战 neighbour loses the one share it gained from this unit.
        foreach (Vect 坐标 in 迭代相邻格(ut.X, ut.Y))
        {
            战场单位 另一单位 = 当前部署[坐标.X, 坐标.Y];
            if (另一单位 != null && 另一单位.数据.协战 > 0 && 另一单位.数据.沉默 <= 0)
            {
                失去协战BUFF(另一单位);
                客户端表现对目标特效(ut.所属玩家INDEX, "losxiezhan", 另一单位.X, 另一单位.Y,另一单位.X, 另一单位.Y , 0);
            }
        }
        // The departing unit drops its whole 协战 bonus, so it re-enters without stale attack.
        if (ut.数据.协战 > 0 && ut.数据.沉默 <= 0)
        {
            失去协战BUFF(ut,true);
        }

        // Set last; 单位入场 clears it again.
        ut.已离场 = true;
    }

    public virtual void 单位离场表现(战场单位 战场单位, float 表现延迟时间, 单位离场表现枚举 表现方式) { }

    /// <summary>
    /// 自战场空格一圈找单位换位置
    /// </summary>
    internal 战场单位 相邻换位(战场单位 ut,float 结算延迟)
    {
        // Swaps with the first occupied neighbour in 迭代相邻格 order and returns it; null when there
        // is none.
        foreach (Vect 坐标 in 迭代相邻格(ut.X, ut.Y))
        {
            战场单位 玩家u = 当前部署[坐标.X, 坐标.Y];
            if (玩家u != null)
            {
                //交换位置
                心灵操控表现(玩家u, ut.X, ut.Y, 结算延迟);
                // Both units leave before either enters, since 单位离场 clears the unit's current cell
                // and would otherwise wipe the other unit that had just moved in.
                单位离场(玩家u, 单位离场表现枚举.无,结算延迟);
                单位离场(ut, 单位离场表现枚举.无,结算延迟);
                // The neighbour takes ut's old cell, and ut takes the neighbour's old cell, held
                // in 坐标.
                单位入场(玩家u, ut.X, ut.Y);
                单位入场(ut, 坐标.X, 坐标.Y);
                return 玩家u;
            }
        }
        return null;
    }
}
