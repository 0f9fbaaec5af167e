/*
 * Drives the tournament screens: the list of tournaments, one tournament's details and deck,
 * matchmaking, the ranking list and rewards. Start registers the network handlers and named
 * events. After that the flow is request and reply: UI methods send C2S messages through
 * Network.Instance.Client, and the matching handler deserializes the protobuf reply and updates
 * the UI. ShowTournament sets the static 当前赛事, which ShowRule, ShowRankList, ShowBonus,
 * StartTournamentOnClick, 放弃匹配_OnClick and the ranking-reward handler all read, so it must run
 * before any of them. Matchmaking is a small state machine held in state and driven by the result
 * codes in 消息处理_赛事匹配对手结果.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ixlabex;
using UnityEngine;
using UnityEngine.UI;
using ProtoBuf;
using System;

/// <summary>
/// Instance points at whichever object ran Start last, because Start overwrites _Instance every
/// time it runs.
/// </summary>
public class SceneTournament : MonoBehaviour
{
    #region 单例
    private static SceneTournament _Instance;
    public static SceneTournament Instance { get { return _Instance; } }
    #endregion

    /// <summary>
    /// Stays null until the first 下发所有赛事数据 reply arrives. Refresh loops over it, so that reply must
    /// come before Refresh is called.
    /// </summary>
    public static List<赛事> 所有赛事 = null;

    public Canvas canvas;
    public Image imageSync;
    public Image imageTournamentList;
    public Image imageTournament;
    public Image imageRule;
    public Image imageBonus;

    public Canvas canvasTournamentBonus;
    public Button buttonMatch;
    public Material bwMaterial;       //置灰材质

    public HorizontalLayoutGroup groupTournaments;
    public GameObject PrefabTournament;

    public Image imageBG;
    public Text textCountdown;

    public TournamentDeck tournamentDeck;
    public Text textName;
    public Text textLoseRule;
    public Text textWin;
    public Text textLose;
    public Text textRule;

    public GameObject prefabTournamentDeck;
    public GameObject goDeckList;
    public VerticalLayoutGroup groupDeckList;

    public GameObject goBonusWindow;
    public Text textBonusDesc;
    public Text textBonusMoney;
    public CardIcon cardIconBonus;
    /// <summary>
    /// -1 means no reward entry is shown yet. 显示赛事奖励 increments before it reads, so resetting to -1
    /// makes the next call show entry 0.
    /// </summary>
    private int 当前显示赛事奖励索引 = -1;

    /// <summary>
    /// Last reward batch received, which 显示赛事奖励 pages through one entry per call.
    /// </summary>
    private 消息_获得赛事奖励 获得赛事奖励;
    /// <summary>
    /// Starts at DateTime.MinValue, so the first claim click always passes the 3-second check in
    /// GetBonusOnClick.
    /// </summary>
    private DateTime 上次点击领取奖励按钮时间戳;

    public GameObject gobonus;                    //赛事胜利奖励Go  
    public Image AwardIcon;                     //赛事胜利Icon 
    public Text titleText;                     //赛事胜利 
    public Text InfoText;                      //赛事胜利信息显示
    public Text AwardNum;                      //赛事胜利奖励数量

    public GameObject goMatch;
    public Text textPVP;
    public Text textPVP2;
    public Text textPVPButton;
    /// <summary>
    /// Deadline rather than start time: it is set to now plus the search countdown, and
    /// UpdateMatchTime counts down towards it.
    /// </summary>
    private DateTime dtMatchTime;        //匹配时间

    public Text textInfo;
    public Text textRank1;
    public Text textRank2;
    public Text textRank3;
    public Text textRankWin1;
    public Text textRankWin2;
    public Text textRankWin3;
    public Text textRankBonus1;
    public Text textRankBonus2;
    public Text textRankBonus3;
    public Text textMyRank;
    public Text textMyBonus;
    public Button buttonGetBonus;
    public Text textGetBonus;

    public GameObject RankFace;
    public Transform RankContent;

    public Text MyNameText;
    public Text MyRankText;

    public GameObject PrefabRankItem;

    List<RankTourItem> RankList = new List<RankTourItem>();

    private enum Tournament_Match_State      //匹配赛事状态
    {
        等待选牌,
        匹配中,
        未找到对手,
        等待对方就绪,
        等待对方超时,
        切换服务器,
        系统错误
    }
    /// <summary>
    /// UpdateMatchTime loops only while this is 匹配中, and 放弃匹配_OnClick sends a cancel request only
    /// in that state.
    /// </summary>
    Tournament_Match_State state = Tournament_Match_State.匹配中;

    /// <summary>
    /// Today's record for 当前赛事, loaded in ShowTournament; it is null when the player has no record
    /// today.
    /// </summary>
    private static 玩家赛事记录 当前赛事记录;
    /// <summary>
    /// Last reply to the player reward query, which RefreshBonus reads. It is also redrawn when the
    /// 玩家赛事记录更新 event fires.
    /// </summary>
    private static 玩家赛事记录 赛事奖励记录;

    /// <summary>
    /// Set only in ShowTournament. The other methods that use it dereference it without a null
    /// check.
    /// </summary>
    public static Tournament 当前赛事;

    /// <summary>
    /// True once tournament data has arrived, which makes Update return early until the sync window
    /// closes.
    /// </summary>
    private bool isSync;
    /// <summary>
    /// Taken when ShowTournamentList sends the request, not when the reply arrives. Example: if
    /// data arrives 2 seconds after the request, Update skips its countdown for about 3 more
    /// seconds; if the reply takes 6 seconds, the next Update clears isSync at once.
    /// </summary>
    private DateTime dtSyncTime;

    void Start()
    {
        canvas.gameObject.SetActive(false);                                 //整个赛事界面画布
        imageTournamentList.gameObject.SetActive(false);                    //赛事列表界面
        imageSync.gameObject.SetActive(false);                              //同步信息界面
        imageTournament.gameObject.SetActive(false);                        //赛事界面
        imageBonus.gameObject.SetActive(false);                             //赛事奖励界面

        //单例
        _Instance = this;

        // Each handler receives the raw message bytes and deserializes them itself with protobuf.
        Network.注册消息((MsgType)ixlabex.MsgType.S2C_赛事胜利奖励, new Network.DelegateMsg(消息处理_赛事奖励));
        Network.注册消息((MsgType)ixlabex.MsgType.S2C_下发所有赛事数据, new Network.DelegateMsg(消息处理_下发所有赛事数据));
        Network.注册消息((MsgType)ixlabex.MsgType.S2C_赛事匹配对手结果, new Network.DelegateMsg(消息处理_赛事匹配对手结果));
        Network.注册消息((MsgType)ixlabex.MsgType.S2C_战前准备完毕, new Network.DelegateMsg(消息处理_战前准备完毕));
        Network.注册消息((MsgType)ixlabex.MsgType.S2C_查询玩家数据结果, new Network.DelegateMsg(消息处理_查询角色数据结果));
        Network.注册消息((MsgType)ixlabex.MsgType.S2C_查询玩家赛事奖励结果, new Network.DelegateMsg(消息处理_查询玩家赛事奖励结果));
        Network.注册消息((MsgType)ixlabex.MsgType.S2C_查询赛事排行榜结果, new Network.DelegateMsg(消息处理_查询赛事排行榜));
        Network.注册消息((MsgType)ixlabex.MsgType.S2C_查询赛事前三名奖励结果, new Network.DelegateMsg(消息处理_查询赛事前三名奖励结果));
        Network.注册消息((MsgType)ixlabex.MsgType.S2C_获得赛事奖励, new Network.DelegateMsg(消息处理_获得赛事奖励));
        Network.注册消息((MsgType)ixlabex.MsgType.S2C_赛事结果颁布, new Network.DelegateMsg(消息处理_赛事结果颁布));

        // Events are keyed by string. 握手完毕 is not registered here; it is added only when
        // matchmaking switches servers.
        PRITALIAEventDispatch.RegisterEvent("玩家赛事记录更新", 通知处理_玩家赛事记录更新);
        PRITALIAEventDispatch.RegisterEvent("远征星海数据更新", 通知处理_刷新远征星海);
    }

    void Update()
    {
        if (isSync)  //同步中
        {
            // Clears the sync flag once more than 5 seconds have passed since the request, so the
            // countdown drawing below resumes.
            if ((DateTime.Now - dtSyncTime).TotalSeconds > 5)
            {
                isSync = false;
            }
            return;
        }

        // Runs only while the single-tournament panel is visible; by then ShowTournament has set
        // 当前赛事.
        if (imageTournament.isActiveAndEnabled)
        {
            if (当前赛事.GetState() == Tournament.赛事状态.开放中)
            {
                // TimeSpan.Hours ignores whole days. Example: 1 day 2 h 3 min 4 s remaining is
                // shown as 02:03:04.
                TimeSpan ts = 当前赛事.endTime - DateTime.Now;
                textCountdown.text = string.Format(LanguageTool.GetTextByKey("活动结束倒计时") + "{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
                // Because this runs every frame while the panel is visible, it resets the button
                // each frame. This overrides any state set by ShowTournament, 消息处理_赛事匹配对手结果 or
                // 消息处理_赛事奖励.
                buttonMatch.interactable = true;
                buttonMatch.image.material = null;
            }
            else
            {
                buttonMatch.interactable = false;
                buttonMatch.image.material = bwMaterial;
            }
            if (当前赛事.GetState() == Tournament.赛事状态.未到开放时间)
            {
                var time = 当前赛事.startTime - DateTime.Now;
                textCountdown.text = string.Format(LanguageTool.GetTextByKey("开放倒计时") + "{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
            }
            else if (当前赛事.GetState() == Tournament.赛事状态.开放时间已结束)
            {
                // After the open window has closed, it counts to the next start. If today's start
                // time has already passed, it moves one day ahead. Example: start 10:00 and now
                // 22:00 gives tomorrow 10:00 minus now, shown as 12:00:00.
                var time = 当前赛事.startTime - DateTime.Now;
                if (当前赛事.startTime < DateTime.Now)
                {
                    time = 当前赛事.startTime.AddDays(1) - DateTime.Now;
                }
                textCountdown.text = string.Format(LanguageTool.GetTextByKey("开放倒计时") + "{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
            }
        }
    }

    /// <summary>
    /// 显示可参加的赛事列表
    /// </summary>
    public void ShowTournamentList()
    {
        // Shows only the sync panel while waiting. 消息处理_下发所有赛事数据 later swaps in the list.
        isSync = false;                                 //初始化为未同步数据
        imageRule.gameObject.SetActive(false);          //隐藏赛事规则说明界面
        imageTournament.gameObject.SetActive(false);    //隐藏赛事界面
        imageTournamentList.gameObject.SetActive(false);//隐藏单个赛事界面
        imageSync.gameObject.SetActive(true);           //显示同步信息界面
        canvas.gameObject.SetActive(true);              //显示整个赛事界面画布
        dtSyncTime = DateTime.Now;                      //记录当前时间
        Network.Instance.Client.SendMsg(MsgType.C2S_请求所有赛事数据, 1);
    }

    /// <summary>
    /// 显示赛事详情（包括可参加的时间段）
    /// 
    /// 需要先刷新界面数据
    /// </summary>
    public void ShowTournament(Tournament tournament)
    {
        // Type 1 leaves through a separate entry request and returns early. 当前赛事 and this panel
        // are left as they were.
        if (tournament.tournament.赛事类型 == 1)  //远征星海，直接请求查看新套牌的协议
        {
            消息_查看新套牌 msg = new 消息_查看新套牌(1);
            Network.Instance.Client.SendMsg(MsgType.C2S_请求进入远征星海, msg);
            return;
        }
        当前赛事 = tournament;
        textName.text = tournament.tournament.名称;
        textCountdown.text = string.Empty;
        textLoseRule.text = string.Format(LanguageTool.GetTextByKey("淘汰机制"), 当前赛事.tournament.淘汰失败次数);

        // The state 每天段后废弃 only changes the countdown text; the button logic below still decides
        // interactability.
        if (tournament.GetState() == Tournament.赛事状态.每天段后废弃)
        {
            textCountdown.text = LanguageTool.GetTextByKey("尚未开放");
        }
        //本来写的是判断活动开放，但是现在新手（远征星海）活动永久存在，特意判断新手活动永久开放
        if (tournament.GetState() == Tournament.赛事状态.开放中 || tournament.tournament.编号 == 1)
        {
            buttonMatch.interactable = true;
            buttonMatch.image.material = null;
        }
        else
        {
            buttonMatch.interactable = false;
            buttonMatch.image.material = bwMaterial;
        }

        // Returns null when the player has not played this tournament today. In that case the full
        // loss allowance is shown.
        当前赛事记录 = Player.获取玩家当天赛事记录(当前赛事.tournament.编号);

        if (当前赛事记录 == null)
        {
            textWin.text = "0";
            textLose.text = 当前赛事.tournament.淘汰失败次数.ToString();
        }
        else
        {
            textWin.text = 当前赛事记录.获胜场次.ToString();
            // Remaining losses equal the allowed losses minus the losses used. Example: 3 allowed
            // and 1 lost shows 2.
            textLose.text = (当前赛事.tournament.淘汰失败次数 - 当前赛事记录.失败场次).ToString();
            // Once the losses used reach the limit, matching is disabled even for tournament 1.
            if (当前赛事记录.失败场次 >= 当前赛事.tournament.淘汰失败次数)
            {
                buttonMatch.interactable = false;
                buttonMatch.image.material = bwMaterial;
            }

            // This check sits inside the non-null branch, so tournament 1 shows dashes only when a
            // record exists and it is not open.
            if (当前赛事.tournament.编号 == 1 && 当前赛事.GetState() != Tournament.赛事状态.开放中)
            {
                textWin.text = "<color=#ffffff>-</color>";
                textLose.text = "<color=#ffffff>-</color>";
            }
        }

        // Loads the saved deck into the single deck slot on this panel.
        RefreshDeck();
        imageRule.gameObject.SetActive(false);
        imageTournamentList.gameObject.SetActive(false);
        imageSync.gameObject.SetActive(false);
        imageTournament.gameObject.SetActive(true);
        canvas.gameObject.SetActive(true);
        // The key is per account and per tournament, and GetInt returns 0 for a missing key, so
        // the rules open automatically only on the first visit.
        if (PlayerPrefs.GetInt(Global.Account + "Tournament" + tournament.tournament.编号) == 0)
        {
            // ShowRule hides the tournament panel that was just activated; HideRule brings it
            // back.
            ShowRule();
            PlayerPrefs.SetInt(Global.Account + "Tournament" + tournament.tournament.编号, 1);
        }
    }

    /// <summary>
    /// 返回赛事列表
    /// </summary>
    public void HideTournament()
    {
        imageTournamentList.gameObject.SetActive(true);//显示所有赛事列表界面
        imageTournament.gameObject.SetActive(false);//隐藏单个赛事界面
    }

    /// <summary>
    /// 隐藏赛事列表
    /// </summary>
    public void HideTournamentList()
    {
        canvas.gameObject.SetActive(false);//隐藏整个赛事界面
    }

    /// <summary>
    /// 显示赛事排行榜界面
    /// </summary>
    public void ShowRankList()
    {

        // No UI changes here. 消息处理_查询赛事排行榜 fills the rows and opens RankFace when the reply
        // arrives.
        Network.Instance.Client.SendMsg(MsgType.C2S_查询赛事排行榜, 当前赛事.tournament.编号);
    }


    /// <summary>
    /// 点击规则按钮后触发的方法
    /// </summary>
    public void ShowRule()
    {
        // Needs 当前赛事, so it can only be used after ShowTournament.
        textRule.text = 当前赛事.tournament.赛事规则说明;
        imageTournamentList.gameObject.SetActive(false);//隐藏赛事列表界面
        imageRule.gameObject.SetActive(true);           //显示规则界面
        imageTournament.gameObject.SetActive(false);    //隐藏赛事界面
    }

    /// <summary>
    /// 点击隐藏规则界面时触发的方法
    /// </summary>
    public void HideRule()
    {
        imageTournamentList.gameObject.SetActive(false);//隐藏赛事列表界面
        imageRule.gameObject.SetActive(false);          //隐藏规则界面
        imageTournament.gameObject.SetActive(true);     //显示赛事界面
    }


    /// <summary>
    /// 消息处理  ： 查询排行榜结果
    /// </summary>
    /// <param name="data"></param>
    public void 消息处理_查询赛事排行榜(byte[] data)
    {
        MemoryStream ms = new MemoryStream(data);
        消息_查询赛事排行榜结果 msg = Serializer.Deserialize<消息_查询赛事排行榜结果>(ms);

        // A null message or any non-zero 查询结果 is treated as failure, and the existing rows are
        // left untouched.
        if (msg == null || msg.查询结果 != 0)
        {
            MessageBox.ShowMessage("提示", LanguageTool.GetTextByKey("查询失败"), MessageBoxButtonChoice.Ok);
            return;
        }

        #region 刷新新显示方法
        MyNameText.text = Player.玩家数据.名称;
        // Shows the win count from the reply in the rank slot.
        MyRankText.text = msg.胜场数.ToString();

        // Reuses row objects. A new row is created only when the pool is shorter than the reply.
        // Because i rises from 0 and Add appends, the new row always lands at index i. 玩家胜场数 is
        // read at the same index, so it must be at least as long as 玩家名字列表.
        for (int i = 0; i < msg.玩家名字列表.Count; i++)
        {
            if (RankList.Count < msg.玩家名字列表.Count)
            {
                GameObject obj = Instantiate(PrefabRankItem);
                // SetParent keeps world position and scale by default.
                obj.transform.SetParent(RankContent);
                RankTourItem RankItem = obj.GetComponent<RankTourItem>();
                RankList.Add(RankItem);
                RankList[i].Refresh(msg.玩家名字列表[i], msg.玩家胜场数[i]);
                RankList[i].gameObject.SetActive(true);    //激活当前对象
            }
            else
            {
                RankList[i].Refresh(msg.玩家名字列表[i], msg.玩家胜场数[i]);
                RankList[i].gameObject.SetActive(true);
            }
        }

        // Hides pooled rows that the reply did not use. Example: 10 rows from an earlier query and
        // 4 names now hides rows 4 to 9.
        for (int i = msg.玩家名字列表.Count; i < RankList.Count; ++i)
        {
            RankList[i].gameObject.SetActive(false);
        }

        RankFace.SetActive(true);
        #endregion
    }

    /// <summary>
    /// 消息处理  :下发所有赛事数据
    /// </summary>
    /// <param name="data"></param>
    public void 消息处理_下发所有赛事数据(byte[] data)
    {
        MemoryStream ms = new MemoryStream(data);
        消息_下发所有赛事数据 msg = Serializer.Deserialize<消息_下发所有赛事数据>(ms);

        // Replaces both the static list and the player's records, and Refresh rebuilds the tiles
        // from them.
        所有赛事 = msg.所有赛事;

        Player.所有赛事记录 = msg.玩家所有赛事记录;
        // Stops Update from drawing the countdown for the rest of the sync window.
        isSync = true;//设置为已经同步数据
        Refresh();
        imageTournamentList.gameObject.SetActive(true);
        imageSync.gameObject.SetActive(false);
    }

    /// <summary>
    ///  消息处理: 查询玩家赛事奖励结果
    /// </summary>
    public void 消息处理_查询玩家赛事奖励结果(byte[] data)
    {
        MemoryStream ms = new MemoryStream(data);
        玩家赛事记录 msg = Serializer.Deserialize<玩家赛事记录>(ms);

        // A null reply returns early, so 赛事奖励记录 and the "查询中" placeholders from ShowBonus stay as
        // they were.
        if (msg == null)
        {
            return;
        }
        赛事奖励记录 = msg;
        RefreshBonus();
    }

    /// <summary>
    ///  消息处理: 赛事结果颁布
    /// </summary>
    public void 消息处理_赛事结果颁布(byte[] data)
    {
        // Closes the reward panel before it checks for a reward.
        imageBonus.gameObject.SetActive(false);
        MemoryStream ms = new MemoryStream(data);
        // The payload is a single int.
        int effect = Serializer.Deserialize<int>(ms);

        //大于0，说明是有奖励
        if (effect > 0)
        {
            // A positive value is sent back unchanged as the argument of C2S_领取玩家赛事奖励.
            // GetBonusOnClick sends the same message type with a tournament number.
            Network.Instance.Client.SendMsg(MsgType.C2S_领取玩家赛事奖励, effect);
        }
    }

    //赛事获取奖励
    public void 消息处理_获得赛事奖励(byte[] data)
    {
        Debug.Log("消息处理_获得赛事奖励");
        imageBonus.gameObject.SetActive(false);
        MemoryStream ms = new MemoryStream(data);
        // The whole batch is kept so later 显示赛事奖励 calls can step through it.
        获得赛事奖励 = Serializer.Deserialize<消息_获得赛事奖励>(ms);
        // An empty batch leaves the reward window as it was.
        if (获得赛事奖励.所有奖励.Count > 0)
        {
            当前显示赛事奖励索引 = -1;
            显示赛事奖励();
        }
    }

    /// <summary>
    /// Each call shows the next reward entry. Once the index passes the end, the window and its
    /// canvas are hidden. Example: with 2 entries, three calls show entry 0, then entry 1, then
    /// close.
    /// </summary>
    public void 显示赛事奖励()
    {
        当前显示赛事奖励索引++;
        if (获得赛事奖励 == null || 当前显示赛事奖励索引 >= 获得赛事奖励.所有奖励.Count)
        {
            canvasTournamentBonus.gameObject.SetActive(false);
            goBonusWindow.gameObject.SetActive(false);
            return;
        }

        // With no rank description, a generic sentence is used; otherwise the rank description is
        // appended to the tournament name.
        if (string.IsNullOrEmpty(获得赛事奖励.所有奖励[当前显示赛事奖励索引].名次等级说明))
        {
            textBonusDesc.text = string.Format("恭喜您在{0}比赛中获得了如下奖励", 获得赛事奖励.所有奖励[当前显示赛事奖励索引].赛事名称);
        }
        else
        {
            textBonusDesc.text = string.Format("恭喜您在{0}比赛中获得了{1}", 获得赛事奖励.所有奖励[当前显示赛事奖励索引].赛事名称, 获得赛事奖励.所有奖励[当前显示赛事奖励索引].名次等级说明);
        }

        // The money line appears only for a positive amount.
        if (获得赛事奖励.所有奖励[当前显示赛事奖励索引].金钱 > 0)
        {
            textBonusMoney.text = "x" + 获得赛事奖励.所有奖励[当前显示赛事奖励索引].金钱;
            textBonusMoney.gameObject.SetActive(true);
        }
        else
        {
            textBonusMoney.gameObject.SetActive(false);
        }
        // Only 卡牌编号1 is displayed, and only when it is positive.
        if (获得赛事奖励.所有奖励[当前显示赛事奖励索引].卡牌编号1 > 0)
        {
            cardIconBonus.card_id = 获得赛事奖励.所有奖励[当前显示赛事奖励索引].卡牌编号1;
            cardIconBonus.Refresh();
            cardIconBonus.gameObject.SetActive(true);
        }
        else
        {
            cardIconBonus.gameObject.SetActive(false);
        }

        goBonusWindow.gameObject.SetActive(true);
        canvasTournamentBonus.gameObject.SetActive(true);
    }

    /// <summary>
    /// 查询消息 返回
    /// </summary>
    public void 消息处理_查询赛事前三名奖励结果(byte[] data)
    {
        MemoryStream ms = new MemoryStream(data);
        消息_查询赛事前三名奖励结果 msg = Serializer.Deserialize<消息_查询赛事前三名奖励结果>(ms);

        // On failure, the rank lines stay hidden, because ShowBonus hid them, and textInfo shows
        // the error instead.
        if (msg == null || msg.查询结果 != 0)
        {
            textInfo.text = LanguageTool.GetTextByKey("查询失败");
            return;
        }

        textInfo.gameObject.SetActive(false);
        textRank1.gameObject.SetActive(true);
        textRank2.gameObject.SetActive(true);
        textRank3.gameObject.SetActive(true);

        // The reply may hold 0 to 3 names. Each rank is filled only if its index exists; otherwise
        // it shows 暂无 with no win count. Example: 2 names fill first and second, and third shows
        // 暂无. Win counts are read at the same index as names.
        if (msg.前三名玩家名字列表.Count > 2)
        {
            textRank3.text = LanguageTool.GetTextByKey("第3名") + "：" + msg.前三名玩家名字列表[2];
            textRankWin3.text = string.Format(LanguageTool.GetTextByKey("（胜场： {0}）"), msg.前三名玩家胜场数[2]);
        }
        else
        {
            textRank3.text = LanguageTool.GetTextByKey("第3名") + "：" + LanguageTool.GetTextByKey("暂无");
            textRankWin3.text = string.Empty;
        }

        if (msg.前三名玩家名字列表.Count > 1)
        {
            textRank2.text = LanguageTool.GetTextByKey("第2名") + "：" + msg.前三名玩家名字列表[1];
            textRankWin2.text = string.Format(LanguageTool.GetTextByKey("（胜场： {0}）"), msg.前三名玩家胜场数[1]);
        }
        else
        {
            textRank2.text = LanguageTool.GetTextByKey("第2名") + "：" + LanguageTool.GetTextByKey("暂无");
            textRankWin2.text = string.Empty;
        }
        if (msg.前三名玩家名字列表.Count > 0)
        {
            textRank1.text = LanguageTool.GetTextByKey("第1名") + "：" + msg.前三名玩家名字列表[0];
            textRankWin1.text = string.Format(LanguageTool.GetTextByKey("（胜场： {0}）"), msg.前三名玩家胜场数[0]);
        }
        else
        {
            textRank1.text = LanguageTool.GetTextByKey("第1名") + "：" + LanguageTool.GetTextByKey("暂无");
            textRankWin1.text = string.Empty;
        }

        // 名次奖励 entries 0 to 2 map to first to third place. The legendary card is tested before the
        // epic one, so an entry with both shows only the legendary card. When a rank has no entry,
        // its text keeps whatever it showed before.
        if (当前赛事.tournament.名次奖励.Count > 2)
        {
            if (当前赛事.tournament.名次奖励[2].随机传说卡牌 != null)
            {
                textRankBonus3.text = string.Format("金币x{0}  随机传说卡牌x1", 当前赛事.tournament.名次奖励[2].金钱);
            }
            else if (当前赛事.tournament.名次奖励[2].随机史诗卡牌 != null)
            {
                textRankBonus3.text = string.Format("金币x{0}  随机史诗卡牌x1", 当前赛事.tournament.名次奖励[2].金钱);
            }
            else
            {
                textRankBonus3.text = string.Format("金币x{0}", 当前赛事.tournament.名次奖励[2].金钱);
            }
        }
        if (当前赛事.tournament.名次奖励.Count > 1)
        {
            if (当前赛事.tournament.名次奖励[1].随机传说卡牌 != null)
            {
                textRankBonus2.text = string.Format("金币x{0}  随机传说卡牌x1", 当前赛事.tournament.名次奖励[1].金钱);
            }
            else if (当前赛事.tournament.名次奖励[1].随机史诗卡牌 != null)
            {
                textRankBonus2.text = string.Format("金币x{0}  随机史诗卡牌x1", 当前赛事.tournament.名次奖励[1].金钱);
            }
            else
            {
                textRankBonus2.text = string.Format("金币x{0}", 当前赛事.tournament.名次奖励[1].金钱);
            }
        }
        if (当前赛事.tournament.名次奖励.Count > 0)
        {
            if (当前赛事.tournament.名次奖励[0].随机传说卡牌 != null)
            {
                textRankBonus1.text = string.Format("金币x{0}  随机传说卡牌x1", 当前赛事.tournament.名次奖励[0].金钱);
            }
            else if (当前赛事.tournament.名次奖励[0].随机史诗卡牌 != null)
            {
                textRankBonus1.text = string.Format("金币x{0}  随机史诗卡牌x1", 当前赛事.tournament.名次奖励[0].金钱);
            }
            else
            {
                textRankBonus1.text = string.Format("金币x{0}", 当前赛事.tournament.名次奖励[0].金钱);
            }
        }
    }

    /// <summary>
    /// Rebuilds the tournament tiles from 所有赛事: it destroys every existing tile, then creates one
    /// tile per entry, in order.
    /// </summary>
    public void Refresh()
    {
        //刷新赛事列表
        Tournament[] checkTours = groupTournaments.GetComponentsInChildren<Tournament>();

        if (checkTours != null)
        {
            for (int i = 0; i < checkTours.Length; i++)
            {
                // Destroy takes effect at the end of the frame, so old tiles still exist until
                // then.
                Destroy(checkTours[i].gameObject);
            }
        }

        for (int i = 0; i < 所有赛事.Count; i++)
        {
            GameObject go = Instantiate(PrefabTournament);
            go.transform.SetParent(groupTournaments.transform);
            // The scale is reset because SetParent keeps world scale, which can differ under a
            // scaled layout.
            go.transform.localScale = Vector3.one;
            Tournament tournament = go.GetComponent<Tournament>();
            if (tournament != null)
            {
                tournament.tournament = 所有赛事[i];
                tournament.Refresh();
            }
        }
    }

    /// <summary>
    /// 套牌列表
    /// </summary>
    public void ShowDeckList()
    {
        // Loads the saved deck index. An index past the end of the deck list falls back to 0.
        Player.当前套牌编号 = PlayerPrefs.GetInt(Global.Account + "DeckIndex", 0);
        if (Player.当前套牌编号 >= Player.玩家数据.套牌列表.Count)
        {
            Player.当前套牌编号 = 0;
        }

        Button[] deckButtons = groupDeckList.GetComponentsInChildren<Button>();
        foreach (var button in deckButtons)
        {
            // Each row is destroyed through its button's parent, so this assumes every button in
            // the list is a direct child of a row object.
            Destroy(button.transform.parent.gameObject);
        }

        for (int i = 0; i < Player.玩家数据.套牌列表.Count; ++i)
        {
            GameObject go = Instantiate(prefabTournamentDeck);
            go.transform.SetParent(groupDeckList.transform);
            go.transform.localScale = Vector3.one;
            TournamentDeck td = go.GetComponent<TournamentDeck>();
            td.deck = Player.玩家数据.套牌列表[i];
            // The row stores its list position, which matches the index SelectDeck later compares
            // against.
            td.套牌编号 = i;
            if (i == Player.当前套牌编号)
            {
                td.imageHightlight.gameObject.SetActive(true);
            }
            td.Refresh();
        }
        RectTransform rect = groupDeckList.GetComponent<RectTransform>();
        // Each row is given 150 units of height. Example: 5 decks make the list 750 high.
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, 150 * Player.玩家数据.套牌列表.Count);

        goDeckList.SetActive(true);
    }

    /// <summary>
    /// 选择套牌
    /// </summary>
    /// <param name="index"></param>
    public void SelectDeck(int index)
    {
        // The index is compared with child order, so the rows must be in the same order
        // ShowDeckList created them.
        TournamentDeck[] tournamentDecks = groupDeckList.GetComponentsInChildren<TournamentDeck>();
        for (int i = 0; i < tournamentDecks.Length; ++i)
        {
            if (i != index)
            {
                tournamentDecks[i].imageHightlight.gameObject.SetActive(false);
            }
            else
            {
                tournamentDecks[i].imageHightlight.gameObject.SetActive(true);
            }
        }
        Player.当前套牌编号 = index;
        // The choice is saved before RefreshDeck, because RefreshDeck reads the index back from
        // PlayerPrefs rather than from Player.
        PlayerPrefs.SetInt(Global.Account + "DeckIndex", Player.当前套牌编号);
        RefreshDeck();
    }

    /// <summary>
    /// Reads the saved index and resets it to 0 when it is negative or too large. Example: a saved
    /// 5 with 3 decks uses deck 0. It indexes the deck list directly, so the player needs at least
    /// one deck.
    /// </summary>
    public void RefreshDeck()
    {
        Player.当前套牌编号 = PlayerPrefs.GetInt(Global.Account + "DeckIndex", 0);
        if (Player.当前套牌编号 >= Player.玩家数据.套牌列表.Count || Player.当前套牌编号 < 0)
        {
            Player.当前套牌编号 = 0;
        }

        套牌 deck = Player.玩家数据.套牌列表[Player.当前套牌编号];

        tournamentDeck.deck = deck;
        tournamentDeck.Refresh();
    }

    public void CloseDeckList()
    {
        goDeckList.SetActive(false);
    }

    /// <summary>
    /// 开始赛事
    /// </summary>
    public void StartTournamentOnClick()
    {
        // Persists the current index before checking it, so the chosen deck is remembered even
        // when the check fails.
        PlayerPrefs.SetInt(Global.Account + "DeckIndex", Player.当前套牌编号);
        // A deck under 30 cards is rejected locally, and no match request is sent.
        if (Player.玩家数据.套牌列表[Player.当前套牌编号].Deck.Count < 30)
        {
            MessageBox.ShowMessage("错误", LanguageTool.GetTextByKey("无法挑战_卡牌不足"), MessageBoxButtonChoice.Ok);
            return;
        }
        消息_匹配对手 msg = new 消息_匹配对手(当前赛事.tournament.编号);
        // The server receives the list index of the deck, not a deck id.
        msg.套牌编号 = Player.当前套牌编号;
        Network.Instance.Client.SendMsg(MsgType.C2S_赛事匹配对手, msg);
        // The loading indicator is ended in 消息处理_赛事匹配对手结果.
        MessageTipControl.Instance.BeginLoading();
    }

    /// <summary>
    /// Coroutine started by name when the server reports that the search has begun. Once a second
    /// it shows the whole seconds left until dtMatchTime. When that reaches 0 or less, it shows the
    /// timeout text and stops. It ends early if state leaves 匹配中.
    /// </summary>
    IEnumerator UpdateMatchTime()    //搜寻对手
    {
        while (state == Tournament_Match_State.匹配中)
        {
            // The cast truncates. Example: 4.7 seconds left shows 4, and 0.9 seconds left counts
            // as 0, which ends the loop.
            int ts = (int)(dtMatchTime - DateTime.Now).TotalSeconds;
            if (ts > 0)
            {
                textPVP2.text = string.Format(LanguageTool.GetTextByKey("匹配预计时间"), "<color=#fff45c>" + ts + "</color>");
            }
            else
            {
                textPVP2.text = LanguageTool.GetTextByKey("匹配对手超时");
                break;
            }
            yield return new WaitForSeconds(1);
        }

    }

    public void 放弃匹配_OnClick()
    {
        // A cancel is sent only while searching, but the match panel is hidden in every state.
        if (state == Tournament_Match_State.匹配中)
        {
            消息_放弃匹配对手 msg = new 消息_放弃匹配对手(当前赛事.tournament.编号);
            Network.Instance.Client.SendMsg(MsgType.C2S_赛事放弃匹配对手, msg);
			StatisticsSystem.MissionFailed("匹配对手","放弃匹配");
        }
        goMatch.SetActive(false);
    }

        /// <summary>
        /// Result codes handled: 1 = matched, 2 = no opponent, 8 = eliminated, 10 = search started.
        /// Any other code only ends the loading indicator.
        /// </summary>
        public void 消息处理_赛事匹配对手结果(byte[] data) {
        MessageTipControl.Instance.EndLoading();
        MemoryStream ms = new MemoryStream(data);
        消息_匹配对手结果 msg = Serializer.Deserialize<消息_匹配对手结果>(ms);
        if (msg.匹配结果 == 1) {
            // When the match is on the current server, readiness is sent at once. Otherwise the
            // client reconnects, and readiness is sent only after the chain 握手完毕 → 查询玩家数据 →
            // 消息处理_查询角色数据结果.
            if (msg.服务器IP.Equals(Network.serverIP.ToString())) {
                        消息_战前准备就绪 sendmsg = new 消息_战前准备就绪(1);
                Network.Instance.Client.SendMsg(MsgType.C2S_战前准备就绪, sendmsg);

                state = Tournament_Match_State.等待对方就绪;
                textPVP.text = LanguageTool.GetTextByKey("匹配成功");
                textPVP2.text = string.Empty;
                // 在赛事界面序号 is set only on this same-server path.
                Player.在赛事界面序号 = 当前赛事.tournament.编号;
            }
            else {
                // The handler removes itself once it has run, so it reacts to one handshake per
                // switch.
                PRITALIAEventDispatch.RegisterEvent("握手完毕", 通知处理_握手完毕);
                state = Tournament_Match_State.切换服务器;
                textPVP.text = LanguageTool.GetTextByKey("进入赛场");
                textPVP2.text = string.Empty;

                // IPAddress.Parse throws FormatException when the string is not a valid address.
                Network.serverIP = System.Net.IPAddress.Parse(msg.服务器IP);

                Network.Instance.开始连接();
            }

        }
        if (msg.匹配结果 == 2)
        {
            state = Tournament_Match_State.未找到对手;
            textPVP.text = LanguageTool.GetTextByKey("未找到对手");
            textPVP2.text = string.Empty;
        }

        if (msg.匹配结果 == 8)
        {
            state = Tournament_Match_State.等待选牌;
            textPVP.text = LanguageTool.GetTextByKey("已被淘汰");
            textPVP2.text = string.Empty;
            // Eliminated players get a greyed-out button here, but Update resets it each frame
            // while the tournament panel is visible.
            buttonMatch.interactable = false;
            buttonMatch.image.material = bwMaterial;
        }
        
        if (msg.匹配结果 == 10)
        {
            state = Tournament_Match_State.匹配中;
            textPVP.text = "搜索对手...";
            StatisticsSystem.OnEvent("赛事匹配");

            // Fixes the search deadline that UpdateMatchTime counts down to.
            dtMatchTime = DateTime.Now.AddSeconds(ixlabex.Global.赛事搜索对手倒计时);
            goMatch.SetActive(true);
            StartCoroutine("UpdateMatchTime");
        }
    }

    public void 消息处理_赛事奖励(byte[] data)
    {
        MemoryStream ms = new MemoryStream(data);
        消息_赛事胜利奖励 msg = Serializer.Deserialize<消息_赛事胜利奖励>(ms);

        // On a win, the icon is set only for gold or diamond rewards. Any other reward type leaves
        // the previous sprite.
        if (msg.是否获胜 == true)                //图标显示
        {
            if (msg.关卡奖励类型 == 奖励类型._金币_)
            {
                AwardIcon.sprite = CustomResources.GetSpriteByName("img_gold");
            }
            else if (msg.关卡奖励类型 == 奖励类型._钻石_)
            {
                AwardIcon.sprite = CustomResources.GetSpriteByName("shop_img_diamond");
            }
            InfoText.text = "你的胜场数+1，获得奖励";
            AwardNum.text = "x" + msg.奖励数量;
            AwardNum.gameObject.SetActive(true);
            // Win and loss counts come from the server rather than being counted locally.
            textWin.text = msg.已胜利场次.ToString();
        }
        else                        //失败
        {
            AwardNum.gameObject.SetActive(false);

            // When no losses remain, the button is greyed out and the text says today's run is
            // complete.
            if (msg.剩余负场 > 0)
            {
                InfoText.text = UITool.添加换行符(string.Format("可失败次数 - 1，\n你还可以失败{0}次", msg.剩余负场));
            }
            else
            {
                InfoText.text = UITool.添加换行符("可失败次数 - 1，\n你已经完成了今日活动");
                buttonMatch.interactable = false;
                buttonMatch.image.material = bwMaterial;
            }
            textLose.text = msg.剩余负场 + string.Empty;
        }
        titleText.text = "战斗结果";
        gobonus.SetActive(true);     //赛事胜利奖励界面显示
    }

    public void 消息处理_战前准备完毕(byte[] data)
    {
        goMatch.SetActive(false);
        // Setting any state other than 匹配中 also ends the UpdateMatchTime loop on its next tick.
        state = Tournament_Match_State.等待选牌;
    }

    /// <summary>
    /// 显示赛事奖励
    /// </summary>
    public void ShowBonus()
    {
        // Two independent queries go out. Their replies arrive separately and fill the top-three
        // section and the player's own section.
        Network.Instance.Client.SendMsg(MsgType.C2S_查询赛事前三名奖励, 当前赛事.tournament.编号);
        Network.Instance.Client.SendMsg(MsgType.C2S_查询玩家赛事奖励, 当前赛事.tournament.编号);

        textInfo.text = LanguageTool.GetTextByKey("查询中……");
        textInfo.gameObject.SetActive(true);
        textRank1.gameObject.SetActive(false);
        textRank2.gameObject.SetActive(false);
        textRank3.gameObject.SetActive(false);

        textMyRank.text = LanguageTool.GetTextByKey("我的名次") + " <color=#FF0000>" + LanguageTool.GetTextByKey("查询中……") + "</color>";
        textMyBonus.text = LanguageTool.GetTextByKey("我的奖励") + " <color=#00ff00>" + LanguageTool.GetTextByKey("查询中……") + "</color>";
        buttonGetBonus.gameObject.SetActive(false);
        imageBonus.gameObject.SetActive(true);
    }

    /// <summary>
    /// 隐藏赛事奖励
    /// </summary>
    public void HideBonus()
    {
        imageBonus.gameObject.SetActive(false);
    }

    public void RefreshBonus()
    {
        // A missing record shows "无" for both the rank and the reward, with no claim button.
        if (赛事奖励记录 == null)
        {
            textMyRank.text = string.Format(LanguageTool.GetTextByKey("我的名次"), "<color=#FF0000>" + LanguageTool.GetTextByKey("无") + "</color>");
            textMyBonus.text = string.Format(LanguageTool.GetTextByKey("我的奖励"), "<color=#FF0000>" + LanguageTool.GetTextByKey("无") + "</color>");
            buttonGetBonus.gameObject.SetActive(false);
        }
        else
        {
            // A rank of 0 or less is shown as not ranked.
            if (赛事奖励记录.名次 > 0)
            {
                textMyRank.text = string.Format(LanguageTool.GetTextByKey("我的名次"), "<color=#FF0000>" + 赛事奖励记录.名次 + "</color>");
            }
            else
            {
                textMyRank.text = string.Format(LanguageTool.GetTextByKey("我的名次"), "<color=#FF0000>未上榜</color>");
            }
            赛事奖励 awardMe = null;
            foreach (var award in 当前赛事.tournament.名次奖励)
            {
                // Assumes 名次奖励 is ordered by rising 最低名次, since the first reward whose lowest rank
                // covers the player is taken. An unranked 名次 of 0 or less matches no entry.
                if (赛事奖励记录.名次 > 0 && 赛事奖励记录.名次 <= award.最低名次)
                {
                    awardMe = award;
                    break;
                }
            }
            if (awardMe == null)
            {
                textMyBonus.text = LanguageTool.GetTextByKey("我的奖励") + " <color=#00FF00>" + LanguageTool.GetTextByKey("无") + "</color>";
                buttonGetBonus.gameObject.SetActive(false);
            }
            else
            {
                // Lists only the parts of the reward that are present: money and crystals when
                // positive, and card groups when not null.
                StringBuilder sb = new StringBuilder();
                if (awardMe.金钱 > 0)
                {
                    sb.Append(LanguageTool.GetTextByKey("金币") + awardMe.金钱 + "    ");
                }
                if (awardMe.水晶 > 0)
                {
                    sb.Append(LanguageTool.GetTextByKey("水晶") + awardMe.水晶 + "    ");
                }
                if (awardMe.固定卡牌 != null)
                {
                    sb.Append(string.Format(LanguageTool.GetTextByKey("固定卡牌"), awardMe.固定卡牌.Count));
                }
                if (awardMe.随机史诗卡牌 != null)
                {
                    sb.Append(LanguageTool.GetTextByKey("随机史诗卡牌1张"));
                }
                if (awardMe.随机传说卡牌 != null)
                {
                    sb.Append(LanguageTool.GetTextByKey("随机传说卡牌1张"));
                }

                // 状态 0 and 2 show the reward text without a button. Any other value shows the
                // claim button.
                if (赛事奖励记录.状态 == 0)
                {
                    buttonGetBonus.gameObject.SetActive(false);
                    textMyBonus.text = LanguageTool.GetTextByKey("可得奖励") + "  <color=#00FF00>" + sb.ToString() + "</color>";
                }
                else if (赛事奖励记录.状态 == 2)
                {
                    buttonGetBonus.gameObject.SetActive(false);
                    textMyBonus.text = LanguageTool.GetTextByKey("已领奖励") + "  <color=#00FF00>" + sb.ToString() + "</color>";
                }
                else
                {
                    textMyBonus.text = LanguageTool.GetTextByKey("可领奖励") + "  <color=#00FF00>" + sb.ToString() + "</color>";
                    textGetBonus.text = LanguageTool.GetTextByKey("领取奖励");
                    buttonGetBonus.interactable = true;
                    buttonGetBonus.gameObject.SetActive(true);
                }
            }
        }
    }

    public void GetBonusOnClick()
    {
        // Clicks less than 3 seconds after the last accepted one are ignored, which stops repeated
        // claim requests.
        if ((DateTime.Now - 上次点击领取奖励按钮时间戳).TotalSeconds < 3)
        {
            return;
        }
        上次点击领取奖励按钮时间戳 = DateTime.Now;
        Network.Instance.Client.SendMsg(MsgType.C2S_领取玩家赛事奖励, 当前赛事.tournament.编号);
    }

    public void 通知处理_玩家赛事记录更新(object data)
    {
        // The event payload is ignored; the last stored 赛事奖励记录 is redrawn.
        RefreshBonus();
    }

    public void 通知处理_握手完毕(object data)
    {
        // After reconnecting to the match server, it first reloads player data; the reply handler
        // then sends readiness.
        消息_查询玩家数据 msg = new 消息_查询玩家数据(1);
        Network.Instance.Client.SendMsg(ixlabex.MsgType.C2S_查询玩家数据, msg);
        
        // Unregisters itself so a later handshake does not query again.
        PRITALIAEventDispatch.UnregisterEvent("握手完毕", 通知处理_握手完毕);
    }

    public void 消息处理_查询角色数据结果(byte[] data)
    {
        MemoryStream ms = new MemoryStream(data);
        消息_查询玩家数据结果 msg = Serializer.Deserialize<消息_查询玩家数据结果>(ms);

        // Any non-zero result shows an error and stops, so readiness is never sent and state stays
        // 切换服务器.
        if (msg.结果 != 0)
        {
            MessageBox.ShowMessage("错误", LanguageTool.GetTextByKey("服务器出现问题"), MessageBoxButtonChoice.Ok);
            return;
        }
        Player.playerID = msg.玩家ID;
        // Player data is reloaded from the new server before readiness is sent.
        Player.载入数据(msg.玩家数据);

        消息_战前准备就绪 sendmsg = new 消息_战前准备就绪(1);
        Network.Instance.Client.SendMsg(MsgType.C2S_战前准备就绪, sendmsg);

        // Ends in the same state and text as the same-server path in 消息处理_赛事匹配对手结果.
        state = Tournament_Match_State.等待对方就绪;
        textPVP.text = LanguageTool.GetTextByKey("匹配成功");
        textPVP2.text = string.Empty;
        StatisticsSystem.MissionFnished("匹配对手");
    }
    public void 通知处理_刷新远征星海(object data)
    {
        // While the PVE canvas is visible and isGetAward is true, it re-requests entry
        // immediately. In every other case it only sets needRefresh.
        if (PveTournament.Instance.PveTourCanvas.activeInHierarchy == true)
        {
            if (PveTournament.Instance.isGetAward == true)
            {
                消息_查看新套牌 msg = new 消息_查看新套牌(1);
                Network.Instance.Client.SendMsg(MsgType.C2S_请求进入远征星海, msg);
            }
            else
            {
                PveTournament.needRefresh = true;
            }
        }
        else
        {
            PveTournament.needRefresh = true;
        }
    }
}
