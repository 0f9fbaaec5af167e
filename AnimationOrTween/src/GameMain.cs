/*
 * Drives the game's main menu after login as a MonoBehaviour singleton. Start registers the
 * network message handlers and loads the sub-scenes additively. FixedUpdate then waits until the
 * listed scenes are loaded before hiding the loading screen and starting the tutorial guide, login
 * rewards or a reconnect prompt. The Enter* methods find and cache each sub-scene's controller the
 * first time they are needed. The PVP flow is a chain of requests and handlers: the open-time
 * query leads to ShowPVP, a match request leads to the match result, which may switch servers,
 * re-query player data and signal ready, and the ready message ends in EnterBattle. EnterBattle
 * and ExitBattle share reward and exit flags with the reward handler so that tutorial steps fire
 * in either order.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;
using ProtoBuf;
using System.Net;
using DorbeRel;
using System;
using ixlabex;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class GameMain : MonoBehaviour
{
    /// <summary>
    /// States of PVP matching, written by the message handlers and the cancel button. Only 匹配中
    /// keeps the UpdateMatchTime countdown looping, and only in that state does 放弃PVP_OnClick send
    /// a cancel request.
    /// </summary>
    enum PVP_Match_State
    {
        等待选牌,
        匹配中,
        未找到对手,
        等待对方就绪,
        等待对方超时,
        切换服务器,
    };

    /// <summary>
    /// Assigned in Awake, so Instance returns null until this component has woken.
    /// </summary>
    static GameMain _Instance = null;

    /// <summary>
    /// Money reward popup, opened by 消息处理_胜利奖励 when the reward has money and closed by
    /// CloseBattleBonus.
    /// </summary>
    [SerializeField]
    GameObject goBattleBonus;
    public GameObject guidePrefab;
    [SerializeField]
    Text textFinalBonus;
    [SerializeField]
    Image imageBonusWindow;
    [SerializeField]
    Image imageBonusFrame;
    [SerializeField]
    Button buttonCloseBonus;
    /// <summary>
    /// Rank result panel. ShowPVP seeds its old and new score fields, and ShowPvpResult animates it
    /// through PlayEffect.
    /// </summary>
    public PvpResult pvpResult;

    public GameObject goBonus;
    public Text textBonusTitle;
    public Text textBonusDesc;
    public Text textBonusCount;
    public Image imageBonusItem;

    public Canvas canvasBulletin;
    public Text textBulletinContent;
    public Text textBulletinMoney;
    public Text textBulletinGotMoney;

    public Text Status;
    public Canvas canvasBonus;
    public GameObject GameMainCanvasObj;
    /// <summary>
    /// PVP 匹配界面
    /// </summary>
    public GameObject goPVP;
    public Text textPVP;
    public Text textPVP2;
    public Text textPlayerName;
    public Text textPlayerRank;
    public Text textPlayerRank2;
    public Text textWin;
    public Text textMaxRank;
    public Text textRankScore;
    public Image icon1Rank;
    public Image icon2Rank;
    public Image imageRankScoreProgress;
    /// <summary>
    /// Time of the last match request actually sent. Its default is DateTime.MinValue, so the first
    /// click always passes the 3-second check in 开始匹配_OnClick.
    /// </summary>
    DateTime dtLastMatchTime;

    List<RaceRank> listRaceRank = new List<RaceRank>();
    public GameObject PrefabRaceRank;
    public VerticalLayoutGroup RaceRankGroup;

    public VerticalLayoutGroup groupDeckList;
    public GameObject PrefabPvpDeck;
    public Text textSelectedRank;

    /// <summary>
    /// Starts at 匹配中 but is reset to 等待选牌 each time ShowPVP opens the panel.
    /// </summary>
    PVP_Match_State pvp_state = PVP_Match_State.匹配中;

    public bool isWin = true;

    public GameObject mCameraObj;
    public GameObject goLoading;
    /// <summary>
    /// Static and saved per account in PlayerPrefs. A value of 1 makes FixedUpdate request the
    /// first stage once and then move it to 2. EnterPVE resets it to 0. While it is 0, 新手剧情 reward
    /// messages are ignored.
    /// </summary>
    public static int iNewPlayerStep = 0;
    /// <summary>
    /// Scenes that hold the loading screen in FixedUpdate. "Replay" is loaded in Start but is not
    /// listed, so it does not delay hiding the loading screen.
    /// </summary>
    string[] sceneNames = new string[] { "DeckManager", "PVE", "Shop", "Task", "Tournament", "RankList" };

    public GameObject goInfo;
    public Text textInfo;

    /// <summary>
    /// Filled by 消息处理_查询PVP开放时间结果 and read by ShowPVP. A dtOpenTime with Year 1, the default
    /// DateTime, is treated as "no schedule", and PVP counts as open.
    /// </summary>
    public static List<OpenTime> listOpenDayPvpTime;
    public static List<OpenTime> listEveryDayPvpTime;
    public static DateTime dtOpenTime;

    /// <summary>
    /// The reward message and the exit from battle can arrive in either order. Each side sets its
    /// own flag and checks the other, so the first-loss guide step runs on whichever of the two
    /// comes second. EnterBattle clears both flags.
    /// </summary>
    bool 是否得到奖励消息 = false;
    public bool 是否退出了战斗 = false;

    public Text textMatchDeckRank;
    public Button buttonRankMatch;
    public Image imageRankMatch;
    public Text RankMatchText;
    public BetterOutline RankMatchOutline;

    public Button buttonNewbieMatch;
    public Image imageNewbieMatch;
    public Text NewbieMatchText;
    public BetterOutline NewbieMatchOutline;
    public Text NoticeText;

    public Material disColor;

    /// <summary>
    /// 玩家多少战斗力可以参与积分PVP
    /// </summary>
    public static int 玩家参加积分PVP战斗力下限 = 0;

    /// <summary>
    /// Set from every reward message, including ignored ones. CloseBattleBonus uses it to follow
    /// the money popup with the PVP result panel.
    /// </summary>
    public static int 上次结束的战斗类型 = 0;

    public Text textPVPButton;

    public GameObject goMatch;

    /// <summary>
    /// Deadline for the match countdown: the time of the 10 result plus the search countdown.
    /// </summary>
    private DateTime dtMatchTime;

    #region Cache

    /// <summary>
    /// These stay null until an Enter* method finds their objects by name. The objects live in
    /// additively loaded scenes that may not exist yet when Awake runs.
    /// </summary>
    ScenePVE scenePVE;
    Canvas GameMainCanvas;

    ShopControl sceneShop;
    CardControl sceneDeck;
    RankListControl sceneRank;
    TaskControl sceneTask;
    TweenScale taskTipScale;
    SceneTournament sceneTournament;
    ReplayControl sceneReplay;
    bool isCanPlayTaskTip = false;

    Button ActivityBtn;
    Button PVEBtn;
    TweenScale pveTipScale;
    Button PVPBtn;
    Button ShopBtn;
    public TweenScale ShopTipScale;
    Button TaskBtn;
    Button RankListBtn;
    Button DeckManagerBtn;
    public TweenScale DeckTipScale;

    float fRankScrollBarHideTime = 0;
    public GameObject RankScrollBar;
    /// <summary>
    /// Time.time after which FixedUpdate hides DeckScrollBar. Each scroll event pushes it 0.1 s
    /// ahead.
    /// </summary>
    float fDeckScrollBarHideTime;
    public GameObject DeckScrollBar;
    #endregion

    public static GameMain Instance
    {
        get
        {
            return _Instance;
        }
    }

    // Use this for initialization
    void Awake()
    {
        _Instance = this;
        GameMainCanvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        Transform main = GameMainCanvas.transform.FindChild("MainGroup");
        ActivityBtn = main.FindChild("ActivityBtn").GetComponent<Button>();
        PVEBtn = main.FindChild("PVEBtn").GetComponent<Button>();
        pveTipScale = PVEBtn.transform.FindChild("tip").GetComponent<TweenScale>();
        PVPBtn = main.FindChild("PVPBtn").GetComponent<Button>();
        ShopBtn = main.FindChild("ShopBtn").GetComponent<Button>();
        ShopTipScale = ShopBtn.transform.FindChild("tip").GetComponent<TweenScale>();
        TaskBtn = main.FindChild("TaskBtn").GetComponent<Button>();
        taskTipScale = TaskBtn.transform.FindChild("tip").GetComponent<TweenScale>();
        RankListBtn = main.FindChild("RankListBtn").GetComponent<Button>();
        DeckManagerBtn = main.FindChild("DeckManagerBtn").GetComponent<Button>();
        DeckTipScale = DeckManagerBtn.transform.FindChild("tip").GetComponent<TweenScale>();
        // When the task tip tween finishes, it disables itself so it does not keep running.
        taskTipScale.SetOnFinished(() =>
        {
            isCanPlayTaskTip = false;
            taskTipScale.enabled = false;
        });
    }

    // Use this for initialization
    void Start()
    {
        AudioTool.PlayBGM("主界面背景音乐");

        Network.Instance.isLogin = true;

        // 注册消息回调
        Network.注册消息(MsgType.S2C_匹配对手结果, 消息处理_匹配对手结果);
        Network.注册消息(MsgType.S2C_战前准备完毕, 消息处理_战前准备完毕);
        Network.注册消息(MsgType.S2C_战前准备超时, 消息处理_战前准备超时);

        Network.注册消息(MsgType.S2C_查询玩家数据结果, 消息处理_查询角色数据结果);
        Network.注册消息(MsgType.S2C_胜利奖励, 消息处理_胜利奖励);
        Network.注册消息(MsgType.S2C_查询PVP开放时间结果, 消息处理_查询PVP开放时间结果);

        Network.注册消息(MsgType.S2C_请求录像数据结果, 消息处理_请求录像数据结果);
        Network.注册消息(MsgType.S2C_查询登录信息结果, 消息处理_查询登录信息结果);
        Network.注册消息(MsgType.S2C_登录系统公告, 消息处理_登录系统公告);
        // 登录后重新请求上次中断的订单发货
        PaySystem.检查是否有未完成的支付();

        goLoading.SetActive(true);
        SceneManager.LoadSceneAsync("DeckManager", LoadSceneMode.Additive);
        SceneManager.LoadSceneAsync("PVE", LoadSceneMode.Additive);
        SceneManager.LoadSceneAsync("Shop", LoadSceneMode.Additive);
        SceneManager.LoadSceneAsync("Task", LoadSceneMode.Additive);
        SceneManager.LoadSceneAsync("Tournament", LoadSceneMode.Additive);
        SceneManager.LoadSceneAsync("RankList", LoadSceneMode.Additive);
        SceneManager.LoadSceneAsync("Replay", LoadSceneMode.Additive);
        // Shop, rank list and task buttons are wired in code here. The other buttons are not wired
        // in this file.
        ShopBtn.onClick.AddListener(EnterShop);
        RankListBtn.onClick.AddListener(EnterRankList);
        TaskBtn.onClick.AddListener(EnterTask);
    }

    /// <summary>
    /// OK callback of the reconnect prompt in FixedUpdate. It restores the battle name saved under
    /// the account key, falling back to "未知战斗 ", asks the server to resume and enters the battle
    /// scene.
    /// </summary>
    void ContinueBattle()
    {
        Player.当前准备挑战关卡名称 = PlayerPrefs.GetString(Global.Account + "CurrentBattleName", "未知战斗 ");
        Network.Instance.Client.SendMsg(MsgType.C2S_断线重回战斗, 1);
        EnterBattle();
        MessageTipControl.Instance.showLoadingBattle();
    }

    /// <summary>
    /// Cancel callback of the reconnect prompt. FixedUpdate also calls it directly for early
    /// tutorial stages.
    /// </summary>
    void CancelBattle()
    {
        Network.Instance.Client.SendMsg(MsgType.C2S_放弃战斗, 1);
    }

    /// <summary>
    /// Clears the new-player step and saves it immediately. If ScenePVE is not found yet, for
    /// example while its scene is still loading, the call does nothing, and a later call retries
    /// the lookup.
    /// </summary>
    public void EnterPVE()
    {
        iNewPlayerStep = 0;
        PlayerPrefs.SetInt(Global.Account + "NewPlayerStep", iNewPlayerStep);
        PlayerPrefs.Save();
        if (scenePVE == null)
        {
            GameObject obj = GameObject.Find("ScenePVE");
            if (obj != null)
                scenePVE = obj.GetComponent<ScenePVE>();
        }
        if (scenePVE != null)
        {
            pveTipScale.gameObject.SetActive(false);
            scenePVE.Show();
        }
    }

    /// <summary>
    /// Same lazy lookup as EnterPVE. It also hides the deck tip once the deck screen opens.
    /// </summary>
    public void EnterDeckManager()
    {
        if (sceneDeck == null)
        {
            GameObject obj = GameObject.Find("SceneDeck");
            if (obj != null)
                sceneDeck = obj.GetComponent<CardControl>();
        }
        if (sceneDeck != null)
        {
            sceneDeck.Show();
            if (DeckTipScale.gameObject.activeInHierarchy)
                DeckTipScale.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Lazily finds and shows the shop. It does nothing while "SceneShop" is missing.
    /// </summary>
    public void EnterShop()
    {
        if (sceneShop == null)
        {
            GameObject obj = GameObject.Find("SceneShop");
            if (obj != null)
                sceneShop = obj.GetComponent<ShopControl>();
        }
        if (sceneShop != null)
        {
            sceneShop.Show();
        }
    }

    /// <summary>
    /// Lazily finds and shows the rank list. It does nothing while "SceneRank" is missing.
    /// </summary>
    public void EnterRankList()
    {
        if (sceneRank == null)
        {
            GameObject obj = GameObject.Find("SceneRank");
            if (obj != null)
                sceneRank = obj.GetComponent<RankListControl>();
        }
        if (sceneRank != null)
        {
            sceneRank.Show();
        }
    }

    /// <summary>
    /// Lazily finds and shows the task screen. It does nothing while "SceneTask" is missing.
    /// </summary>
    public void EnterTask()
    {
        if (sceneTask == null)
        {
            GameObject obj = GameObject.Find("SceneTask");
            if (obj != null)
                sceneTask = obj.GetComponent<TaskControl>();
        }
        if (sceneTask != null)
        {
            sceneTask.Show();
        }
    }

    /// <summary>
    /// Must run before 消息处理_请求录像数据结果, which uses the cached sceneReplay without a lookup.
    /// </summary>
    public void EnterReplay()
    {
        if (sceneReplay == null)
        {
            GameObject obj = GameObject.Find("SceneReplay");
            if (obj != null)
                sceneReplay = obj.GetComponent<ReplayControl>();
        }
        if (sceneReplay != null)
        {
            sceneReplay.Show();
        }
    }
    
    // 奖励领取完毕，播放获得新任务的特效
    public void ShowTaskTip()
    {
        isCanPlayTaskTip = true;
        DisGameMain();
    }

    /// <summary>
    /// Replays the task tip scale tween from its start, but only when player data flags a new task.
    /// FixedUpdate also calls it when loading ends.
    /// </summary>
    public void DisGameMain()
    {
        if (Player.玩家数据.是否有新任务提醒)
        {
            taskTipScale.gameObject.SetActive(true);
            taskTipScale.ResetToBeginning();
            taskTipScale.enabled = true;
            taskTipScale.PlayForward();
        }
    }

    // 进入游戏，隐藏获得新任务的特效
    public void HideTaskTip()
    {
        isCanPlayTaskTip = false;
        taskTipScale.enabled = false;
        taskTipScale.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills the tournament list before activating its object.
    /// </summary>
    public void EnterTourments()
    {
        if (sceneTournament == null)
        {
            GameObject obj = GameObject.Find("SceneTournament");
            if (obj != null)
                sceneTournament = obj.GetComponent<SceneTournament>();
        }
        if (sceneTournament != null)
        {
            sceneTournament.ShowTournamentList();
            sceneTournament.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// A null record means a live battle. A replay passes the record deserialized in 消息处理_请求录像数据结果.
    /// Queued battle messages are cleared, and a handshake handler is registered so that
    /// reconnecting during the battle resends the resume request.
    /// </summary>
    public void EnterBattle(战斗录像存档 record = null)
    {
        UITool.isReset = false;

        BattleStateClient.战斗录像 = record;

        AudioTool.StopBGM();
        Network.ClearBattleMsg();
        PRITALIAEventDispatch.RegisterEvent("握手完毕", 通知处理_战斗中断线重练握手完毕);
        // Battle is loaded additively and synchronously only if it is not already loaded. The menu
        // camera is turned off while it runs.
        if (!SceneManager.GetSceneByName("Battle").isLoaded)
        {
            SceneManager.LoadScene("Battle", LoadSceneMode.Additive);
            MessageTipControl.Instance.showLoadingBattle();
            mCameraObj.SetActive(false);
            if(UITool.玩家历程 == (int)UITool.Xinshou_Type.首次战斗开始)
            {
                UITool.玩家历程推进((int)UITool.Xinshou_Type.首次战斗开始);
            }
        }
        GameMainCanvas.gameObject.SetActive(false);
        canvasBonus.gameObject.SetActive(false);
        if (sceneTournament != null)
            sceneTournament.canvasTournamentBonus.gameObject.SetActive(false);
        // Resets the reward flags on both WarMap and this object, so that tutorial checks after
        // the battle only see messages from this battle.
        WarMap.Instance.是否得到奖励消息 = false;
        是否得到奖励消息 = false;
        是否退出了战斗 = false;
    }

    /// <summary>
    /// Reverses EnterBattle: restores the music and canvases, unregisters the battle handshake
    /// handler and unloads Battle. It then sets 是否退出了战斗 for the reward handler.
    /// </summary>
    public void ExitBattle()
    {
        AudioTool.PlayBGM("主界面背景音乐");

        PRITALIAEventDispatch.UnregisterEvent("握手完毕", 通知处理_战斗中断线重练握手完毕);
        GameMainCanvas.gameObject.SetActive(true);
        canvasBonus.gameObject.SetActive(true);
        if (sceneTournament != null)
        {
            sceneTournament.canvasTournamentBonus.gameObject.SetActive(true);
        }
        if (scenePVE != null)
        {
            scenePVE.gameObject.SetActive(true);
            if(Player.玩家数据.玩家新解锁战役.Count > 0 && WarMap.Instance != null && WarMap.Instance.gameObject.activeInHierarchy)
            {
                UITool.PlayTween(WarMap.Instance.EnterWorldTipScale);
            }
        }
        SceneManager.UnloadSceneAsync("Battle");
        mCameraObj.SetActive(true);
        是否退出了战斗 = true;

        // Runs the first-loss guide step when the reward message has already arrived. If the
        // reward comes later, 消息处理_胜利奖励 runs the same step instead.
        if (!isWin && 是否得到奖励消息 && Player.玩家数据.总挑战次数 == 1)
        {
            Guide.Instance.更新进程(0, new Vector2(560f, 85f), new Vector2(500f, 500f), UITool.deltaTime, true);
            Guide.Instance.刷新文字(new Vector2(560f, -196f), "关卡挑战");
            Guide.Instance.刷新手指(new Vector2(150f, -100f));
        }
        else if (Player.玩家数据.总挑战次数 == 2 && UITool.玩家历程 == (int)UITool.Xinshou_Type.首次战斗结束 && WarMap.Instance.是否得到奖励消息 && WarMap.Instance.isWin == false)
        {
            Debug.Log("消息处理_胜利奖励");
            Guide.Instance.更新进程(3, new Vector2(0f, -400f), new Vector2(300f, 300f), UITool.deltaTime, true);
            Guide.Instance.刷新手指(new Vector2(80f, -50f));
            Guide.Instance.刷新文字(new Vector2(15f, -200f), "任务完成,领取奖励");
        }

        // 在赛事界面序号 reopens the screen the battle was started from. 1 re-shows the current
        // tournament, 3 re-shows the PVE tournament canvas, and other positive values only
        // reactivate the tournament object. It is cleared afterwards so the next exit does not
        // reopen it.
        if(Player.在赛事界面序号 > 0)
        {
            if (sceneTournament != null)
                sceneTournament.gameObject.SetActive(true);
            if(Player.在赛事界面序号 == 1)
            {
                SceneTournament.Instance.ShowTournament(SceneTournament.当前赛事);
            }
            else if(Player.在赛事界面序号 == 3)
            {
                PveTournament.Instance.PveTourCanvas.SetActive(true);
            }
        }

        Player.在赛事界面序号 = 0;
    }

    /// <summary>
    /// Closes the money popup and runs a tutorial guide step if one applies. If the last battle was
    /// a rank PVP battle, it then opens the PVP result panel, so that panel always follows the
    /// money popup.
    /// </summary>
    public void CloseBattleBonus()
    {
        goBattleBonus.SetActive(false);

        if (Player.玩家数据.总挑战次数 == 1 && UITool.玩家历程 == (int)UITool.Xinshou_Type.起始)
        {
            Guide.Instance.更新进程(0, new Vector2(560f, 85f), new Vector2(500f, 500f), UITool.deltaTime, true);
            Guide.Instance.刷新文字(new Vector2(560f, -196f), "关卡挑战");
            Guide.Instance.刷新手指(new Vector2(150f, -100f));
        }
        else if (Player.玩家数据.总挑战次数 == 2 && WarMap.Instance.isWin && WarMap.Instance.是否得到奖励消息)
        {
            Debug.Log("消息处理_胜利奖励");
            Guide.Instance.更新进程(3, new Vector2(0f, -400f), new Vector2(300f, 300f), UITool.deltaTime, true);
            Guide.Instance.刷新手指(new Vector2(80f, -50f));
            Guide.Instance.刷新文字(new Vector2(15f, -200f), "任务完成,领取奖励");
        }

        if (上次结束的战斗类型 != (int)BattleState.BattleType.PVP积分)
            return;
        ShowPvpResult();
    }

    /// <summary>
    /// Does nothing when the current deck's power is below the rank limit. Player.当前套牌编号 is used as
    /// an index into 套牌列表 without a range check.
    /// </summary>
    public void ShowPvpResult()
    {
        if (Player.玩家数据.套牌列表[Player.当前套牌编号].战斗力 < 玩家参加积分PVP战斗力下限)
        {
            return;
        }
        pvpResult.textWin.text = string.Format(LanguageTool.GetTextByKey("{0}场"), Player.玩家数据.段位获胜场次);
        pvpResult.textWin.text = string.Format(LanguageTool.GetTextByKey("{0}场"), Player.玩家数据.段位获胜场次);
        pvpResult.textMaxRank.text = string.Format(LanguageTool.GetTextByKey("{0}段"), Player.玩家数据.段位历史最佳);
        // The score span of a rank is the difference between its upper limit and the previous
        // rank's limit. For example, limits of 100 and 200 give a span of 100. PlayEffect receives
        // the absolute 段位分数 together with this span.
        int iRank = Player.获取玩家段位();
        int iMaxScoreThisRank = Player.获取段位分数上限(iRank);
        int iMaxScoreLastRank = Player.获取段位分数上限(iRank - 1);
        pvpResult.PlayEffect(iRank, Player.玩家数据.段位分数, iMaxScoreThisRank - iMaxScoreLastRank);

        pvpResult.gameObject.SetActive(true);
    }

    #region 网络消息处理
    /// <summary>
    /// Result codes: 1 is a match, 2 and 9 end with a "no opponent" state, and 10 starts the
    /// countdown. Any other code only ends the loading spinner and shows goMatch.
    /// </summary>
    public void 消息处理_匹配对手结果(byte[] data)
    {
        MemoryStream buffer = new MemoryStream(data);
        ixlabex.消息_匹配对手结果 result = Serializer.Deserialize<ixlabex.消息_匹配对手结果>(buffer);
        MessageTipControl.Instance.EndLoading();
        goMatch.SetActive(true);
        if (result.匹配结果 == 1)
        {
            // If the match is on the current server, ready is signalled at once with the opponent
            // ID. Otherwise the client notifies the server, switches serverIP and reconnects.
            // 通知处理_切换服务器握手完毕 then re-queries player data, and that reply sends ready.
            if (result.服务器IP.Equals(Network.serverIP.ToString()))
            {
                ixlabex.消息_战前准备就绪 ready = new ixlabex.消息_战前准备就绪(result.对手ID);
                Network.Instance.Client.SendMsg(MsgType.C2S_战前准备就绪, ready);

                pvp_state = PVP_Match_State.等待对方就绪;
                textPVP.text = "匹配成功，等待对手就绪";
            }
            else
            {
                PRITALIAEventDispatch.RegisterEvent("握手完毕", 通知处理_切换服务器握手完毕);

                pvp_state = PVP_Match_State.切换服务器;
                textPVP.text = "匹配成功，正在进入战场";
                textPVP2.text = string.Empty;

                Network.Instance.Client.SendMsg(MsgType.C2S_切换服务器成功, 1);

                Network.serverIP = IPAddress.Parse(result.服务器IP);
                Network.Instance.开始连接();
            }
        }
        else if (result.匹配结果 == 2)
        {
            pvp_state = PVP_Match_State.未找到对手;
            textPVP.text = "没找到符合条件的对手";
            textPVP2.text = string.Empty;
        }
        else if (result.匹配结果 == 9)
        {
            pvp_state = PVP_Match_State.未找到对手;
            textPVP.text = "玩家对战未到开放时间";
            textPVP2.text = string.Empty;
        }
        else if (result.匹配结果 == 10)
        {
            pvp_state = PVP_Match_State.匹配中;
            textPVP.text = LanguageTool.GetTextByKey("搜索对手");
            StatisticsSystem.OnEvent("PVP匹配");
            dtMatchTime = System.DateTime.Now.AddSeconds(ixlabex.Global.搜索对手倒计时);
            goMatch.SetActive(true);

            // Started by method name. Every 10 result starts another instance of the coroutine.
            StartCoroutine("UpdateMatchTime");
        }
    }

    /// <summary>
    /// Both sides are ready: hides the PVP, match and tournament UI and enters a live battle.
    /// </summary>
    public void 消息处理_战前准备完毕(byte[] data)
    {
        goPVP.SetActive(false);
        goMatch.SetActive(false);
        if (sceneTournament != null)
            sceneTournament.gameObject.SetActive(false);

        EnterBattle();
    }

    /// <summary>
    /// Leaving 匹配中 here also means a later cancel click sends no cancel request.
    /// </summary>
    public void 消息处理_战前准备超时(byte[] data)
    {
        pvp_state = PVP_Match_State.等待对方超时;
        textPVP.text = "等待对手就绪超时，战斗已取消";
    }
    #endregion

    /// <summary>
    /// Cleared in FixedUpdate when the saved tutorial stage is already past 起始 at the time the
    /// guide prefab is spawned.
    /// </summary>
    bool isLoadGuide = true;

    /// <summary>
    /// The battle type is recorded before the early return, so CloseBattleBonus still sees it for
    /// ignored 新手剧情 messages. Those messages leave isWin and the reward flag untouched.
    /// </summary>
    public void 消息处理_胜利奖励(byte[] data)
    {
        MemoryStream buffer = new MemoryStream(data);
        ixlabex.消息_胜利奖励 result = Serializer.Deserialize<ixlabex.消息_胜利奖励>(buffer);
        上次结束的战斗类型 = result.战斗类型;
        if (result.战斗类型 == (int)BattleState.BattleType.新手剧情 && iNewPlayerStep == 0)
        {
            return;
        }
        isWin = result.是否获胜;
        是否得到奖励消息 = true;

        if (!isWin && 是否退出了战斗 && Player.玩家数据.总挑战次数 == 1)
        {
            Guide.Instance.更新进程(0, new Vector2(560f, 85f), new Vector2(500f, 500f), UITool.deltaTime, true);
            Guide.Instance.刷新文字(new Vector2(560f, -196f), "关卡挑战");
            Guide.Instance.刷新手指(new Vector2(150f, -100f));
        }

        // When there is money, the popup is reset to the centre at 676x563. For rank PVP battles,
        // the result panel then waits for CloseBattleBonus. With no money, only rank PVP battles
        // show anything, and they show the result panel directly.
        if (result.金钱奖励 > 0)
        {
            imageBonusWindow.rectTransform.localPosition = Vector2.zero;
            imageBonusWindow.rectTransform.sizeDelta = new Vector2(676, 563);
            textFinalBonus.text = "x" + result.金钱奖励;
            textFinalBonus.gameObject.SetActive(true);
            goBattleBonus.SetActive(true);
        }
        else if (result.战斗类型 == (int)BattleState.BattleType.PVP积分)
        {
            ShowPvpResult();
        }
    }

    public void ClosePVP()
    {
        goPVP.SetActive(false);
    }

    /// <summary>
    /// index is a position among the PvpDeck children of groupDeckList. ShowPVP creates them in
    /// 套牌列表 order, so the index also selects the deck. The choice is stored under the account's
    /// "DeckIndex" key.
    /// </summary>
    public void SelectDeck(int index)
    {
        PvpDeck[] listDeck = groupDeckList.GetComponentsInChildren<PvpDeck>();
        for (int n = 0; n < listDeck.Length; n++)
        {
            if (n == index)
            {
                listDeck[n].attackFrame.sprite = CustomResources.GetSpriteByName("battle_img_recordbgL");
                listDeck[n].imageHighlight.gameObject.SetActive(true);
                listDeck[n].imageFrame.enabled = false;
                listDeck[n].textDeckName.fontSize = 44;
                listDeck[n].textDeckName.color = Color.white;
                // Exactly one of the two match buttons stays enabled. For example, with a limit of
                // 500, a deck of 501 gets rank matching, and a deck of 500 gets newbie matching.
                if (listDeck[n].deck.战斗力 > 玩家参加积分PVP战斗力下限)
                {
                    buttonNewbieMatch.enabled = false;
                    imageNewbieMatch.material = disColor;
                    NewbieMatchText.color = Color.grey;
                    NewbieMatchOutline.enabled = false;

                    buttonRankMatch.enabled = true;
                    imageRankMatch.material = null;
                    RankMatchText.color = Color.white;
                    RankMatchOutline.enabled = true;
                }
                else
                {
                    buttonNewbieMatch.enabled = true;
                    imageNewbieMatch.material = null;
                    NewbieMatchText.color = Color.white;
                    NewbieMatchOutline.enabled = true;

                    buttonRankMatch.enabled = false;
                    imageRankMatch.material = disColor;
                    RankMatchText.color = Color.grey;
                    RankMatchOutline.enabled = false;
                }
            }
            else
            {
                listDeck[n].attackFrame.sprite = CustomResources.GetSpriteByName("battle_img_recordbgR");
                listDeck[n].imageHighlight.gameObject.SetActive(false);
                listDeck[n].textDeckName.fontSize = 40;
                listDeck[n].imageFrame.enabled = true;
                listDeck[n].textDeckName.color = new Color32(225, 183, 124, 255);
            }
        }
        Player.当前套牌编号 = index;
        PlayerPrefs.SetInt(Global.Account + "DeckIndex", Player.当前套牌编号);
    }

    /// <summary>
    /// Only asks for open times. The panel is built by ShowPVP when the reply arrives, so it always
    /// uses fresh schedule data.
    /// </summary>
    public void PVP_OnClick()
    {
        Network.Instance.Client.SendMsg(MsgType.C2S_查询PVP开放时间, 1);
    }

    /// <summary>
    /// Rebuilds the deck list from player data, refreshes the rank texts and progress bar on both
    /// this panel and pvpResult, then checks the open-time schedule. Outside the open hours, the
    /// panel is closed again and goInfo is shown instead.
    /// </summary>
    public void ShowPVP()
    {
        NoticeText.text = string.Format("不足{0}的卡组不能参加积分赛", 玩家参加积分PVP战斗力下限);
        imageRankMatch.material = null;
        buttonRankMatch.gameObject.SetActive(true);
        buttonRankMatch.interactable = true;
        textPlayerName.text = Player.玩家数据.名称;
        pvpResult.textPlayerName.text = Player.玩家数据.名称;
        int i = 0;
        // PlayerPrefs.GetInt returns 0 when the key is missing, and an index past the end of the
        // deck list is also reset to 0.
        Player.当前套牌编号 = PlayerPrefs.GetInt(Global.Account + "DeckIndex");
        if (Player.当前套牌编号 >= Player.玩家数据.套牌列表.Count)
        {
            Player.当前套牌编号 = 0;
        }

        // Old entries are destroyed before new ones are created from 套牌列表.
        PvpDeck[] listDeck = groupDeckList.GetComponentsInChildren<PvpDeck>();
        for (int n = 0; n < listDeck.Length; n++)
        {
            Destroy(listDeck[n].gameObject);
        }
        for (i = 0; i < Player.玩家数据.套牌列表.Count; i++)
        {
            GameObject deck = Instantiate(PrefabPvpDeck);
            deck.transform.SetParent(groupDeckList.transform);
            deck.transform.localScale = Vector3.one;
            PvpDeck pvp = deck.GetComponent<PvpDeck>();
            pvp.deck = Player.玩家数据.套牌列表[i];
            pvp.套牌编号 = i;
            if (i == Player.当前套牌编号)
            {
                pvp.imageHighlight.gameObject.SetActive(true);
                pvp.imageFrame.enabled = false;
                pvp.textDeckName.fontSize = 44;
                pvp.textDeckName.color = Color.white;
                if (pvp.deck.战斗力 > 玩家参加积分PVP战斗力下限)
                {
                    buttonNewbieMatch.enabled = false;
                    imageNewbieMatch.material = disColor;
                    NewbieMatchText.color = Color.grey;
                    NewbieMatchOutline.enabled = false;

                    buttonRankMatch.enabled = true;
                    imageRankMatch.material = null;
                    RankMatchText.color = Color.white;
                    RankMatchOutline.enabled = true;
                }
                else
                {
                    buttonNewbieMatch.enabled = true;
                    imageNewbieMatch.material = null;
                    NewbieMatchText.color = Color.white;
                    NewbieMatchOutline.enabled = true;

                    buttonRankMatch.enabled = false;
                    imageRankMatch.material = disColor;
                    RankMatchText.color = Color.grey;
                    RankMatchOutline.enabled = false;
                }
            }
            else
            {
                pvp.imageFrame.enabled = true;
                pvp.imageHighlight.gameObject.SetActive(false);
            }
            pvp.Refresh();
            pvpResult.textWin.text = textWin.text = string.Format(LanguageTool.GetTextByKey("{0}场"), Player.玩家数据.段位获胜场次);
            pvpResult.textMaxRank.text = textMaxRank.text = string.Format(LanguageTool.GetTextByKey("{0}段"), Player.玩家数据.段位历史最佳);
            int iRank = Player.获取玩家段位();
            pvpResult.textPlayerRank.text = textPlayerRank.text = pvpResult.textPlayerRank2.text = textPlayerRank2.text = iRank.ToString();
            int iMaxScoreThisRank = Player.获取段位分数上限(iRank);
            int iMaxScoreLastRank = Player.获取段位分数上限(iRank - 1);
            // Scores are shown relative to the current rank. For example, with limits of 100 and
            // 200 and a score of 150, the text reads "50/ 100".
            pvpResult.textRankScore.text = textRankScore.text = (Player.玩家数据.段位分数 - iMaxScoreLastRank) + "/ " + (iMaxScoreThisRank - iMaxScoreLastRank);
            pvpResult.newMaxScore = pvpResult.oldMaxScore = iMaxScoreThisRank - iMaxScoreLastRank;
            pvpResult.newRank = pvpResult.oldRank = iRank;
            // Old and new values start equal, so a later PlayEffect animates from the current
            // state.
            pvpResult.newScore = pvpResult.end_score = pvpResult.oldScore = Player.玩家数据.段位分数 - iMaxScoreLastRank;
            RectTransform rect = pvpResult.imageRankScoreProgress.rectTransform;
            // Uses integer arithmetic before the float conversion. The example above gives
            // 50*342/100 + 18 = 189, and the width runs from 18 at the rank floor to 360 at its
            // ceiling.
            float length = (Player.玩家数据.段位分数 - iMaxScoreLastRank) * 342 / (iMaxScoreThisRank - iMaxScoreLastRank) + 18;
            Vector2 size = imageRankScoreProgress.rectTransform.sizeDelta;
            Vector2 sq = new Vector2(length, size.y);
            imageRankScoreProgress.rectTransform.sizeDelta = sq;
            rect.sizeDelta = sq;

            icon1Rank.sprite = UITool.获取段位框(iRank);
            icon2Rank.sprite = UITool.获取段位框(iRank);
        }
        pvp_state = PVP_Match_State.等待选牌;
        goPVP.SetActive(true);
        bool bOpen = false;
        DateTime start, end;
        // On the server's open day the open-day periods are used, and on other days the everyday
        // periods. Only hours are compared, so "12:30"–"14:00" counts as open from 12:00 to 13:59.
        // A period whose end hour is not after its start hour never matches. Periods that fail to
        // parse are skipped.
        if (dtOpenTime.Year != 1)
        {
            if (DateTime.Now.Year == dtOpenTime.Year && DateTime.Now.Month == dtOpenTime.Month && DateTime.Now.Day == dtOpenTime.Day)
            {
                foreach (var period in listOpenDayPvpTime)
                {
                    if (!DateTime.TryParse(period.StartTime, out start))
                        continue;
                    if (!DateTime.TryParse(period.EndTime, out end))
                        continue;
                    if (DateTime.Now.Hour >= start.Hour && DateTime.Now.Hour < end.Hour)
                    {
                        bOpen = true;
                        break;
                    }
                }
            }
            else
            {
                foreach (var period in listEveryDayPvpTime)
                {
                    if (!DateTime.TryParse(period.StartTime, out start))
                        continue;
                    if (!DateTime.TryParse(period.EndTime, out end))
                        continue;
                    if (DateTime.Now.Hour >= start.Hour && DateTime.Now.Hour < end.Hour)
                    {
                        bOpen = true;
                        break;
                    }
                }
            }
        }
        else
            bOpen = true;
        if (bOpen)
            return;

        textInfo.text = "开服当日";
        i = 0;
        // Lists each parsable period as "(HH:MM~HH:MM)" joined by "和". D2 pads the numbers, so
        // 9:05 prints as 09:05.
        foreach (var period in listOpenDayPvpTime)
        {
            if (!DateTime.TryParse(period.StartTime, out start))
                continue;
            if (!DateTime.TryParse(period.EndTime, out end))
                continue;
            if (i > 0)
                textInfo.text += "和";
            textInfo.text += string.Format("({0:D2}:{1:D2}~{2:D2}:{3:D2})", start.Hour, start.Minute, end.Hour, end.Minute);
            ++i;
        }
        textInfo.text = "每日";
        i = 0;
        foreach (var period in listEveryDayPvpTime)
        {
            if (!DateTime.TryParse(period.StartTime, out start))
                continue;
            if (!DateTime.TryParse(period.EndTime, out end))
                continue;
            if (i > 0)
                textInfo.text += "和";
            textInfo.text += string.Format("({0:D2}:{1:D2}~{2:D2}:{3:D2})", start.Hour, start.Minute, end.Hour, end.Minute);
            ++i;
        }
        // Closed: hides the deck panel, greys the rank match button and makes it non-interactable.
        goInfo.SetActive(true);
        goPVP.SetActive(false);
        imageRankMatch.material = disColor;
        buttonRankMatch.interactable = false;
    }

    /// <summary>
    /// Rejects clicks within 3 seconds of the last request actually sent, an out-of-range deck
    /// index, and decks with fewer than 30 cards. dtLastMatchTime is updated only after all checks
    /// pass, so rejected clicks do not restart the wait.
    /// </summary>
    public void 开始匹配_OnClick()
    {
        if ((DateTime.Now - dtLastMatchTime).TotalSeconds < 3)
        {
            MessageBox.ShowMessage("错误", LanguageTool.GetTextByKey("无法匹配_稍候再试"), MessageBoxButtonChoice.Ok);
            return;
        }

        if (Player.当前套牌编号 >= Player.玩家数据.套牌列表.Count)
        {
            MessageBox.ShowMessage(string.Empty, LanguageTool.GetTextByKey("无法挑战_卡组异常"), MessageBoxButtonChoice.Ok);
            return;
        }
        PlayerPrefs.SetInt(Global.Account + "DeckIndex", Player.当前套牌编号);
        if (Player.玩家数据.套牌列表[Player.当前套牌编号].Deck.Count < 30)
        {
            MessageBox.ShowMessage("错误", LanguageTool.GetTextByKey("无法挑战_卡牌不足"), MessageBoxButtonChoice.Ok);
            return;
        }
        dtLastMatchTime = System.DateTime.Now;
        ixlabex.消息_匹配对手 msg = new ixlabex.消息_匹配对手(0);
        msg.套牌编号 = Player.当前套牌编号;
        Network.Instance.Client.SendMsg(MsgType.C2S_匹配对手, msg);
        // The loading spinner stays until 消息处理_匹配对手结果 ends it.
        MessageTipControl.Instance.BeginLoading();
    }

    /// <summary>
    /// Sends a cancel only while the state is 匹配中. Switching to 等待选牌 also ends the UpdateMatchTime
    /// loop at its next check.
    /// </summary>
    public void 放弃PVP_OnClick()
    {
        if (pvp_state == PVP_Match_State.匹配中)
        {
            pvp_state = PVP_Match_State.等待选牌;
            ixlabex.消息_放弃匹配对手 stopMatch = new ixlabex.消息_放弃匹配对手(1);
            Network.Instance.Client.SendMsg(MsgType.C2S_放弃匹配对手, stopMatch);
        }
        goMatch.SetActive(false);
    }

    /// <summary>
    /// Updates the countdown once a second with whole seconds truncated, so 29.7 s shows as 29. At
    /// zero or below, it shows the timeout text and stops without changing pvp_state.
    /// </summary>
    IEnumerator UpdateMatchTime()
    {
        while (pvp_state == PVP_Match_State.匹配中)
        {
            int iRestSec = (int)(dtMatchTime - System.DateTime.Now).TotalSeconds;
            if (iRestSec > 0)
                textPVP2.text = string.Format(LanguageTool.GetTextByKey("匹配预计时间"), "<color=#fff45c>" + iRestSec + "</color>");
            else
            {
                textPVP2.text = LanguageTool.GetTextByKey("匹配对手超时");
                break;
            }
            yield return new WaitForSeconds(1);
        }
    }

    private void FixedUpdate()
    {
        // While any listed scene is still loading, the method returns here and skips everything
        // below, including the new-player step. Once all are loaded, this block runs in that tick
        // and then stays off because goLoading is inactive.
        if (goLoading.activeSelf)
        {
            foreach (var item in sceneNames)
            {
                if (!SceneManager.GetSceneByName(item).isLoaded)
                    return;
            }
            goLoading.SetActive(false);
            DisGameMain();
            // Players still in the tutorial get the guide prefab. Players who have finished it ask
            // for login info, whose reply may open the reward popup.
            if (UITool.玩家历程 < (int)UITool.Xinshou_Type.流程结束)
            {
                if (UITool.玩家历程 > (int)UITool.Xinshou_Type.起始)
                {
                    isLoadGuide = false;
                }
                Instantiate(guidePrefab);
            }
            else
            {
                Network.Instance.Client.SendMsg(MsgType.C2S_查询登录信息, 1);
            }
            // The flag is cleared before acting, so the reconnect choice is made only once.
            // Tutorial stages before 重新挑战池游 give up the battle without asking.
            if (Player.断线前是否在战斗中)
            {
                if (UITool.玩家历程 < (int)UITool.Xinshou_Type.重新挑战池游)
                {
                    Player.断线前是否在战斗中 = false;
                    CancelBattle();
                    return;
                }
                Player.断线前是否在战斗中 = false;
                MessageBox.ShowMessage("提示", LanguageTool.GetTextByKey("重返战斗提示"), MessageBoxButtonChoice.OkAndCancel, ContinueBattle, CancelBattle);
            }
        }
        // One-shot: the step moves to 2 and is saved before the request is sent, so later
        // FixedUpdate calls do not repeat it. It requests campaign 1, stage 1 with deck 0.
        if (iNewPlayerStep == 1)
        {
            iNewPlayerStep = 2;
            PlayerPrefs.SetInt(Global.Account + "NewPlayerStep", iNewPlayerStep);
            PlayerPrefs.Save();
            if (scenePVE == null)
            {
                GameObject obj = GameObject.Find("ScenePVE");
                if (obj != null)
                {
                    scenePVE = obj.GetComponent<ScenePVE>();
                    scenePVE.gameObject.SetActive(true);
                }
            }
            Player.当前战役 = PveDB.获取战役(1);
            Player.当前准备挑战关卡 = Player.当前战役.获取关卡(1);
            Player.当前套牌编号 = 0;
            ixlabex.消息_请求挑战关卡 reqBattle = new ixlabex.消息_请求挑战关卡(Player.当前战役.编号, Player.当前准备挑战关卡.编号, Player.当前套牌编号);
            Network.Instance.Client.SendMsg(MsgType.C2S_请求挑战关卡, reqBattle);
            MessageTipControl.Instance.BeginLoading();
            return;
        }
        // Resumes an unfinished tutorial after a reset. Clearing isReset makes it run once per
        // reset. Each stage reopens its screen. Every later stage takes the last branch, which
        // sends the stage advance, shows the first stage's description and sets "GuideFinish", so
        // this block does not run again.
        if (PlayerPrefs.GetInt(Global.Account + "GuideFinish") == 0 && Player.玩家数据.总挑战次数 > 0 && UITool.isReset)
        {
            UITool.isReset = false;
            UITool.重返教程 = true;
            switch(UITool.玩家历程)
            {
                case (int)UITool.Xinshou_Type.起始:
                    Guide.Instance.更新进程(0, new Vector2(560f, 85f), new Vector2(500f, 500f), UITool.deltaTime, true);
                    Guide.Instance.刷新文字(new Vector2(560f, -196f), "关卡挑战");
                    Guide.Instance.刷新手指(new Vector2(150f, -100f));
                    break;
                case (int)UITool.Xinshou_Type.关卡挑战:
                    ScenePVE.Instance.Show();
                    break;
                case (int)UITool.Xinshou_Type.首次战斗开始:
                    ScenePVE.Instance.Show();
                    WarMap.Instance.ShowBattleDesc(Player.当前战役.获取关卡(1));
                    break;
                case (int)UITool.Xinshou_Type.首次战斗结束:
                    Guide.Instance.更新进程(3, new Vector2(0f, -400f), new Vector2(300f, 300f), UITool.deltaTime, true);
                    Guide.Instance.刷新手指(new Vector2(80f, -50f));
                    Guide.Instance.刷新文字(new Vector2(15f, -200f), "任务完成,领取奖励");
                    break;
                case (int)UITool.Xinshou_Type.主界面教程:
                    TaskControl.Instance.Show();
                    Guide.Instance.更新进程(4, new Vector2(-10f, 70f), new Vector2(1300f, 200f), UITool.deltaTime, true);
                    Guide.Instance.刷新手指(new Vector2(509f, -48f));
                    break;
                case (int)UITool.Xinshou_Type.卡牌系统教程:
                    TaskControl.Instance.Show();
                    Guide.Instance.更新进程(4, new Vector2(-10f, 70f), new Vector2(1300f, 200f), UITool.deltaTime, true);
                    Guide.Instance.刷新手指(new Vector2(509f, -48f));
                    break;
                case (int)UITool.Xinshou_Type.商店教程:
                    ShopControl.Instance.Show();
                    break;
                case (int)UITool.Xinshou_Type.扩展包已领取:
                case (int)UITool.Xinshou_Type.锻造界面教程:
                case (int)UITool.Xinshou_Type.拆解界面教程:
                case (int)UITool.Xinshou_Type.卡牌界面教程:
                case (int)UITool.Xinshou_Type.替换卡牌教程:
                case (int)UITool.Xinshou_Type.替换卡牌提示:
                case (int)UITool.Xinshou_Type.打开圣物界面教程:
                case (int)UITool.Xinshou_Type.更换圣物教程:
                case (int)UITool.Xinshou_Type.更换圣物提示:
                case (int)UITool.Xinshou_Type.覆盖圣物界面教程:
                case (int)UITool.Xinshou_Type.转圣物等到0:
                case (int)UITool.Xinshou_Type.重新挑战池游:
                    // The same value 18 is sent in the message and passed as the guide step.
                    ixlabex.消息_查看新套牌 newDeck = new ixlabex.消息_查看新套牌(18);
                    Network.Instance.Client.SendMsg(MsgType.C2S_玩家历程推进, newDeck);
                    ScenePVE.Instance.Show();
                    WarMap.Instance.ShowBattleDesc(Player.当前战役.获取关卡(1));
                    Guide.Instance.更新进程(18, new Vector2(0f, -418f), new Vector2(420f, 250f), UITool.deltaTime, true);
                    Guide.Instance.刷新手指(new Vector2(140f, -31f));
                    PlayerPrefs.SetInt(Global.Account + "GuideFinish", 1);
                    break;
            }
        }
        // Hides the deck scroll bar once no scroll event has arrived for 0.1 s. The check is only
        // as precise as the fixed timestep.
        if (DeckScrollBar.activeSelf && Time.time > fDeckScrollBarHideTime)
        {
            DeckScrollBar.SetActive(false);
        }
    }

    public void OnRankScrollViewValueChange()
    {
    }

    /// <summary>
    /// Called on every scroll change, which keeps the bar visible and moves its hide time forward.
    /// </summary>
    public void OnDeckScrollViewValueChange()
    {
        fDeckScrollBarHideTime = Time.time + 0.1f;
        DeckScrollBar.SetActive(true);
    }

    /// <summary>
    /// Runs after reconnecting to the matched server. It is unregistered at once so that later
    /// handshakes, such as an in-battle reconnect, do not re-query player data.
    /// </summary>
    public void 通知处理_切换服务器握手完毕(object data)
    {
        ixlabex.消息_查询玩家数据 msg = new ixlabex.消息_查询玩家数据(1);
        Network.Instance.Client.SendMsg(MsgType.C2S_查询玩家数据, msg);
        PRITALIAEventDispatch.UnregisterEvent("握手完毕", 通知处理_切换服务器握手完毕);
    }

    /// <summary>
    /// A non-zero result shows an error and stops, so no ready is sent and pvp_state stays 切换服务器.
    /// On success, player data is reloaded from the new server before ready is signalled.
    /// </summary>
    public void 消息处理_查询角色数据结果(byte[] data)
    {
        MemoryStream buffer = new MemoryStream(data);
        ixlabex.消息_查询玩家数据结果 result = Serializer.Deserialize<ixlabex.消息_查询玩家数据结果>(buffer);
        if (result.结果 != 0)
        {
            MessageBox.ShowMessage("错误", LanguageTool.GetTextByKey("服务器出现问题"), MessageBoxButtonChoice.Ok);
            return;
        }
        Player.playerID = result.玩家ID;
        Player.载入数据(result.玩家数据);
        ixlabex.消息_战前准备就绪 ready = new ixlabex.消息_战前准备就绪(1);
        Network.Instance.Client.SendMsg(MsgType.C2S_战前准备就绪, ready);

        pvp_state = PVP_Match_State.等待对方就绪;
        textPVP.text = LanguageTool.GetTextByKey("匹配成功");
        textPVP2.text = string.Empty;
        StatisticsSystem.MissionFnished("匹配对手");
    }

    /// <summary>
    /// Registered in EnterBattle and removed in ExitBattle, so only a handshake during a battle
    /// resends the resume request.
    /// </summary>
    public void 通知处理_战斗中断线重练握手完毕(object data)
    {
        Network.Instance.Client.SendMsg(MsgType.C2S_断线重回战斗, 1);
    }

    /// <summary>
    /// Stores the schedule and the power limit in the static fields before ShowPVP reads them.
    /// </summary>
    public void 消息处理_查询PVP开放时间结果(byte[] data)
    {
        MemoryStream buffer = new MemoryStream(data);
        ixlabex.消息_查询PVP开放时间结果 result = Serializer.Deserialize<ixlabex.消息_查询PVP开放时间结果>(buffer);
        dtOpenTime = result.服务器开放时间;
        listOpenDayPvpTime = result.开放日PVP时间段;
        listEveryDayPvpTime = result.平日PVP时间段;
        玩家参加积分PVP战斗力下限 = result.玩家PVP战斗力下限;
        ShowPVP();
    }

    /// <summary>
    /// First tries to read the payload as a bare int, and a value of 2 stops with a message box.
    /// Any exception from that attempt is ignored. Position is rewound because the first read
    /// advanced the stream. The same bytes are then read as a replay record.
    /// </summary>
    public void 消息处理_请求录像数据结果(byte[] data)
    {
        MessageTipControl.Instance.EndLoading();
        MemoryStream buffer = new MemoryStream(data);
        try
        {
            int error = Serializer.Deserialize<int>(buffer);
            if (error == 2)
            {
                MessageBox.ShowMessage("错误", "录像不存在！", MessageBoxButtonChoice.Ok);
                return;
            }
        }
        catch { }
        sceneReplay.SceneCanvas.SetActive(false);
        buffer.Position = 0;
        战斗录像存档 result = Serializer.Deserialize<战斗录像存档>(buffer);

        EnterBattle(result);
    }

    /// <summary>
    /// Shows the login reward popup. Diamonds take precedence over money. If both are zero, the
    /// count and icon keep their previous values. If deserialization throws, nothing is shown.
    /// </summary>
    public void 消息处理_查询登录信息结果(byte[] data)
    {
        MemoryStream mem = new MemoryStream(data);
        try
        {
            ixlabex.消息_获得奖励 reward = Serializer.Deserialize<ixlabex.消息_获得奖励>(mem);
            goBonus.gameObject.SetActive(true);
            textBonusTitle.text = reward.奖励标题;
            textBonusDesc.text = reward.奖励说明;
            if (reward.钻石 > 0)
            {
                textBonusCount.text = "x" + reward.钻石;
                imageBonusItem.sprite = CustomResources.GetSpriteByName("shop_img_diamond");
            }
            else if (reward.金钱 > 0)
            {
                textBonusCount.text = "x" + reward.金钱;
                imageBonusItem.sprite = CustomResources.GetSpriteByName("img_gold");
            }
        }
        catch
        {

        }
    }

    /// <summary>
    /// Shows the bulletin. With compensation money, the amount is shown and the "got" marker
    /// follows 是否已领取补偿. Without it, only the amount is hidden, and the marker keeps its earlier
    /// state. If deserialization throws, nothing is shown.
    /// </summary>
    public void 消息处理_登录系统公告(byte[] data)
    {
        MemoryStream mem = new MemoryStream(data);
        try
        {
            ixlabex.消息_登录系统公告 reward = Serializer.Deserialize<ixlabex.消息_登录系统公告>(mem);
            canvasBulletin.gameObject.SetActive(true);
            textBulletinContent.text = reward.内容;
            if(reward.补偿金钱 > 0)
            {
                textBulletinMoney.text = "x" + reward.补偿金钱;
                textBulletinMoney.gameObject.SetActive(true);
                textBulletinGotMoney.gameObject.SetActive(reward.是否已领取补偿);
            }
            else
            {
                textBulletinMoney.gameObject.SetActive(false);
            }
        }
        catch
        {

        }
    }
}
