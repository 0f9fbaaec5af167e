/*
 * Builds the task panel. It filters the global task config against the player's completion and
 * unlock records, sorts what is left, and shows it in a scroll list of reusable TaskDetail rows.
 * Awake caches every UI reference by child path, and Start wires the buttons, the player-data
 * event and the server's reward-result message. Show and UpdateInfo both run RefreshInfo before
 * RefreshTask, because RefreshTask only renders what RefreshInfo left in taskList. A shared dialog
 * previews a task's reward (card pack, battles, card or currency) and reports the result of
 * claiming a reward. TaskSortFunc orders tasks by type, then by id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ixlabex;
using ProtoBuf;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.Events;
//任务系统
public class TaskControl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it stays null until this component has awoken. A later instance's Awake
    /// replaces it.
    /// </summary>
    private static TaskControl _Instance = null;
    public static TaskControl Instance
    {
        get { return _Instance; }
    }

    //显示的任务
    List<TaskConfig> taskList = new List<TaskConfig>();
    //玩家已完成的单次任务id
    private List<int> playerOnceFinshList = new List<int>();
    //玩家已完成的多次任务计数和objID
    private Dictionary<int, int> playerManyFinshList = new Dictionary<int, int>();

    /// <summary>
    /// Loaded once in Awake. RefreshTask instantiates it only when there are more tasks than
    /// existing rows.
    /// </summary>
    private GameObject TaskPrefab;
    public Canvas TaskCanvas;
    //滑动列表
    private RectTransform scrollTrans;
    //关闭按钮
    private Button CloseBtn;
    //奖励展示框
    private GameObject ShowPackDialog;
    private Text packNameText;
    private Text packNumText;
    private Image packIcon;
    private GameObject RaceInfo;
    private Image RaceMapIcon;//种族地图预览
    private Button preBtn;
    private Button nextBtn;
    private Text DescText;
    /// <summary>
    /// Index into taskBattleInfo for the battle preview. ShowRackInfo resets it to 0 and the
    /// pre/next buttons move it.
    /// </summary>
    int page = 0;
    //展示框关闭
    private Button dialogCloseBtn;
    //展示框确认
    private Button dialogConfirmBtn;
    //任务战役展示
    public List<战役> taskBattleInfo;
    /// <summary>
    /// RefreshTask clears this before refreshing the rows and reads it afterwards to choose between
    /// showing and hiding the task tip. Nothing in this class sets it to true.
    /// </summary>
    public bool isCanGetTask = false;
    //奖励任务面板
    public CardCommon rewardCard;

    //任务详情
    List<TaskDetail> taskDetailList = new List<TaskDetail>();
    /// <summary>
    /// Its vertical scrolling is turned off one second after Show during guide stage 4, and turned
    /// back on by Show in other stages and by UpdateInfo.
    /// </summary>
    public ScrollRect scrollRect;
    /// <summary>
    /// Every lookup goes by a fixed child path. If a child is missing, FindChild gives null and the
    /// chained GetComponent throws here.
    /// </summary>
    void Awake()
    {
        _Instance = this;
        TaskCanvas = transform.FindChild("Canvas").GetComponent<Canvas>();
        TaskPrefab = CustomResources.GetPrefabByName("TaskPrefab");
        scrollTrans = TaskCanvas.transform.FindChild("Bg/Mask/viewprot/Content").GetComponent<RectTransform>();
        CloseBtn = TaskCanvas.transform.FindChild("Bg/CloseBtn").GetComponent<Button>();

        ShowPackDialog = TaskCanvas.transform.FindChild("Bg/ShowPackDialog").gameObject;
        Transform dialogTrans = ShowPackDialog.transform;
        packNameText = dialogTrans.transform.FindChild("packName").GetComponent<Text>();
        packIcon = dialogTrans.transform.FindChild("packIcon").GetComponent<Image>();
        packNumText = dialogTrans.transform.FindChild("Num").GetComponent<Text>();
        rewardCard = dialogTrans.transform.FindChild("CardCommon").GetComponent<CardCommon>();
        DescText = dialogTrans.transform.FindChild("Desc").GetComponent<Text>();

        RaceInfo = dialogTrans.transform.FindChild("RaceInfo").gameObject;
        RaceMapIcon = RaceInfo.transform.FindChild("RaceMap").GetComponent<Image>();
        preBtn = RaceInfo.transform.FindChild("preBtn").GetComponent<Button>();
        nextBtn = RaceInfo.transform.FindChild("nextBtn").GetComponent<Button>();

        dialogCloseBtn = dialogTrans.FindChild("mask").GetComponent<Button>();
        dialogConfirmBtn = dialogTrans.FindChild("Quit").GetComponent<Button>();
    }

    /// <summary>
    /// Start runs after Awake, so the buttons cached there already exist when listeners are
    /// attached.
    /// </summary>
    void Start()
    {
        CloseBtn.onClick.AddListener(HideTask);
        preBtn.onClick.AddListener(preBtnOnClick);
        nextBtn.onClick.AddListener(nextBtnOnClick);
        dialogCloseBtn.onClick.AddListener(CloseDialog);
        dialogConfirmBtn.onClick.AddListener(CloseDialog);


        PRITALIAEventDispatch.RegisterEvent("玩家数据更新", UpdateInfo);


        // The reward result arrives asynchronously as raw bytes and is handled by
        // GetTaskRewardCallback.
        Network.注册消息(MsgType.S2C_领取任务结果, GetTaskRewardCallback);
    }

    /// <summary>
    /// Order matters: the data is rebuilt before the rows are rendered, and the canvas is shown
    /// last with the list already filled.
    /// </summary>
    public void Show()
    {
        //刷新数据
        RefreshInfo();

        //刷新界面
        RefreshTask();

        TaskCanvas.gameObject.SetActive(true);

        // During progress stage 4 the guide highlights and points at the list, and the coroutine
        // freezes vertical scrolling after one second.
        if (UITool.玩家历程 == 4)
        {
            //引导界面
            Guide.Instance.更新进程(4, new Vector2(-10, 70),new Vector2(1300,200), UITool.deltaTime);
            Guide.Instance.刷新手指(new Vector2(509, -48), false, default(Vector2));
            StartCoroutine(scroll());
        }
        else
        {
            scrollRect.vertical = true;
        }
    }

    public void HideTask()
    {
        TaskCanvas.gameObject.SetActive(false);
    }

    /// <summary>
    /// Rebuilds taskList from scratch on each call. Earlier contents and completion ids are cleared
    /// first, so repeated calls do not duplicate entries.
    /// </summary>
    public void RefreshInfo()
    {
        playerOnceFinshList.Clear();
        taskList.Clear();
        //加载玩家的任务信息
        for (int i = 0; i < Player.玩家数据.玩家已完成单次任务.Count; i++)
        {
            // Single-run and daily completions go into one id list. Both are then treated the
            // same: a task whose id is in this list counts as done.
            playerOnceFinshList.Add(Player.玩家数据.玩家已完成单次任务[i]);
        }
        for (int j = 0; j < Player.玩家数据.玩家已完成每日任务.Count; j++)
        {
            playerOnceFinshList.Add(Player.玩家数据.玩家已完成每日任务[j]);
        }
        // Assigns the player's own dictionary, not a copy, so later changes to the player data
        // show up here directly.
        playerManyFinshList = Player.玩家数据.玩家已完成多次任务;

        // A locked task (IsLock 1) is skipped unless its id is in the player's unlocked list.
        // taskList is then sorted by TaskSortFunc.
        for (int i = 0; i < Global.TaskConfigInfo.Length; i++)
        {
            //未解锁不显示
            if (Global.TaskConfigInfo[i].IsLock == 1 && !Player.玩家数据.玩家已解锁任务.Contains(Global.TaskConfigInfo[i].TaskId))
            {
                continue;
            }

            // Single and cumulative tasks appear until their id is recorded as completed.
            if (Global.TaskConfigInfo[i].TaskType == 任务类型.单次任务 || Global.TaskConfigInfo[i].TaskType == 任务类型.累计任务)
            {
                if (!playerOnceFinshList.Contains(Global.TaskConfigInfo[i].TaskId))
                {
                    taskList.Add(Global.TaskConfigInfo[i]);
                }
            }
            else
            {
                // Repeatable tasks stay visible while the recorded count is below TaskCount.Length
                // - 1. For example, with three TaskCount entries, counts 0 and 1 or no record show
                // the task, and count 2 hides it.
                if (!playerManyFinshList.ContainsKey(Global.TaskConfigInfo[i].TaskId) || (playerManyFinshList.ContainsKey(Global.TaskConfigInfo[i].TaskId)
                    && playerManyFinshList[Global.TaskConfigInfo[i].TaskId] < Global.TaskConfigInfo[i].TaskCount.Length - 1))
                {
                    // A positive UnlockCondition additionally requires the task id to be in the
                    // player's unlocked list.
                    if (Global.TaskConfigInfo[i].UnlockCondition <= 0 || (Global.TaskConfigInfo[i].UnlockCondition > 0 && Player.玩家数据.玩家已解锁任务.Contains(Global.TaskConfigInfo[i].TaskId)))
                    {
                        taskList.Add(Global.TaskConfigInfo[i]);
                    }
                }
            }
        }
        //根据不同条件对任务进行排序
        taskList.Sort(new TaskSortFunc());
    }

    /// <summary>
    /// num defaults to -1, so the count label is hidden unless a positive quantity is passed. Zero
    /// hides it too.
    /// </summary>
    public void ShowLockPack(CardPackConfig packInfo, int num = -1)
    {
        packIcon.sprite = CustomResources.GetSpriteByName(packInfo.imageName);
        packNameText.text = packInfo.packName;
        ShowPackDialog.SetActive(true);
        rewardCard.gameObject.SetActive(false);
        RaceInfo.SetActive(false);
        packIcon.gameObject.SetActive(true);
        DescText.text = "完成任务后解锁卡包购买";
        if (num > 0)
        {
            packNumText.text = "x" + num;
            packNumText.enabled = true;
        }
        else
        {
            packNumText.enabled = false;
        }
    }
    /// <summary>
    /// 远征星海信息
    /// </summary>
    public void 显示远征星海信息()
    {
        // Fixed preview for one activity. SetNativeSize resizes the icon to the sprite's own size.
        ShowPackDialog.SetActive(true);
        RaceInfo.SetActive(false);
        packIcon.gameObject.SetActive(true);
        rewardCard.gameObject.SetActive(false);
        packNameText.text = "远征星海";
        DescText.text = "真理之拳通关35次，解锁此活动";
        packIcon.sprite = CustomResources.GetSpriteByName("activity_btn_n");
        packIcon.SetNativeSize();
        packNumText.enabled = false;
    }


    /// <summary>
    /// Needs at least one battle: an empty list throws at battleList[0]. The first page hides the
    /// previous button, and the next button appears only when there is a second battle.
    /// </summary>
    public void ShowRackInfo(List<战役> battleList)
    {
        ShowPackDialog.SetActive(true);
        rewardCard.gameObject.SetActive(false);
        RaceInfo.SetActive(true);
        packIcon.gameObject.SetActive(false);
        taskBattleInfo = battleList;
        packNameText.text = "战役解锁";
        page = 0;
        // The map sprite name is "card_bg_0" followed by the battle's main race value.
        RaceMapIcon.sprite = CustomResources.GetSpriteByName("card_bg_0" + battleList[0].主要种族);
        preBtn.gameObject.SetActive(false);
        DescText.text = string.Format("完成任务后解锁战役：{0}", battleList[0].名称);
        if (battleList.Count > 1)
        {
            nextBtn.gameObject.SetActive(true);
        }
        else
        {
            nextBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The card is refreshed before the dialog opens. If no card info is found, the name label
    /// keeps whatever text it had and the count is hidden.
    /// </summary>
    public void ShowCardInfo(int CardId,int Num)
    {
        rewardCard.Refresh(CardId);
        ShowPackDialog.SetActive(true);
        RaceInfo.SetActive(false);
        packIcon.gameObject.SetActive(false);
        rewardCard.gameObject.SetActive(true);
        DescText.text = string.Empty;
        var ctemp = DBtools.GetCardMod(CardId);
        var card = UITool.GetCardInfo(ctemp);
        if (card != null)
        {
            packNameText.text = "获得卡牌 " + card.dCardInfo.Name;
            packNumText.enabled = true;
            packNumText.text = "X" + Num;
        }
        else
        {
            packNumText.enabled = false;
        }
    }


    /// <summary>
    /// picName only chooses between two sprites: any name containing "1" (for example "pack10")
    /// maps to shop_img_card1, and anything else maps to shop_img_card. A null picName throws.
    /// </summary>
    public void ShowIconInfo(奖励类型 str, int num,string picName)
    {
        if (picName.Contains("1"))
        {
            picName = "shop_img_card1";
        }
        else
        {
            picName = "shop_img_card";
        }
        packIcon.sprite = CustomResources.GetSpriteByName(picName);
        packIcon.SetNativeSize();
        // The enum member's name is shown as the reward name.
        packNameText.text = str.ToString();
        packNumText.text = "X" + num;
        ShowPackDialog.SetActive(true);
        rewardCard.gameObject.SetActive(false);
        RaceInfo.SetActive(false);
        packIcon.gameObject.SetActive(true);
        DescText.text = "完成任务后获得" + str.ToString() + "X" + num;
    }

    /// <summary>
    /// Relies on taskBattleInfo from ShowRackInfo. Going back from page 1 or lower lands on 0 and
    /// hides the previous button. With 3 battles, pages 2 → 1 → 0 hide the previous button only on
    /// the last step.
    /// </summary>
    public void preBtnOnClick()
    {
        if (page <= 1)
        {
            page = 0;
            preBtn.gameObject.SetActive(false);
        }
        else
        {
            page--;
        }
        // The next button is re-shown whenever the page is not the last one, undoing
        // nextBtnOnClick hiding it.
        if (page < taskBattleInfo.Count - 1)
        {
            nextBtn.gameObject.SetActive(true);
        }
        RaceMapIcon.sprite = CustomResources.GetSpriteByName("card_bg_0" + taskBattleInfo[page].主要种族);
        DescText.text = string.Format("完成任务后解锁关卡：{0}", taskBattleInfo[page].名称);
    }

    /// <summary>
    /// Clamps at the last index instead of advancing past it. With 3 battles: 0 → 1 shows the
    /// previous button, and 1 → 2 hides the next button.
    /// </summary>
    public void nextBtnOnClick()
    {
        if (page >= taskBattleInfo.Count - 1)
        {
            page = taskBattleInfo.Count - 1;
        }
        else
        {
            page++;
        }
        if (page > 0)
        {
            preBtn.gameObject.SetActive(true);
        }
        if (page == taskBattleInfo.Count - 1)
        {
            nextBtn.gameObject.SetActive(false);
        }
        RaceMapIcon.sprite = CustomResources.GetSpriteByName("card_bg_0" + taskBattleInfo[page].主要种族);
        DescText.text = string.Format("完成任务后解锁关卡：{0}", taskBattleInfo[page].名称);
    }

    //获取任务奖励
    public void GetTaskRewardCallback(byte[] data)
    {

        // Any failure, including a malformed payload, is only logged by its message. No box is
        // shown in that case.
        try
        {

            // Ends the loading state before parsing, so success and failure paths both start
            // without it.
            MessageTipControl.Instance.EndLoading();


            MemoryStream stream = new MemoryStream(data);
            // Deserializes the protobuf-net message from the raw bytes.
            消息_领取任务奖励结果 msg = Serializer.Deserialize<消息_领取任务奖励结果>(stream);

            if (msg.结果 == 结果信息._成功_)
            {
                //如果有引导界面关闭
                if (Guide.Instance != null)
                {
                    Guide.Instance.Main.SetActive(false);
                }
                // A non-negative unlocked-pack id selects the combined text: reward line, then
                // pack name and purchase bonus, then the shop question. The id indexes
                // Global.ShopPackInfo directly.
                if (msg.解锁卡包ID >= 0)
                {
                    StringBuilder str = new StringBuilder();
                    if (msg.奖励 == 奖励类型._金币_)
                    {
                        str.Append(LanguageTool.GetTextByKey("获得金币") + msg.奖励数量);
                    }
                    else
                        if (msg.奖励 == 奖励类型._钻石_)
                    {
                        str.Append(LanguageTool.GetTextByKey("获得钻石") + msg.奖励数量);
                    }
                    else
                    {
                        str.Append(LanguageTool.GetTextByKey("获得") + msg.奖励名 + "x" + msg.奖励数量);
                    }

                    if (msg.解锁卡包数量 > 0)
                    {
                        str.Append("\n" + Global.ShopPackInfo[msg.解锁卡包ID].packName
                            + (msg.解锁卡包数量 > 0 ? "，" + LanguageTool.GetTextByKey("购买次数") + "+"
                            + msg.解锁卡包数量 : string.Empty) + "\n" + LanguageTool.GetTextByKey("是否前往商店"));
                    }

                    // At stage 5 the stage is advanced and the box offers only Ok. In other stages
                    // it offers Ok and Cancel with the same callback.
                    if (UITool.玩家历程 == 5)//不是第一次战斗不会引导
                    {
                        UITool.玩家历程推进(5);
                        MessageBox.ShowMessage("奖励", str.ToString(), MessageBoxButtonChoice.Ok, () =>
                        {
                            // The callback closes the guide at stage 6, hides this panel and opens
                            // the shop only when packs were unlocked.
                            if (UITool.玩家历程 == 6)//不是第一次战斗不会引导
                            {
                                Guide.Instance.Main.SetActive(false);
                            }
                            HideTask();
                            if (msg.解锁卡包数量 > 0)
                            {
                                GameMain.Instance.EnterShop();
                            }
                        });
                    }
                    else
                    {
                        MessageBox.ShowMessage("奖励", str.ToString(), MessageBoxButtonChoice.OkAndCancel, () =>
                        {
                            if (UITool.玩家历程 == 6)//不是第一次战斗不会引导
                            {
                                Guide.Instance.Main.SetActive(false);
                            }
                            HideTask();
                            if (msg.解锁卡包数量 > 0)
                            {
                                GameMain.Instance.EnterShop();
                            }
                        });
                    }

                }
                else
                {
                    // Without an unlocked pack, gold and diamonds get a plain message box, and any
                    // other reward opens the card preview using the message's CardId.
                    if (msg.奖励 == 奖励类型._金币_)
                    {
                        MessageBox.ShowMessage("奖励", "获得金币x" + msg.奖励数量);
                    }
                    else if (msg.奖励 == 奖励类型._钻石_)
                    {
                        MessageBox.ShowMessage("奖励", "获得钻石x" + msg.奖励数量);
                    }
                    else
                    {
                        //卡片奖励
                        ShowCardInfo(msg.CardId, msg.奖励数量);
                    }
                }
            }
            else
            {
                MessageBox.ShowMessage("提示", "领取任务奖励失败");
            }

        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }

    //玩家数据更新
    public void UpdateInfo(object ob)
    {
        // Re-enables scrolling, which stage 4 of Show may have disabled, then rebuilds as Show
        // does but leaves the canvas visibility unchanged.
        scrollRect.vertical = true;
        RefreshInfo();
        RefreshTask();
    }

    /// <summary>
    /// Rows are created only for the shortfall. For example, 2 rows and 5 tasks add 3 rows, while 5
    /// rows and 3 tasks add none and hide rows 3 and 4.
    /// </summary>
    public void RefreshTask()
    {
        int oldNum = taskDetailList.Count;
        //复用任务列表
        for (int i = 0; i < taskList.Count - oldNum; i++)
        {
            GameObject msgTipPrefab = GameObject.Instantiate(TaskPrefab);
            msgTipPrefab.transform.SetParent(scrollTrans);
            msgTipPrefab.transform.localScale = Vector3.one;
            TaskDetail tempTaskDetail = msgTipPrefab.GetComponent<TaskDetail>();
            tempTaskDetail.Refresh(taskList[i]);
            taskDetailList.Add(tempTaskDetail);
        }

        isCanGetTask = false;

        // Every row is refreshed again here, including new ones, so each visible row shows the
        // task at its own index after sorting.
        for (int i = 0; i < taskDetailList.Count; i++)
        {
            if (i < taskList.Count)
            {
                taskDetailList[i].Refresh(taskList[i]);
            }
            else
            {
                taskDetailList[i].gameObject.SetActive(false);
            }
        }

        // Resets the content to the top of the list after each rebuild.
        scrollTrans.anchoredPosition = new Vector2(scrollTrans.anchoredPosition.x, 0);
        // The tip state is mirrored to the main screen and, when it exists, the PVE scene.
        if (isCanGetTask)
        {
            GameMain.Instance.ShowTaskTip();
            if (ScenePVE.Instance != null)
            {
                ScenePVE.Instance.isCanPlayTaskTip = true;
                ScenePVE.Instance.DisGameMain();
            }
        }
        else
        {
            GameMain.Instance.HideTaskTip();
            if (ScenePVE.Instance != null)
            {
                ScenePVE.Instance.HideTaskTip();
            }
        }
    }

    public void CloseDialog()
    {
        ShowPackDialog.SetActive(false);
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the delay stretches if the time scale is lowered.
    /// </summary>
    IEnumerator scroll()
    {
        yield return new WaitForSeconds(1f);
        scrollRect.vertical = false;
    }
}

//自定义排序
public class TaskSortFunc : IComparer<TaskConfig>
{
    //比较函数
    public int Compare(TaskConfig x, TaskConfig y)
    {
        // Nulls are ordered before any task. Both null returns 1 rather than 0.
        if (x == null && y == null) return 1;
        if (x == null) return -1;
        if (y == null) return 1;

        // Lower enum values of TaskType come first.
        if ((int)x.TaskType > (int)y.TaskType) return 1;
        if ((int)x.TaskType < (int)y.TaskType) return -1;

        //当x大于y值时，交换x,y顺序 
        //若x小于y值时则不对x,y进行交换处理
        if (x.TaskId > y.TaskId) return 1;
        // Within one type, ids ascend. For example, ids 12 and 7 return 1, so 7 is placed before
        // 12.
        if (x.TaskId < y.TaskId) return -1;
        return 0;
    }
}
