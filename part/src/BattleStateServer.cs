/*
 * Runs the server side of one two-player battle room. 更新 is called every tick: it drains each
 * human player's queued messages, then passes the elapsed time to the inherited 经过时间. During 部署阶段,
 * card-use and burn requests are checked against the current 回合数, the hand, 剩余法力, the board side
 * and cell occupancy. Accepted requests are kept in that player's 本轮部署方案 or 本轮烧卡, echoed to the
 * client and appended to 战斗录像, and both plans are sent out together only in 公布双方部署. An AI in slot
 * 0 plans by sampling from a scored five-entry list, and all presentation overrides are empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ixlabex;
using MathNet.Numerics.Random;

public class BattleStateServer : BattleState
{
    /// <summary>
    /// Added to in 更新 but zeroed on every tick of 等待玩家加入阶段处理, so it grows only from the tick both
    /// players have joined.
    /// </summary>
    private float 对战总时间 = 0;//移花接木 好用
    /// <summary>
    /// Keeps the 15-second countdown message to one send per deployment. It is set when the message
    /// is sent, cleared in 回合开始阶段处理, and recomputed in 超时玩家重操作处理 after time is refunded.
    /// </summary>
    private bool 已通知玩家15秒倒计时 = false;
    /// <summary>
    /// Holds 0 or 1 for the winning slot, or -1 when 游戏结束 is called with nobody winning.
    /// </summary>
    public int 游戏获胜方=0;
    /// <summary>
    /// Drawn from the current millisecond (0 to 999) whenever RD is rebuilt, and sent to clients in
    /// 战场状态.Seed and 回合部署记录.种子 alongside that RD state.
    /// </summary>
    private int seed;
    /// <summary>
    /// Drives only the AI's weighted pick in AI计算, so AI choices never draw from the seeded RD
    /// sequence shared with clients. It is seeded from the tick count truncated to int.
    /// </summary>
    public System.Random 服务器独立RD = new System.Random((int)System.DateTime.Now.Ticks);
    public 战斗录像存档 战斗录像;
    /// <summary>
    /// Hides the inherited constant. AI scoring uses it both as the ice-cell adjustment and as a
    /// score multiplier.
    /// </summary>
    private new const float 单位动作时间 = 0.8f;
    /// <summary>
    /// Built once when both players join and resent on reconnect, with only the two 随机抽牌 fields
    /// refreshed.
    /// </summary>
    private 玩家状态 房间双方玩家信息;
    /// <summary>
    /// Seconds spent in 等待玩家加入阶段; once it passes 15 the game is ended.
    /// </summary>
    private float 等待加入时间 = 0;
    /// <summary>
    /// One candidate AI play: the card template, its hand GUID, the target cell and its score.
    /// Lists of these are kept sorted by 价值 descending and capped at five entries.
    /// </summary>
    class 卡牌使用方式价值
    {
        public float 价值;
        public dCard ca;
        public int Cardguid;
        public Vect POS;
    }
    public BattleStateServer(playBattleData p0, playBattleData p1, List<战场初始单位> 初始部署=null)
    {
        // Slots 0 and 1 take p0 and p1 in that order, which fixes each player's Index and
        // therefore their side of the board.
        this.玩家状态[0] = p0;
        this.玩家状态[1] = p1;
        BattleLogs = new List<string>();
        // Optional starting units are spawned with owner index 0 before any player joins.
        if (初始部署 != null)
        {
            foreach (var item in 初始部署)
            {
                生成战场单位(item.ID, item.X, item.Y, 0);                
            }
        }
        当前阶段 = 游戏阶段.等待玩家加入阶段;
        // The recording lists start empty because later handlers append to them without creating
        // them.
        战斗录像 = new 战斗录像存档();
        战斗录像.录像时间 = System.DateTime.Now;
        战斗录像.操作记录表 = new List<操作记录>();
        战斗录像.每回合初始状态 = new List<战场状态>();
    }
    public void 更新(float 间隔)
    {
        // Messages are handled before time advances, so actions received this tick count before
        // any deadline check in the phase handlers.
        对战总时间 += 间隔;
        处理玩家消息(this.玩家状态[0]);
        处理玩家消息(this.玩家状态[1]);
        经过时间(间隔);
    }

    public override void 游戏结束(int 获胜方, 游戏结束原因 res = 游戏结束原因.玩家生命为0)
    {
        // Makes repeated calls harmless: the first call fixes the winner and later calls return.
        if (当前阶段 == 游戏阶段.战斗结束阶段)
        {
            return;
        }
        Log(获胜方 >= 0 ? this.玩家状态[获胜方].名称 : "无人", "获胜,原因：", res);
        阶段经过时间 = 0;
        当前阶段 = 游戏阶段.战斗结束阶段;
        游戏获胜方 = 获胜方;
        // When 获胜方 is -1 no slot matches, so both players receive S2C_游戏失败.
        for (int i = 0; i < 2; i++)
        {
            this.玩家状态[i].SendMsg(获胜方 == i ? MsgType.S2C_游戏获胜 : MsgType.S2C_游戏失败, res);
        }
    }

    public void 玩家重连(int index, LinkInClient client)
    {
        Log(this.玩家状态[index].名称, "重连");
        // The new connection replaces the old one. 重连中 makes the next 部署阶段处理 resend the full state
        // through 重连处理, and 已进入 satisfies the join check if the room is still waiting.
        this.玩家状态[index].连接 = client;//为此玩家的连接为心连接
        this.玩家状态[index].重连中 = true;
        this.玩家状态[index].已进入 = true;
    }
    private void 处理玩家消息(playBattleData 玩家)
    {
        // AI players have no connection to read from.
        if (玩家.是AI)
        {
            return;
        }
        MsgType 类型 = 0;
        bool isHaveMSg = false;
        var ms = 玩家.连接.RecvBattleMsg(out 类型, out isHaveMSg);
        // Drains every queued message this tick; each pass ends by reading the next message, and
        // the loop stops when isHaveMSg comes back false.
        while (isHaveMSg)
        {
            switch (类型)
            {
                case MsgType.C2S_使用卡牌:
                    // Card use is accepted only during deployment, before this player has ended
                    // it, and only with a payload.
                    if (this.当前阶段 == 游戏阶段.部署阶段 && !玩家.结束部署 && ms != null)
                    {
                        try
                        {
                            卡牌使用方案 scheme = ProtoBuf.Serializer.Deserialize<卡牌使用方案>(ms);
                            执行卡牌使用方案(scheme, 玩家);
                        }
                        catch (Exception)
                        {
                            // A payload that fails to deserialize, or throws while being applied,
                            // kicks the player and stops reading their remaining messages this
                            // tick.
                            玩家.连接.KickOut();
                            return;
                        }
                        // Any accepted action clears last round's timeout flag and gives back
                        // penalty time.
                        超时玩家重操作处理(玩家);
                    }
                    break;
                case MsgType.C2S_申请烧卡:
                    //把指定牌烧掉 第二步服务器通知改客户端
                    if (this.当前阶段 == 游戏阶段.部署阶段 && !玩家.结束部署 && ms != null)
                    {
                        try
                        {
                            var arg = ProtoBuf.Serializer.Deserialize<ProtoMsg<int, int>>(ms);
                            执行烧卡(arg.m1, arg.m2, 玩家);
                        }
                        catch (Exception)
                        {
                            玩家.连接.KickOut();
                            return;
                        }
                        超时玩家重操作处理(玩家);
                    }
                    break;
                case MsgType.C2S_结束部署:
                    // Ending deployment again while already ended repeats the record and the
                    // acknowledgement.
                    if (this.当前阶段 == 游戏阶段.部署阶段)
                    {
                        if (战斗录像 != null)
                        {
                            战斗录像.操作记录表.Add(new 操作记录()
                            {
                                操作回合 = 回合数,
                                操作时间 = 回合经过时间,
                                操作玩家 = 玩家.Index,
                                类型 = 玩家操作记录类型.部署结束
                            });
                        }
                        玩家.结束部署 = true;
                        // The acknowledgement reuses the client's message type with payload 1.
                        玩家.SendMsg(MsgType.C2S_结束部署, 1);
                    }
                    break;
                case MsgType.C2S_进入房间:
                    Log(玩家.名称, "进入房间");
                    玩家.已进入 = true;//玩家进入了房间准备好进入战斗了
                    break;
                // Returning here also skips any later messages queued for this player this tick.
                case MsgType.none://此事件里 人已经断开连接。
                    return;//服务器对 连接的客户端不再处理
                // A client sending S2C_游戏失败 is treated as surrendering; for example, slot 0
                // surrendering gives 1 - 0 = 1 as the winner.
                case MsgType.S2C_游戏失败:
                    if (战斗录像 != null)
                    {
                        战斗录像.操作记录表.Add(new 操作记录()
                        {
                            操作回合 = 回合数,
                            操作时间 = 回合经过时间,
                            操作玩家 = 玩家.Index,
                            类型 = 玩家操作记录类型.投降
                        });
                    }
                    Log(玩家.名称, "投降");
                    游戏结束(1 - 玩家.Index,游戏结束原因.玩家投降);// 另一家获胜
                    break;
                default:
                    break;
            }
            ms = 玩家.连接.RecvBattleMsg(out 类型, out isHaveMSg);
        }
    }

    //当玩家操作后调用
    private void 超时玩家重操作处理(playBattleData 玩家)
    {
        // Reverses the catch-up cut made in 部署阶段处理. For example, with 5 seconds left and a banked
        // penalty of 15, the clock goes back to 20 and the client is told 20. Because 20 > 15, the
        // countdown flag is cleared so the 15-second notice can fire again.
        玩家.上局超时 = false;
        if (玩家.超时惩罚时间 <= 0)
        {
            return;
        }
        部署剩余时间 += 玩家.超时惩罚时间;//给玩家补时间

        玩家.超时惩罚时间 = 0; //惩罚时间清0
        玩家.SendMsg(MsgType.S2C_部署阶段15秒倒计时开始, (int)部署剩余时间);//通知玩家实际时间
        已通知玩家15秒倒计时 = 部署剩余时间 <= 15;
    }
    private void 公布双方部署()
    {

        // Reseeded just before the record is built, so 种子 matches the RD that resolves this round.
        seed = Math.Abs(System.DateTime.Now.Millisecond);
        RD = new MersenneTwister(seed);

        // Burned cards travel as Vect(GUID, ID), or as null when that player burned nothing this
        // round.
        回合部署记录 m = new 回合部署记录()
        {
            回合数 = 回合数,
            种子 = seed,
            玩家1卡使用 = this.玩家状态[0].本轮部署方案,
            玩家1烧卡 = this.玩家状态[0].本轮烧卡 == null ? null : new Vect(this.玩家状态[0].本轮烧卡.GUID, this.玩家状态[0].本轮烧卡.ID),
            玩家2卡使用 = this.玩家状态[1].本轮部署方案,
            玩家2烧卡 = this.玩家状态[1].本轮烧卡 == null ? null : new Vect(this.玩家状态[1].本轮烧卡.GUID, this.玩家状态[1].本轮烧卡.ID),
        };
        // Both players get the identical record, and this is the point where each learns the
        // other's plan.
        this.玩家状态[0].SendMsg(MsgType.S2C_部署阶段结束, m);
        this.玩家状态[1].SendMsg(MsgType.S2C_部署阶段结束, m);
    }

    private void 通知玩家15秒倒计时开始()
    {
        已通知玩家15秒倒计时 = true;
        this.玩家状态[0].SendMsg(MsgType.S2C_部署阶段15秒倒计时开始, 15);
        this.玩家状态[1].SendMsg(MsgType.S2C_部署阶段15秒倒计时开始, 15);
    }

    private void 执行烧卡(int CardGuid, int 使用时回合数, playBattleData 烧卡玩家)
    {
        // Requests stamped with another round, and a second burn in the same round, are ignored.
        if (使用时回合数 != 回合数 || 烧卡玩家.本轮烧卡 != null)
        {
            return;
        }
        if (!烧卡玩家.CardInHand.ContainsKey(CardGuid))
        {
            DBtools.DebugLog("烧卡牌异常");
            return;
        }
        // The hand entry is read before removal so it can be logged and kept in 本轮烧卡, from which
        // 重连处理 shows it to the opponent.
        手牌 之前该手牌部署 = 烧卡玩家.CardInHand[CardGuid];
        // Any plan already made with this card is cancelled first, refunding its cost, and the
        // burn then adds 1. For example, 3 mana left after planning this 2-cost card becomes 5,
        // then 6.
        取消之前该手牌部署方案(CardGuid, 烧卡玩家);
        烧卡玩家.剩余法力 += 1;
        烧卡玩家.CardInHand.Remove(CardGuid);
        Log(烧卡玩家.名称, "烧卡", 之前该手牌部署.模板.Name, "，剩余法力=", 烧卡玩家.剩余法力, ",剩余手牌=", 烧卡玩家.手牌数);
        烧卡玩家.SendMsg(MsgType.S2C_确认烧卡, CardGuid); //通知客户端烧卡成功
        烧卡玩家.本轮烧卡 = 之前该手牌部署;
        if (战斗录像 != null)
        {
            战斗录像.操作记录表.Add(new 操作记录()
            {
                操作回合 = 回合数,
                操作时间 = 回合经过时间,
                操作玩家 = 烧卡玩家.Index,
                类型 = 玩家操作记录类型.烧卡,
                方案 = new 卡牌使用方案()
                {
                    卡牌guID = CardGuid,
                }
            });
        }
    }

    //已前置检测了是否够法力费用
    private void 执行卡牌使用方案(卡牌使用方案 scheme, playBattleData 使用玩家)
    {
        // Rejects plans stamped with a round other than the current 回合数.
        if (scheme.使用回合 != 回合数)
        {
            return;
        }
        if (!使用玩家.CardInHand.ContainsKey(scheme.卡牌guID))
        {
            DBtools.DebugLog("使用卡牌异常  玩家手牌无该牌");
            return;
        }
        // Cancelling first means re-sending a card moves it instead of adding a second plan. A
        // negative 位置X therefore works as a pure cancel, and the mana checks below already include
        // this card's refunded cost.
        取消之前该手牌部署方案(scheme.卡牌guID, 使用玩家);
        //如果取消部署 则返回
        if (scheme.位置X < 0)
        {
            return;
        }
        // Player 0 owns columns 0 to 2 and player 1 owns columns 3 to 5, so X = 3 is home ground
        // for player 1 and enemy ground for player 0.
        bool 是我方区域 = 使用玩家.Index == 0 ? scheme.位置X < 3 : scheme.位置X >= 3;
        手牌 手牌引用 = 使用玩家.CardInHand[scheme.卡牌guID];
        if (scheme.单位类型)
        {
            if (!是我方区域)
            {
                return;
            }
            var cardmod = 手牌引用.模板 as dCard_Unit;
            if (cardmod == null)
            {
                DBtools.DebugLog("使用卡牌异常   没有该ID的卡牌");
                return;
            }
            if (使用玩家.剩余法力 < 手牌引用.实际费用)
            {
                return;//部署费用不够
            }
            // 当前部署 holds only units already on the board. A unit planned this round in the same
            // cell is replaced later in 卡牌使用生效.
            if (当前部署[scheme.位置X, scheme.位置Y] != null)
            {
                return;//部署位置已被占用
            }
            卡牌使用生效(scheme, 使用玩家, cardmod, true);
        }
        else
        {
            var cardmod = 手牌引用.模板 as dCard_Other;
            if (cardmod == null)
            {
                DBtools.DebugLog("使用卡牌异常   没有该ID的卡牌");
                return;
            }
            if (使用玩家.剩余法力 < 手牌引用.实际费用)
            {
                return;//部署费用不够
            }
            // 区域类型 limits the target to the caster's own side or to the enemy side; any other
            // value allows either side.
            if (cardmod.区域类型 == 区域类型.我区域 && !是我方区域)
            {
                return;
            }
            if (cardmod.区域类型 == 区域类型.敌区域 & 是我方区域)
            {
                return;
            }
            战场单位 吃该技能的单位 = 当前部署[scheme.位置X, scheme.位置Y];//根据坐标获取战场单位引用
            // 格子要求 is checked against board units only, not against units planned this round.
            switch (cardmod.格子要求)
            {
                case 格子要求.有单位:
                    if (吃该技能的单位 == null)
                    {
                        return;//没有适用的单位 牌不生效
                    }
                    break;
                case 格子要求.无单位:
                    if (吃该技能的单位 != null)
                    {
                        return;//有单位了 牌不生效
                    }
                    break;
                default:
                    break;
            }
            卡牌使用生效(scheme, 使用玩家, cardmod, false);
        }
    }

    private void 卡牌使用生效(卡牌使用方案 scheme, playBattleData 使用玩家, dCard cardmod, bool isUnitCard)
    {
        if (scheme.单位类型)
        {
            检测替代之前部署单位(scheme, 使用玩家);
        }
        Log(使用玩家.名称, "部署卡牌:", cardmod.Name, "x", scheme.位置X, "y", scheme.位置Y);
        // Cost is deducted after any replaced unit plan has been refunded in 检测替代之前部署单位.
        使用玩家.剩余法力 -= 使用玩家.CardInHand[scheme.卡牌guID].实际费用;
        // The stored plan is rebuilt from the template's ID and the server's 回合数, keeping only the
        // client's GUID and cell. The unit flag comes from the template's type.
        var j = new 卡牌使用方案(cardmod.ID, scheme.卡牌guID, 回合数, scheme.位置X, scheme.位置Y, cardmod.类型 == 卡牌类型.单位);
        使用玩家.本轮部署方案.Add(j);
        使用玩家.SendMsg(MsgType.S2C_确认使用卡牌, j);
        if (战斗录像 != null)
        {
            战斗录像.操作记录表.Add(new 操作记录()
            {
                操作回合 = 回合数,
                操作时间 = 回合经过时间,
                操作玩家 = 使用玩家.Index,
                类型 = 玩家操作记录类型.使用卡牌,
                方案 = j,
            });
        }
    }

    private void 取消之前该手牌部署方案(int CardGuid, playBattleData 使用玩家)
    {
        // Each GUID is cancelled before it is re-added, so at most one plan per card exists and
        // Find returns it.
        var 之前该手牌部署 = 使用玩家.本轮部署方案.Find(x => x.卡牌guID == CardGuid);
        if (之前该手牌部署!=null)
        {
            取消部署方案(使用玩家, 之前该手牌部署);

            // Removing a unit plan also drops spell plans on the same cell that need a unit there.
            if (之前该手牌部署.单位类型)
            {
                因单位部署取消_导致辅助部署取消(使用玩家, 之前该手牌部署.位置X, 之前该手牌部署.位置Y);
            }
        }        
    }

    private void 取消部署方案(playBattleData 使用玩家, 卡牌使用方案 之前该手牌部署)
    {
        dCard cardmodOfScheme = DBtools.GetCardMod(之前该手牌部署.卡牌ID);
        Log(使用玩家.名称, "取消部署卡牌:", cardmodOfScheme.Name, "x", 之前该手牌部署.位置X, "y", 之前该手牌部署.位置Y);
        // The refund reads the card's current 实际费用 from the hand, so the card must still be in
        // CardInHand; 执行烧卡 calls this before removing it.
        使用玩家.剩余法力 += 使用玩家.CardInHand[之前该手牌部署.卡牌guID].实际费用;
        使用玩家.SendMsg(MsgType.S2C_确认取消部署, 之前该手牌部署);
        使用玩家.本轮部署方案.Remove(之前该手牌部署);
        if (战斗录像 != null)
        {
            战斗录像.操作记录表.Add(new 操作记录()
            {
                操作回合 = 回合数,
                操作时间 = 回合经过时间,
                操作玩家 = 使用玩家.Index,
                类型 = 玩家操作记录类型.取消使用卡牌,
                方案 = 之前该手牌部署
            });
        }
    }

    private void 因单位部署取消_导致辅助部署取消(playBattleData 使用玩家, int X, int Y)
    {
        // Only spell plans on the cell are collected; those whose 格子要求 is 有单位 are cancelled and
        // the rest stay. The cast relies on non-unit plans having dCard_Other templates, which
        // 执行卡牌使用方案 enforces.
        var 使用该位置的法术使用方案组 = 使用玩家.本轮部署方案.FindAll(x => x.单位类型 == false && x.位置X == X && x.位置Y == Y);
        for (int i = 0; i < 使用该位置的法术使用方案组.Count; i++)
        {
            var 之前该手牌部署 = 使用该位置的法术使用方案组[i];
            if ((DBtools.GetCardMod(之前该手牌部署.卡牌ID) as dCard_Other).格子要求 == 格子要求.有单位)
            {
                取消部署方案(使用玩家, 之前该手牌部署);//如果是有单位才触发的技能 去取消使用
            }
        }
    }

    private void 检测替代之前部署单位(卡牌使用方案 scheme, playBattleData 使用玩家)
    {
        bool 被取消了 = false;
        // At most one unit plan per cell exists, so the loop stops at the first match. This also
        // means it never continues indexing after 取消部署方案 has removed an element.
        for (int i = 0; i < 使用玩家.本轮部署方案.Count; i++)
        {
            卡牌使用方案 之前该手牌部署 = 使用玩家.本轮部署方案[i];
            if (之前该手牌部署.位置X == scheme.位置X && 之前该手牌部署.位置Y == scheme.位置Y && 之前该手牌部署.单位类型)
            {
                取消部署方案(使用玩家, 之前该手牌部署);
                被取消了 = true;
                break;
            }
        }
        if (被取消了)
        {
            因单位部署取消_导致辅助部署取消(使用玩家, scheme.位置X, scheme.位置Y);
        }
    }


    #region 战局流程
    public override void 等待玩家加入阶段处理(float deltaTime)
    {
        // Both timers are held at zero on every waiting tick, so they start counting from the
        // first phase after the join.
        阶段经过时间 = 0;
        对战总时间 = 0;
        等待加入时间 += deltaTime;
        // Both sides must have sent C2S_进入房间 or reconnected before the battle starts.
        if (this.玩家状态[0].已进入 == true && this.玩家状态[1].已进入 == true)
        {
            var 部署信息 = new System.Collections.Generic.List<战场单位原数据>();

            foreach (var item in 当前部署)
            {
                if (item != null)
                {
                    部署信息.Add(item.get());
                }
            }
            seed = Math.Abs(System.DateTime.Now.Millisecond);
            RD = new MersenneTwister(seed);
            // Shared start info that each player receives paired with their own slot index; AI
            // players report country -1.
            房间双方玩家信息 = new 玩家状态()
            {
                p0name = this.玩家状态[0].名称,
                p0随机抽牌 = this.玩家状态[0].固定抓牌顺序,
                p1name = this.玩家状态[1].名称,
                p1随机抽牌 = this.玩家状态[1].固定抓牌顺序,
                p0段位 = this.玩家状态[0].段位,
                p1段位 = this.玩家状态[1].段位,
                p0国家 = this.玩家状态[0].是AI ? -1 : this.玩家状态[0].国旗,
                p1国家 = this.玩家状态[1].是AI ? -1 : this.玩家状态[1].国旗,
                p0种族1 = this.玩家状态[0].套牌种族1,
                p0种族2 = this.玩家状态[0].套牌种族2,
                p1种族1 = this.玩家状态[1].套牌种族1,
                p1种族2 = this.玩家状态[1].套牌种族2,
                //战斗中的一些信息 所以不传
            };
            this.玩家状态[0].SendMsg(MsgType.S2C_双方都已进入房间_战斗开始, new ProtoMsg<int, 玩家状态>(0, 房间双方玩家信息));//通知玩家游戏开始
            this.玩家状态[1].SendMsg(MsgType.S2C_双方都已进入房间_战斗开始, new ProtoMsg<int, 玩家状态>(1, 房间双方玩家信息));//通知玩家游戏开始
            
            // The opening state carries empty hands and a copy of each library.
            var bv = new 战场状态()
            {
                战场中单位 = 部署信息,
                p0Hand = new List<手牌>(),
                p0Lib = new List<int>(this.玩家状态[0].CardInLib),
                p0Deck = this.玩家状态[0].Deck,
                p1Hand = new List<手牌>(),
                p1Lib = new List<int>(this.玩家状态[1].CardInLib),
                p1Deck = this.玩家状态[1].Deck,
                p0Life = this.玩家状态[0].生命,
                p1Life = this.玩家状态[1].生命,
                阶段 = 游戏阶段.战斗开始阶段,
                Seed = seed
            };
            this.玩家状态[0].SendMsg(MsgType.S2C_初始部署通知,bv);
            this.玩家状态[1].SendMsg(MsgType.S2C_初始部署通知, bv);
            战斗录像.玩家信息 = 房间双方玩家信息;
            战斗录像.每回合初始状态.Add(bv);
            当前阶段 = 游戏阶段.战斗开始阶段;
            Log("双方进入游戏开始");
        }
        // After 15 seconds, a player who joined wins by 玩家投降; if neither joined, -1 ends the game
        // with no winner.
        if (等待加入时间>15)
        {
            Log("开局等待超时");
            if (this.玩家状态[0].已进入)
            {
                游戏结束(0, 游戏结束原因.玩家投降);                
            }
            else if (this.玩家状态[1].已进入)
            {
                游戏结束(1, 游戏结束原因.玩家投降);
            }
            else
            {
                //双方超时无人进入
                游戏结束(-1, 游戏结束原因.玩家投降);
            }
        }
        
    }
    public override void 战斗开始阶段处理()
    {
    }
    public override void 回合开始阶段处理()
    {
        // The snapshot is taken, and RD reseeded, only when a recording exists.
        if (战斗录像 != null)
        {
            var 部署信息 = new System.Collections.Generic.List<战场单位原数据>();
            foreach (var item in 当前部署)
            {
                if (item != null)
                {
                    部署信息.Add(item.get());
                }
            }
            seed = Math.Abs(System.DateTime.Now.Millisecond);
            RD = new MersenneTwister(seed);

            // Flattens 格子状态 into 18 entries: the outer loop walks the second index 0 to 2 and the
            // inner loop the first index 0 to 5.
            var 当前格子状态记录 = new List<格子状态枚举>();
            for (int x = 0; x < 3; x++)
            {
                for (int y = 0; y < 6; y++)
                {
                    当前格子状态记录.Add(格子状态[y, x]);
                }
            }

            var bv= new 战场状态()
            {
                战场中单位 = 部署信息,
                p0Lib = new List<int>(this.玩家状态[0].CardInLib),
                p0Deck = this.玩家状态[0].Deck,
                p1Lib = new List<int>(this.玩家状态[1].CardInLib),
                p0mana = this.玩家状态[0].本轮法力,
                p1mana = this.玩家状态[1].本轮法力,
                p1Deck = this.玩家状态[1].Deck,
                p0Life = this.玩家状态[0].生命,
                p1Life = this.玩家状态[1].生命,
                阶段 = 游戏阶段.部署阶段,
                回合数=this.回合数,
                卡牌流水号 =卡牌流水号,
                格子状态 = 当前格子状态记录,
                Seed = seed
            };
            // Hand snapshots are new 手牌 objects built from each GUID and template with the flag
            // false.
            bv.p0Hand = new List<手牌>();
            bv.p1Hand = new List<手牌>();
            foreach (var item in this.玩家状态[0].CardInHand)
            {
                bv.p0Hand.Add(new 手牌(item.Key, item.Value.模板, false));
            }
            foreach (var item in this.玩家状态[1].CardInHand)
            {
                bv.p1Hand.Add(new 手牌(item.Key, item.Value.模板, false));
            }
            战斗录像.每回合初始状态.Add(bv);
        }
        
        // Cleared every round so the next deployment sends its own 15-second notice.
        已通知玩家15秒倒计时 = false; 
    }
    public override void 部署阶段处理()
    {
        // Reconnecting players are resent the full state before this tick's AI plays and before
        // any phase change.
        重连处理(this.玩家状态[0]);
        重连处理(this.玩家状态[1]);

        // Only slot 0 is checked; AI计算 returns at once for a human player or for an AI that has
        // already ended deployment.
        AI计算(this.玩家状态[0]);

        //同步倒计时操作完成时自动结束 处理是个玩家都部署完了但没时间了
        if (部署剩余时间 < 0 || (this.玩家状态[0].结束部署 && this.玩家状态[1].结束部署))
        {
            // Deployment ends when the shared timer drops below zero or both players have ended
            // it.
            当前阶段 = 游戏阶段.对垒开始阶段;
            公布双方部署();

            阶段经过时间 = 0;

            // A player counts as timed out only if they neither ended deployment nor kept any
            // plan. Any unreturned penalty time is then discarded.
            this.玩家状态[0].上局超时 = (!this.玩家状态[0].结束部署) && this.玩家状态[0].本轮部署方案.Count == 0;
            this.玩家状态[1].上局超时 = (!this.玩家状态[1].结束部署) && this.玩家状态[1].本轮部署方案.Count == 0;

            this.玩家状态[1].超时惩罚时间 = 0;
            this.玩家状态[0].超时惩罚时间 = 0;
            if (战斗录像!=null)
            {
                战斗录像.操作记录表.Add(new 操作记录()
                {
                    操作回合=回合数,
                    操作时间= 回合经过时间,
                    操作玩家 = seed,
                    类型= 玩家操作记录类型.部署阶段结束
                });
            }
        }
        else
        {
            //当一方部署完毕 另一方超时时 给超时方补时间
            if (this.玩家状态[0].上局超时 && this.玩家状态[1].结束部署 && 部署剩余时间 > 5)
            {
                // Catch-up for a player who timed out last round: once the opponent has ended, a
                // clock above 5 is cut to 5 and the rest is banked. For example, 20 seconds
                // becomes 5 with a penalty of 15, which 超时玩家重操作处理 restores if that player acts.
                this.玩家状态[0].SendMsg(MsgType.S2C_部署阶段15秒倒计时开始, 5);

                this.玩家状态[0].超时惩罚时间 = 部署剩余时间 - 5; // 指定惩罚时间 好还时间
                部署剩余时间 = 5;
                this.玩家状态[0].上局超时 = false;
            }
            if (this.玩家状态[1].上局超时 && this.玩家状态[0].结束部署 && 部署剩余时间 > 5)
            {
                this.玩家状态[1].SendMsg(MsgType.S2C_部署阶段15秒倒计时开始, 5);

                this.玩家状态[1].超时惩罚时间 = 部署剩余时间 - 5;
                部署剩余时间 = 5;
                this.玩家状态[1].上局超时 = false;
            }
            //部署阶段中 如果剩余时间小于15秒 会通知客户端 客户端会展示部署倒计时
            if (!已通知玩家15秒倒计时 && (部署剩余时间 < 15 ))
            {
                // Sent once when the shared clock first drops under 15.
                通知玩家15秒倒计时开始();
            }
        }
    }

    private void 重连处理(playBattleData pd)
    {
        if (pd.重连中==false)
        {
            return;
        }
        pd.重连中 = false;
        // Only the 随机抽牌 fields are refreshed; the rest of 房间双方玩家信息 is what was sent at battle
        // start.
        房间双方玩家信息.p1随机抽牌 = this.玩家状态[1].固定抓牌顺序;
        房间双方玩家信息.p0随机抽牌 = this.玩家状态[0].固定抓牌顺序;
        pd.SendMsg(MsgType.S2C_双方都已进入房间_战斗开始, new ProtoMsg<int, 玩家状态>(pd.Index, 房间双方玩家信息));

        var 部署状态 = new System.Collections.Generic.List<战场单位原数据>();
        foreach (var item in 当前部署)
        {
            if (item != null)
            {
                部署状态.Add(item.get());
            }
        }
        var 当前格子状态记录 = new List<格子状态枚举>();
        for (int x = 0; x < 3; x++)
        {
            for (int y = 0; y < 6; y++)
            {
                当前格子状态记录.Add(格子状态[y, x]);
            }
        }

        // The reconnecting player's own burn and current plans come back in 重连信息.
        var m1 = new 断线重连信息();
        m1.p0Mana = this.玩家状态[0].本轮法力;
        m1.p1Mana = this.玩家状态[1].本轮法力;
        m1.本轮烧卡 = pd.本轮烧卡;
        m1.本轮部署 = pd.本轮部署方案 ;

        var 当前状态 = new 战场状态()
        {
            战场中单位 = 部署状态,
            p0Lib = this.玩家状态[0].CardInLib,
            p1Lib = this.玩家状态[1].CardInLib,
            p0Deck = this.玩家状态[0].Deck,
            p1Deck = this.玩家状态[1].Deck,
            p0mana = this.玩家状态[0].本轮法力,
            p1mana = this.玩家状态[1].本轮法力,
            阶段 = 游戏阶段.部署阶段,
            卡牌流水号 = 卡牌流水号,
            回合数 = 回合数,
            p0Life = this.玩家状态[0].生命,
            p1Life = this.玩家状态[1].生命,
            Seed = seed,
            重连信息 = m1,
            格子状态 = 当前格子状态记录
        };
        当前状态.p0Hand = new List<手牌>();
        当前状态.p1Hand = new List<手牌>();
        foreach (var item in this.玩家状态[0].CardInHand)
        {
            当前状态.p0Hand.Add(new 手牌(item.Key, item.Value.模板, false));
        }
        // When the reconnecting player is not slot 0, a card slot 0 burned this round is put back
        // into slot 0's hand list; slot 1 gets the same handling below.
        if (pd != this.玩家状态[0] && this.玩家状态[0].本轮烧卡 != null)
        {
            当前状态.p0Hand.Add(this.玩家状态[0].本轮烧卡);
        }
        //手牌排序  因为可能会刷到中间导致排序乱了
        当前状态.p0Hand.Sort((x, y) => x.GUID - y.GUID);

        foreach (var item in this.玩家状态[1].CardInHand)
        {
            当前状态.p1Hand.Add(new 手牌(item.Key, item.Value.模板, false));
        }
        if (pd != this.玩家状态[1] && this.玩家状态[1].本轮烧卡 != null)
        {
            当前状态.p1Hand.Add(this.玩家状态[1].本轮烧卡);
        }
        // Sorting by GUID ascending puts an appended burned card back in order; the difference of
        // GUIDs is used as the comparison.
        当前状态.p1Hand.Sort((x, y) => x.GUID - y.GUID );

        pd.SendMsg(MsgType.S2C_初始部署通知, 当前状态);

        Log(pd.名称, "通知重连信息");
    }
    /// <summary>
    /// Runs once per deployment. It marks the AI as ended first, then makes up to four plays from a
    /// pool of hand GUIDs that shrinks as cards are used or burned.
    /// </summary>
    void AI计算(playBattleData AI)
    {
       
        if (AI.是AI == false)
        {
            return;
        }
        if (AI.结束部署 == true)
        {
            return;
        }
        AI.结束部署 = true;
        List<int> 会使用的牌组 = new List<int>();
        foreach (var item in AI.CardInHand.Keys)
        {
            会使用的牌组.Add(item);
        }

        for (int 次数 = 0; 次数 < 4; 次数++)
        {
            //从AI卡组中挑几张牌出来算价值    不要太挤 不然计算太多 
            //先计算价值最低的一张牌的烧卡价值
            卡牌使用方式价值 cardmox = null;
            List<卡牌使用方式价值> 使用方式价值表 = new List<卡牌使用方式价值>();
            手牌 烧卡的牌 = null;
            float 最低烧卡价值 = 99;
            // The lowest burn score is found over the whole remaining pool; that card is the one
            // given up when a chosen play needs one more mana.
            for (int i = 0; i < 会使用的牌组.Count; i++)
            {
                手牌 t卡 = AI.CardInHand[会使用的牌组[i]];
                var 烧卡价值 = 计算烧卡价值(AI, t卡);
                if (烧卡的牌 == null || 烧卡价值 < 最低烧卡价值)
                {
                    烧卡的牌 = t卡;
                    最低烧卡价值 = 烧卡价值;
                }
            }
            //计算卡牌本身的价值
            for (int i = 0; i < 会使用的牌组.Count; i++)
            {
                手牌 item = AI.CardInHand[会使用的牌组[i]];                
                // A card is a candidate if one burn could pay for it, meaning cost up to 剩余法力 + 1.
                // Cheaper cards always qualify; a card exactly one over qualifies unless the hand
                // holds one card or there is no burn candidate.
                if (item.实际费用 <= AI.剩余法力+1)
                {//如果可以使用   1.与烧牌不同牌    2.对方手牌大于1时 可烧牌
                    if (item.实际费用 != AI.剩余法力+1 || AI.手牌数 != 1 && 烧卡的牌!=null )
                    {
                        预计所有使用方式价值(使用方式价值表, item, 会使用的牌组[i], AI, 最低烧卡价值);
                    }
                }
            }

            //更新一下所有的卡牌的价值
            //加最大值来抑制高费卡 再根据随机性 选出一张牌来
            float 总价值 = 0;
            for (int i = 0; i < 使用方式价值表.Count; i++)
            {                
                // The table is sorted high to low, so ranks 0 to 4 are weighted 8, 7, 6, 5 and 4.
                // For example, scores 10 and 6 become 80 and 42 for a total of 122; a random point
                // up to 122 picks the first entry when it is at or below 80.
                使用方式价值表[i].价值 *= (8-i);
                总价值 += 使用方式价值表[i].价值;
            }
            float 关照 = 总价值 * (float)服务器独立RD.NextDouble();
            for (int i= 0; i < 使用方式价值表.Count; i++)
            {
                关照 -= 使用方式价值表[i].价值;
                if (关照 <= 0)
                {
                    cardmox = 使用方式价值表[i];
                    break;
                }
            }

            // No candidate, or no entry reached by the sample, ends planning for this round.
            if (cardmox == null)
            {
                break;
            }
            //检测最大的值是否支持使用 如果不行则烧最低价值的卡牌
            if (AI.CardInHand[cardmox.Cardguid].实际费用 > AI.剩余法力 && 烧卡的牌 != null && 烧卡的牌.GUID != cardmox.Cardguid)
            {
                // When the chosen card costs more than 剩余法力 and the lowest-value card is a
                // different card, that card is burned for the extra mana and leaves the pool.
                执行烧卡(烧卡的牌.GUID, 回合数, AI);// 因为价值最小的牌被选走了 导致无法正常使用选中牌 就烧掉了价值最低的牌
                会使用的牌组.Remove(烧卡的牌.GUID);
            }
            会使用的牌组.Remove(cardmox.Cardguid);

            //使用最大的值 
            var 卡牌使用方案 = new 卡牌使用方案(cardmox.ca.ID, cardmox.Cardguid, 回合数, cardmox.POS.X, cardmox.POS.Y, cardmox.ca.类型 == 卡牌类型.单位);
            // The plan goes through the same checks as a human's, so a play that no longer fits is
            // dropped without a retry.
            执行卡牌使用方案(卡牌使用方案, AI);
        }
    }

    /// <summary>
    /// Lower scores are burned first. For example, 本轮法力 5, 实际费用 3, 稀有度 as int 1 and Cost 3 give
    /// max(2, 4 - 2) × 0.5 = 1, plus 0.6, plus 0.9 - 0.5 = 0.4, for a total of 2.0.
    /// </summary>
    private static float 计算烧卡价值(playBattleData AI, 手牌 item)
    {
        //模拟玩家烧牌  目前卡池里 1费实际用途几乎没有
        //烧卡目前只在AI上面有用 方便AI计算烧卡价值
        //AI应该要比玩家更积极烧卡  假设  对面一费2费刷方 忽悠AI 然后自己用高费卡杀伤
        return  Math.Max(2,4 - Math.Abs(AI.本轮法力 - item.实际费用))*0.5f + 0.6f * (int)item.模板.稀有度 + ( item.模板.Cost * 0.3f - 0.5f);// 与费用奇偶性  稀有度加成 减   小款 1.25 大 0.75*n
    }

    /// <summary>
    /// Adds every scored way to play one hand card to the table. Units try each empty, unplanned
    /// cell in the AI's three columns and build a score from the template's weight fields, friendly
    /// neighbours and the enemies in the same row. Spells score each allowed cell from column, row,
    /// whole-board and own-cell terms. Only scores above the template's floor value are kept.
    /// </summary>
    void 预计所有使用方式价值(List <卡牌使用方式价值> 使用方式价值表, 手牌 item,int guid, playBattleData ai,float 最低烧卡价值 )
    {
        //游戏理解  1. 倾向于刷排 2. 友军涉及敌军  攻击更多的敌军 3. 我方靠前排放护甲高的 高攻的后排放  4. 有冰封格子时 优先放在冰封格子上
        if (item.模板.类型 == 卡牌类型.单位)
        {
            dCard_Unit uCardMod = item.模板 as dCard_Unit;
            if (uCardMod.数据.生命 <= 0)
            {//替代不会产生价值  与无价值单位从法力角度没区分                
                return;
            }
            // Player 0 covers columns 0 to 2 and player 1 columns 3 to 5; columns 2 and 3 are the
            // front and columns 0 and 5 the back.
            int 友军开始x = ai.Index * 3;
            for (int x = 友军开始x; x < 友军开始x + 3; x++)
            {
                for (int y = 0; y < 3; y++)
                {
                    if (当前部署[x, y] == null && !ai.本轮部署方案.Exists(s => s.单位类型 && s.位置X == x && s.位置Y == y))
                    {
                        ////基础价值 先计算相邻友军价值, 再按进场位置加入计算
                        float 投放价值 = uCardMod.单位进场价值;

                        // A card that needs a burn to be paid for is charged the lowest burn
                        // score.
                        if (item.实际费用 == ai.剩余法力 + 1)
                        {
                            投放价值 -= 最低烧卡价值;
                        }
                        if ((ai.Index == 0 && x == 2) || (ai.Index == 1 && x == 3))
                        {
                            投放价值 += uCardMod.前排增加价值;
                        }
                        if ((ai.Index == 0 && x == 0) || (ai.Index == 1 && x == 5))
                        {
                            投放价值 += uCardMod.后排增加价值;
                        }
                        // Units of race 冬神使徒 gain 单位动作时间 on an ice cell, while all other units
                        // lose it.
                        if (格子状态[x, y] == 格子状态枚举.冰封)
                        {
                            投放价值 += uCardMod.冰封位置改变价值 + (uCardMod.种族 == 种族枚举.冬神使徒 ? 单位动作时间 : - 单位动作时间);// 冰神冰封里动作
                        }

                        战场单位 同列我方 = null;
                        System.Collections.Generic.List<战场单位> 前排友军 = new System.Collections.Generic.List<战场单位>();
                        System.Collections.Generic.List<int> 前排敌军攻击 = new System.Collections.Generic.List<int>();
                        // foreach over a two-dimensional array walks the first index outermost, so
                        // units are visited in X order from 0 to 5.
                        foreach (var pos in 当前部署)
                        {
                            if (pos != null && pos.数据.生命 > 0)
                            {
                                if (pos.所属玩家INDEX == ai.Index)
                                {
                                    投放价值 += uCardMod.进场_每其他友军增加价值;
                                    if (Math.Abs(pos.X - x) + Math.Abs(pos.Y - y) == 1)
                                    {
                                        投放价值 += uCardMod.相邻友军增加价值;
                                    }
                                }
                                if (y == pos.Y)
                                {
                                    if (pos.所属玩家INDEX == ai.Index)
                                    {//核算前排价值
                                        前排友军.Add(pos);
                                        // The ratio is clamped to [-1, 1] before scaling. For
                                        // example, 进场_核算同列友军价值 2 against an ally with life 4 adds
                                        // 0.5 times that ally's 单位每回合价值.
                                        投放价值 += Math.Min(Math.Max((uCardMod.进场_核算同列友军价值 / pos.数据.生命), -1), 1) * pos.单位每回合价值;
                                    }
                                    else
                                    {
                                        // Player 0 appends while player 1 inserts at the front.
                                        // Given the X-order scan, both leave 前排敌军攻击 ordered from
                                        // the enemy nearest the middle to the farthest.
                                        if (ai.Index == 0)
                                        {
                                            前排敌军攻击.Add(Math.Max(0, pos.数据.攻击));
                                        }
                                        else
                                        {//算威胁
                                            前排敌军攻击.Insert(0, Math.Max(0, pos.数据.攻击));
                                        }
                                        投放价值 += uCardMod.进场_同列敌军增加价值;
                                        // 同列我方 ends up as the enemy unit in this row whose X is
                                        // closest to the candidate cell.
                                        if (同列我方 == null)
                                        {
                                            同列我方 = pos;
                                        }
                                        else if (Math.Abs(pos.X - x) < Math.Abs(同列我方.X - x))
                                        {
                                            同列我方 = pos;
                                        }
                                        投放价值 += Math.Min(Math.Max((uCardMod.进场_核算同列敌军价值 / pos.数据.生命), -1), 1) * pos.单位每回合价值;
                                    }
                                }
                            }
                        }

                        // Two clamped terms use the nearest enemy. Its attack against this unit's
                        // life plus armour lowers the score, and this unit's attack plus
                        // 进场_核算对面单位价值 against that enemy's durability raises it.
                        if (同列我方 != null)
                        {
                            投放价值 -= Math.Min(Math.Max(((float)Math.Max(0, 同列我方.数据.攻击) / (uCardMod.数据.生命 + Math.Max(0, uCardMod.数据.护甲) + Math.Max(uCardMod.数据.普攻护甲 ,0))), 0), 1) * (uCardMod.单位每回合价值 + uCardMod.数据.攻击 + uCardMod.数据.生命 * 0.2f);
                            投放价值 += Math.Min(Math.Max((uCardMod.进场_核算对面单位价值+uCardMod.数据.攻击) / (同列我方.数据.生命 + Math.Max(0, 同列我方.数据.护甲) + Math.Max(同列我方.数据.普攻护甲, 0)), -1), 1) *同列我方.单位每回合价值;//这里应该加一个不可被攻击 让价值
                        }
                        #region 程序驱动版AI
                        //是否会一回合把前排打死
                        if (前排友军.Count == 1)
                        {
                            投放价值 += uCardMod.单位每回合价值 + uCardMod.数据.攻击;
                            int 总伤害 = 0;
                            for (int 评估 = 0; 评估 < 前排敌军攻击.Count; 评估++)
                            {
                                总伤害 += 前排敌军攻击[评估] - Math.Max(0, 前排友军[0].数据.护甲) + Math.Max(0, 前排友军[0].数据.普攻护甲);
                            }
                            //如果是在前排我方的后面 帮前排友军抵挡后 才获取卡牌价值
                            if ((前排友军[0].X > x) == (ai.Index == 0))
                            {
                                // The helper takes the rear unit first. For player 0 the new unit
                                // is rear when the ally has a larger X, for player 1 when the ally
                                // has a smaller X, and the else branch swaps the roles.
                                投放价值 += 计算帮友军抵挡获得价值(uCardMod.数据.生命, Math.Max(0, uCardMod.数据.护甲)+ Math.Max(0, uCardMod.数据.普攻护甲), uCardMod.单位每回合价值 + uCardMod.数据.攻击
                                    , 前排友军[0].数据.生命, Math.Max(0, 前排友军[0].数据.护甲) + Math.Max(0, 前排友军[0].数据.普攻护甲), 前排友军[0].单位每回合价值,前排敌军攻击);
                            }
                            else
                            {//前排过不去 减等值价值
                                投放价值 += 计算帮友军抵挡获得价值(前排友军[0].数据.生命, Math.Max(0, 前排友军[0].数据.护甲)+Math.Max(0, 前排友军[0].数据.普攻护甲), 前排友军[0].单位每回合价值
                                    , uCardMod.数据.生命, Math.Max(0, uCardMod.数据.护甲)+ Math.Max(0, uCardMod.数据.普攻护甲), uCardMod.单位每回合价值 + uCardMod.数据.攻击, 前排敌军攻击);
                            }
                            // Armour-reduced enemy attacks are used up against the single ally's
                            // life in order; the hit that would finish it is removed too, and what
                            // remains is summed as damage reaching the AI. For example, life 4
                            // with no armour and attacks [3, 2, 5]: 3 leaves 1, then 2 ≥ 1 stops,
                            // leaving [5].
                            int 前排双倍HP = 前排友军[0].数据.生命;
                            //海面 前排敌军多人攻击 算使徒伤害
                            while (前排敌军攻击.Count>0)
                            {
                                int 攻击 = 前排敌军攻击[0] - Math.Max(0,前排友军[0].数据.护甲)- Math.Max(0, 前排友军[0].数据.普攻护甲);
                                前排敌军攻击.RemoveAt(0);
                                if (攻击 >= 前排双倍HP)
                                {
                                    break;//进到后排了
                                }
                                前排双倍HP -= 攻击;
                            }
                            //检测一回合友军斩杀
                            总伤害 = 0;
                            for (int 评估 = 0; 评估 < 前排敌军攻击.Count; 评估++)
                            {
                                总伤害 += 前排敌军攻击[评估];
                            }
                            // A lethal threat adds 9999, so this placement dominates the table;
                            // lower AI life also adds half or all of the damage.
                            if (总伤害 >= ai.生命)
                            {
                                投放价值 += 9999;
                            }
                            if (ai.生命 < 10)
                            {
                                投放价值 += 总伤害 / 2;
                            }
                            if (ai.生命 < 6)
                            {
                                投放价值 += 总伤害;
                            }
                        }
                        //如果前排有两个
                        if (前排友军.Count == 2)
                        {
                            //投脏腿专用禁止某列施放 分支
                            //打完后 固定算我方不动
                            if (x == 2 || x == 3)
                            {
                                // With two allies already in the row, a front-column placement
                                // adds 0.3 of each ally's per-round value; any other column adds
                                // the unit's own action value.
                                投放价值 += 前排友军[0].单位每回合价值 *0.3f;
                                投放价值 += 前排友军[1].单位每回合价值*0.3f;
                            }
                            else
                            {
                                //打完后 不放补偿固定算行动机会价值
                                投放价值 += uCardMod.单位每回合价值 + uCardMod.数据.攻击 * 0.3f;
                            }
                        }
                        //是否减伤
                        if (前排友军.Count == 0)
                        {                            
                            投放价值 += uCardMod.单位每回合价值 + Math.Max(0, uCardMod.数据.攻击);
                            // Outside columns 1 and 4, a unit whose per-round value exceeds its
                            // total durability (plus 3 when 免疫新进单位伤害 > 0) keeps 0.9 of its score
                            // at the back and 0.7 at the front. Any other unit keeps 0.9 at the
                            // front and 单位动作时间 at the back.
                            if (x!=4 && x!=1)
                            {
                                if (uCardMod.单位每回合价值 > uCardMod.数据.生命 + Math.Max(0, uCardMod.数据.护甲) + Math.Max(0, uCardMod.数据.普攻护甲) + (uCardMod.数据.免疫新进单位伤害>0?3:0))//血上限排除一下默认免疫的单位
                                {
                                    if (x == 0 || x == 5)
                                    {//该投资
                                        投放价值 *= 0.9f;
                                    }
                                    else
                                    {
                                        投放价值 *= 0.7f;//该藏
                                    }
                                }
                                else
                                {
                                    if (x==2 || x == 3)
                                    {
                                        投放价值 *= 0.9f;//该挨打
                                    }
                                    else
                                    {
                                        投放价值 *= 单位动作时间;//该藏
                                    }                                    
                                }
                            }
                            // With no ally in the row, the full enemy attack total counts, using
                            // life thresholds of 12 and 7 instead of 10 and 6.
                            int 总伤害 = 0;
                            for (int 评估 = 0; 评估 < 前排敌军攻击.Count; 评估++)
                            {
                                总伤害 += 前排敌军攻击[评估];
                            }
                            if (总伤害 >= ai.生命)
                            {
                                投放价值 += 9999;
                            }
                            if (ai.生命 < 12)
                            {
                                投放价值 += 总伤害 / 2;
                            }
                            if (ai.生命 < 7)
                            {
                                投放价值 += 总伤害;
                            }
                        }
                        // Placements at or below 单位使用保底价值 are not offered.
                        if (投放价值 > uCardMod.单位使用保底价值)
                        {
                            加入并排序价值表(使用方式价值表, guid, uCardMod, x, y, 投放价值);
                        }
                        #endregion
                    }
                }
            }
            return;
        }
        dCard_Other uoCardMod = item.模板 as dCard_Other;

        // 竖列价值 adds 竖列空格价值 for each empty cell in a column. 通用全体价值 collects the frozen-cell terms
        // for both sides plus the whole-board friendly and enemy terms.
        float[] 竖列价值 = new float[6];
        float 通用全体价值 = 0;
        通用全体价值 += uoCardMod.敌军冰封数改变价值 * 双方冰封格数[1 - ai.Index];
        通用全体价值 += uoCardMod.友军冰封数改变价值 * 双方冰封格数[ai.Index];
        for (int x = 0; x < 6; x++)
        {
            for (int y = 0; y < 3; y++)
            {
                if (当前部署[x, y] == null)
                {
                    竖列价值[x] += uoCardMod.竖列空格价值;
                }
                if (x < 3 == (ai.Index == 0))
                {
                    通用全体价值 += 合算价值(uoCardMod.全体友军价值, 当前部署[x, y], ai);
                }
                else
                {
                    通用全体价值 += 合算价值(uoCardMod.全体敌军价值, 当前部署[x, y], ai);
                }
            }
        }
        if (item.实际费用 == ai.剩余法力 + 1)
        {
            通用全体价值 -= 最低烧卡价值;
        }

        for (int y = 0; y < 3; y++)
        {
            // Each row sums friendly empty cells and units plus enemy units; enemy empty cells add
            // nothing because 合算价值 returns 0 for null.
            float 横排全体价值 = 0;
            for (int x = 0; x < 6; x++)
            {
                if (x < 3 == (ai.Index == 0))
                {
                    if (当前部署[x, y] == null)
                    {
                        横排全体价值 += uoCardMod.横排空格价值;
                    }
                    else
                    {
                        横排全体价值 += 合算价值(uoCardMod.横排友军价值, 当前部署[x, y], ai);
                    }
                }
                else
                {
                    横排全体价值 += 合算价值(uoCardMod.横排敌军价值, 当前部署[x, y], ai);
                }
            }
            for (int x = 0; x < 6; x++)
            {
                // Uses the same side filters as 执行卡牌使用方案, so the AI only proposes cells that
                // method would accept.
                if (uoCardMod.区域类型 == 区域类型.敌区域 && x < 3 == (ai.Index == 0))
                {
                    continue;
                }
                if (uoCardMod.区域类型 == 区域类型.我区域 && x < 3 != (ai.Index == 0))
                {
                    continue;
                }
                战场单位 target = 当前部署[x, y];
                switch (uoCardMod.格子要求)
                {
                    case 格子要求.有单位:
                        if (target == null)
                        {
                            continue;
                        }
                        break;
                    case 格子要求.无单位:
                        if (target != null)
                        {
                            continue;
                        }
                        break;
                    default:
                        break;
                }
                // A cell already targeted by one of this round's spell plans is skipped.
                if (!ai.本轮部署方案.Exists(s => s.单位类型 == false && s.位置X == x && s.位置Y == y))
                {//合成基础价值
                    var 格子价值 = uoCardMod._基本价值 + 横排全体价值 + 竖列价值[x] + 通用全体价值;
                    if (x < 3 == (ai.Index == 0))
                    {
                        格子价值 += 合算价值(uoCardMod.本格友军价值, target, ai);
                    }
                    else
                    {
                        格子价值 += 合算价值(uoCardMod.本格敌军价值, target, ai);
                    }
                    if (格子状态[x, y] == 格子状态枚举.冰封)
                    {
                        格子价值 += uoCardMod.冰封位置改变价值;
                    }
                    if (格子价值 > uoCardMod.__使用保底价值)
                    {
                        加入并排序价值表(使用方式价值表, guid, uoCardMod, x, y, 格子价值);
                    }
                }
            }
        }
    }

    static float 合算价值(float 核算价值, 战场单位 核算单位,playBattleData AI)
    {
        // Returns zero for an empty cell, a zero weight, a unit with 帷幕, a dead unit, or an enemy
        // with 辟邪. Otherwise the weight divided by life is clamped to [-1, 1] and scaled; for
        // example, weight 3, life 6 and 单位每回合价值 4 give 0.5 × 4 = 2.
        if (核算单位 == null || 核算价值 == 0)
        {
            return 0;
        }
        if (核算单位.数据.帷幕 > 0)
        {
            return 0;
        }
        if (核算单位.数据.生命 <= 0)
        {
            return 0;
        }
        if (AI.Index != 核算单位.所属玩家INDEX && 核算单位.数据.辟邪 > 0)
        {
            return 0;
        }
        //目前效果的价值有 保证单位伤亡的价值 对角色生命值的影响
        return Math.Max(-1, Math.Min(核算价值 / 核算单位.数据.生命, 1))* 核算单位.单位每回合价值;// 友军非死亡单位能满足生命
    }


    //生成的AI填满排序表
    static void 加入并排序价值表(List<卡牌使用方式价值> 使用方式价值表,int guid, dCard cu, int x, int y, float value)
    {
        // Inserted before the first lower score, so ties go after existing entries. The list is
        // trimmed to its top five, keeping every rank within the 8-to-4 weights used in AI计算.
        卡牌使用方式价值 valueM = new 卡牌使用方式价值();
        valueM.POS = new Vect(x, y);
        valueM.价值 = value;
        valueM.ca = cu;
        valueM.Cardguid = guid;
        if (使用方式价值表.Count==0)
        {
            使用方式价值表.Add(valueM);
            return;
        }
        for (int i= 0; i < 使用方式价值表.Count; i++)
        {
            if (value>使用方式价值表[i].价值)
            {
                使用方式价值表.Insert(i, valueM);
                break;
            }
            else if (使用方式价值表.Count == i+1)
            {
                使用方式价值表.Add(valueM);
                break;
            }
        }
        if (使用方式价值表.Count > 5)
        {
            使用方式价值表.RemoveAt(5);
        }
    }
    //当前地 HP3 护甲1 价值2 
    //后排友军 HP3 护甲1 价值3 

    float 计算帮友军抵挡获得价值(int 后排hp, int 后排护甲,float 后排价值,int 前排HP ,int 前排护甲,float 前排价值 , List<int> 同列敌军威胁)
    {
        // Compares who takes the row's hits. If the front unit's armour-reduced damage total
        // reaches its HP, the result is rear value minus front value. Otherwise it is the rear's
        // damaged fraction, capped at 1, times rear value, minus the front's fraction times front
        // value. For example, threats [3, 2], front HP 6 armour 1: 3 < 6; rear HP 4 armour 0 takes
        // 5, capped to 1.
        if (同列敌军威胁.Count == 0)
        {
            return 0;
        }
        int 实际伤害 = 0;
        int i = 0;
        for (i = 0; i < 同列敌军威胁.Count; i++)
        {
            实际伤害 += Math.Max(0, 同列敌军威胁[i] - 前排护甲);
        }
        if (实际伤害 >= 前排HP)
        {
            return 后排价值 - 前排价值; // 实际伤害应该要给 但是不具体算了 直接换本体价值
        }
        int 替代下一层伤害 = 0;//如果还有后续威胁 要算后排是否减伤
        for (int j = 0; j < 同列敌军威胁.Count; j++)
        {
            替代下一层伤害 += Math.Max(0, 同列敌军威胁[j] - 后排护甲);
        }
        return Math.Min((float)替代下一层伤害 / 后排hp,1) * 后排价值 - Math.Min((float)实际伤害 / 前排HP,1) * 前排价值;
    }
    public override void 己方结束阶段处理()
    {
    }
    public override void 单位阶段结束处理()
    {
    }
    public override void 对垒结束阶段处理()
    {
        // Loops back to round start with phase time reset.
        当前阶段 = 游戏阶段.回合开始阶段;
        阶段经过时间 = 0;
    }
    public override void 战斗结束阶段处理()
    {
        // Waits 3 seconds of phase time, then writes the whole battle log under the date with a
        // name built from both player names and the 12-hour clock time, and closes the room.
        if (阶段经过时间 < 3)
        {
            return;
        }
        string 完全日志 = string.Join(Environment.NewLine, BattleLogs.ToArray());
        DBtools.WriteLogFile(System.DateTime.Now.ToString("yyyy_MM_dd"), this.玩家状态[0].名称 + this.玩家状态[1].名称 + System.DateTime.Now.ToString("hh_mm_ss") , 完全日志);
        当前阶段 = 游戏阶段.房间关闭阶段;
    }

    #endregion

    #region 玩家表现----服务器空实现
    /// <summary>
    /// Every presentation hook from here on is empty, so shared battle logic that calls them has no
    /// effect on the server.
    /// </summary>
    public override void 治疗单位表现(战场单位 target, int heal, float 动画时间)
    {
    }
    public override void 死亡处理表现(战场单位 ut)
    {
    }
    public override void 拳头相撞动画()
    {
    }
    public override void 更新单位显示(战场单位 ut, float 结算延迟)
    {
    }
    public override void 玩家受伤表现(int dam, int v, float 结算延迟)
    {
    }
    public override void 单位受伤表现(int dam, 战场单位 target, float 结算延迟)
    {
    }
    public override void 单位行动表现(战场单位 atker, 攻击动作枚举 动作, float yanchi = 0)
    {
    }
    public override void 客户端获得卡牌表现(int pINDEX, 手牌 card, float 延迟, BattleState.获得卡牌表现枚举 表现方式)
    {
    }
    public override void 客户端恢复法力表现(int index, int 剩余法力)
    {
    }
    public override void 心灵操控表现(战场单位 ut, int x, int y, float 结算延迟)
    {
    }
    public override void 客户端表现对目标特效(int index, string 目标格特效ID, int 触发坐标X, int 触发坐标Y, int x, int y, float 结算延迟)
    {
    }
    public override void 客户端表现特效(int 触发坐标X, int 触发坐标Y, int index, string 触发特效ID)
    {
    }
    public override void 客户端表现结算效应(int 触发坐标X, int 触发坐标Y, int index, string 说明, int 说明参数, float 持续时间, dCard 相关卡牌, List<Vect> 影响区域 = null, BattleState.异能提示类型 type = BattleState.异能提示类型.烧卡)
    {
    }
    public override void 客户端提示单位静止异能(int x, int y, string v, float 结算延迟, params object[] ps)
    {
    }
    public override void 客户端提示使用法术(dCard 相关卡牌, playBattleData owenPlayer, int 触发坐标X, int 触发坐标Y, float 持续时间)
    {
    }
    public override void 客户端表现烧卡(int v, int item)
    {
    }
    public override void 客户端中心提示(string text, params object[] ps)
    {
    }
    public override void 客户端表现冰封格子(int x, int y, float v)
    {
    }
    public override void 客户端表现暴露卡牌(int seeguid, playBattleData p, float delay)
    {
    }
    public override void 客户端更新手牌费用(playBattleData p, 手牌 item)
    {
    }
    #endregion
}
