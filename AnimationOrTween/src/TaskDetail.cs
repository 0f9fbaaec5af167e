/*
 * Drives one row of a task list. Awake looks up child widgets by fixed names and loads two button
 * sprites, so it must run before Refresh. Refresh(task) reads the player's progress from
 * Player.玩家数据 and picks the current stage of the task, index mIndex + 1. It then fills the
 * description, slider, reward icon, pack button and race button, and stores the stage, pack,
 * campaigns and reward type in fields. The click handlers read those fields: taskBtnOnClick either
 * sends a reward-claim message for that stage or opens the screen named by GotoFace. The other
 * handlers pass the stored data to TaskControl.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using ixlabex;

public class TaskDetail : MonoBehaviour
{

    private Button taskBtn; //任务按钮
    private Slider taskSlider; //任务进度条
    private Text rewardNumText; //奖励钻石数
    private Text GoText; //任务去完成文字
    private Text GetText; //任务可领取文字
    private Text progressText; //任务进度文字
    private Text taskDesc; //任务描述文字
    private Image Icon; //任务图标
    private Sprite mBlueSprite;
    private Sprite mGreenSprite;
    private bool isGetReward; //是否可领取奖励
    private int finshCount; //任务完成进度
    private int taskNeedCount; //任务目标

    private Image packIcon; //解锁卡包图标
    private Text packNumText;
    private Button packBtn;
    private string packName; //卡包名字

    private TaskConfig mTaskInfo;
    private CardPackConfig mCardPackInfo;
    private int mIndex;

    private bool isRefreshRaceTaskIcon;
    private List<战役> 显示战役 = new List<战役>();
    private TweenScale tipScale;
    private Button raceInfoBtn;
    private Button iconBtn;
    private 奖励类型 当前奖励类型;


    /// <summary>
    /// Every child name here must exist under this object; FindChild returns null for a missing one
    /// and the following GetComponent call then throws.
    /// </summary>
    private void Awake()
    {
        taskSlider = transform.FindChild("Slider").GetComponent<Slider>();
        taskBtn = transform.FindChild("Button").GetComponent<Button>();
        rewardNumText = transform.FindChild("rewardNum").GetComponent<Text>();
        Icon = transform.FindChild("Icon").GetComponent<Image>();
        GoText = taskBtn.transform.FindChild("GoText").GetComponent<Text>();
        GetText = taskBtn.transform.FindChild("GetText").GetComponent<Text>();
        progressText = taskSlider.transform.FindChild("ProgressText").GetComponent<Text>();
        taskDesc = transform.FindChild("taskDesc").GetComponent<Text>();
        packIcon = transform.FindChild("packBtn").GetComponent<Image>();
        packNumText = packIcon.transform.FindChild("Text").GetComponent<Text>();
        packBtn = packIcon.transform.GetComponent<Button>();
        mBlueSprite = CustomResources.GetSpriteByName("btn_blue_n");
        mGreenSprite = CustomResources.GetSpriteByName("btn_green_n");
        raceInfoBtn = transform.FindChild("RaceBtn").GetComponent<Button>();
        tipScale = taskBtn.transform.FindChild("tip").GetComponent<TweenScale>();
        iconBtn = Icon.transform.GetComponent<Button>();
        iconBtn.onClick.AddListener(showIconOnClick);
    }

    // Use this for initialization
    void Start()
    {
        // Only the icon button is wired in Awake; these three listeners are added when the object
        // first becomes active.
        taskBtn.onClick.AddListener(taskBtnOnClick);
        packBtn.onClick.AddListener(showPackInfo);
        raceInfoBtn.onClick.AddListener(showRaceInfo);
    }

    /// <summary>
    /// All per-task fields are reset first, so a row reused for another task does not keep the
    /// previous stage, progress or pack.
    /// </summary>
    public void Refresh(TaskConfig task)
    {
        finshCount = 0;
        taskNeedCount = 0;
        // -1 means no completed rounds; each per-stage array is read at mIndex + 1, so -1 selects
        // element 0.
        mIndex = -1;
        isGetReward = false;
        mTaskInfo = task;
        switch (task.TaskType)
        {
            case 任务类型.每日任务: //每日任务 每天完成一次   
                taskNeedCount = task.TaskCount[0];//由于每日任务目标为一个，所以该任务目标数组数量为1
                当前奖励类型 = task.RewardType[0];
                break;
            case 任务类型.多次任务: //连续任务 完成目标后，返回继续执行下个任务
            case 任务类型.循环任务: //循环任务 完成目标后，重新开始任务
                //mIndex 为玩家完成任务的次数，作为该数组的下标
                if (Player.玩家数据.玩家已完成多次任务.ContainsKey(task.TaskId))
                {
                    // The stored value is the number of completed rounds. Example: 2 completed
                    // rounds and TaskCount of length 4 give mIndex 2, so the target is
                    // TaskCount[3].
                    mIndex = Player.玩家数据.玩家已完成多次任务[task.TaskId];
                    if ((mIndex < task.TaskCount.Length - 1))
                    {
                        taskNeedCount = task.TaskCount[mIndex + 1];
                        当前奖励类型 = task.RewardType[mIndex + 1];
                    }
                    else
                    {
                        // In this branch taskNeedCount stays 0 and the reward type keeps its
                        // previous value.
                        Debug.Log("数组越界了");
                    }
                }
                else
                {
                    taskNeedCount = task.TaskCount[0];
                    当前奖励类型 = task.RewardType[0];
                }
                break;
            case 任务类型.单次任务: //成就
            case 任务类型.累计任务: //累计任务 与单次任务一样只有一个目标
                taskNeedCount = task.TaskCount[0];
                当前奖励类型 = task.RewardType[0];
                break;
        }
        //每日任务会把Dictionnary中重置掉，所以需要昨日任务列表是否包含该任务
        if (Player.玩家数据.玩家任务完成进度 != null && Player.玩家数据.玩家任务完成进度.ContainsKey(task.TaskId))
        {
            // A missing dictionary or a missing entry leaves progress at 0.
            finshCount = Player.玩家数据.玩家任务完成进度[task.TaskId];
        }
        if (task.TaskType == 任务类型.每日任务 && Player.玩家数据.玩家昨日尚未领取每日任务.Contains(task.TaskId))
        {
            // An unclaimed daily task from the previous day is shown as fully complete.
            finshCount = taskNeedCount;
        }
        taskBtn.interactable = true;
        if (finshCount >= taskNeedCount)//任务完成，可领取奖励
        {
            // Progress is capped at the target for display; for example, 7 done against a target
            // of 5 shows 5 / 5.
            finshCount = taskNeedCount;
            taskBtn.image.sprite = mGreenSprite;
            GoText.enabled = false;
            GetText.enabled = true;
            isGetReward = true;
            // This code only ever sets the shared TaskControl flag to true; it never clears it.
            TaskControl.Instance.isCanGetTask = true;
        }
        else
        {
            isGetReward = false;
            taskBtn.image.sprite = mBlueSprite;
            GoText.enabled = true;
            GetText.enabled = false;
        }
        //防止箱子一直不能领
        if (!isGetReward && mTaskInfo.GotoFace == 界面枚举.公告界面)
        {
            taskBtn.image.sprite = mGreenSprite;
            GoText.enabled = false;
            GetText.enabled = true;
            taskBtn.interactable = false;
        }
        //ICON初始化,若ICON有 ，则显示该图标
        mCardPackInfo = null;
        // The pack button appears only when UnlockPackId has an entry for the current stage that
        // is not -1. Example: mIndex -1 and length 1 give 0 > -1, so element 0 is checked.
        if (task.UnlockPackId.Length - 1 > mIndex && task.UnlockPackId[mIndex + 1] != -1)
        {
            for (int i = 0; i < Global.ShopPackInfo.Length; i++)
            {
                if (task.UnlockPackId[mIndex + 1] == Global.ShopPackInfo[i].packIndex)
                {
                    // The pack sprite name is the shop image name plus "_n", and the loop stops at
                    // the first matching packIndex.
                    packIcon.sprite = CustomResources.GetSpriteByName(Global.ShopPackInfo[i].imageName + "_n");
                    packName = Global.ShopPackInfo[i].packName;
                    packNumText.text = "x" + task.UnlockPackNum[mIndex + 1];
                    mCardPackInfo = Global.ShopPackInfo[i];
                    break;
                }
            }
            packBtn.gameObject.SetActive(true);
        }
        else
        {
            packBtn.gameObject.SetActive(false);
        }
        显示战役.Clear();
        // For task 6, campaigns are collected from every task whose UnlockCondition equals the
        // current target. The campaign id is that task's id minus 5, and the race button shows the
        // main race of the first campaign found.
        if (task.TaskId == 6)
        {

            isRefreshRaceTaskIcon = false;
            for (int i = 0; i < Global.TaskConfigInfo.Length; i++)
            {
                if (Global.TaskConfigInfo[i].UnlockCondition == taskNeedCount)
                {
                    if (PveDB.获取战役(Global.TaskConfigInfo[i].TaskId - 5) != null)
                    {
                        var temp = PveDB.获取战役(Global.TaskConfigInfo[i].TaskId - 5);
                        显示战役.Add(temp);
                        if (!isRefreshRaceTaskIcon)
                        {
                            raceInfoBtn.image.sprite = CustomResources.GetSpriteByName("mission_img_race" + temp.主要种族);
                            isRefreshRaceTaskIcon = true;
                        }
                        raceInfoBtn.gameObject.SetActive(true);
                    }
                    else
                    {
                        Debug.Log(Global.TaskConfigInfo[i].TaskId);
                    }

                }
            }
        }
        // This also hides the race button for every task other than 6, because the list was
        // cleared above.
        if (显示战役.Count==0)
        {
            raceInfoBtn.gameObject.SetActive(false);
        }
        // TaskDesc is used as a format string that receives the target count.
        taskDesc.text = string.Format(task.TaskDesc, taskNeedCount);
        progressText.text = finshCount + " / " + taskNeedCount;
        taskSlider.value = (float)finshCount / (float)taskNeedCount;
        // The reward amount and icon come from the same stage index as the target.
        rewardNumText.text = "x" + task.RewardNum[mIndex + 1];
        Icon.sprite = CustomResources.GetSpriteByName(task.IconName[mIndex + 1]);
        // Task 4 gets a fixed 90x90 icon, and its vertical anchored position is set to 0.
        if (mTaskInfo.TaskId == 4)
        {
            Icon.rectTransform.sizeDelta = new Vector2(90f, 90f);
            Icon.rectTransform.anchoredPosition = new Vector2(Icon.rectTransform.anchoredPosition.x, 0);
        }
    }

    public void taskBtnOnClick()
    {
        // The tip is hidden on every click, whether the row is claimed or used for navigation.
        tipScale.gameObject.SetActive(false);
        if (isGetReward)
        {
            //领取任务协议
            try
            {
                // The claim request carries the task id and the stage index mIndex + 1, which is
                // the same stage Refresh displayed.
                消息_领取任务奖励 msg =
                    new 消息_领取任务奖励(mTaskInfo.TaskId, mIndex + 1);
                Network.Instance.Client.SendMsg(MsgType.C2S_领取任务奖励, msg);
                // The loading indicator starts only after the send call returns; if the send
                // throws, the exception is only logged.
                MessageTipControl.Instance.BeginLoading();
            }
            catch (System.Exception e)
            {
                Debug.Log(e.Message);
            }
        }
        else
        {
            //前往
            switch (mTaskInfo.GotoFace)//枚举
            {
                // Announcement tasks have no destination; their button is disabled by Refresh when
                // they are not claimable.
                case 界面枚举.公告界面:
                    //公告界面
                    break;
                case 界面枚举.PVP:
                    //PVP
                    TaskControl.Instance.HideTask();
                    GameMain.Instance.PVP_OnClick();
                    // The PVE canvas is hidden if it is still active, so it does not stay over the
                    // PVP screen.
                    if (ScenePVE.Instance.CanvasPVE.gameObject.activeInHierarchy)
                    {
                        ScenePVE.Instance.CanvasPVE.gameObject.SetActive(false);
                    }
                    break;
                case 界面枚举.天梯:
                    //天梯
                    TaskControl.Instance.HideTask();
                    if (ScenePVE.Instance.CanvasPVE.gameObject.activeInHierarchy)
                    {
                        ScenePVE.Instance.CanvasPVE.gameObject.SetActive(false);
                    }
                    SceneTournament.Instance.ShowTournamentList();
                    break;
                case 界面枚举.商店:
                    //商店主界面
                    TaskControl.Instance.HideTask();
                    GameMain.Instance.EnterShop();
                    break;
                case 界面枚举.商店卡包:
                    //商店卡包界面
                    TaskControl.Instance.HideTask();
                    GameMain.Instance.EnterShop();
                    ShopControl.Instance.CardsFaceOnClick();
                    break;
                // These destinations do nothing and do not hide the task panel.
                case 界面枚举.包包:
                    break;
                case 界面枚举.商店卷轴:
                    break;
                case 界面枚举.邮件:
                    break;
                case 界面枚举.排行榜:
                    TaskControl.Instance.HideTask();
                    GameMain.Instance.EnterRankList();
                    break;
                case 界面枚举.成就界面:
                    break;
                case 界面枚举.牌组界面:
                    TaskControl.Instance.HideTask();
                    GameMain.Instance.EnterDeckManager();
                    break;
                case 界面枚举.PVE界面:
                    TaskControl.Instance.HideTask();
                    GameMain.Instance.EnterPVE();
                    break;
                case 界面枚举.西服入门战役界面:
                    TaskControl.Instance.HideTask();
                    GameMain.Instance.EnterPVE();
                    // Opens campaign 1 after entering PVE, and only if that campaign exists.
                    战役 零时 = PveDB.获取战役(1);
                    if (零时 != null)
                    {
                        ScenePVE.Instance.ShowWarMap(零时, 1);
                    }
                    break;
                case 界面枚举.Neutral:
                    //三个特殊剧情
                    TaskControl.Instance.HideTask();
                    // Each race destination below opens the first campaign whose 种族限制 matches a
                    // fixed value, from 0 to 5.
                    战役 战役当中中立 = PveDB.所有战役.Find(s => s.种族限制 == 0);
                    if (战役当中中立 != null)
                    {
                        ScenePVE.Instance.ShowWarMap(战役当中中立, 0);
                    }
                    break;
                case 界面枚举.Order:
                    TaskControl.Instance.HideTask();
                    ScenePVE.Instance.ShowWarMap(PveDB.所有战役.Find(s => s.种族限制 == 1), 0);
                    break;
                case 界面枚举.Chaos:
                    TaskControl.Instance.HideTask();
                    ScenePVE.Instance.ShowWarMap(PveDB.所有战役.Find(s => s.种族限制 == 2), 0);
                    break;
                case 界面枚举.Eden:
                    TaskControl.Instance.HideTask();
                    ScenePVE.Instance.ShowWarMap(PveDB.所有战役.Find(s => s.种族限制 == 3), 0);
                    break;
                case 界面枚举.Olden:
                    TaskControl.Instance.HideTask();
                    ScenePVE.Instance.ShowWarMap(PveDB.所有战役.Find(s => s.种族限制 == 4), 0);
                    break;
                case 界面枚举.Frost:
                    TaskControl.Instance.HideTask();
                    ScenePVE.Instance.ShowWarMap(PveDB.所有战役.Find(s => s.种族限制 == 5), 0);
                    break;
            }
            //否则,进入该任务内含有的界面
        }
    }

    //显示解锁卡包界面
    public void showPackInfo()
    {
        // While 玩家历程 is below 17, tapping the pack does nothing.
        if (UITool.玩家历程 < 17)//没击杀大怪，显示是通用内容
        {
            return;
        }
        if (mTaskInfo.UnlockPackNum.Length > mIndex)
        {
            // The count passed is the one for the current stage; -1 is passed when the length
            // check fails.
            TaskControl.Instance.ShowLockPack(mCardPackInfo, mTaskInfo.UnlockPackNum[mIndex + 1]);
        }
        else
        {
            TaskControl.Instance.ShowLockPack(mCardPackInfo, -1);

        }
    }
    public void showRaceInfo()
    {

        // The list passed here is the one built in Refresh, which is empty unless the task id is
        // 6.
        TaskControl.Instance.ShowRackInfo(显示战役);
    }

    public void showIconOnClick()
    {
        // Pack rewards and the none type open no info panel. The index is clamped so that -1 reads
        // element 0; otherwise mIndex + 1 is read, matching Refresh.
        if (当前奖励类型 != 奖励类型.卡包 && 当前奖励类型 != 奖励类型.无)
        {
         TaskControl.Instance.ShowIconInfo(当前奖励类型, mTaskInfo.RewardNum[mIndex <0?0: mIndex + 1],
             mTaskInfo.IconName[mIndex < 0 ? 0 : mIndex + 1]);
        }
    }
}
