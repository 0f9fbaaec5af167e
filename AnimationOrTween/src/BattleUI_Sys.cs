/*
 * Runs the client side of a two-player card battle on a 6×3 cell grid, both for live matches and
 * for replays of recorded battles. Each frame, Update advances the shared BattleStateClient clock
 * and refreshes the mana text when either player's 剩余法力 changes. It then either applies due replay
 * records (录像推移) or drains server battle messages into handlers such as 确认使用卡牌, 确认取消部署, 确认烧卡 and
 * 发现初始部署. Hand-card widgets sit in MyHandCards and EmHandCards, keyed by card GUID, and must stay
 * in step with each player's CardInHand and 本轮部署方案. 本机玩家编号 selects which State.玩家状态 entry is
 * local, so 初始化玩家信息 or 初始化录像信息 must run before the local and enemy properties are meaningful.
 */
using ixlabex;
using MathNet.Numerics.Random;
using ProtoBuf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BattleUI_Sys : MonoBehaviour
{
    /// <summary>
    /// Hidden in Awake and shown again in 初始化玩家信息 only when both players carry a non-negative 国家
    /// value.
    /// </summary>
    public GameObject[] PVEHides;
    [HideInInspector]
    public Camera Cam;
    public HAND_UI P1Arm, P2Arm;
    public Text ManaNum;
    public Text P1BloodBar, P2BloodBar;
    public Text P1Name, P2Name;
    public Text P1RANK, P2RANK;
    public Image P1国旗, P2国旗;
    public Image P1种族1, P1种族2, P2种族1, P2种族2;
    public Button EndTurnButton, EndTurnButton1;
    public Slider SurButton, Timer;
    public CardInfoBox CardInfobox;
    public BattleStateClient State;

    /// <summary>
    /// Indexed [x, y] with x from 0 to 5 and y from 0 to 2. 发现初始部署 counts columns x &lt; 3 as
    /// player 0's half and x &gt;= 3 as player 1's half when it tallies frozen cells.
    /// </summary>
    public BattleCell[,] CellsGird = new BattleCell[6, 3];
    /// <summary>
    /// Keyed by card GUID. Entries are added with Dictionary.Add, so a repeated GUID throws, and a
    /// missing GUID throws KeyNotFoundException in the indexer lookups used by 失去卡牌, 确认使用卡牌 and
    /// 确认取消部署.
    /// </summary>
    public Dictionary<int, BattleUI_HandCard> MyHandCards = new Dictionary<int, BattleUI_HandCard>();
    public Dictionary<int, BattleUI_HandCard> EmHandCards = new Dictionary<int, BattleUI_HandCard>();

    public Shader Normshader, outlineshader;
    [HideInInspector]
    public int 本机玩家编号;
    public Animator Tuto;

    /// <summary>
    /// Last seen 剩余法力 for players 0 and 1. Update compares against these so 更新法力UI runs only on a
    /// change. Both start at 0, so the first frame with nonzero mana triggers a refresh.
    /// </summary>
    private int[] oldmana = new int[2];
    public GameObject 确认回合结束窗口;

    public GameObject Card_inHand, EnCard_inHand;
    public Transform HandCardsZone, EnHandCardsZone;
    public Transform[] replayHandZone;

    /// <summary>
    /// -1 means no cell is hovered. 切换部署悬停 writes these, and 拖拽部署卡牌 reads them to choose between a
    /// cell request and the no-cell path.
    /// </summary>
    private int 当前部署悬停X = -1, 当前部署悬停Y = -1;

    /// <summary>
    /// Both properties index State.玩家状态 with 本机玩家编号 and 1 minus it, so they are valid only while
    /// 本机玩家编号 is 0 or 1.
    /// </summary>
    public playBattleData 本地玩家数据 { get { return State.玩家状态[本机玩家编号]; } }
    public playBattleData 敌对玩家数据 { get { return State.玩家状态[1 - 本机玩家编号]; } }

    private void Awake()
    {
        foreach (GameObject g in PVEHides)
        { g.SetActive(false); }
        // Without player data the component's object is destroyed and Awake returns early, so
        // State is never created for this instance.
        if (Player.玩家数据 == null)
        {
            Destroy(this.gameObject);
            Cam.gameObject.AddComponent<AudioListener>();
            return;
        }
        // The intro tutorial plays only for accounts with fewer than 5 total challenges and a
        // per-account flag still at its default of 1. The flag is then set to 0, so it plays once.
        // Otherwise the deploy pointer is destroyed, which makes every later `if (部署教学指示)` check
        // false.
        if (Player.玩家数据.总挑战次数 < 5 && PlayerPrefs.GetInt(Global.Account + "NewBattle", 1) == 1) { Tuto.Play("Tuto01"); PlayerPrefs.SetInt(Global.Account + "NewBattle", 0); }
        else
        {
            Destroy(部署教学指示);
        }
        AudioTool.PlayBGM("Battle");
        LoadingUI.SetActive(true);
        // Update dereferences State every frame, so it must be created here before the first
        // Update.
        State = new BattleStateClient(this);

        audioSlider.value = PlayerPrefs.GetFloat("volume", 1f);
        audioTogle.isOn = PlayerPrefs.GetInt("mute", 0) == 0;

        // When the mute toggle is off, volume is forced to 0; otherwise the saved slider value
        // applies.
        AudioListener.volume = audioTogle.isOn ? audioSlider.value : 0f;
        if (BattleStateClient.战斗录像 != null)
        {
            StartCoroutine(loadrep());
        }
        MessageTipControl.Instance.HideLoadingBattle();
    }

    /// <summary>
    /// Yields four frames before applying the static replay record. It then clears that static
    /// field, so a later Awake does not start the same replay again.
    /// </summary>
    private IEnumerator loadrep()
    {
        yield return 0;
        yield return 0;
        yield return 0;
        yield return 0;

        初始化录像信息(BattleStateClient.战斗录像);
        BattleStateClient.战斗录像 = null;
    }

    /// <summary>
    /// 点击了结束回合按钮
    /// </summary>
    void ClickEndTrunBu()
    {
        // Ending the turn is ignored outside the deploy phase and during replays. 使用卡牌(null) drops
        // any selected card first.
        if (State.当前阶段 != 游戏阶段.部署阶段) { return; }
        if (State.录像回放) { return; }
        使用卡牌(null);
        // Ready提示 is hidden while some hand card is still affordable (see 判断是否提示Ready按钮). If such
        // a card exists and nothing is deployed, a confirmation window opens instead of ending the
        // turn.
        if (!Ready提示.activeSelf && 本地玩家数据.本轮部署方案.Count == 0)
        {
            确认回合结束窗口.SetActive(true);
            return;
        }
        Tuto.SetTrigger("Tutoria");
        EndTrun();
    }

    /// <summary>
    /// Sends C2S_结束部署 with payload 1 and shows WaitMask. Update hides WaitMask again when any
    /// battle message arrives.
    /// </summary>
    public void EndTrun()
    {
        使用卡牌(null);
        Network.Instance.Client.SendMsg(MsgType.C2S_结束部署, 1);
        WaitMask.SetActive(true);
    }

    /// <summary>
    /// Records the target row start, enters tutorial mode and starts the explanation sequence at
    /// step 1. NextTutoAtk later highlights cells X, X+1 and X+2 on row Y, so X must be at most 3.
    /// It also stores the TuAtkpc flag for the account.
    /// </summary>
    internal void 开始教学攻击玩家(int X, int Y)
    {
        教学点击MASK.SetActive(true);
        教学攻击玩家X = X;
        教学攻击玩家Y = Y;
        教学中 = true;
        教学攻击玩家说明[0].SetActive(true);
        教学攻击玩家顺序 = 1;
        教学中格子A.异能时闪动(9999, BattleCell.格子区域状态.可使用);
        PlayerPrefs.SetInt(Global.Account + "TuAtkpc", 1);
    }

    /// <summary>
    /// Creates a hand-card widget and registers it by GUID before animating it in. In replay, both
    /// players get the face-up prefab under replayHandZone[Pindex]. Live, the local player gets a
    /// mirrored face-up card in HandCardsZone, and the opponent gets EnCard_inHand at unit scale
    /// and zero local position.
    /// </summary>
    internal void 获得卡牌表现(int Pindex, 手牌 card, BattleState.获得卡牌表现枚举 表现方式, float 延迟 = 0)
    {
        if (State.录像回放)
        {
            var spUI = Instantiate(Card_inHand);
            BattleUI_HandCard cda = spUI.GetComponent<BattleUI_HandCard>();
            spUI.transform.SetParent(replayHandZone[Pindex]);
            spUI.transform.localScale = new Vector3(-1, 1, 1);
            // In replay 本机玩家编号 is forced to 0, so player 0's widgets go to MyHandCards and player
            // 1's to EmHandCards.
            if (Pindex == 0)
                MyHandCards.Add(card.GUID, cda);
            else
                EmHandCards.Add(card.GUID, cda);
            cda.初始化(this, Pindex);
            cda.更新卡牌(card);
            cda.显示出卡牌(表现方式, 延迟);
            return;
        }
        if (Pindex == 本机玩家编号)
        {
            var spUI = Instantiate(Card_inHand);
            BattleUI_HandCard cda = spUI.GetComponent<BattleUI_HandCard>();
            spUI.transform.SetParent(HandCardsZone);
            spUI.transform.localScale = new Vector3(-1, 1, 1);
            MyHandCards.Add(card.GUID, cda);
            cda.初始化(this, Pindex);
            cda.更新卡牌(card);
            cda.显示出卡牌(表现方式, 延迟);
        }
        else
        {
            var spUI = Instantiate(EnCard_inHand);
            BattleUI_HandCard cda = spUI.GetComponent<BattleUI_HandCard>();
            spUI.transform.SetParent(EnHandCardsZone);
            spUI.transform.localScale = Vector3.one;
            spUI.transform.localPosition = Vector3.zero;
            EmHandCards.Add(card.GUID, cda);
            cda.初始化(this, Pindex);
            cda.更新卡牌(card);
            cda.显示出卡牌(表现方式, 延迟);
        }
    }

    internal void 开始我方生命教学()
    {
        教学中 = true;
        Tuto.ResetTrigger("Tutoria");
        Tuto.Play("MeDam");
        PlayerPrefs.SetInt(Global.Account + "TuMeDam", 1);
    }

    internal void 开始敌方生命教学()
    {
        教学中 = true;
        Tuto.ResetTrigger("Tutoria");
        Tuto.Play("EnDam");
        PlayerPrefs.SetInt(Global.Account + "TuEnDam", 1);
    }

    /// <summary>
    /// Runs as a coroutine so that one flying effect per mana point can be spaced out over several
    /// frames.
    /// </summary>
    internal void 表现额外法力(int 所属玩家INDEX, int 额外法力, int x, int y)
    {
        StartCoroutine(manaanim(所属玩家INDEX, 额外法力, x, y));
    }

    IEnumerator manaanim(int 所属玩家INDEX, int 额外法力, int x, int y)
    {
        // One effect per point of |额外法力|, 0.1 s apart. A gain flies from the cell to the owner's
        // mana counter, and a loss flies from the counter to the cell. For -3, three effects leave
        // toward the cell at 0, 0.1 and 0.2 s.
        for (int i = 0; i < Mathf.Abs(额外法力); i++)
        {
            var pos = 所属玩家INDEX == 本机玩家编号 ? ManaNum.transform : EnManaNum.transform;
            var go = Instantiate(额外法力表现特效, pos.parent);
            // The cell end point sits 60 units above the parent of the cell's landpoint.
            if (额外法力 > 0) { go.GetComponent<manafly>().初始化(CellsGird[x, y].landpoint.transform.parent.position + 60 * Vector3.up, pos.position); }
            else { go.GetComponent<manafly>().初始化(pos.position, CellsGird[x, y].landpoint.transform.parent.position + 60 * Vector3.up); }
            yield return new WaitForSeconds(0.1f);
        }
    }

    #region 教学
    public GameObject 教学点击MASK;
    public GameObject[] 教学攻击玩家说明;
    private int 教学攻击玩家顺序, 教学攻击玩家X, 教学攻击玩家Y;
    /// <summary>
    /// Advances the attack-player tutorial on each click, stepping 1 → 2 → 3 → 4 and then back to
    /// 0. Each step swaps which explanation panel is active. At 0, clicks are ignored.
    /// </summary>
    public void NextTutoAtk()
    {
        if (教学攻击玩家顺序 > 0)
        {
            switch (教学攻击玩家顺序)
            {
                case 1:
                    教学攻击玩家顺序++;
                    教学攻击玩家说明[0].SetActive(false);
                    教学攻击玩家说明[1].SetActive(true);
                    for (int i = 0; i < 3; i++) { CellsGird[教学攻击玩家X + i, 教学攻击玩家Y].异能时闪动(9999, BattleCell.格子区域状态.威胁范围); }
                    break;
                case 2:
                    教学攻击玩家顺序++;
                    教学攻击玩家说明[1].SetActive(false);
                    教学攻击玩家说明[2].SetActive(true);
                    // Panels 4 and 5 are placed over the HP and ATK texts of 教学中格子A, pulled 10
                    // units back along z.
                    教学攻击玩家说明[4].transform.position = 教学中格子A.HPtext.transform.position + 10 * Vector3.back;
                    教学攻击玩家说明[5].transform.position = 教学中格子A.ATKtext.transform.position + 10 * Vector3.back;
                    教学攻击玩家说明[4].SetActive(true);
                    教学攻击玩家说明[5].SetActive(true);
                    break;
                case 3:
                    教学攻击玩家顺序++;
                    教学攻击玩家说明[2].SetActive(false);
                    教学攻击玩家说明[3].SetActive(true);
                    break;
                case 4:
                    // The last step resets the sequence to 0, removes the click mask and hands off
                    // to 结束教学, which may move on to a queued second cell.
                    教学攻击玩家顺序 = 0;
                    教学攻击玩家说明[3].SetActive(false);
                    教学点击MASK.SetActive(false);
                    结束教学();
                    break;
            }
        }
    }

    /// <summary>
    /// Waits for the optional delay, then spawns the effect. With a trigger cell, it is parented
    /// under that cell. With a null trigger, it is parented under cell (0,0) only long enough to
    /// set its scale and is then moved under 中心提示位置. In both cases getcardefc receives the card ID
    /// and the 中心提示位置 position.
    /// </summary>
    internal IEnumerator 表现异能产生卡牌(Vect 触发格, int iD, float 延迟)
    {
        if (延迟 > 0) { yield return new WaitForSeconds(延迟); }
        var go= Instantiate(异能产生卡牌表现特效);
        if (触发格 != null) { go.transform.SetParent(CellsGird[触发格.X, 触发格.Y].landpoint.transform.parent); go.transform.localScale = Vector3.one; go.transform.localPosition = Vector3.zero; }
        else { go.transform.SetParent(CellsGird[0, 0].landpoint.transform.parent); go.transform.localScale = Vector3.one;go.transform.SetParent(中心提示位置); go.transform.localPosition = Vector3.zero; }
        go.GetComponent<getcardefc>().初始化(iD, 中心提示位置.position);
    }

    internal void 表现回手卡牌(Transform pa, int iD)
    {
        var go = Instantiate(异能回手卡牌表现特效);
        go.transform.SetParent(pa);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.GetComponent<getcardefc>().初始化(iD, 中心提示位置.position);
    }

    internal void 表现幻像消失(Transform pa, Sprite iD)
    {
        var go = Instantiate(幻像消失表现特效);
        go.transform.SetParent(pa);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.GetComponent<SpriteRenderer>().sprite = iD;
    }

    /// <summary>
    /// Coroutine wrapper: waits only when the delay is positive, then calls the immediate overload
    /// below.
    /// </summary>
    internal IEnumerator 表现克隆卡牌(int x, int y, int iD, float 算出延迟时间)
    {
        if (算出延迟时间 > 0) { yield return new WaitForSeconds(算出延迟时间); }
        表现克隆卡牌(x, y, iD);

    }

    internal void 表现克隆卡牌(int 触发格X, int 触发格Y, int iD)
    {
        var go =Instantiate(克隆卡牌表现特效);
        go.transform.SetParent(CellsGird[触发格X, 触发格Y].landpoint.transform.parent);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.GetComponent<getcardefc>().初始化(iD,中心提示位置.position);
    }

    /// <summary>
    /// Plays the destruction animation for the arm at index v: fistDeadshake on animator layer 1
    /// and Dead on layer 0, plus the destruction sound group.
    /// </summary>
    internal void 拳头毁灭动画(int v)
    {
        ArmAnimator[v].Play("fistDeadshake", 1);
        ArmAnimator[v].Play("Dead", 0);
        SoundSys.播放音效组("毁灭");
    }

    /// <summary>
    /// Works as a two-slot queue. If cell A is set, every cell is first reset to 不可使用. A pending
    /// cell B is then promoted to A and shown as a threat range while tutorial mode stays on. Only
    /// when no B is queued are both cleared and 教学中 turned off.
    /// </summary>
    public void 结束教学()
    {
        if (教学中格子A != null)
        {
            foreach (BattleCell cell in CellsGird)
            {
                cell.切换区域状态(BattleCell.格子区域状态.不可使用);
            }
        }
        if (教学中格子B != null)
        {
            教学中格子B.切换区域状态(BattleCell.格子区域状态.威胁范围);
            教学中格子A = 教学中格子B;
            教学中格子B = null;
        }
        else
        {
            if (教学中格子A) { 教学中格子A.切换区域状态(BattleCell.格子区域状态.不可使用); }
            教学中格子A = null;
            教学中格子B = null;
            教学中 = false;
        }
    }
    internal BattleCell 教学中格子A;
    internal BattleCell 教学中格子B;
    /// <summary>
    /// While true, Update only accumulates 教学时间 and returns. The battle clock, mana refresh and
    /// network reading all pause.
    /// </summary>
    internal bool 教学中;
    #endregion
    public GameObject 额外法力表现特效;
    public GameObject 异能产生卡牌表现特效;
    public GameObject 异能回手卡牌表现特效;
    public GameObject 幻像消失表现特效;
    public GameObject 克隆卡牌表现特效;
    public GameObject 克隆单位表现特效;
    public GameObject[] 录像已准备提示;
    public GameObject 对方思考中提示;
    /// <summary>
    /// Time spent paused in tutorial mode. The next clock tick adds it, capped at 1 s, and then
    /// resets it. After a 5 s tutorial the next tick advances deltaTime + 1.
    /// </summary>
    private float 教学时间;

    private void Update()
    {
        if (教学中) { 教学时间 += Time.deltaTime; return; }
        if (State.录像回放)
        {
            // A paused replay, or one that has reached the battle-end phase, stops advancing the
            // clock entirely.
            if (暂停录像) return;
            if (State.当前阶段 == 游戏阶段.战斗结束阶段) { return; }
        }
        // Decays the shared center-tip delay that Pop中心提示 adds to.
        提示间隔 -= Time.deltaTime;
        State.经过时间(Time.deltaTime + Math.Min(1, 教学时间));
        教学时间 = 0;
        if (oldmana[0] != State.玩家状态[0].剩余法力 || oldmana[1] != State.玩家状态[1].剩余法力)
        {
            oldmana[1] = State.玩家状态[1].剩余法力;
            oldmana[0] = State.玩家状态[0].剩余法力;
            更新法力UI(true);
        }
        // In replay, the network is never read. This branch updates round, time and mana texts,
        // applies due records and shows each player's ready marker, then returns.
        if (State.录像回放)
        {
            replaytime.text = string.Format("录像回放中: 第{0}回合{1}{2:f1}s", State.回合数, System.Environment.NewLine, State.回合经过时间);
            repmana[0].text = string.Format("{0}", State.玩家状态[0].剩余法力);
            repmana[1].text = string.Format("{0}", State.玩家状态[1].剩余法力);
            录像推移();
            录像已准备提示[0].SetActive(State.玩家状态[0].结束部署);
            录像已准备提示[1].SetActive(State.玩家状态[1].结束部署);
            return;
        }
        // During 流程控制中, network messages are not read at all.
        if (State.当前阶段 == 游戏阶段.流程控制中) { return; }
        对方思考中提示.SetActive(State.当前阶段 == 游戏阶段.己方结束部署等待对手阶段);
        MsgType msgtype = 0;
        bool NewMsg = false;
        // Reads messages until RecvBattleMsg reports none. Any received message hides WaitMask,
        // which releases the wait shown after each request.
        MemoryStream mb = Network.RecvBattleMsg(out msgtype, out NewMsg);
        while (NewMsg)
        {
            WaitMask.SetActive(false);
            switch (msgtype)
            {
                // A zero message type ends Update for this frame without reading further.
                case 0:
                    return;
                //掉线
                case MsgType.S2C_掉线测试:
                    break;
                // m1 carries the local seat index and m2 the player info. The order is swapped
                // here to match 初始化玩家信息(pcd, index).
                case MsgType.S2C_双方都已进入房间_战斗开始:
                    {
                        if (mb == null) break;
                        var data = Serializer.Deserialize<ProtoMsg<int, 玩家状态>>(mb);
                        初始化玩家信息(data.m2, data.m1);
                    }
                    break;
                case MsgType.S2C_确认烧卡:
                    {
                        if (mb == null) break;
                        var data = Serializer.Deserialize<int>(mb);
                        确认烧卡(data);
                    }
                    break;
                case MsgType.S2C_确认使用卡牌:
                    {
                        if (mb == null) break;
                        var data = Serializer.Deserialize<卡牌使用方案>(mb);
                        确认使用卡牌(data);
                    }
                    break;
                case MsgType.S2C_确认取消部署:
                    {
                        if (mb == null) break;
                        var data = Serializer.Deserialize<卡牌使用方案>(mb);
                        确认取消部署(data);
                    }
                    break;
                case MsgType.S2C_部署阶段15秒倒计时开始:
                    {
                        var data = Serializer.Deserialize<int>(mb);
                        部署阶段15秒倒计时开始(data);
                    }
                    break;
                case MsgType.S2C_部署阶段结束:
                    {
                        var data = Serializer.Deserialize<回合部署记录>(mb);
                        State.收到部署记录(data);
                    }
                    break;
                // Hides the loading screen 0.4 s later, while the board is rebuilt from the
                // snapshot immediately.
                case MsgType.S2C_初始部署通知:
                    {
                        if (mb == null) break;
                        var data = Serializer.Deserialize<战场状态>(mb);
                        StartCoroutine(LoadingOver());
                        发现初始部署(data);
                    }
                    break;
                // A loss sets the battle-end phase, the 已失败 flag and the end reason. If the phase
                // was the main menu, the battle is exited first.
                case MsgType.S2C_游戏失败:
                    {
                        if (State.当前阶段 == 游戏阶段.主菜单)
                        { 返回菜单(); }
                        SurButton.gameObject.SetActive(false);
                        State.当前阶段 = 游戏阶段.战斗结束阶段;
                        已失败 = true;
                        结束原因 = Serializer.Deserialize<BattleState.游戏结束原因>(mb);
                    }
                    break;
                case MsgType.S2C_游戏获胜:
                    {
                        SurButton.gameObject.SetActive(false);
                        if (State.当前阶段 == 游戏阶段.主菜单)
                        { 返回菜单(); }
                        State.当前阶段 = 游戏阶段.战斗结束阶段;
                        已获胜 = true;
                        结束原因 = Serializer.Deserialize<BattleState.游戏结束原因>(mb);
                    }
                    break;
                // This message type also arrives on the receive side. It moves the local player
                // into the waiting-for-opponent phase and hides the end-turn button.
                case MsgType.C2S_结束部署:
                    {
                        State.当前阶段 = 游戏阶段.己方结束部署等待对手阶段;
                        EndTurnButton.gameObject.SetActive(false);
                    }
                    break;
            }
            mb = Network.RecvBattleMsg(out msgtype, out NewMsg);
        }
    }

    /// <summary>
    /// Picks the friendly or enemy prefab by comparing the owner with the local player data by
    /// reference. The tip is parented on the cell's landpoint.
    /// </summary>
    internal void 生产法术提示(dCard 相关卡牌, playBattleData owenPlayer, int 触发坐标X, int 触发坐标Y)
    {
        var go = Instantiate(owenPlayer == 本地玩家数据 ? 我方法术提示预制件 : 敌方法术提示预制件);
        go.transform.SetParent(CellsGird[触发坐标X, 触发坐标Y].landpoint.transform);
        // Keeps only the sign of the prefab's x scale, so a prefab at -2 becomes -1 and one at 3
        // becomes 1.
        go.transform.localScale = new Vector3(Math.Sign(go.transform.localScale.x) * 1f, 1, 1);
        go.transform.localPosition = Vector3.zero;
        go.GetComponent<spellTip>().初始化法术提示(相关卡牌 as dCard_Other);
    }

    /// <summary>
    /// Index of the next record in 操作记录表 to apply during replay. RepNext, RepBack and RepRest reset
    /// it to 0 and let 录像推移 skip forward.
    /// </summary>
    int nextmove = 0;

    /// <summary>
    /// Walks the record list from nextmove. Records from earlier rounds are skipped. A record from
    /// a later round, or from the current round but later than the round clock, stops the walk. For
    /// round 2 at 3.0 s with records (2, 1.0), (2, 2.5), (2, 4.0), the first two are applied and
    /// nextmove stops on the third.
    /// </summary>
    private void 录像推移()
    {
        // Nothing is applied once the round counter has reached the number of recorded round
        // snapshots.
        if (State.回合数 >= State.录像存档.每回合初始状态.Count) { return; }
        if (nextmove >= State.录像存档.操作记录表.Count) return;
        while (nextmove < State.录像存档.操作记录表.Count)
        {
            var tp = State.录像存档.操作记录表[nextmove];
            if (tp.操作回合 < State.回合数)
                nextmove++;
            else if (tp.操作回合 > State.回合数)
                return;
            else
            {
                if (tp.操作时间 > State.回合经过时间)
                    return;
                switch (tp.类型)
                {
                    case 玩家操作记录类型.使用卡牌:
                        // In replay, player 1 is always the enemy side, so 操作玩家 == 1 selects
                        // EmHandCards and the enemy data.
                        确认使用卡牌(tp.方案, tp.操作玩家 == 1);
                        break;
                    case 玩家操作记录类型.取消使用卡牌:
                        确认取消部署(tp.方案, tp.操作玩家 == 1);
                        break;
                    case 玩家操作记录类型.烧卡:
                        确认烧卡(tp.方案.卡牌guID, tp.操作玩家 == 1);
                        break;
                    case 玩家操作记录类型.部署结束:
                        State.玩家状态[tp.操作玩家].结束部署 = true;
                        break;
                    case 玩家操作记录类型.部署阶段结束:
                        // For this record type, the 操作玩家 field is used as the seed for State.RD
                        // before the deploy phase is ended.
                        State.RD = new MersenneTwister(tp.操作玩家);
                        部署阶段结束();
                        break;
                    case 玩家操作记录类型.投降:
                        State.客户端中心提示("{0}投降了。", State.玩家状态[tp.操作玩家].名称);
                        State.当前阶段 = 游戏阶段.战斗结束阶段;
                        拳头毁灭动画(tp.操作玩家);
                        break;
                }
                // Only records that were applied or skipped advance the index. A return leaves
                // nextmove on the record that is not yet due.
                nextmove++;
            }
        }
    }

    IEnumerator LoadingOver()
    {
        yield return new WaitForSeconds(0.4f);
        LoadingUI.SetActive(false);
    }

    public void 更新玩家血条()
    {
        P1BloodBar.text = this.本地玩家数据.生命.ToString();
        P2BloodBar.text = 敌对玩家数据.生命.ToString();
    }

    /// <summary>
    /// Removes the widget from the owner's dictionary, then hides it with the chosen style and
    /// delay. An unknown GUID throws KeyNotFoundException. The player's CardInHand is not changed
    /// here.
    /// </summary>
    internal void 失去卡牌(int GUID, int pindex, BattleState.失去卡牌表现枚举 表现方式, float 延迟)
    {
        BattleUI_HandCard 目标卡牌 = null;
        if (pindex == 本机玩家编号)
        {
            目标卡牌 = MyHandCards[GUID];
            MyHandCards.Remove(GUID);           
        }
        else
        {
            目标卡牌 = EmHandCards[GUID];
            EmHandCards.Remove(GUID);
        }
        目标卡牌.隐藏卡牌(表现方式, 延迟);

    }

    public GameObject LoadingUI;
    public Text replaytime;

    /// <summary>
    /// Switches to 流程控制中, which stops Update from reading messages, resets the phase clock and
    /// plays destruction on ArmAnimator[1]. A reason-specific tip follows. After 2 s the win screen
    /// opens with text for the reason.
    /// </summary>
    internal IEnumerator 获胜()
    {
        设置界面.SetActive(false);
        State.当前阶段 = 游戏阶段.流程控制中;
        State.阶段经过时间 = 0;
        拳头毁灭动画(1);
        switch (结束原因)
        {
            case BattleState.游戏结束原因.玩家投降:
                // The tip cell column is 4 - 3 × 本机玩家编号, which is column 4 for seat 0 and column 1
                // for seat 1, on row 1.
                CellsGird[4 - 本机玩家编号 * 3, 1].PopText(string.Format(LanguageTool.GetTextByKey("对手投降!")), 0);
                break;
            case BattleState.游戏结束原因.回合数平局随机胜负:
                Pop中心提示(LanguageTool.GetTextByKey("最终回合生命相同，猜硬币正面获胜"));
                break;
            case BattleState.游戏结束原因.回合数上限:
                Pop中心提示(LanguageTool.GetTextByKey("最终回合,生命高的玩家获胜"));
                break;
            case BattleState.游戏结束原因.平局随机胜负:
                Pop中心提示(LanguageTool.GetTextByKey("平局，猜硬币正面获胜"));
                break;
        }
        yield return new WaitForSeconds(2);
        SoundSys.播放音效组("胜利");
        获胜画面.SetActive(true);
        switch (结束原因)
        {
            case BattleState.游戏结束原因.对方掉线:
                获胜画面文本.text = "对手掉线了，你获得了胜利。"; break;
            case BattleState.游戏结束原因.玩家投降:
                获胜画面文本.text = "对手投降了，你获得了胜利！"; break;
            case BattleState.游戏结束原因.回合数平局随机胜负:
                获胜画面文本.text = LanguageTool.GetTextByKey("最终回合生命相同，猜硬币正面获胜"); break;
            case BattleState.游戏结束原因.回合数上限:
                获胜画面文本.text = LanguageTool.GetTextByKey("最终回合,生命高的玩家获胜"); break;
            case BattleState.游戏结束原因.平局随机胜负:
                获胜画面文本.text = LanguageTool.GetTextByKey("平局，猜硬币正面获胜"); break;
        }
    }

    /// <summary>
    /// Mirrors 获胜 with the destruction animation on ArmAnimator[0]. The failure screen gets no
    /// reason text.
    /// </summary>
    internal IEnumerator 失败()
    {
        设置界面.SetActive(false);
        State.当前阶段 = 游戏阶段.流程控制中;
        State.阶段经过时间 = 0;
        拳头毁灭动画(0);
        switch (结束原因)
        {
            case BattleState.游戏结束原因.回合数平局随机胜负:
                Pop中心提示(LanguageTool.GetTextByKey("最终回合生命相同，猜硬币正面获胜"));
                break;
            case BattleState.游戏结束原因.回合数上限:
                Pop中心提示(LanguageTool.GetTextByKey("最终回合,生命高的玩家获胜"));
                break;
            case BattleState.游戏结束原因.平局随机胜负:
                Pop中心提示(LanguageTool.GetTextByKey("平局，猜硬币正面获胜"));
                break;
        }
        yield return new WaitForSeconds(2);
        SoundSys.播放音效组("失败");
        失败画面.SetActive(true);
    }

    internal void CloseCardTip()
    {
        CardInfobox.关闭();
    }

    internal void ShowCardTip(dCard 卡牌, Vector3 查询位置, 战场单位 UT = null)
    {
        CardInfobox.开启(卡牌, 查询位置, UT);
    }

    /// <summary>
    /// Rebuilds the whole board from a snapshot. Live play uses it for the initial deployment
    /// message, and replay uses it to load any round. The board must be cleared before hands are
    /// rebuilt, because clearing cancels placements through the old widgets and then empties both
    /// widget dictionaries. Reconnect data is applied after the hands, because it looks up widgets
    /// in MyHandCards.
    /// </summary>
    internal void 发现初始部署(战场状态 bsd)
    {
        // Each library is copied into a new list, with a null library becoming empty, so later
        // draws do not modify the snapshot's lists.
        本地玩家数据.CardInLib = new List<int>((本机玩家编号 == 0 ? bsd.p0Lib : bsd.p1Lib) ?? new List<int>());
        敌对玩家数据.CardInLib = new List<int>((本机玩家编号 == 0 ? bsd.p1Lib : bsd.p0Lib) ?? new List<int>());
        本地玩家数据.结束部署 = false;
        敌对玩家数据.结束部署 = false;
        本地玩家数据.Deck = 本机玩家编号 == 0 ? bsd.p0Deck : bsd.p1Deck;
        敌对玩家数据.Deck = 本机玩家编号 == 0 ? bsd.p1Deck : bsd.p0Deck;
        // The random generator is reseeded from the snapshot, so later random outcomes follow the
        // snapshot's seed.
        State.RD = new MersenneTwister(bsd.Seed);
        var myhand = 本机玩家编号 == 0 ? bsd.p0Hand : bsd.p1Hand;
        var enhand = 本机玩家编号 == 0 ? bsd.p1Hand : bsd.p0Hand;
        ArmAnimator[0].SetBool("撞击中", false);
        ArmAnimator[1].SetBool("撞击中", false);
        ArmAnimator[1].Play("nom", 1);
        ArmAnimator[1].Play("我方", 0);
        ArmAnimator[0].Play("nom", 1);
        ArmAnimator[0].Play("我方", 0);
        清空战场();
        初始化手牌(myhand, enhand);
        State.回合数 = bsd.回合数;
        State.收到最后回合数 = bsd.回合数;
        State.卡牌流水号 = bsd.卡牌流水号;
        // 本轮法力 and 剩余法力 both start at the snapshot mana. Reconnect data may then overwrite 剩余法力.
        本地玩家数据.本轮法力 = 本机玩家编号 == 0 ? bsd.p0mana : bsd.p1mana;
        敌对玩家数据.本轮法力 = 本机玩家编号 == 0 ? bsd.p1mana : bsd.p0mana;
        本地玩家数据.剩余法力 = 本机玩家编号 == 0 ? bsd.p0mana : bsd.p1mana;
        敌对玩家数据.剩余法力 = 本机玩家编号 == 0 ? bsd.p1mana : bsd.p0mana;
        本地玩家数据.生命 = 本机玩家编号 == 0 ? bsd.p0Life : bsd.p1Life;
        敌对玩家数据.生命 = 本机玩家编号 == 0 ? bsd.p1Life : bsd.p0Life;
        if (bsd.重连信息 != null)
        {
            重连初始化战场(bsd);
        }
        State.当前阶段 = bsd.阶段;
        // A snapshot taken at battle start resets the phase clock and runs the battle-start
        // handler right away.
        if (bsd.阶段 == 游戏阶段.战斗开始阶段)
        {
            State.阶段经过时间 = 0;
            State.战斗开始阶段处理();
        }
        重生产单位(bsd.战场中单位);
        // Cell states are stored row-major, with index = y × 6 + x, so (4, 1) reads entry 10.
        // Frozen counts are rebuilt from zero, in total and per half.
        if (bsd.格子状态 != null)
        {
            int num = 0;
            State.冰封格数 = 0;
            State.双方冰封格数[0] = 0;
            State.双方冰封格数[1] = 0;
            for (int y = 0; y < 3; y++)
            {
                for (int x = 0; x < 6; x++)
                {
                    State.格子状态[x, y] = bsd.格子状态[num];
                    if (State.格子状态[x, y] == 格子状态枚举.冰封)
                    {
                        State.冰封格数 += 1;
                        State.双方冰封格数[x < 3 ? 0 : 1] += 1;
                    }
                    num++;
                    CellsGird[x, y].冰封格子(0, State.格子状态[x, y] == 格子状态枚举.冰封);
                }
            }
        }
        更新玩家血条();
    }

    /// <summary>
    /// Attaches each card's template, adds it to the owner's CardInHand (a duplicate GUID throws),
    /// and creates its widget with the direct-appear style and delay -1. A null list is skipped.
    /// </summary>
    private void 初始化手牌(List<手牌> myhand, List<手牌> enhand)
    {
        if (myhand != null)
        {
            foreach (var card in myhand)
            {
                card.模板 = DBtools.GetCardMod(card.ID);
                本地玩家数据.CardInHand.Add(card.GUID, card);
                获得卡牌表现(本机玩家编号, card, BattleState.获得卡牌表现枚举.直接出现, -1);
            }
        }
        if (enhand != null)
        {
            foreach (var card in enhand)
            {
                card.模板 = DBtools.GetCardMod(card.ID);
                敌对玩家数据.CardInHand.Add(card.GUID, card);
                获得卡牌表现(1 - 本机玩家编号, card, BattleState.获得卡牌表现枚举.直接出现, -1);
            }
        }
    }

    /// <summary>
    /// Restores mana from reconnect data and captures 本轮最大法力 before the burn and deployment
    /// adjustments. With 5 mana, one burned card and deployed costs 2 and 3, the result is 本轮最大法力 =
    /// 5 and 剩余法力 = 5 + 1 - 2 - 3 = 1.
    /// </summary>
    private void 重连初始化战场(战场状态 bsd)
    {
        ///法力同步
        State.玩家状态[1].剩余法力 = bsd.重连信息.p1Mana;
        State.玩家状态[0].剩余法力 = bsd.重连信息.p0Mana; ;
        本轮最大法力 = 本地玩家数据.剩余法力;
        ///烧卡同步
        if (bsd.重连信息.本轮烧卡 != null)
        {
            本地玩家数据.剩余法力++;
            本地玩家数据.本轮烧卡 = bsd.重连信息.本轮烧卡;
        }
        ///部署卡片同步
        if (bsd.重连信息.本轮部署 != null)
        {
            本地玩家数据.本轮部署方案 = bsd.重连信息.本轮部署;
            foreach (var rep in bsd.重连信息.本轮部署)
            {
                // Each deployed GUID must still have a widget in MyHandCards, or the indexer
                // throws.
                var nca = MyHandCards[rep.卡牌guID];
                var card = nca.Cardmod;
                本地玩家数据.剩余法力 -= nca.Card.实际费用;
                CellsGird[rep.位置X, rep.位置Y].生成部署卡牌UI(nca);
                nca.已部署 = CellsGird[rep.位置X, rep.位置Y];
            }
        }
        EndTurnButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Respawns each unit with no delay. Buffs added at spawn are processed through 操作BUFF with
    /// false, iterating over a ToArray copy so the list can change inside the loop. Saved buffs and
    /// triggered effects are then applied. Life is written last, so the saved value is the one that
    /// stands before the display refresh.
    /// </summary>
    private void 重生产单位(List<战场单位原数据> 战场中单位表)
    {
        if (战场中单位表 != null)
        {
            for (int j = 0; j < 战场中单位表.Count; j++)
            {
                var w = 战场中单位表[j];
                var unit = State.生成战场单位(w.ID, w.X, w.Y, 0);
                if (unit.Buff列表.Count > 0)
                {
                    foreach (var buff in unit.Buff列表.ToArray())
                    {
                        State.操作BUFF(unit, buff, 0, false);
                    }
                }
                if (w.Buffs != null)
                {
                    foreach (var buff in w.Buffs)
                    {
                        State.操作BUFF(unit, buff, 0);
                    }
                }
                if (w.TEs != null)
                    unit.已触发效应 = w.TEs;
                unit.数据.生命 = w.生命;
                State.更新单位显示(unit, 0);
            }
        }
    }


    /// <summary>
    /// Deselects, destroys every trigger-tip child in both areas, cancels placed previews, destroys
    /// hand widgets, then removes every non-null unit from 当前部署 with no leave animation.
    /// </summary>
    private void 清空战场()
    {
        使用卡牌(null);

        foreach (Transform spell in 我方触发效果说明区域)
        {
            Destroy(spell.gameObject);
        }
        foreach (Transform spell in 敌方触发效果说明区域)
        {
            Destroy(spell.gameObject);
        }

        取消之前部署();
        删除所有卡牌();
        foreach (战场单位 i in State.当前部署)
        {
            if (i == null) { continue; }
            else State.单位离场(i, BattleState.单位离场表现枚举.无);
        }
    }

    /// <summary>
    /// Clears both players' CardInHand, hides every widget instantly and empties both widget
    /// dictionaries.
    /// </summary>
    private void 删除所有卡牌()
    {
        本地玩家数据.CardInHand.Clear();
        敌对玩家数据.CardInHand.Clear();
        foreach (var card in MyHandCards)
        {
            card.Value.隐藏卡牌(BattleState.失去卡牌表现枚举.瞬间, 0);
        }
        MyHandCards.Clear();
        foreach (var card in EmHandCards)
        {
            card.Value.隐藏卡牌(BattleState.失去卡牌表现枚举.瞬间, 0);
        }
        EmHandCards.Clear();
    }

    /// <summary>
    /// Removes preview UIs for the local plan entries whose widget still exists, then clears the
    /// plan. Enemy plans are placed on the grid, and therefore undone, only in replay.
    /// </summary>
    private void 取消之前部署()
    {
        for (int i = 0; i < 本地玩家数据.本轮部署方案.Count; i++)
        {
            var s = 本地玩家数据.本轮部署方案[i];
            if (MyHandCards.ContainsKey(s.卡牌guID))
            {
                var o = MyHandCards[s.卡牌guID];
                CellsGird[s.位置X, s.位置Y].取消部署(o);
            }
        }
        本地玩家数据.本轮部署方案.Clear();
        if (State.录像回放)
        {
            for (int i = 0; i < 敌对玩家数据.本轮部署方案.Count; i++)
            {
                var s = 敌对玩家数据.本轮部署方案[i];
                if (EmHandCards.ContainsKey(s.卡牌guID))
                {
                    var o = EmHandCards[s.卡牌guID];
                    CellsGird[s.位置X, s.位置Y].取消部署(o);
                }
            }
            敌对玩家数据.本轮部署方案.Clear();
        }
    }

    /// <summary>
    /// Handles a card drop. Outside the deploy phase, or with no selection, it does nothing. With
    /// no hovered cell, a card that is already deployed sends a use request carrying the negative
    /// hover coordinates. A drop in the burn zone sends a burn request with the GUID and round.
    /// Either path ends by deselecting.
    /// </summary>
    internal void 拖拽部署卡牌(BattleUI_HandCard handui)
    {
        if (State.当前阶段 != 游戏阶段.部署阶段) return;
        if (当前使用卡牌 == null || handui == null) return;
        if (当前部署悬停X < 0 || 当前部署悬停Y < 0)
        {
            if (handui.已部署)
            {
                Network.Instance.Client.SendMsg(MsgType.C2S_使用卡牌, new 卡牌使用方案(当前使用卡牌.Cardmod.ID, handui.CARDGUID, State.回合数, 当前部署悬停X, 当前部署悬停Y, 当前使用卡牌.Cardmod.类型 == 卡牌类型.单位));
                WaitMask.SetActive(true);
            }
            if (拖入燃烧区域)
            {
                Network.Instance.Client.SendMsg(MsgType.C2S_申请烧卡, new ProtoMsg<int, int>(当前使用卡牌.CARDGUID, State.回合数));
                WaitMask.SetActive(true);
            }
            使用卡牌(null);
            return;
        }
        // Only a card not yet deployed is checked against remaining mana. A redeployed card's cost
        // was already deducted when it was confirmed.
        if (handui.已部署 == null)
        {
            var iscansave = handui.Card.实际费用 > 本地玩家数据.剩余法力;
            if (iscansave)
            {
                ManaNum.StartCoroutine(提示MANA变更(Color.red));
                Pop中心提示("法力不足，无法使用。");
                使用卡牌(null);
                return;
            }
        }
        if (部署教学指示)
        {
            Destroy(部署教学指示);
            Tuto.SetTrigger("Tutoria");
        }
        申请部署卡牌(当前使用卡牌, 当前部署悬停X, 当前部署悬停Y);
    }

    internal void 申请部署卡牌(BattleUI_HandCard 当前使用卡牌, int 全局X, int 全局Y)
    {
        if (部署教学指示 && 全局X >= 0 && 全局Y >= 0) { Destroy(部署教学指示); Tuto.SetTrigger("Tutoria"); }
        // A request is sent only when the card is already deployed or a cell was chosen (X >= 0).
        // A fresh card with no cell sends nothing.
        if (当前使用卡牌.已部署 || 全局X >= 0)
        {
            Network.Instance.Client.SendMsg(MsgType.C2S_使用卡牌, new 卡牌使用方案(当前使用卡牌.Cardmod.ID, 当前使用卡牌.CARDGUID, State.回合数, 全局X, 全局Y, 当前使用卡牌.Cardmod.类型 == 卡牌类型.单位));
            WaitMask.SetActive(true);
        }
        使用卡牌(null);
    }

    /// <summary>
    /// Leaving a cell clears the hover only if it is the remembered cell, so a late exit from an
    /// old cell cannot erase a newer hover. A selected support card removes its preview from the
    /// exited cell in either case. Re-entering the same cell does nothing. Otherwise the hover is
    /// recorded and, with a card selected, a unit preview or card preview is shown along with the
    /// threat area.
    /// </summary>
    internal void 切换部署悬停(int x, int y, bool 进入)
    {
        if (!进入)  //离开时
        {
            if (当前部署悬停X == x && 当前部署悬停Y == y) //是最近悬停的区域
            {
                当前部署悬停X = -1;
                当前部署悬停Y = -1;
                清除威胁范围显示();
                if (当前使用卡牌 != null)
                {
                    当前使用卡牌.切换悬停格子状态(false);
                }
            }
            if (当前使用卡牌 != null && 当前使用卡牌.Cardmod.类型 == 卡牌类型.辅助)
                CellsGird[x, y].取消部署(当前使用卡牌);
            return;
        }
        if (当前部署悬停X == x && 当前部署悬停Y == y) return;
        当前部署悬停X = x; 当前部署悬停Y = y;
        if (当前使用卡牌 == null) { return; }
        当前使用卡牌.切换悬停格子状态(true);
        if (当前使用卡牌.Cardmod.类型 == 卡牌类型.单位)
        {
            CellsGird[x, y].切换显示已部署单位();
        }
        else
        {
            CellsGird[x, y].生成部署卡牌UI(当前使用卡牌);
        }
        显示卡牌威胁区域(x, y, 当前使用卡牌.Cardmod, 本机玩家编号);
    }
    internal void 清除威胁范围显示()
    {
        foreach (var cell in CellsGird)
        {
            cell.清除威胁范围显示();
        }
    }

    /// <summary>
    /// Every cell evaluates the card's threat shape from the origin (X, Y) itself. A null card
    /// template shows nothing.
    /// </summary>
    internal void 显示卡牌威胁区域(int X, int Y, dCard cardmod, int 卡牌所属玩家index)
    {
        if (cardmod == null) return;
        foreach (var cell in CellsGird)
        {
            cell.显示威胁范围(X, Y, cardmod, 卡牌所属玩家index);
        }
    }

    /// <summary>
    /// Central select/deselect. Passing null clears the selection. The burn zone is shown only with
    /// a card selected and the deploy pointer gone. The selected widget is raised and all others
    /// are reset. If the selected card is already placed, its cell is marked as being redeployed.
    /// Both arms then update their usable areas.
    /// </summary>
    internal void 使用卡牌(BattleUI_HandCard battleUI_HandCard)
    {
        烧卡提示.SetBool("In", false);
        BurnZone.SetActive(battleUI_HandCard != null && !部署教学指示);
        拖入燃烧区域 = false;
        当前使用卡牌 = battleUI_HandCard;
        清除威胁范围显示();
        foreach (var item in MyHandCards.Values)
        {
            if (item != battleUI_HandCard)
            {
                item.取消使用();
            }
            else
            {
                item.突出卡牌();
            }
        }
        if (当前使用卡牌 != null && 当前使用卡牌.已部署 != null) 当前使用卡牌.已部署.重部署该格单位中 = true;
        P1Arm.显示卡牌可用区域(当前使用卡牌);
        P2Arm.显示卡牌可用区域(当前使用卡牌);
    }

    [HideInInspector]
    public BattleUI_HandCard 当前使用卡牌;

    /// <summary>
    /// Appends each enemy plan and deducts its cost through the enemy's CardInHand, which throws on
    /// an unknown GUID. A null list is ignored.
    /// </summary>
    internal void 发现对方部署(List<卡牌使用方案> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; i++)
        {
            敌对玩家数据.本轮部署方案.Add(list[i]);
            敌对玩家数据.剩余法力 -= 敌对玩家数据.CardInHand[list[i].卡牌guID].实际费用;
        }
    }

    /// <summary>
    /// Ends deployment locally: deselects, destroys both trigger-tip lists, hides the clouds,
    /// announces the battle, moves to 对垒开始阶段 with a fresh phase clock, and hides the timer and
    /// end-turn button.
    /// </summary>
    internal void 部署阶段结束()
    {
        使用卡牌(null);
        foreach (Transform spell in 我方触发效果说明区域)
        {
            Destroy(spell.gameObject);
        }
        foreach (Transform spell in 敌方触发效果说明区域)
        {
            Destroy(spell.gameObject);
        }
        云层控制.SetBool("HIDE", true);
        Pop公告("双方部署结束，战斗开始");
        State.当前阶段 = 游戏阶段.对垒开始阶段;
        State.阶段经过时间 = 0;
        Timer.gameObject.SetActive(false);
        EndTurnButton.gameObject.SetActive(false);
    }

    internal void 部署阶段15秒倒计时开始(int time)
    {
        State.部署剩余时间 = time;
        // 15.1 lets a reported 15 pass the float comparison. A value of 20 shows neither banner
        // nor timer, while 15 shows both.
        if (State.部署剩余时间 <= 15.1f) { Pop公告(string.Format(LanguageTool.GetTextByKey("部署时间还剩{0}秒！"), time)); }
        Timer.gameObject.SetActive((State.部署剩余时间 <= 15.1f));
    }

    /// <summary>
    /// Deducts the card's 实际费用 from the acting side and appends a copy of the plan that takes its
    /// ID from the widget's template. It then places the preview, links the widget to that cell and
    /// re-evaluates the Ready hint.
    /// </summary>
    internal void 确认使用卡牌(卡牌使用方案 卡牌使用方案, bool 对手使用 = false)
    {
        var o = 对手使用 ? EmHandCards[卡牌使用方案.卡牌guID] : MyHandCards[卡牌使用方案.卡牌guID];
        var card = o.Cardmod;
        if (对手使用)
        {
            敌对玩家数据.剩余法力 -= o.Card.实际费用;
            敌对玩家数据.本轮部署方案.Add(new 卡牌使用方案(card.ID, 卡牌使用方案.卡牌guID, 卡牌使用方案.使用回合, 卡牌使用方案.位置X, 卡牌使用方案.位置Y, 卡牌使用方案.单位类型));
        }
        else
        {
            本地玩家数据.剩余法力 -= o.Card.实际费用;
            本地玩家数据.本轮部署方案.Add(new 卡牌使用方案(card.ID, 卡牌使用方案.卡牌guID, 卡牌使用方案.使用回合, 卡牌使用方案.位置X, 卡牌使用方案.位置Y, 卡牌使用方案.单位类型));
        }
        CellsGird[卡牌使用方案.位置X, 卡牌使用方案.位置Y].生成部署卡牌UI(o);
        o.已部署 = CellsGird[卡牌使用方案.位置X, 卡牌使用方案.位置Y];
        判断是否提示Ready按钮();
    }

    /// <summary>
    /// Reverses 确认使用卡牌: unlinks the widget, removes every plan entry with that GUID, refunds the
    /// cost and removes the cell preview.
    /// </summary>
    internal void 确认取消部署(卡牌使用方案 部署方案, bool 对手使用 = false)
    {
        var hand = 对手使用 ? EmHandCards[部署方案.卡牌guID] : MyHandCards[部署方案.卡牌guID];
        hand.已部署 = null;
        if (对手使用)
        {
            敌对玩家数据.本轮部署方案.RemoveAll(x => x.卡牌guID == 部署方案.卡牌guID);
            敌对玩家数据.剩余法力 += hand.Card.实际费用;
        }
        else
        {
            本地玩家数据.本轮部署方案.RemoveAll(x => x.卡牌guID == 部署方案.卡牌guID);
            本地玩家数据.剩余法力 += hand.Card.实际费用;
        }
        CellsGird[部署方案.位置X, 部署方案.位置Y].取消部署(hand);
        判断是否提示Ready按钮();
    }

    /// <summary>
    /// Only the local seat outside replay is animated. A mana value above the previous 本轮最大法力 also
    /// triggers the max-increase animation before the new value becomes the display maximum.
    /// </summary>
    internal void 每轮法力回复表现(int pindex, int mana)
    {
        if (State.录像回放) return;
        if (pindex == 本机玩家编号)
        {
            if (本轮最大法力 < mana)
            {
                法力上限增加提示.SetTrigger("IN");
            }
            本轮最大法力 = mana;
            ManaNum.StartCoroutine(提示MANA变更(Color.green));
            法力回复提示.SetTrigger("IN");
        }
    }
    int 本轮最大法力;
    public Animator 云层控制;
    public Animator 法力上限增加提示;
    public Animator 法力回复提示;

    /// <summary>
    /// Enlarges the counter 2.5× at once, then after one frame tints it and shrinks it over 0.2 s.
    /// The lerp factor seconds × 5 runs from 1 to 0, so at 0.1 s remaining the scale is 1.75.
    /// Finally it restores white at scale 1.
    /// </summary>
    private IEnumerator 提示MANA变更(Color co)
    {
        ManaNum.transform.localScale = Vector3.one * 2.5f;
        yield return 0;
        float seconds = 0.2f;
        ManaNum.color = co;
        while (seconds > 0)
        {
            seconds -= Time.deltaTime;
            ManaNum.transform.localScale = Vector3.one * Mathf.Lerp(1, 2.5f, seconds * 5);
            yield return 0;
        }
        ManaNum.color = Color.white;
        ManaNum.transform.localScale = Vector3.one;
    }

    public Text[] repmana;
    public Text EnManaNum;

    /// <summary>
    /// Shows "rest/max" below the maximum, the rest in green over the maximum when above it, and
    /// the bare number when equal. The equal case uses font size 110 and the others 70, so 3 of 5
    /// reads "3/5" at 70. The enemy counter uses its 本轮法力 as the maximum.
    /// </summary>
    private void 更新法力UI(bool 双方更新 = false)
    {
        if (本地玩家数据.剩余法力 < 本轮最大法力)
        {
            ManaNum.text = string.Format("{0}/{1}", 本地玩家数据.剩余法力, 本轮最大法力);
        }
        else if ((本地玩家数据.剩余法力 > 本轮最大法力))
        {
            ManaNum.text = string.Format("<color=#00ff00ff>{0}</color>/{1}", 本地玩家数据.剩余法力, 本轮最大法力);
        }
        else
        {
            ManaNum.text = string.Format("{0}", 本地玩家数据.剩余法力);
        }
        ManaNum.fontSize = 本地玩家数据.剩余法力 == 本轮最大法力 ? 110 : 70;
        if (双方更新)
        {
            if (敌对玩家数据.剩余法力 < 敌对玩家数据.本轮法力)
            {
                EnManaNum.text = string.Format("{0}/{1}", 敌对玩家数据.剩余法力, 敌对玩家数据.本轮法力);
            }
            else if ((敌对玩家数据.剩余法力 > 敌对玩家数据.本轮法力))
            {
                EnManaNum.text = string.Format("<color=#00ff00ff>{0}</color>/{1}", 敌对玩家数据.剩余法力, 敌对玩家数据.本轮法力);
            }
            else
            {
                EnManaNum.text = string.Format("{0}", 敌对玩家数据.剩余法力);
            }
        }
    }
    /// <summary>
    /// Written only by 新回合开始.
    /// </summary>
    public int 服务器当前回合;

    internal void 新回合开始(int protoMsg)
    {
        服务器当前回合 = protoMsg;
    }

    internal void 初始化玩家信息(玩家状态 pcd, int index)
    {
        // The seat index is set first because 本地玩家数据 and 敌对玩家数据 resolve through it.
        本机玩家编号 = index;
        本地玩家数据.名称 = index == 0 ? pcd.p0name : pcd.p1name;
        本地玩家数据.固定抓牌顺序 = index == 0 ? pcd.p0随机抽牌 : pcd.p1随机抽牌;
        // A negative fixed draw order marks the player as drawing randomly.
        本地玩家数据.随机抓牌 = 本地玩家数据.固定抓牌顺序 < 0;
        敌对玩家数据.名称 = index == 0 ? pcd.p1name : pcd.p0name;
        敌对玩家数据.固定抓牌顺序 = index == 0 ? pcd.p1随机抽牌 : pcd.p0随机抽牌;
        敌对玩家数据.随机抓牌 = 敌对玩家数据.固定抓牌顺序 < 0;
        P1Name.text = 本地玩家数据.名称;
        P2Name.text = 敌对玩家数据.名称;

        // Rank and race widgets are revealed only when both 国家 values are non-negative. Each race
        // icon sprite name is built from the enum's integer value, and a 无 race hides its image.
        if (pcd.p0国家 >= 0 && pcd.p1国家 >= 0)
        {
            foreach (GameObject g in PVEHides)
            { g.SetActive(true); }
            // P1 widgets show the local seat and P2 the other, as the names above.
            P1RANK.text = (index == 0 ? pcd.p0段位 : pcd.p1段位).ToString();
            P2RANK.text = (index == 0 ? pcd.p1段位 : pcd.p0段位).ToString();
            种族枚举 本地种族1 = index == 0 ? pcd.p0种族1 : pcd.p1种族1, 本地种族2 = index == 0 ? pcd.p0种族2 : pcd.p1种族2;
            种族枚举 敌对种族1 = index == 0 ? pcd.p1种族1 : pcd.p0种族1, 敌对种族2 = index == 0 ? pcd.p1种族2 : pcd.p0种族2;

            if (本地种族1 != 种族枚举.无)
            {
                P1种族1.sprite = CustomResources.GetSpriteByName("btn_race_img" + (int)本地种族1 + "_L");
            }
            else
                P1种族1.gameObject.SetActive(false);
            if (本地种族2 != 种族枚举.无)
            {
                P1种族2.sprite = CustomResources.GetSpriteByName("btn_race_img" + (int)本地种族2 + "_L");
            }
            else
                P1种族2.gameObject.SetActive(false);
            if (敌对种族1 != 种族枚举.无)
            {
                P2种族1.sprite = CustomResources.GetSpriteByName("btn_race_img" + (int)敌对种族1 + "_L");
            }
            else
                P2种族1.gameObject.SetActive(false);
            if (敌对种族2 != 种族枚举.无)
            {
                P2种族2.sprite = CustomResources.GetSpriteByName("btn_race_img" + (int)敌对种族2 + "_L");
            }
            else
                P2种族2.gameObject.SetActive(false);
        }

        ArmAnimator[0].SetBool("我方", true);
        ArmAnimator[0].SetBool("撞击中", false);
        // The local arm is initialized with the local seat and the other arm with 1 - index. The
        // end-turn buttons are wired here, and each call adds the handler again.
        P1Arm.初始化(this, index);
        P2Arm.初始化(this, 1 - index);
        EndTurnButton.gameObject.SetActive(false);
        EndTurnButton.onClick.AddListener(ClickEndTrunBu);
        EndTurnButton1.onClick.AddListener(ClickEndTrunBu);
        Timer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Replays always view from seat 0. The replay flag and record are set before 发现初始部署, so 获得卡牌表现
    /// uses the replay hand zones and 取消之前部署 also clears enemy plans.
    /// </summary>
    internal void 初始化录像信息(战斗录像存档 rep)
    {
        本机玩家编号 = 0;
        本地玩家数据.名称 = rep.玩家信息.p0name;
        本地玩家数据.固定抓牌顺序 = rep.玩家信息.p0随机抽牌;
        本地玩家数据.随机抓牌 = 本地玩家数据.固定抓牌顺序 < 0;
        敌对玩家数据.名称 = rep.玩家信息.p1name;
        敌对玩家数据.固定抓牌顺序 = rep.玩家信息.p1随机抽牌;
        敌对玩家数据.随机抓牌 = 敌对玩家数据.固定抓牌顺序 < 0;
        P1Name.text = 本地玩家数据.名称;
        P2Name.text = 敌对玩家数据.名称;
        ArmAnimator[0].SetBool("我方", true);
        ArmAnimator[1].SetBool("我方", true);
        P1Arm.初始化(this, 0);
        P2Arm.初始化(this, 1);
        // The end-turn button and timer are moved far off screen rather than deactivated.
        EndTurnButton.transform.localPosition = Vector3.one * 999999;
        Timer.transform.localPosition = Vector3.one * 999999;
        SurButton.gameObject.SetActive(false);

        State.录像回放 = true;
        State.录像存档 = rep;
        发现初始部署(rep.每回合初始状态[0]);
        烧卡提示.gameObject.SetActive(false);
        RepZone.SetActive(true);
        replaytime.gameObject.SetActive(true);
        StartCoroutine(LoadingOver());
        repmana[0].transform.parent.gameObject.SetActive(true);
        repmana[1].transform.parent.gameObject.SetActive(true);
        RepPlay();
    }

    public GameObject 公告prefab;
    public Transform 公告位置;
    public GameObject Damprefab, TextPopprefab, PcDamprefab, PcHealprefab;
    public void Pop公告(string msg)
    {
        StartCoroutine(popBanner(msg));
    }

    float 提示间隔;

    /// <summary>
    /// Waits while TutoGo is active, so banners are held back until the tutorial overlay closes.
    /// </summary>
    IEnumerator popBanner(string msg)
    {
        while (TutoGo.activeSelf) { yield return 0; }
        SoundSys.播放音效组("回合开始");
        var go = Instantiate(公告prefab);
        go.GetComponent<PopItem>().linktext.text = msg;
        go.transform.SetParent(公告位置.parent);
        go.transform.localPosition = 公告位置.transform.localPosition;
        go.transform.localScale = 公告位置.transform.localScale;
    }

    public GameObject 中心提示prefab;
    public Transform 中心提示位置;
    /// <summary>
    /// The coroutine reads 提示间隔 before this call adds 0.6 s. Two calls in the same frame from zero
    /// therefore show at 0 s and 0.6 s, and Update decays the delay over time.
    /// </summary>
    public void Pop中心提示(string msg)
    {
        StartCoroutine(中心提示(msg));
        提示间隔 += 0.6f;
    }
    IEnumerator 中心提示(string msg)
    {
        if (提示间隔 > 0) { yield return new WaitForSeconds(提示间隔); }
        var go = Instantiate(中心提示prefab);
        go.GetComponent<Text>().text = msg;
        go.transform.SetParent(中心提示位置.parent);
        go.transform.localPosition = 中心提示位置.transform.localPosition;
        go.transform.localScale = 中心提示位置.transform.localScale;
    }

    internal void 回合开始阶段处理()
    {
        // Normal round banners appear until the last three rounds. With 最大回合数 20, round 16 is
        // normal, while round 17 shows "最后3回合" and the persistent final-rounds text.
        if (State.回合数 < State.最大回合数 - 3) { Pop公告("第" + State.回合数 + "回合开始"); 最终回合提示.gameObject.SetActive(false); }
        else { Pop公告("最后" + (State.最大回合数 - State.回合数) + "回合"); 最终回合提示.text = "最后" + (State.最大回合数 - State.回合数) + "回合";最终回合提示.gameObject.SetActive(true); }
        EndTurnButton.gameObject.SetActive(true);
        判断是否提示Ready按钮();
        烧卡教学();
        State.当前阶段 = 游戏阶段.部署阶段;
    }

    /// <summary>
    /// Shown once per account, for accounts with 0 to 19 challenges. It triggers when no hand card
    /// is affordable and at least one costs exactly one more than the remaining mana, which a burn
    /// would cover. With 2 mana and costs 4 and 3, it triggers.
    /// </summary>
    private void 烧卡教学()
    {
        if (Player.玩家数据.总挑战次数 > -1 && Player.玩家数据.总挑战次数 < 20)
            if (PlayerPrefs.GetInt(Global.Account + "TuBurnCard", 0) == 0)
            { //判断法力不足烧卡
                var burn = false;
                foreach (var card in 本地玩家数据.CardInHand.Values)
                {
                    if (card.实际费用 <= 本地玩家数据.剩余法力)
                    {
                        burn = false;
                        break;
                    }
                    else if (card.实际费用 == 本地玩家数据.剩余法力 + 1)
                        burn = true;
                }
                if (burn)
                {
                    PlayerPrefs.SetInt(Global.Account + "TuBurnCard", 1);
                    Tuto.Play("TuBurnCard");
                }

            }
    }

    /// <summary>
    /// Ready提示 is shown only when no hand card's 实际费用 fits the remaining mana. An empty hand also
    /// shows it.
    /// </summary>
    private void 判断是否提示Ready按钮()
    {
        bool iscansave = false;
        foreach (var card in 本地玩家数据.CardInHand.Values)
        {
            if (card.实际费用 <= 本地玩家数据.剩余法力)
            {
                iscansave = true;
            }
        }
        Ready提示.SetActive(!iscansave);
    }

    internal void 拳头相撞动画开始()
    {
        ArmAnimator[0].SetBool("撞击中", true);
        ArmAnimator[1].SetBool("撞击中", true);
    }

    internal void 国王受伤(int pcindex, int 攻击, float delay)
    {
        if (pcindex == 本机玩家编号)
        {
            P1Arm.PopDam(攻击, delay);
        }
        else
        {
            P2Arm.PopDam(攻击, delay);
        }
    }

    /// <summary>
    /// Moves the unit's display from its current cell to (x, y) after the settle delay.
    /// </summary>
    internal void 心灵操控表现(战场单位 ut, int x, int y, float 结算延迟)
    {
        CellsGird[x, y].单位移动表现(CellsGird[ut.X, ut.Y], ut.单位模版, 结算延迟);
    }



    /// <summary>
    /// A tip with a position is placed 60 units below that cell's landpoint. One without a position
    /// joins the layout in 触发效果说明区域. Both are initialized with the friendly area and the friendly
    /// flag.
    /// </summary>
    internal void 我方异能提示(string 说明文本, float 持续时间, Sprite icon, dCard ca = null, Vect mypos = null, List<Vect> pos = null, BattleState.异能提示类型 type = BattleState.异能提示类型.默认)
    {
        var eu = Instantiate(我方触发效果说明ITEM);
        var t = eu.GetComponent<EventUIItemCtrl>();

        if (mypos != null)
        {
            eu.transform.SetParent(我方触发效果说明区域.parent);
            t.transform.position = CellsGird[mypos.X, mypos.Y].landpoint.transform.position + Vector3.down * 60;

        }
        else
        {
            t.GetComponent<LayoutElement>().enabled = true;
            eu.transform.SetParent(触发效果说明区域);
            t.transform.localPosition = Vector3.zero;
        }
        eu.transform.localScale = Vector3.one;
        t.初始化(说明文本, 持续时间, true, icon, 我方触发效果说明区域, this, ca, mypos, pos, type);
    }

    internal void 敌方异能提示(string 说明文本, float 持续时间, Sprite icon, dCard ca = null, Vect mypos = null, List<Vect> pos = null, BattleState.异能提示类型 type = BattleState.异能提示类型.默认)
    {
        var eu = Instantiate(敌方触发效果说明ITEM);
        var t = eu.GetComponent<EventUIItemCtrl>();
        // Positioned enemy tips share the same parent as positioned friendly tips. Only the
        // prefab, the side flag and the area passed to 初始化 differ.
        if (mypos != null)
        {
            eu.transform.SetParent(我方触发效果说明区域.parent);
            t.transform.position = CellsGird[mypos.X, mypos.Y].landpoint.transform.position + Vector3.down * 60;

        }
        else
        {
            t.GetComponent<LayoutElement>().enabled = true;
            eu.transform.SetParent(触发效果说明区域);
            t.transform.localPosition = Vector3.zero;
        }
        eu.transform.localScale = Vector3.one;
        t.初始化(说明文本, 持续时间, false, icon, 敌方触发效果说明区域, this, ca, mypos, pos, type);
    }

    public Transform 触发效果说明区域, 我方触发效果说明区域, 敌方触发效果说明区域;
    public GameObject 我方触发效果说明ITEM, 敌方触发效果说明ITEM;
    internal void 提示燃烧卡牌(bool 开启 = true)
    {
        // Opening is skipped once a card was burned this round. Closing always clears the
        // burn-zone flag.
        if (开启 && 本地玩家数据.本轮烧卡 != null) { return; }
        拖入燃烧区域 = false;
        燃烧卡牌提示.SetActive(开启);
    }
    public bool 拖入燃烧区域;
    public GameObject 烧卡限制提示, BurnZone;
    public Transform BurnLoc;
    private bool 暂停录像;
    internal BattleState.游戏结束原因 结束原因;
    public Animator 烧卡提示;

    /// <summary>
    /// 鼠标进入燃烧卡牌区域
    /// </summary>
    public void Enter燃烧卡牌区域()
    {
        if (当前使用卡牌 == null || 当前使用卡牌.状态 != BattleUI_HandCard.卡牌UI状态.拖动中) { return; }
        if (本地玩家数据.本轮烧卡 != null) { 烧卡限制提示.SetActive(true); return; }
        拖入燃烧区域 = true;
        烧卡提示.SetBool("In", true);
        当前使用卡牌.烧卡悬停中 = true;
        当前使用卡牌.Body.transform.localScale = Vector3.one * 0.5f;
        当前使用卡牌.Body.transform.position = BurnLoc.position;
    }

    /// <summary>
    /// 鼠标移出燃烧卡牌区域
    /// </summary>
    public void Exit燃烧卡牌区域()
    {
        // The limit tip is hidden before the drag check, so it also closes when no drag is active.
        // The drag path then clears the flags, sets the body scale to zero and returns it to
        // stpos.
        if (本地玩家数据.本轮烧卡 != null) { 烧卡限制提示.SetActive(false); }
        if (当前使用卡牌 == null || 当前使用卡牌.状态 != BattleUI_HandCard.卡牌UI状态.拖动中) { return; }
        烧卡提示.SetBool("In", false);
        拖入燃烧区域 = false;
        当前使用卡牌.烧卡悬停中 = false;
        当前使用卡牌.Body.transform.localScale = Vector3.zero;
        当前使用卡牌.Body.transform.localPosition = 当前使用卡牌.stpos;
    }

    /// <summary>
    /// 鼠标拖动终止时
    /// </summary>
    public void Dorp燃烧卡牌区域()
    {
        if (当前使用卡牌 == null) return;
    }

    /// <summary>
    /// Burning grants one mana, records the burned card as a new 手牌 built from its template and
    /// removes the card through State.失去卡牌. In replay the acting side is chosen by the flag. Live,
    /// only the local player is affected, followed by the burn animations and the Ready check.
    /// </summary>
    internal void 确认烧卡(int GUID, bool 对方烧卡 = false)
    {
        if (State.录像回放)
        {
            var pl = 对方烧卡 ? 敌对玩家数据 : 本地玩家数据;
            pl.剩余法力 += 1;
            pl.本轮烧卡 = new 手牌(GUID, DBtools.GetCardMod(pl.CardInHand[GUID].ID), false);
            State.失去卡牌(pl, GUID);
            return;
        }
        本地玩家数据.剩余法力 += 1;
        本地玩家数据.本轮烧卡 = new 手牌(GUID, DBtools.GetCardMod(本地玩家数据.CardInHand[GUID].ID), false);
        State.失去卡牌(本地玩家数据, GUID);
        烧卡提示.SetTrigger("OK");
        烧卡提示.SetBool("In", false);
        判断是否提示Ready按钮();
    }

    /// <summary>
    /// The burned enemy card's GUID travels in burn.X. Null just clears the enemy's burn for the
    /// round. Otherwise the card leaves CardInHand, grants one mana and its widget is hidden
    /// instantly.
    /// </summary>
    internal void 提示对方烧卡(Vect burn)
    {
        敌对玩家数据.本轮烧卡 = null;
        if (burn == null) return;
        敌对玩家数据.本轮烧卡 = 敌对玩家数据.CardInHand[burn.X];
        敌对玩家数据.CardInHand.Remove(burn.X);
        敌对玩家数据.剩余法力 += 1;
        BattleUI_HandCard o = EmHandCards[burn.X];
        o.隐藏卡牌(BattleState.失去卡牌表现枚举.瞬间, 0);
        EmHandCards.Remove(burn.X);
    }

    public GameObject 设置界面, 获胜画面, 失败画面;
    public Text 获胜画面文本;
    public bool 已失败;
    public bool 已获胜;

    public void 返回菜单()
    {
        GameMain.Instance.ExitBattle();
    }

    public void 发起投降()
    {
        // Ignored during replay. Otherwise it deselects, closes settings, shows WaitMask and sends
        // the surrender message.
        if (State.录像回放) return;
        使用卡牌(null);
        设置界面.SetActive(false);
        WaitMask.SetActive(true);
        Network.Instance.Client.SendMsg(MsgType.S2C_游戏失败, 1);
    }

    public void hoverSurr(bool On)
    {
        // On release, a slider dragged past 0.8 surrenders. The slider returns to 0 either way.
        if (!On)
        {
            if (SurButton.value > 0.8f)
            {
                发起投降();
            }
            SurButton.value = 0;
        }
    }
    public GameObject TutoGo, WaitMask;
    public GameObject 部署教学指示;
    public GameObject 我方法术提示预制件, 敌方法术提示预制件;

    public GameObject Ready提示;
    public Text 最终回合提示;

    public Animator 模糊动画控制器;
    public GameObject 燃烧卡牌提示;

    public Animator[] ArmAnimator;

    public Transform 全局特效位置;
    /// <summary>
    /// Decodes the target. Both coordinates negative means the global effect spot, mirrored for the
    /// enemy. Only x negative means an arm's row slot, with -1 - 本机玩家编号 naming the local arm. Only
    /// y negative means x is a player index, targeting that fist, mirrored for the enemy. Otherwise
    /// the target is a cell. For seat 0, (-1, 2) targets P1Arm's row 2.
    /// </summary>
    public IEnumerator 表现对目标特效(int PCindex, GameObject ast, int 触发坐标X, int 触发坐标Y, int 目标x, int 目标y, float 结算延迟)
    {
        if (结算延迟 > 0) { yield return new WaitForSeconds(结算延迟); }
        var go = Instantiate(ast);
        float scx = 1;
        if (目标x < 0 && 目标y < 0)
        {
            scx = PCindex == 本机玩家编号 ? 1 : -1;
            go.GetComponent<EffectToTarget>().记录Target(全局特效位置, CellsGird[触发坐标X, 触发坐标Y].landpoint.transform.parent);
        }
        else if (目标x < 0)
        {
            var this2 = (目标x == -1 - 本机玩家编号 ? P1Arm : P2Arm);
            go.GetComponent<EffectToTarget>().记录Target(this2.各横列特效位置[目标y], CellsGird[触发坐标X, 触发坐标Y].landpoint.transform.parent);
        }
        else if (目标y < 0)
        {
            var this2 = 目标x == 本机玩家编号 ? P1Arm : P2Arm;
            scx = 目标x == 本机玩家编号 ? 1 : -1;
            go.GetComponent<EffectToTarget>().记录Target(this2.拳头特效位置, CellsGird[触发坐标X, 触发坐标Y].landpoint.transform.parent);
        }
        else
            go.GetComponent<EffectToTarget>().记录Target(CellsGird[目标x, 目标y].landpoint.transform.parent, CellsGird[触发坐标X, 触发坐标Y].landpoint.transform.parent);
        go.transform.localScale = new Vector3(scx, 1, 1);
    }
    public Toggle audioTogle;
    public Slider audioSlider;
    /// <summary>
    /// Saves volume, and saves mute as 1 when the toggle is off. It then applies the same values to
    /// the global listener, the BGM source and the audio tool's listener.
    /// </summary>
    public void audioSwich()
    {
        PlayerPrefs.SetFloat("volume", audioSlider.value);
        PlayerPrefs.SetInt("mute", audioTogle.isOn ? 0 : 1);
        PlayerPrefs.Save();
        AudioListener.volume = audioTogle.isOn ? audioSlider.value : 0f;
        AudioTool.Instance.asBGM.volume = audioSlider.value;
        AudioTool.Instance.audioListener.enabled = audioTogle.isOn;
    }

    public GameObject RepZone;

    public GameObject RepPlayButton;
    public GameObject RepPauseButton;

    public void RepStop()
    {
        返回菜单();
    }
    public void RepPause()
    {
        暂停录像 = true;
        RepPlayButton.SetActive(true);
        RepPauseButton.SetActive(false);
    }
    public void RepPlay()
    {
        暂停录像 = false;
        RepPlayButton.SetActive(false);
        RepPauseButton.SetActive(true);
    }

    /// <summary>
    /// Loads the next round's snapshot if one exists. With 5 snapshots at round 4, 5 &lt;= 5
    /// returns. nextmove and the round clock restart at 0, so 录像推移 rescans and skips earlier
    /// rounds.
    /// </summary>
    public void RepNext()
    {
        if (State.录像存档.每回合初始状态.Count <= State.回合数 + 1) return;
        nextmove = 0;
        State.回合经过时间 = 0;
        发现初始部署(State.录像存档.每回合初始状态[State.回合数 + 1]);
    }

    public void RepBack()
    {
        // At round 0 there is no earlier snapshot, so nothing happens.
        if (State.回合数 <= 0) return;
        nextmove = 0;
        State.回合经过时间 = 0;
        发现初始部署(State.录像存档.每回合初始状态[State.回合数 - 1]);
    }

    public void RepFast()
    {
        // Applies the current round's remaining records without checking their times. It stops at
        // the end of the deploy phase or a surrender, setting the round clock to that record's
        // time and leaving nextmove just past it.
        for (int i = nextmove; i < State.录像存档.操作记录表.Count; i++)
        {
            nextmove = i;
            var tp = State.录像存档.操作记录表[i];
            if (tp.操作回合 < State.回合数)
                continue;
            else if (tp.操作回合 > State.回合数)
                return;
            else
            {
                switch (tp.类型)
                {
                    case 玩家操作记录类型.使用卡牌:
                        确认使用卡牌(tp.方案, tp.操作玩家 == 1);
                        break;
                    case 玩家操作记录类型.取消使用卡牌:
                        确认取消部署(tp.方案, tp.操作玩家 == 1);
                        break;
                    case 玩家操作记录类型.烧卡:
                        确认烧卡(tp.方案.卡牌guID, tp.操作玩家 == 1);
                        break;
                    case 玩家操作记录类型.部署结束:
                        State.玩家状态[tp.操作玩家].结束部署 = true;
                        break;
                    case 玩家操作记录类型.部署阶段结束:
                        State.RD = new MersenneTwister(tp.操作玩家);
                        部署阶段结束();
                        nextmove++;
                        State.回合经过时间 = tp.操作时间;
                        return;
                    case 玩家操作记录类型.投降:
                        State.客户端中心提示("{0}投降了。", State.玩家状态[tp.操作玩家].名称);
                        State.当前阶段 = 游戏阶段.战斗结束阶段;
                        nextmove++;
                        State.回合经过时间 = tp.操作时间;
                        拳头毁灭动画(tp.操作玩家);
                        return;
                }
            }
        }
    }
    /// <summary>
    /// Restarts the replay from the first round snapshot with the record index and clock at 0.
    /// </summary>
    public void RepRest()
    {
        nextmove = 0;
        State.回合经过时间 = 0;
        发现初始部署(State.录像存档.每回合初始状态[0]);
    }
}
