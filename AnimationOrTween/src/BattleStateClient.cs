/*
 * Client-side battle state that forwards shared battle flow from BattleState to BattleUI_Sys. It
 * sends the player name and current deck once while waiting for players. Per-round deploy records
 * arrive through 收到部署记录 and are stored by round number. During deployment the state waits until
 * the current round's record exists; it then reseeds the random generator from the record, shows
 * the opponent's burned and played cards, and ends deployment. A record for a round ahead of the
 * current one sets the time scale to 3 until round start reaches the last received round. The
 * ClientMessageAction overrides turn battle events into cell, hand, effect and tip animations.
 * First-time tutorials are gated by challenge count and per-account PlayerPrefs flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MathNet.Numerics.Random;
using UnityEngine;

/// <summary>
/// 战斗状态匹配
/// </summary>
public class BattleStateClient : BattleState
{
    /// <summary>
    /// UI system that all presentation calls forward to; set in the constructor.
    /// </summary>
    BattleUI_Sys ClientUISys;

    /// <summary>
    /// 是否已发送确定进入房间
    /// </summary>
    bool 已发送确定进入房间消息 = false;

    /// <summary>
    /// 是否观看录像
    /// </summary>
    public static 战斗录像存档 战斗录像 = null;

    /// <summary>
    /// Tutorial flags are true only when the player has fewer than 5 total challenges and the
    /// matching PlayerPrefs key is still 0. Each flag is cleared when its tutorial starts, so each
    /// runs at most once per battle.
    /// </summary>
    bool 未教学我方生命 = false;
    bool 未教学敌方生命 = false;
    bool 未教学攻击玩家 = false;
    bool 未教学单位互攻 = false;


    /// <summary>
    /// Deploy records keyed by round number. The first record for a round is kept and later
    /// duplicates are ignored in 收到部署记录.
    /// </summary>
    Dictionary<int, 回合部署记录> 各回合部署记录表 = new Dictionary<int, 回合部署记录>();

    /// <summary>
    /// Round number of the most recently accepted record; round start restores normal speed when
    /// the current round reaches it.
    /// </summary>
    internal int 收到最后回合数 = 0;

    internal 战斗录像存档 录像存档 = null;

    public BattleStateClient(BattleUI_Sys Sys)
    {
        玩家状态[0] = new playBattleData(0);
        玩家状态[1] = new playBattleData(1);
        ClientUISys = Sys;
        // Keys are prefixed with the account so tutorial progress is kept per account.
        未教学攻击玩家 = Player.玩家数据.总挑战次数 < 5 && PlayerPrefs.GetInt(Global.Account + "TuAtkpc", 0) == 0;
        未教学单位互攻 = Player.玩家数据.总挑战次数 < 5 && PlayerPrefs.GetInt(Global.Account + "TuAtEa", 0) == 0;
        未教学我方生命 = Player.玩家数据.总挑战次数 < 5 && PlayerPrefs.GetInt(Global.Account + "TuMeDam", 0) == 0;
        未教学敌方生命 = Player.玩家数据.总挑战次数 < 5 && PlayerPrefs.GetInt(Global.Account + "TuEnDam", 0) == 0;
    }

    public override void 等待玩家加入阶段处理(float d)
    {
        // The join message is sent at most once, because the flag is never reset here.
        if (已发送确定进入房间消息)
        {
            return;
        }
        Network.Instance.Client.SendMsg<ixlabex.ProtoMsg<string, List<int>>>(
            ixlabex.MsgType.C2S_进入房间,
            new ixlabex.ProtoMsg<string, List<int>>(Player.玩家数据.名称, Player.玩家数据.套牌列表[Player.当前套牌编号].Deck));
        已发送确定进入房间消息 = true;

    }

    public override void 战斗开始阶段处理()
    {


    }

    public override void 回合开始阶段处理()
    {
        ClientUISys.回合开始阶段处理();

        // Once the replay has caught up with the last received record, playback returns to normal
        // speed.
        if (this.回合数 == this.收到最后回合数)
        {
            Time.timeScale = 1;
        }

    }

    public override void 部署阶段处理()
    {
        这一部署阶段处理();
    }

    /// <summary>
    /// Both the deploy phase and the own-end phase run this, so either phase waits for the server's
    /// record for the current round before moving on.
    /// </summary>
    private void 这一部署阶段处理()
    {
        if (各回合部署记录表.ContainsKey(回合数))
        {
            回合部署记录 本回合部署记录 = 各回合部署记录表[回合数];

            // Reseeding from the record's seed makes this round's random rolls start from the
            // recorded value.
            this.RD = new MersenneTwister(本回合部署记录.种子);
            // Local player 0 reads player 2's fields and otherwise player 1's, so the UI always
            // shows the opponent's actions.
            this.ClientUISys.提示对方烧卡(ClientUISys.本机玩家编号 == 0 ?
                本回合部署记录.玩家2烧卡 :
                本回合部署记录.玩家1烧卡);

            this.ClientUISys.发现对方部署(ClientUISys.本机玩家编号 == 0 ?
                本回合部署记录.玩家2卡使用 :
                本回合部署记录.玩家1卡使用);

            this.ClientUISys.部署阶段结束();

            return;
        }
        // Without a record the countdown runs, and the timer bar shows the remainder out of 15
        // seconds: 7.5 s left gives 0.5.
        this.部署剩余时间 -= Time.deltaTime;
        this.ClientUISys.Timer.value = this.部署剩余时间 / 15f;
    }

    public override void 己方结束阶段处理()
    {
        这一部署阶段处理();
    }

    /// <summary>
    /// Every path returns false; this override only starts tutorials and never reports a tutorial
    /// as blocking the attack.
    /// </summary>
    protected override bool 攻击前教学中(战场单位 右方最前排单位, 战场单位 左方最前排单位)
    {
        if (未教学攻击玩家)
        {
            // The attack-player tutorial applies only when at least one front-row unit is missing.
            if (右方最前排单位 == null || 左方最前排单位 == null)
            {
                int CellX = 0;
                int CellY = 0;

                ClientUISys.教学中格子A = null;
                // The left-side check runs second, so if both front units belong to the local
                // player, the left one is used.
                if (右方最前排单位 != null && 右方最前排单位.所属玩家INDEX == ClientUISys.本机玩家编号)//如果本机方为攻击方视角
                {
                    ClientUISys.教学中格子A = ClientUISys.CellsGird[右方最前排单位.X, 右方最前排单位.Y];
                    CellY = 右方最前排单位.Y;
                    // Column 3 is chosen when the unit's X is below 3, otherwise 0; for example,
                    // X=1 gives 3 and X=4 gives 0.
                    CellX = (右方最前排单位.X < 3) ? 3 : 0;
                }
                if (左方最前排单位 != null && 左方最前排单位.所属玩家INDEX == ClientUISys.本机玩家编号)
                {
                    ClientUISys.教学中格子A = ClientUISys.CellsGird[左方最前排单位.X, 左方最前排单位.Y];
                    CellY = 左方最前排单位.Y;
                    CellX = (左方最前排单位.X < 3) ? 3 : 0;
                }

                // No local front unit means the flag stays set and the tutorial is retried on a
                // later call.
                if (ClientUISys.教学中格子A == null)
                {
                    return false;
                }
                未教学攻击玩家 = false;
                ClientUISys.开始教学攻击玩家(CellX, CellY);
            }
        }
        if (未教学单位互攻)
        {
            // The mutual-attack tutorial needs both front units present. It records completion in
            // PlayerPrefs immediately.
            if (右方最前排单位 != null && 左方最前排单位 != null)
            {
                ClientUISys.教学中格子A = ClientUISys.CellsGird[右方最前排单位.X, 右方最前排单位.Y];
                ClientUISys.教学中格子B = ClientUISys.CellsGird[左方最前排单位.X, 左方最前排单位.Y];
                ClientUISys.Tuto.ResetTrigger("Tutoria");
                ClientUISys.Tuto.Play("AtkEach");
                ClientUISys.教学中格子A.异能时闪动(9999, BattleCell.格子区域状态.威胁范围);
                ClientUISys.教学中格子B.异能时闪动(9999, BattleCell.格子区域状态.威胁范围);
                未教学单位互攻 = false;
                PlayerPrefs.SetInt(Global.Account + "TuAtEa", 1);
                ClientUISys.教学中 = true;

            }
        }
        return false;
    }

    public override void 单位阶段结束处理()
    {
        ClientUISys.ArmAnimator[0].SetBool("撞击中", false);
        ClientUISys.ArmAnimator[1].SetBool("撞击中", false);
    }

    public override void 对垒结束阶段处理()
    {

        // Life tutorials start once life falls below 25. Returning early leaves 当前阶段 unchanged for
        // this call.
        if (未教学我方生命 && ClientUISys.本地玩家数据.生命 < 25)
        {
            ClientUISys.开始我方生命教学();
            未教学我方生命 = false;
            return;
        }
        if (未教学敌方生命 && ClientUISys.敌对玩家数据.生命 < 25)
        {
            ClientUISys.开始敌方生命教学();
            未教学敌方生命 = false;
            return;
        }


        // At or past the round limit, the phase is not sent back to round start.
        if (回合数 >= 最大回合数)
        {
            return;
        }

        当前阶段 = 游戏阶段.回合开始阶段;
        阶段经过时间 = 0;
    }

    public override void 战斗结束阶段处理()
    {
        // A win takes precedence if both flags are set.
        if (ClientUISys.已获胜)
        {
            ClientUISys.StartCoroutine(ClientUISys.获胜());
        }
        else if (ClientUISys.已失败)
        {
            ClientUISys.StartCoroutine(ClientUISys.失败());
        }

    }

    #region ClientMessageAction
    public override void 治疗单位表现(战场单位 target, int heal, float 动画时间)
    {
        // A null target or zero heal shows nothing.
        if (target == null ||
            heal == 0)
        {
            return;
        }
        ClientUISys.CellsGird[target.X, target.Y].POPHEAL(heal, 动画时间);
    }

    public override void 死亡处理表现(战场单位 ut)
    {
        ClientUISys.CellsGird[ut.X, ut.Y].单位消失表现(0);
    }

    public override void 显示生成单位(int Id, int X, int Y, float 结算延迟, 单位生成表现枚举 方式)
    {
        ClientUISys.CellsGird[X, Y].实施单位部署(Id, 结算延迟, 方式);
    }

    public override void 拳头相撞动画()
    {
        ClientUISys.拳头相撞动画开始();
    }

    public override void 游戏结束(int 获胜方, 游戏结束原因 res = 0)
    {
        // In replay the defeat animation targets the loser: 1 - 获胜方 maps 0 to 1 and 1 to 0.
        if (录像回放)
        {
            ClientUISys.拳头毁灭动画(1 - 获胜方);
        }


        当前阶段 = 游戏阶段.战斗结束阶段;


    }

    public override void 失去手牌客户端表现(playBattleData 玩家u, int GUID, 失去卡牌表现枚举 表现方式, float 延迟)
    {
        ClientUISys.失去卡牌(GUID, 玩家u.Index, 表现方式, 延迟);

    }

    public override void 客户端表现额外法力(int 所属玩家INDEX, int 额外法力, int x, int y)
    {
        ClientUISys.表现额外法力(所属玩家INDEX, 额外法力, x, y);
    }
    public override void 更新单位显示(战场单位 ut, float 结算延迟)
    {
        ClientUISys.CellsGird[ut.X, ut.Y].延迟更新HP显示(结算延迟);
    }
    public override void 玩家受伤表现(int dam, int pindex, float 结算延迟)
    {
        ClientUISys.国王受伤(pindex, dam, 结算延迟);
    }
    public override void 单位受伤表现(int dam, 战场单位 target, float 结算延迟)
    {
        ClientUISys.CellsGird[target.X, target.Y].POPDam(-dam, 结算延迟);
    }

    public override void 单位行动表现(战场单位 atker, 攻击动作枚举 动作, float 动作延迟 = 0)
    {
        ClientUISys.CellsGird[atker.X, atker.Y].攻击动作(动作, 动作延迟);
    }


    public override void 客户端获得卡牌表现(int pINDEX, 手牌 card, float 延迟, 获得卡牌表现枚举 表现方式)
    {
        ClientUISys.获得卡牌表现(pINDEX, card, 表现方式, 延迟);
    }

    public override void 表现异能产生卡牌(Vect 触发格, int ID, float 延迟)
    {
        ClientUISys.StartCoroutine(ClientUISys.表现异能产生卡牌(触发格, ID, 延迟));
    }

    public override void 客户端恢复法力表现(int index, int 剩余法力)
    {
        ClientUISys.每轮法力回复表现(index, 剩余法力);
    }

    public override void 单位离场表现(战场单位 ut, float 表现延迟时间, 单位离场表现枚举 表现方式)
    {

        ClientUISys.CellsGird[ut.X, ut.Y].单位消失表现(表现方式, 表现延迟时间, ut.ID);
    }

    public override void 表现复制单位到手牌(战场单位 ut, float 算出延迟时间)
    {
        ClientUISys.StartCoroutine(ClientUISys.表现克隆卡牌(ut.X, ut.Y, ut.ID, 算出延迟时间));
    }

    public override void 心灵操控表现(战场单位 ut, int x, int y, float 结算延迟)
    {
        ClientUISys.心灵操控表现(ut, x, y, 结算延迟);
    }

    public override void 客户端表现对目标特效(int PCindex, string 特效ID, int 触发坐标X, int 触发坐标Y, int 目标x, int 目标y, float 结算延迟)
    {
        // An empty effect id does nothing, and a missing "Fx/" prefab only logs an error.
        if (String.IsNullOrEmpty(特效ID))
        {
            return;
        }

        GameObject FXprefab = DataDB.UseObject("Fx/" + 特效ID);
        if (FXprefab == null)
        {
            Debug.LogError(特效ID + " 没有该特效预制件");
            return;
        }
        ClientUISys.StartCoroutine(ClientUISys.表现对目标特效(PCindex, FXprefab, 触发坐标X, 触发坐标Y, 目标x, 目标y, 结算延迟));
    }

    /// <summary>
    /// Duplicate rounds are ignored entirely, including the time-scale change. At round 2,
    /// receiving round 4 sets the time scale to 3 until round start reaches round 4.
    /// </summary>
    internal void 收到部署记录(回合部署记录 回合部署记录)
    {
        if (各回合部署记录表.ContainsKey(回合部署记录.回合数))
        {
            return;
        }
        this.收到最后回合数 = 回合部署记录.回合数;
        if (回合部署记录.回合数 > 回合数)
        {
            Time.timeScale = 3;
        }

        各回合部署记录表.Add(回合部署记录.回合数, 回合部署记录);
    }

    public override void 客户端表现特效(int 触发坐标X, int 触发坐标Y, int PCindex, string 特效ID)
    {
        if (String.IsNullOrEmpty(特效ID))
        {
            return;
        }

        GameObject FXprefab = DataDB.UseObject("Fx/" + 特效ID);
        if (FXprefab == null)
        {
            Debug.LogError(特效ID + " 没有该特效预制件");
            return;
        }
        // The trigger cell serves as both source and target, with no delay.
        ClientUISys.StartCoroutine(ClientUISys.表现对目标特效(PCindex, FXprefab, 触发坐标X, 触发坐标Y, 触发坐标X, 触发坐标Y, 0));
    }

    public override void 弃牌提示(int PCindex, float delay, dCard 相关卡牌)
    {
        ClientUISys.StartCoroutine(延迟弃牌提示(PCindex, delay, 相关卡牌));
    }

    /// <summary>
    /// Waits for the delay, then shows a 0.5 s lost-card tip on the local or enemy side, picking
    /// the card's icon when a card is given.
    /// </summary>
    private IEnumerator 延迟弃牌提示(int pCindex, float delay, dCard 相关卡牌)
    {
        yield return new WaitForSeconds(delay);
        Sprite icon = null;
        if (相关卡牌 != null)
        {
            icon = DataDB.UseSprite(相关卡牌.图片精灵);
        }
        if (pCindex == this.ClientUISys.本机玩家编号)
        {
            // When 相关卡牌 is null, an empty name is shown and no icon is used.
            this.ClientUISys.我方异能提示(string.Format(LanguageTool.GetTextByKey("失去卡牌：{0}"), 相关卡牌 != null ? 相关卡牌.Name : ""), 0.5f, icon, 相关卡牌, null, null, 异能提示类型.失去卡牌);
        }
        else
        {
            this.ClientUISys.敌方异能提示(string.Format(LanguageTool.GetTextByKey("失去卡牌：{0}"), 相关卡牌 != null ? 相关卡牌.Name : ""), 0.5f, icon, 相关卡牌, null, null, 异能提示类型.失去卡牌);
        }

        yield break;
    }

    public override void 客户端表现结算效应(int 触发坐标X, int 触发坐标Y, int PCindex, string 说明, int 说明参数, float 持续时间, dCard 相关卡牌, List<Vect> 影响区域 = null, 异能提示类型 type = 异能提示类型.有益)
    {
        // The shown duration is 0.1 s shorter than requested, so 1.0 becomes 0.9.
        持续时间 -= 0.1f;
        // Lost-card tips skip all cell flashing and only show the tip.
        if (type != 异能提示类型.失去卡牌)
        {
            if (相关卡牌 != null && 相关卡牌.类型 == 卡牌类型.单位)
            {
                BattleCell thiscell = ClientUISys.CellsGird[触发坐标X, 触发坐标Y];
                // An occupied trigger cell flashes its unit; an empty one flashes with the 可使用
                // state.
                if (当前部署[触发坐标X, 触发坐标Y] != null)
                {

                    thiscell.异能时闪动单位(持续时间, true);
                }
                else
                {
                    thiscell.异能时闪动(持续时间, BattleCell.格子区域状态.可使用);
                }
                // A single-entry area that is the trigger cell itself is emptied so the cell is
                // not flashed again below. This changes the caller's list, which is also passed to
                // the tip.
                if (影响区域 != null && 影响区域.Count == 1)
                {
                    影响区域.RemoveAll(x => x.X == 触发坐标X && x.Y == 触发坐标Y);
                }
            }
            if (影响区域 != null)
            {
                foreach (var item in 影响区域)
                {
                    ClientUISys.CellsGird[item.X, item.Y].异能时闪动单位(持续时间, false);
                    // Harmful effects mark cells with 威胁范围; other effect types use 无.
                    ClientUISys.CellsGird[item.X, item.Y].异能时闪动(持续时间,
                        type == 异能提示类型.有害 ? BattleCell.格子区域状态.威胁范围 : BattleCell.格子区域状态.无);
                }
            }
        }

        // The icon comes from the card, else from the unit on the trigger cell, else none.
        Sprite thiseffIcon = null;
        if (相关卡牌 != null)
        {
            thiseffIcon = DataDB.UseSprite(相关卡牌.图片精灵);
        }
        else if (当前部署[触发坐标X, 触发坐标Y] != null)
        {
            thiseffIcon = DataDB.UseSprite(当前部署[触发坐标X, 触发坐标Y].单位模版.图片精灵);
        }
        if (PCindex == this.ClientUISys.本机玩家编号)
        {
            this.ClientUISys.我方异能提示(string.Format(LanguageTool.GetTextByKey(说明), 说明参数), 持续时间, thiseffIcon, 相关卡牌, new Vect(触发坐标X, 触发坐标Y), 影响区域, type);
        }
        else
        {
            this.ClientUISys.敌方异能提示(string.Format(LanguageTool.GetTextByKey(说明), 说明参数), 持续时间, thiseffIcon, 相关卡牌, new Vect(触发坐标X, 触发坐标Y), 影响区域, type);
        }

    }
    /// <summary>
    /// 客户端提示单位静止异能
    /// </summary>
    /// <param name="x">触发坐标x</param>
    /// <param name="y">触发坐标y</param>
    /// <param name="text">文本</param> 
    ///<param name="结算延迟">结算延迟</param> 
    /// <param name="ps">参数</param> 

    public override void 客户端提示单位静止异能(int x, int y, string text, float 结算延迟, params object[] ps)
    {
        ClientUISys.CellsGird[x, y].PopText(string.Format(LanguageTool.GetTextByKey(text), ps), 结算延迟);
    }

    public override void 客户端提示使用法术(dCard 相关卡牌, playBattleData owenPlayer, int 触发坐标X, int 触发坐标Y, float 持续时间)
    {

        // The card tip is anchored left for the local player's spell and right for the opponent's.
        ClientUISys.ShowCardTip(相关卡牌, owenPlayer == ClientUISys.本地玩家数据 ? Vector3.left : Vector3.right);
        ClientUISys.生产法术提示(相关卡牌, owenPlayer, 触发坐标X, 触发坐标Y);

        // The tip closes after 90% of the duration, so 2 s gives 1.8 s.
        ClientUISys.StartCoroutine(延迟消除法术提示(持续时间 * 0.9f));
    }
    private IEnumerator 延迟消除法术提示(float delay)
    {
        yield return new WaitForSeconds(delay);
        ClientUISys.CloseCardTip();

        yield break;
    }

    public override void 客户端表现烧卡(int pINDEX, int item)
    {
        // item is a card id, resolved to its template for the icon and tip.
        dCard 烧卡目标 = DBtools.GetCardMod(item);
        if (pINDEX == ClientUISys.本机玩家编号)
        {
            this.ClientUISys.我方异能提示(LanguageTool.GetTextByKey("异能提示_我方烧卡"), 1f, DataDB.UseSprite(烧卡目标.图片精灵), 烧卡目标);
        }
        else
        {
            this.ClientUISys.敌方异能提示(LanguageTool.GetTextByKey("异能提示_敌方烧卡"), 1f, DataDB.UseSprite(烧卡目标.图片精灵), 烧卡目标);
        }
    }

    public override void 客户端中心提示(string text, params object[] ps)
    {
        ClientUISys.Pop中心提示(string.Format(LanguageTool.GetTextByKey(text), ps));
    }

    public override void 客户端表现冰封格子(int x, int y, float 延迟)
    {
        ClientUISys.CellsGird[x, y].冰封格子(延迟);
    }

    /// <summary>
    /// The hand card is looked up by GUID in the local or enemy hand, depending on the owner.
    /// </summary>
    public override void 客户端表现暴露卡牌(int seeguid, playBattleData p, float delay)
    {
        if (p == this.ClientUISys.本地玩家数据)
        {
            this.ClientUISys.MyHandCards[seeguid].发现(delay);
        }
        else
        {
            this.ClientUISys.EmHandCards[seeguid].发现(delay);
        }
    }

    public override void 客户端更新手牌费用(playBattleData p, 手牌 item)
    {
        if (p == this.ClientUISys.本地玩家数据)
        {
            this.ClientUISys.MyHandCards[item.GUID].更新法力(item);
        }
        else
        {
            this.ClientUISys.EmHandCards[item.GUID].更新法力(item);
        }
    }
    #endregion

}
