/*
 * Drives the deck-building screen of a card game: it lists the player's stored decks, pages
 * through owned cards with rarity, type, mana and race filters, and edits one deck as a list of
 * card IDs capped at DeckMaxNum. Edits change only the working list cardInDeck; RefreshDeckInfo
 * groups it into counted rows, race counts, a rarity-weighted attack total and an advice tip,
 * while RefreshCardAll recomputes how many copies of each owned card are still free. Create, copy,
 * rename, save and delete requests go to the server, and the handlers registered in NetwordInit
 * decode each protobuf-net reply and apply it to the local deck list and widgets. Awake must run
 * before Start, which wires listeners and builds the widget pools; Show runs each time the screen
 * opens, and Update drives guide steps and scroll animations.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections;
using ixlabex;
using ProtoBuf;
using System.Collections.Generic;
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using JsonFx.Json;

/// <summary>
/// A single instance is expected: Awake stores itself in _Instance, which the static Instance
/// property returns.
/// </summary>
public class CardControl : MonoBehaviour
{
    public Canvas DeckCanvas;
    public Transform DeckDetailTrans;
    public RectTransform DeckBgRect;
    private GameObject DeckPrefab;
    private GameObject CardInDeckPrefab;

    /// <summary>
    /// One Deck widget per entry of 玩家本地套牌列表, in the same order; DeckTweenList holds each widget's
    /// tween at the same position, and the delete callback relies on the three staying aligned.
    /// </summary>
    private List<Deck> displayDeckList = new List<Deck>();
    /// <summary>
    /// Distinct cards of the working deck, one CardInfo per ID with CardNum holding the copy count;
    /// rebuilt by every RefreshDeckInfo call.
    /// </summary>
    List<CardInfo> cardInfoInDeck = new List<CardInfo>();
    /// <summary>
    /// Working deck as card IDs, one entry per copy, sorted ascending on each RefreshDeckInfo. It
    /// is what gets sent on save and becomes the stored deck's list when the save succeeds.
    /// </summary>
    List<int> cardInDeck = new List<int>();
    /// <summary>
    /// Pool of DeckMaxNum row widgets created once in InitAllInfo; refreshes show, fill or hide
    /// rows instead of creating new ones.
    /// </summary>
    List<CardInDeck> mCacheCardInDeckList = new List<CardInDeck>();
    /// <summary>
    /// Tweens that swap the deck list and the detail panel; DeckMove plays them forward and
    /// DeckMoveReverse plays them back.
    /// </summary>
    private TweenPosition DeckListTweenPos;
    private TweenPosition DeckDetailTweenPos;
    private RectTransform DeckGroupTrans;
    private ScrollRect DeckGroupScroll;
    private RectTransform CardInGroupTrans;
    private ScrollRect CardInDeckScroll;
    private VerticalLayoutGroup CardInDeckGroupLayout;

    private Text TitleText;
    private Image RaceImage1;
    private Image RaceImage2;
    private Text Race1NumText;
    private Text Race2NumText;
    private Text CardNowNum;
    private Text CardTotalNum;
    private Button ConfirmDeckBtn;

    /// <summary>
    /// Copies in the working deck that belong to the first race, and to any other race, counted in
    /// RefreshDeckInfo.
    /// </summary>
    private int Race1Num = 0;
    private int Race2Num = 0;
    private Button AddDeckBtn;

    /// <summary>
    /// Cards in a full deck; also the deck row pool size and the cap checked in SelectCardOnClick.
    /// </summary>
    public const int DeckMaxNum = 30;
    /// <summary>
    /// Cards per page of the owned-card grid, and the race count up to which the race filter bar
    /// does not need to scroll.
    /// </summary>
    public const int CardRowNum = 6;
    public const int MaxRaceNum = 2;
    public const int DeckSpacing = 56;
    public const int DeckCanDragNum = 6;
    /// <summary>
    /// Number of race filter slots: one per 种族枚举 value plus one, set in InitAllInfo.
    /// </summary>
    public int RaceCount;

    private DeckDetail CurrentDeckInfo;
    /// <summary>
    /// Set from Player.玩家数据.套牌列表 in InitAllInfo and indexed by deck position everywhere below.
    /// </summary>
    private List<ixlabex.套牌> 玩家本地套牌列表;
    public Toggle 选择生物;
    public Toggle 选择法术;
    public Toggle 隐藏白卡;

    private Transform AttackContent;
    public GameObject prefabAttackValue;
    private Text 战斗力显示;
    private Button deckTipBtn;
    private string tipInfo = string.Empty;
    /// <summary>
    /// Attack total from the previous RefreshDeckInfo; the difference to the new total is shown as
    /// a popup.
    /// </summary>
    private int mAttackValue;
    /// <summary>
    /// Set when the working deck holds a card of rarity 白; together with 白卡以上 it selects the advice
    /// tip.
    /// </summary>
    private bool 包含白卡;
    private bool 白卡以上;
    private int 生物数量;
    private int 低费生物;
    private bool isShowDeckTip;
    /// <summary>
    /// True while SaveDeckCallback refreshes, so RefreshDeckInfo leaves the tip button's visibility
    /// unchanged.
    /// </summary>
    private bool isSaving;
    public float xdistance;
    private int currentCardNum;
    /// <summary>
    /// Fixed card slots found in Awake; RefreshCardAll fills them with the current page.
    /// </summary>
    CardOfPlayer[] displayCardList;
    /// <summary>
    /// Page of the owned-card grid, counted from 1 and clamped to 1..pageMax in RefreshCardAll.
    /// </summary>
    private int pageNow = 1;
    private int pageMax = 1;
    private Text pageNumText;
    /// <summary>
    /// Races present among owned cards plus -1 for all races, sorted ascending so -1 comes first.
    /// </summary>
    public List<int> RaceList = new List<int>();
    private GameObject RaceGroovePrefab;
    private Transform RaceFilterTrans;
    private ScrollRect RaceScroll;

    List<CardInfo> cardOfPlayerList = new List<CardInfo>();//玩家拥有的所有卡牌
    List<CardInfo> cardDisplayList = new List<CardInfo>();//现在显示的卡牌
    List<int> cardAllList = new List<int>(); //所有卡牌的ID 用于后期根据description查询特殊卡
    private Button prePageBtn;
    private Button nextPageBtn;
    public int mRaceListIndex;
    /// <summary>
    /// Deck being edited, deleted or renamed; RemoveDeckOnClick sets it before the confirm dialog,
    /// and CopyDeckCallback moves it to the new deck.
    /// </summary>
    private int currentDeckIndex;
    public int currentDeckNum;
    private int currentDisplayerNum;
    public CardInDeck mDargCard = null;
    private Button ManaBtn;
    /// <summary>
    /// Mana buttons found in Awake; SelectManaOnClick deselects all but the pressed one.
    /// </summary>
    private ManaFilter[] mManaFilterList;
    private bool isShowManaList;
    private Button QuitBtn;
    /// <summary>
    /// Entry tween of each pooled deck row, at the same index as mCacheCardInDeckList.
    /// </summary>
    private TweenPosition[] CardInDeckTweens;
    private static CardControl _Instance = null;

    /// <summary>
    /// Distinct races of the working deck, at most two, sorted ascending; entry 0 feeds Race1Num
    /// and the saved Race1.
    /// </summary>
    public List<int> RaceImageIndex = new List<int>();

    /// <summary>
    /// Animation clock shared by the deck-list scroll and the row slide in Update; each resets it
    /// to 0 when it finishes.
    /// </summary>
    float deletaTime;
    bool isScroll;
    public bool isDeckInfoScroll;
    /// <summary>
    /// Opens the screen: reloads owned cards and races, redraws the grid, replays the staggered
    /// slide-in of each deck widget and reassigns races to the filter slots.
    /// </summary>
    public void Show()
    {
        RefreshPlayerList();

        // Before guide step 10 the grid opens on page 2; RefreshCardAll clamps this to pageMax.
        if (UITool.玩家历程 < 10)
        {
            pageNow = 2;
        }
        DeckCanvas.gameObject.SetActive(true);
        RefreshCardAll();
        for (int i = 0; i < DeckTweenList.Count; i++)
        {
            // Staggered start: deck i waits 0.1 + 0.05·i seconds, so the third deck (i = 2) starts
            // after 0.2 s.
            DeckTweenList[i].delay = i * 0.05f + 0.1f;
            DeckTweenList[i].ResetToBeginning();
            DeckTweenList[i].enabled = true;
            DeckTweenList[i].PlayForward();
        }

        // tempNoRace starts with every slot number; each race placed in a slot is removed below,
        // leaving candidates for the slots without an owned race.
        for (int i = 0; i < RaceCount; i++)
        {
            tempNoRace.Add(i);
        }

        for (int i = 0; i < RaceCount; i++)
        {
            // Slots up to RaceList.Count show an owned race, or -1 for all races, and are marked
            // selected when that value equals RaceCache.
            if (i < RaceList.Count)
            {
                int raceIndex = -1;
                raceIndex = RaceList[i];
                if (RaceCache == raceIndex)
                {
                    mRaceFilterList[i].isSelected = true;
                }
                else
                {
                    mRaceFilterList[i].isSelected = false;
                }
                mRaceFilterList[i].RaceIndex = raceIndex;
                mRaceFilterList[i].Refresh(raceIndex);
                tempNoRace.Remove(raceIndex);
            }
            else
            {
                // Remaining slots take icons from numbers still in tempNoRace; slot i uses entry i
                // − RaceList.Count.
                mRaceFilterList[i].IconImage.sprite = CustomResources.GetSpriteByName("btn_race_img" + tempNoRace[i - RaceList.Count] + "_n");
            }
        }
        // Deck list scrolls back to the top each time the screen opens.
        DeckGroupTrans.anchoredPosition = new Vector2(DeckGroupTrans.anchoredPosition.x, 0);
        GameMain.Instance.DeckTipScale.gameObject.SetActive(false);
        if (ScenePVE.Instance != null)
        {
            ScenePVE.Instance.deckTipScale.gameObject.SetActive(false);
        }

        if (Guide.Instance != null)
        {
            // Guide step 8 highlights the owned-card grid.
            if (UITool.玩家历程 == 8)
            {
                Guide.Instance.更新进程(8, new Vector2(-220, 34), new Vector2(1200, 1000), UITool.deltaTime, 引导指定光斑目标点: true);
                Guide.Instance.刷新文字(new Vector2(-290, -450), "这里是你,拥有的全部卡牌", 是否更新黑底范围: true, 黑底范围偏移量: new Vector2(547,0));
            }
        }

        // The flag is stored under an account-specific PlayerPrefs key, so the race tip appears at
        // most once per account on this device.
        if (RaceList.Count > 3 && PlayerPrefs.GetInt(Global.Account + "RaceTip") != 1)
        {
            tipDialogObj.SetActive(true);
            PlayerPrefs.SetInt(Global.Account + "RaceTip", 1);
        }
    }
    /// <summary>
    /// Mana filter value; -1 means no mana filter, while 1 and 6 act as "at most 1" and "at least
    /// 6" in RefreshCardAll.
    /// </summary>
    public int ManaCache = -1;
    /// <summary>
    /// Race filter value; -1 means all races. SelectRaceOnClick needs a slot whose RaceIndex equals
    /// this value.
    /// </summary>
    public int RaceCache = -1;
    /// <summary>
    /// Slot numbers not taken by an owned race, filled in Show.
    /// </summary>
    private List<int> tempNoRace = new List<int>();
    /// <summary>
    /// One RaceFilter per race slot, created in InitAllInfo and given races in Show.
    /// </summary>
    public List<RaceFilter> mRaceFilterList = new List<RaceFilter>();
    private GameObject RaceRemoveObj;

    private Image DeckRace1;
    private Image DeckRace2;
    private Text DeckRace1Text;
    private Text DeckRace2Text;
    private Button RemoveRace1Btn;
    private Button RemoveRace2Btn;
    private Button CloseRaceDialogBtn;
    /// <summary>
    /// Suffix for the next default deck name: one more than the largest number found after the
    /// default name in existing deck names.
    /// </summary>
    public int NewDeckIndex = 1;


    /// <summary>
    /// Starting scrollbar value for the one-second scroll of the deck list after a deck is added or
    /// copied.
    /// </summary>
    private float deckStartValue = 0;
    private float cardStartValue = 0;
    private float cardEndValue = 0;
    /// <summary>
    /// Set by LerpMoveDeck; Update then slides the row list from cardStartValue to cardEndValue
    /// over lerpSpeed seconds.
    /// </summary>
    private bool isLerpMoveDeck;
    private float lerpSpeed;
    private List<TweenPosition> DeckTweenList = new List<TweenPosition>();
    /// <summary>
    /// Rearmed by DragWithPageEnd so one drag turns at most one page; false until the first drag
    /// ends.
    /// </summary>
    private bool isCanDargPage = false;
    private TweenColor DeckNameTweenColor;
    private TweenColor DeckRaceBgTweenColor;
    private TweenColor SaveBtnTweenColor;
    private Button RaceRemoveBtn;
    private GameObject tipDialogObj;
    private Button DialogConfirmBtn;
    private TweenScale saveTipScale;
    private TweenScale QuitTipScale;
    /// <summary>
    /// Set by manual edits; when true RefreshDeckInfo shows the attack change popup. Cleared when a
    /// deck is opened, saved or copied.
    /// </summary>
    private bool 是否调整套牌;
    /// <summary>
    /// When true DeckConfirmOkEvent sends the copy message instead of the save message; every deck
    /// callback and ShowCurrentDeck clear it.
    /// </summary>
    public bool isCopy;
    /// <summary>
    /// Stores the instance and resolves every widget by hierarchy path, then loads the three
    /// prefabs. Each path must match the scene hierarchy, since a missing child makes the chained
    /// GetComponent call throw.
    /// </summary>
    void Awake()
    {
        _Instance = this;
        DeckCanvas = transform.FindChild("Canvas").GetComponent<Canvas>();
        Transform CardPanel = transform.FindChild("Canvas/CardPanel");
        DeckBgRect = CardPanel.transform.FindChild("DeckBg").GetComponent<RectTransform>();
        RaceFilterTrans = CardPanel.FindChild("CardShow/Race/RaceMask/RacePanel/RaceFilter");
        RaceScroll = RaceFilterTrans.GetComponent<ScrollRect>();
        mManaFilterList = CardPanel.FindChild("CardShow/ManaList").GetComponentsInChildren<ManaFilter>();
        Transform DeckList = CardPanel.FindChild("DeckList");
        AddDeckBtn = DeckList.FindChild("AddDeckBtn").GetComponent<Button>();
        QuitBtn = DeckList.FindChild("QuitBtn").GetComponent<Button>();
        QuitTipScale = QuitBtn.transform.FindChild("tip").GetComponent<TweenScale>();
        DeckGroupTrans = DeckList.FindChild("Image/DeckMask/DeckPanel/DeckGroup").GetComponent<RectTransform>();
        DeckGroupScroll = DeckGroupTrans.GetComponent<ScrollRect>();
        DeckListTweenPos = DeckList.GetComponent<TweenPosition>();
        pageNumText = CardPanel.FindChild("CardShow/GroupBG/Page/PageNum").GetComponent<Text>();
        DeckDetailTrans = CardPanel.FindChild("DeckDetail");
        CurrentDeckInfo = DeckDetailTrans.FindChild("DeckInfo").GetComponent<DeckDetail>();
        DeckNameTweenColor = CurrentDeckInfo.GetComponent<TweenColor>();
        DeckDetailTweenPos = DeckDetailTrans.GetComponent<TweenPosition>();
        CardInGroupTrans = DeckDetailTrans.FindChild("DeckInfoPanel/mask/DetailPanel/DeckGroup").GetComponent<RectTransform>();
        CardInDeckGroupLayout = CardInGroupTrans.GetComponent<VerticalLayoutGroup>();
        CardInDeckScroll = CardInGroupTrans.GetComponent<ScrollRect>();
        Transform DeckInfoBtn = CardPanel.FindChild("DeckDetail/DeckInfoBtnGroup");
        DeckRaceBgTweenColor = DeckInfoBtn.FindChild("DeckRaceInfoBg").GetComponent<TweenColor>();
        RaceImage1 = DeckInfoBtn.FindChild("DeckRaceInfoBg/RaceBtn/Race1").GetComponent<Image>();
        RaceImage2 = DeckInfoBtn.FindChild("DeckRaceInfoBg/RaceBtn/Race2").GetComponent<Image>();
        Race1NumText = DeckInfoBtn.FindChild("DeckRaceInfoBg/RaceBtn/Race1/Text").GetComponent<Text>();
        Race2NumText = DeckInfoBtn.FindChild("DeckRaceInfoBg/RaceBtn/Race2/Text").GetComponent<Text>();
        CardNowNum = DeckInfoBtn.FindChild("DeckRaceInfoBg/Text1/Text2/CardNowNum").GetComponent<Text>();
        CardTotalNum = DeckInfoBtn.FindChild("DeckRaceInfoBg/Text1/Text2/CardTotalNum").GetComponent<Text>();
        战斗力显示 = DeckInfoBtn.FindChild("DeckCardNumBg/Text").GetComponent<Text>();
        deckTipBtn = DeckInfoBtn.FindChild("Tip").GetComponent<Button>();
        AttackContent = DeckInfoBtn.FindChild("DeckCardNumBg/Content");
        RaceRemoveBtn = DeckInfoBtn.FindChild("DeckRaceInfoBg/RaceBtn").GetComponent<Button>();
        ConfirmDeckBtn = DeckInfoBtn.FindChild("DeckCardNumBg/Confirm").GetComponent<Button>();
        SaveBtnTweenColor = ConfirmDeckBtn.GetComponent<TweenColor>();
        saveTipScale = ConfirmDeckBtn.transform.FindChild("tip").GetComponent<TweenScale>();
        Transform RemoveDeckDialog = CardPanel.FindChild("RemoveDeckDialog");
        TitleText = CardPanel.FindChild("CardShow/Title/Text").GetComponent<Text>();
        displayCardList = CardPanel.FindChild("CardShow/GroupBG/CardGroup").GetComponentsInChildren<CardOfPlayer>();
        prePageBtn = CardPanel.FindChild("CardShow/PreButton").GetComponent<Button>();
        nextPageBtn = CardPanel.FindChild("CardShow/NextButton").GetComponent<Button>();
        DeckPrefab = CustomResources.GetPrefabByName("Deck");
        CardInDeckPrefab = CustomResources.GetPrefabByName("CardDetail");
        RaceGroovePrefab = CustomResources.GetPrefabByName("RaceGroove");
        tipDialogObj = CardPanel.FindChild("tipDialog").gameObject;
        DialogConfirmBtn = tipDialogObj.transform.FindChild("Confirm").GetComponent<Button>();
        RaceRemoveObj = CardPanel.FindChild("RaceRemove").gameObject;
        Transform RaceRemovePanel = RaceRemoveObj.transform.FindChild("Bg/IconGroup");
        DeckRace1 = RaceRemovePanel.FindChild("race1").GetComponent<Image>();
        DeckRace2 = RaceRemovePanel.FindChild("race2").GetComponent<Image>();
        DeckRace1Text = DeckRace1.transform.FindChild("Text").GetComponent<Text>();
        DeckRace2Text = DeckRace2.transform.FindChild("Text").GetComponent<Text>();
        RemoveRace1Btn = RaceRemovePanel.transform.FindChild("race1/race1Btn").GetComponent<Button>();
        RemoveRace2Btn = RaceRemovePanel.transform.FindChild("race2/race2Btn").GetComponent<Button>();
        CloseRaceDialogBtn = RaceRemoveObj.transform.FindChild("Button").GetComponent<Button>();
    }

    void Start()
    {
        隐藏白卡.isOn = false;
        // Network handlers are registered before any request can be sent from the widgets wired
        // below.
        NetwordInit();
        // Builds race slots, deck widgets and the row pool, then draws the grid once.
        InitAllInfo();
        AddDeckBtn.onClick.AddListener(AddNewDeckOnClick);
        ConfirmDeckBtn.onClick.AddListener(DeckConfirmOnClick);
        QuitBtn.onClick.AddListener(QuitCardManager);

        DeckCanvas.gameObject.SetActive(false);
        CardInDeckScroll.onValueChanged.AddListener(ShowScrollBarInDeck);

        DialogConfirmBtn.onClick.AddListener(() =>
        {
            tipDialogObj.SetActive(false);
        });

        RaceRemoveBtn.onClick.AddListener(RaceRemoveFromDeck);
        CloseRaceDialogBtn.onClick.AddListener(() =>
        {
            RaceRemoveObj.SetActive(false);
        });
        RemoveRace1Btn.onClick.AddListener(RemoveDeckRace1);
        RemoveRace2Btn.onClick.AddListener(RemoveDeckRace2);
        // The toggle's new bool fills RefreshCardAll's optional parameter; the filters themselves
        // are read from the toggles inside that method.
        选择法术.onValueChanged.AddListener(RefreshCardAll);
        选择生物.onValueChanged.AddListener(RefreshCardAll);
        隐藏白卡.onValueChanged.AddListener(RefreshCardAll);
        deckTipBtn.onClick.AddListener(() =>
        {
            MessageBox.ShowMessage("提示", tipInfo);
        });

        //设置canvas宽高
        DeckBgRect.sizeDelta = new Vector2(Screen.width, Screen.height);
    }

    /// <summary>
    /// Builds the attack explanation from the four rarity weights in
    /// Global.deckConfig.AttackConfig, keyed by rarity name; RefreshDeckInfo looks up the same keys
    /// per card.
    /// </summary>
    public void ShowAttackValueTip()
    {
        MessageBox.ShowMessage("战斗力", UITool.添加换行符(string.Format("<size=36>战斗力是估量套牌强度的数值\n套牌战斗力为单卡战斗力之和\n\n普通卡={0}分  <color=#12B5E8FF>稀有卡</color>={1}分\n <color=#A64BDFFF>史诗卡</color>={2}分  <color=#F98B00FF>传说卡</color>={3}分</size>",
            Global.deckConfig.AttackConfig["普通"],
            Global.deckConfig.AttackConfig["稀有"],
            Global.deckConfig.AttackConfig["史诗"],
            Global.deckConfig.AttackConfig["传说"]
            )));
    }
    /// <summary>
    /// 初始化所有信息
    /// </summary>
    void InitAllInfo()
    {
        // One slot more than the enum count, matching the extra -1 (all races) entry in RaceList.
        RaceCount = Enum.GetValues(typeof(种族枚举)).Length + 1;
        玩家本地套牌列表 = Player.玩家数据.套牌列表;
        pageNow = 1;
        prePageBtn.onClick.AddListener(PrePageOnClick);
        nextPageBtn.onClick.AddListener(NextPageOnClick);
        RefreshPlayerList();
        //添加套牌

        for (int i = 0; i < Enum.GetValues(typeof(种族枚举)).Length + 1; i++)
        {
            // Every race filter slot is created once here; Show later assigns races to them.
            GameObject go = GameObject.Instantiate<GameObject>(RaceGroovePrefab);
            RaceFilter filter = go.GetComponent<RaceFilter>();
            mRaceFilterList.Add(filter);
            go.transform.SetParent(RaceFilterTrans);
            go.transform.localScale = Vector3.one;
        }
        // With six race slots or fewer everything fits, so scrolling is turned off.
        if (RaceCount <= CardRowNum)
        {
            RaceScroll.enabled = false;
        }
        int count = 玩家本地套牌列表.Count;
        for (int i = 0; i < count; i++)
        {
            GameObject go = GameObject.Instantiate<GameObject>(DeckPrefab);
            go.transform.SetParent(DeckGroupTrans);
            go.transform.localScale = Vector3.one;
            Deck deck = go.GetComponent<Deck>();
            ixlabex.套牌 de = Player.玩家数据.套牌列表[i];

            // Default-named decks advance NewDeckIndex: names 未命名卡组2 and 未命名卡组5 leave it at 6. A
            // suffix that is not a number is ignored.
            if (de.名称.Contains("未命名卡组"))
            {
                string str = de.名称;
                str = str.Replace("未命名卡组", string.Empty);
                int a;
                if (int.TryParse(str, out a))
                {
                    if (a >= NewDeckIndex)
                    {
                        NewDeckIndex = a + 1;
                    }
                }
            }
            // The list position passed here is the index the deck carries in later callbacks.
            deck.RefreshDeck(i, de);
            displayDeckList.Add(deck);
            TweenPosition tweenPosition = deck.GetComponentInChildren<TweenPosition>();
            DeckTweenList.Add(tweenPosition);
        }
        //添加卡组中的卡牌
        CardInDeckTweens = new TweenPosition[DeckMaxNum];
        // Pool of DeckMaxNum hidden rows; a deck of at most DeckMaxNum copies never needs more
        // distinct rows than this.
        for (int i = 0; i < DeckMaxNum; i++)
        {
            GameObject tempcardInDeck = GameObject.Instantiate<GameObject>(CardInDeckPrefab);
            CardInDeckTweens[i] = tempcardInDeck.GetComponentInChildren<TweenPosition>();
            tempcardInDeck.transform.SetParent(CardInGroupTrans);
            tempcardInDeck.transform.localScale = Vector3.one;
            CardInDeck cardDetail = tempcardInDeck.GetComponent<CardInDeck>();
            cardDetail.DeckGroup = CardInDeckGroupLayout;
            mCacheCardInDeckList.Add(cardDetail);
            tempcardInDeck.SetActive(false);
            // xdistance is set only while it is still below 1, so in practice it is taken from the
            // deck group position on the first pass.
            if (xdistance < 1)
            {
                xdistance = DeckGroupTrans.transform.position.x - 100;
            }
        }
        // First grid draw; cardAllList was filled by RefreshPlayerList above.
        RefreshCardAll(true);
    }


    #region 卡牌Click事件相关函数
    /// <summary>
    /// 当选择卡牌添加到套牌栏中
    /// </summary>
    public void SelectCardOnClick(CardInfo cardInfo)
    {
        // Adds one copy by ID while the deck holds fewer than DeckMaxNum cards; a full deck only
        // logs. Passing the ID to RefreshDeckInfo scrolls to and highlights that card's row, and
        // RefreshCardAll lowers its free count in the grid.
        if (cardInDeck.Count < DeckMaxNum)
        {
            cardInDeck.Add(cardInfo.dCardInfo.ID);
            是否调整套牌 = true;
            RefreshDeckInfo(cardInfo.dCardInfo.ID);
            RefreshCardAll();
            // Guide step 15 moves on once a card has been added.
            if (UITool.玩家历程 == 15)
            {
                Guide.Instance.更新进程(15, new Vector2(775, -430), new Vector2(300, 200), UITool.deltaTime, true);
                Guide.Instance.刷新手指(new Vector2(93, -83));
                Guide.Instance.刷新文字(new Vector2(158, -449), "看，卡组战斗力提升了，再去挑战敌人吧");
                Guide.Instance.DeckFace.color = new Color32(0, 0, 0, 160);

            }
        }
        else
        {
            Debug.Log("套牌已满");
        }
    }

    /// <summary>
    /// True while a deck's detail view is open; QuitCardManager then flashes the save button
    /// instead of closing.
    /// </summary>
    public static bool isInDeckFace = false;

    /// <summary>
    /// The argument is a card ID: List.Remove drops only its first occurrence, so one copy leaves
    /// per call. An ID not in the deck changes nothing but still runs both refreshes.
    /// </summary>
    public void RemoveCardFromDeck(int cardIndex)
    {
        是否调整套牌 = true;
        cardInDeck.Remove(cardIndex);
        RefreshDeckInfo();
        RefreshCardAll();
        // At guide step 14 the grid turns a page before the guide points at the next card to add.
        if (UITool.玩家历程 == 14)
        {
            NextPageOnClick();
            Guide.Instance.更新进程(14, new Vector2(105, -180), new Vector2(450, 500), 0, true, false);
            Guide.Instance.刷新手指(new Vector2(31, -65), true, new Vector2(554, 53));
            Guide.Instance.刷新文字(new Vector2(57, 100), "将战场传教士,加入卡组");
            Guide.Instance.CardFace.color = new Color32(0, 0, 0, 160);
            Guide.Instance.DeckFace.color = new Color(0, 0, 0, 0);
        }
    }
    #endregion

    /// <summary>
    /// 展示移动动画
    /// </summary>
    public void DeckMove()
    {
        // Slides the deck list away and the detail panel in, then drops the pooled rows in one
        // after another: row i waits 0.1 + 0.05·i s and runs 0.2 s, so the last of 30 rows starts
        // at 1.55 s.
        DeckListTweenPos.enabled = true;
        DeckDetailTweenPos.enabled = true;
        DeckListTweenPos.PlayForward();
        DeckDetailTweenPos.PlayForward();
        for (int i = 0; i < CardInDeckTweens.Length; i++)
        {
            CardInDeckTweens[i].duration = 0.2f;
            CardInDeckTweens[i].delay = 0.1f + i * 0.05f;
            CardInDeckTweens[i].enabled = true;
            CardInDeckTweens[i].PlayForward();
        }
    }

    public void HideDeckPanel()
    {
        // Toggles the deck list's visibility.
        if (DeckListTweenPos.gameObject.activeInHierarchy)
        {
            DeckListTweenPos.gameObject.SetActive(false);
        }
        else
        {
            DeckListTweenPos.gameObject.SetActive(true);
        }
    }

    public void DeckMoveReverse()
    {
        // Rows return to their start pose so the next DeckMove can replay them; deck widgets
        // replay their slide-in with a 0.2 s base delay, and both panels play backwards.
        for (int i = 0; i < CardInDeckTweens.Length; i++)
        {
            CardInDeckTweens[i].ResetToBeginning();
        }
        for (int i = 0; i < DeckTweenList.Count; i++)
        {
            DeckTweenList[i].delay = i * 0.05f + 0.2f;
            DeckTweenList[i].ResetToBeginning();
            DeckTweenList[i].PlayForward();
        }
        DeckDetailTweenPos.PlayReverse();
        DeckListTweenPos.PlayReverse();
    }

    //卡牌详情操作事件r
    /// <summary>
    /// 新建卡组
    /// </summary>
    public void AddNewDeckOnClick()
    {
        try
        {
            // One create request at a time: the flag is cleared here and set again in
            // AddNewDeckCallback. The name is the localized default name followed by NewDeckIndex.
            if (isGetAddDeckCallback)
            {
                isGetAddDeckCallback = false;
                消息_新建套牌 data = new 消息_新建套牌(LanguageTool.GetTextByKey("未命名卡组") + NewDeckIndex);
                Network.Instance.Client.SendMsg<消息_新建套牌>(MsgType.C2S_新建套牌, data);
                // The loading indicator stays until a callback calls EndLoading.
                MessageTipControl.Instance.BeginLoading();
            }
        }
        catch (Exception)
        {

            Debug.Log("新建套牌失败");
        }
    }



    /// <summary>
    /// 移除当前卡组
    /// </summary>
    public void RemoveDeckOnClick(int index)
    {
        // The last remaining deck cannot be deleted.
        if (Player.玩家数据.套牌列表.Count <= 1)
        {
            MessageBox.ShowMessage("提示", "  不能删除该卡组\n  （至少保留一套卡组）");
        }
        else
        {
            MessageBox.ShowMessage("提示", string.Format(LanguageTool.GetTextByKey("删除卡组提示"), "<color=#A00000>" + 玩家本地套牌列表[index].名称 + "</color>"), MessageBoxButtonChoice.OkAndCancel, RemoveDeckConfirm, null);
            // Index kept for RemoveDeckConfirm, which runs only if OK is pressed.
            currentDeckIndex = index;
        }
    }
    public void RemoveDeckConfirm()
    {
        try
        {
            // Sends both the index and the name of the deck chosen in RemoveDeckOnClick.
            消息_删除当前套牌 消息对象 = new 消息_删除当前套牌(currentDeckIndex, 玩家本地套牌列表[currentDeckIndex].名称);
            Network.Instance.Client.SendMsg<消息_删除当前套牌>(MsgType.C2S_删除当前套牌, 消息对象);
            MessageTipControl.Instance.BeginLoading();
        }
        catch (Exception)
        {
            Debug.Log("删除套牌失败");
        }
    }

    ////保存修改后的套牌
    public void DeckConfirmOnClick()
    {
        // A deck with fewer than DeckMaxNum cards asks for confirmation; cancel does nothing and
        // the deck stays unsaved.
        if (cardInDeck.Count < DeckMaxNum)
        {
            MessageBox.ShowMessage("提示", string.Format(LanguageTool.GetTextByKey("卡组不足提示"), DeckMaxNum), MessageBoxButtonChoice.OkAndCancel, DeckConfirmOkEvent, DeckConfirmCancelEvent);
        }
        else
        {
            DeckConfirmOkEvent();
        }
    }

    private void DeckConfirmOkEvent()
    {
        try
        {
            // The message carries the deck index, card IDs, the current attack total and up to two
            // races with their counts.
            消息_保存当前套牌 消息对象 = new 消息_保存当前套牌(currentDeckIndex);
            // The list is sent as it is. cardInDeck is a copy of the stored deck's card list
            // (see ShowCurrentDeck).
            消息对象.Deck = cardInDeck;
            消息对象.attackValue = mAttackValue;

            // Race1 is the lower race value because RaceImageIndex is sorted. Race2 is sent only
            // when present and nonzero; with no races both are -1 and both counts 0.
            if (RaceImageIndex.Count > 0)
            {
                消息对象.Race1 = RaceImageIndex[0];
                消息对象.Race1Num = Race1Num;
                if (RaceImageIndex.Count > 1 && RaceImageIndex[1] != 0)
                {
                    消息对象.Race2 = RaceImageIndex[1];
                    消息对象.Race2Num = Race2Num;
                }
            }
            else
            {
                消息对象.Race1 = -1;
                消息对象.Race2 = -1;
                消息对象.Race1Num = 0;
                消息对象.Race2Num = 0;
            }

            // The reply to the copy message arrives in CopyDeckCallback, the reply to a save in
            // SaveDeckCallback.
            if (isCopy)
            {
                Network.Instance.Client.SendMsg<消息_保存当前套牌>(MsgType.C2S_复制套牌, 消息对象);
            }
            else
            {
                Network.Instance.Client.SendMsg<消息_保存当前套牌>(MsgType.C2S_保存当前套牌, 消息对象);
            }

            MessageTipControl.Instance.BeginLoading();
        }
        catch (Exception e)
        {
            Debug.Log("套牌构筑失败 " + e.StackTrace);
        }
    }
    private void DeckConfirmCancelEvent()
    {

    }

    /// <summary>
    /// 点击选择种族 按钮 时
    /// </summary>
    public void SelectRaceOnClick(int raceIndex)
    {
        // Deselects the slot of the previous race; a slot with RaceIndex equal to RaceCache must
        // exist for this call to succeed.
        mRaceFilterList.Find(s => s.RaceIndex == RaceCache).CancelSelect();
        RaceCache = raceIndex;

        // Filtering restarts on page 1; a negative race shows the all-races title, any other the
        // enum name.
        pageNow = 1;
        TitleText.text = RaceCache >= 0 ? ((种族枚举)RaceCache).ToString() : "所有种族";

        RefreshCardAll();
    }

    public void SelectManaOnClick(int manaIndex)
    {
        // Stores the filter and deselects every other mana button; the pressed button keeps its
        // own state.
        ManaCache = manaIndex;
        for (int i = 0; i < mManaFilterList.Length; i++)
        {
            if (mManaFilterList[i].ManaFilterIndex != manaIndex)
            {
                mManaFilterList[i].CancelSelect();
            }
        }
        RefreshCardAll();
    }

    /// <summary>
    /// Sends a rename; ChangeDeckNameCallback applies the returned name at currentDeckIndex, not at
    /// the index given here.
    /// </summary>
    public void SaveDeckName(string name, int deckIndex)//修改套牌名字
    {
        try
        {
            消息_修改套牌名 msg = new 消息_修改套牌名(name, deckIndex);

            Network.Instance.Client.SendMsg<消息_修改套牌名>(MsgType.C2S_修改套牌名, msg);
            MessageTipControl.Instance.BeginLoading();
        }
        catch (Exception)
        {
            Debug.Log("修改套牌名失败");
        }
    }

    /// <summary>
    /// 点击卡组按钮 显示卡组内卡牌
    /// </summary>
    /// <param name="DeckIndex"></param>
    public void ShowCurrentDeck(int DeckIndex)
    {
        // Opening a deck resets the copy and edit flags, marks the detail view open and starts
        // DeckMove. An index beyond the list leaves the working deck empty.
        isCopy = false;
        是否调整套牌 = false;
        cardInfoInDeck.Clear();
        cardInDeck.Clear();
        isInDeckFace = true;
        currentDeckIndex = DeckIndex;
        HashSet<int> tempSet = new HashSet<int>();
        DeckMove();
        if (DeckIndex < 玩家本地套牌列表.Count)
        {
            ixlabex.套牌 deckInfo = 玩家本地套牌列表[DeckIndex];
            CurrentDeckInfo.deckInfo = deckInfo;
            CurrentDeckInfo.deckIndex = DeckIndex;
            CurrentDeckInfo.Refresh();

            // Stored card count at the moment the deck is opened.
            currentCardNum = deckInfo.Deck.Count;
            // cardInDeck is a copy of the deck's list. The stored deck changes only when a save
            // succeeds.
            cardInDeck = new List<int>(deckInfo.Deck);
        }
        // No card ID is passed, so no row is highlighted or scrolled to.
        RefreshDeckInfo();
        RefreshCardAll();
        // Guide step 12 points at the save button and states the required card count.
        if (UITool.玩家历程 == 12)
        {
            Guide.Instance.更新进程(12, new Vector2(485, -461.5f), new Vector2(255, 75), 0, false, true);
            Guide.Instance.TargetPic.raycastTarget = true;
            Guide.Instance.刷新文字(new Vector2(188, -322), "出战的卡组\n需使用" + DeckMaxNum + "张卡牌", 是否更新黑底范围: true, 黑底范围偏移量: new Vector2(300,-40));
        }
    }


    public void LerpMoveDeck(int i)
    {
        // Scrolls the row list so row i is in view: the target is (i − 6)·105, or 0 for the first
        // seven rows; for i = 10 that is 420. lerpSpeed is the duration in seconds at 2520 units
        // per second, 1/6 s here. With zero distance the division in Update gives infinity and the
        // slide ends in one frame.
        cardStartValue = CardInGroupTrans.anchoredPosition.y;
        cardEndValue = (i - 6 > 0 ? i - 6 : 0) * 105;
        isLerpMoveDeck = true;
        lerpSpeed = Mathf.Abs(cardEndValue - cardStartValue) / 2520;
    }


    /// <summary>
    /// 移除卡组中的种族
    /// </summary>
    public void RaceRemoveFromDeck()
    {
        // Fills the remove-race dialog with one large icon per deck race and both counts; a race
        // that is absent hides its icon.
        if (RaceImageIndex.Count > 0)
        {
            DeckRace1.gameObject.SetActive(true);
            DeckRace1.sprite = CustomResources.GetSpriteByName("btn_race_img" + RaceImageIndex[0] + "_L");
            if (RaceImageIndex.Count > 1)
            {
                DeckRace2.gameObject.SetActive(true);
                DeckRace2.sprite = CustomResources.GetSpriteByName("btn_race_img" + RaceImageIndex[1] + "_L");
            }
            else
            {
                DeckRace2.gameObject.SetActive(false);
            }
        }
        else
        {
            DeckRace1.gameObject.SetActive(false);
            DeckRace2.gameObject.SetActive(false);
        }
        DeckRace1Text.text = "<size= 40>x</size>" + Race1Num;
        DeckRace2Text.text = "<size= 40>x</size>" + Race2Num;
        RaceRemoveObj.SetActive(true);
    }

    public void RemoveDeckRace1()
    {
        // Hides the first race icon and strips every card of that race from the working deck.
        DeckRace1.gameObject.SetActive(false);
        RemoveDeckRace(0);
    }

    public void RemoveDeckRace2()
    {
        // Hides the second race icon and strips every card of that race.
        DeckRace2.gameObject.SetActive(false);
        RemoveDeckRace(1);
    }

    /// <summary>
    /// 根据索引从卡组中移除卡牌
    /// </summary>
    /// <param name="index"></param>
    public void RemoveDeckRace(int index)
    {
        // Collects every copy whose race equals RaceImageIndex[index], falling back to entry 0
        // when index is past the end, then removes one occurrence per collected ID, so all copies
        // go. RaceImageIndex must hold at least one entry; cards missing from cardOfPlayerList
        // stay.
        List<int> tempCard = new List<int>();
        for (int i = 0; i < cardInDeck.Count; i++)
        {
            CardInfo cardInfo = cardOfPlayerList.Find(s => s.dCardInfo.ID == cardInDeck[i]);
            if (cardInfo != null)
            {
                if ((int)cardInfo.dCardInfo.种族 == (RaceImageIndex.Count > index ? RaceImageIndex[index] : RaceImageIndex[0]))
                {
                    tempCard.Add(cardInDeck[i]);
                }
            }
        }
        for (int i = 0; i < tempCard.Count; i++)
        {
            cardInDeck.Remove(tempCard[i]);
        }

        //刷新当前卡组
        RefreshDeckInfo();

        //刷新整个套牌面板
        RefreshCardAll();
    }

    /// <summary>
    /// 刷新卡组左侧列表信息
    /// </summary>
    public void RefreshDeckList()
    {
        // Gives each widget its position again and recomputes NewDeckIndex from names with the
        // localized default name, starting from 0. displayDeckList must hold at least as many
        // widgets as there are stored decks.
        NewDeckIndex = 0;
        int lenght = 玩家本地套牌列表.Count;
        for (int i = 0; i < lenght; i++)
        {
            ixlabex.套牌 de = 玩家本地套牌列表[i];
            displayDeckList[i].RefreshDeck(i, de);

            if (de.名称.Contains(LanguageTool.GetTextByKey("未命名卡组")))
            {
                string str = de.名称;
                str = str.Replace(LanguageTool.GetTextByKey("未命名卡组"), string.Empty);
                int a;
                if (int.TryParse(str, out a))
                {
                    if (a >= NewDeckIndex)
                    {
                        NewDeckIndex = a + 1;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 更新当前卡组显示信息，包括当前套牌内卡牌，起始4个种族 没数量，卡牌数量
    /// </summary>
    public void RefreshDeckInfo(int id = -1)
    {
        // Advice flags are cleared here and set again further down.
        包含白卡 = false;
        白卡以上 = false;
        float count = -1;
        isShowDeckTip = false;

        // currentDeckNum holds the copy count before grouping.
        currentDeckNum = cardInDeck.Count;
        RaceImageIndex.Clear();
        // Sorting puts copies of one ID next to each other; grouping below still searches by ID.
        cardInDeck.Sort();
        cardInfoInDeck.Clear();
        if (cardInDeck.Count > 0)
        {
            for (int i = 0; i < cardInDeck.Count; i++)
            {
                // Each copy is looked up in cardOfPlayerList and merged into cardInfoInDeck: the
                // first copy adds an entry with CardNum 1, later ones raise CardNum. IDs [7, 7, 9]
                // give two rows, 7 with CardNum 2 and 9 with 1. IDs not owned are only logged.
                CardInfo tempcard = cardOfPlayerList.Find(s => s.dCardInfo.ID == cardInDeck[i]);
                if (tempcard != null)
                {

                    CardInfo card = new CardInfo();
                    card.dCardInfo = tempcard.dCardInfo;
                    card.攻击 = tempcard.攻击;
                    card.生命 = tempcard.生命;
                    card.CardNum = 1;
                    // Races are gathered in order of appearance; when a card of a third race is
                    // met the method returns at once, so nothing below runs and the widgets keep
                    // their previous contents.
                    if (!RaceImageIndex.Contains((int)tempcard.dCardInfo.种族))
                    {
                        if (RaceImageIndex.Count >= 2) return;
                        RaceImageIndex.Add((int)tempcard.dCardInfo.种族);
                    }

                    if (!cardInfoInDeck.Exists(s => s.dCardInfo.ID == card.dCardInfo.ID))
                    {
                        cardInfoInDeck.Add(card);
                    }
                    else
                    {
                        for (int j = cardInfoInDeck.Count - 1; j >= 0; j--)
                        {
                            if (cardInfoInDeck[j].dCardInfo.ID == card.dCardInfo.ID)
                            {
                                cardInfoInDeck[j].CardNum += 1;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    Debug.Log(cardInDeck[i]);
                }
            }

            if (cardInfoInDeck.Count > 1)
            {
                // Display order comes from CardSortFunc.
                cardInfoInDeck.Sort(new CardSortFunc());
            }
        }

        // Sorted so entry 0 is the lower race value, which Race1Num counts.
        RaceImageIndex.Sort();
        currentDisplayerNum = 0;
        Race1Num = 0;
        Race2Num = 0;
        // Rows are filled when the pool can hold every distinct card, which holds for decks of at
        // most DeckMaxNum copies; surplus rows are hidden.
        if (mCacheCardInDeckList.Count >= cardInfoInDeck.Count)
        {
            for (int i = 0; i < mCacheCardInDeckList.Count; i++)
            {
                if (i < cardInfoInDeck.Count)
                {
                    if (!mCacheCardInDeckList[i].gameObject.activeInHierarchy)
                    {
                        mCacheCardInDeckList[i].gameObject.SetActive(true);
                    }
                    mCacheCardInDeckList[i].cardInfo = cardInfoInDeck[i];
                    if (cardInfoInDeck[i].dCardInfo.稀有度 == 卡牌稀有度.白)
                    {
                        包含白卡 = true;
                    }
                    // The row of a card just added flashes through ShowDeckOnline; with more than
                    // six rows the list also slides to it.
                    if (id > 0 && cardInfoInDeck[i].dCardInfo.ID == id)
                    {
                        if (cardInfoInDeck.Count > 6)
                        {
                            LerpMoveDeck(i);
                        }
                        mCacheCardInDeckList[i].ShowDeckOnline();
                    }
                    // Any card not of the first race counts toward Race2Num.
                    if (RaceImageIndex[0] == (int)mCacheCardInDeckList[i].cardInfo.dCardInfo.种族)
                    {
                        Race1Num += mCacheCardInDeckList[i].cardInfo.CardNum;
                    }
                    else
                    {
                        Race2Num += mCacheCardInDeckList[i].cardInfo.CardNum;
                    }
                    mCacheCardInDeckList[i].Refresh();
                    currentDisplayerNum++;
                    // Sibling order follows list order so the layout group shows the rows sorted.
                    mCacheCardInDeckList[i].transform.SetSiblingIndex(i);
                }
                else
                {
                    if (mCacheCardInDeckList[i].gameObject.activeInHierarchy)
                    {
                        mCacheCardInDeckList[i].gameObject.SetActive(false);
                    }
                }
            }
        }
        // More than six rows need vertical dragging; the flag is static on CardInDeck.
        if (currentDisplayerNum > 6)
        {
            CardInDeck.isCanDragVertical = true;
        }
        else
        {
            CardInDeck.isCanDragVertical = false;
        }
        if (RaceImageIndex.Count > 0)
        {
            RaceImage1.gameObject.SetActive(true);
            RaceImage1.sprite = CustomResources.GetSpriteByName("btn_race_img" + RaceImageIndex[0] + "_L");
            if (RaceImageIndex.Count > 1)
            {
                RaceImage2.gameObject.SetActive(true);
                RaceImage2.sprite = CustomResources.GetSpriteByName("btn_race_img" + RaceImageIndex[1] + "_L");
            }
            else
            {
                RaceImage2.gameObject.SetActive(false);
            }
        }
        else
        {
            RaceImage1.gameObject.SetActive(false);
            RaceImage2.gameObject.SetActive(false);
        }
        CurrentDeckInfo.RefreshRace(RaceImageIndex, Race1Num, Race2Num);
        // Attack is the sum of each row's rarity weight times its copies: with a weight of 3, two
        // copies add 6. The rarity enum's name is the key into AttackConfig.
        int attack = 0;
        for (int i = 0; i < cardInfoInDeck.Count; i++)
        {
            attack += Global.deckConfig.AttackConfig[cardInfoInDeck[i].dCardInfo.稀有度.ToString()] * cardInfoInDeck[i].CardNum;
        }
        战斗力显示.text = attack + string.Empty;
        // Only manual edits spawn the change popup, showing the absolute difference with an up or
        // down arrow; going from 40 to 46 shows 6 with the up arrow.
        if (mAttackValue != attack && 是否调整套牌)
        {
            GameObject go = GameObject.Instantiate<GameObject>(prefabAttackValue);
            DeckAttackValue info = go.GetComponent<DeckAttackValue>();
            info.attackValue.text = Mathf.Abs(mAttackValue - attack) + string.Empty;
            if (mAttackValue < attack)
            {
                info.Icon.sprite = CustomResources.GetSpriteByName("battle_img_up");
                info.Icon.gameObject.SetActive(true);
            }
            else if (mAttackValue > attack)
            {
                info.Icon.sprite = CustomResources.GetSpriteByName("battle_img_down");
                info.Icon.gameObject.SetActive(true);
            }
            else
            {
                info.Icon.gameObject.SetActive(false);
            }
            go.transform.SetParent(AttackContent);
        }
        // Kept as the baseline for the next comparison.
        mAttackValue = attack;


        // One tip is chosen by priority: a count other than DeckMaxNum gives DeckTip[0]; otherwise
        // a deck with 白 cards gives DeckTip[1] if an owned higher-rarity card of the deck's races
        // is missing from it; otherwise too few creatures gives DeckTip[2] and too few creatures
        // costing 4 or less DeckTip[3]. Creature counts count distinct cards, not copies.
        if (cardInDeck.Count != CardControl.DeckMaxNum)
        {
            tipInfo = Global.deckConfig.DeckTip[0];
            isShowDeckTip = true;
        }
        else if (包含白卡)
        {
            int race1 = -1;
            int race2 = -1;
            if (RaceImageIndex.Count > 0)
            {
                race1 = RaceImageIndex[0];
            }
            if (RaceImageIndex.Count > 1)
            {
                race2 = RaceImageIndex[1];
            }
            // Rarity above the enum's first value and a race matching either deck race.
            List<CardInfo> 高级卡牌 = cardOfPlayerList.FindAll(
              s => (int)s.dCardInfo.稀有度 > 0 && ((int)s.dCardInfo.种族 == race1 || (int)s.dCardInfo.种族 == race2)
              );
            for (int i = 0; i < 高级卡牌.Count; i++)
            {
                bool isExit = cardInfoInDeck.Exists(s => s.dCardInfo.ID == 高级卡牌[i].dCardInfo.ID);
                if (!isExit)
                {
                    白卡以上 = true;
                    break;
                }
            }
            if (白卡以上)
            {
                tipInfo = Global.deckConfig.DeckTip[1];
                isShowDeckTip = true;
            }
        }
        else
        {
            生物数量 = cardInfoInDeck.FindAll(s => s.dCardInfo.类型 == 卡牌类型.生物).Count;
            低费生物 = cardInfoInDeck.FindAll(s => s.dCardInfo.类型 == 卡牌类型.生物 && s.dCardInfo.Cost <= 4).Count;

            if (生物数量 < Global.deckConfig.monsterNum)
            {
                tipInfo = Global.deckConfig.DeckTip[2];
                isShowDeckTip = true;
            }
            else if (低费生物 < Global.deckConfig.lowMonsterNum)
            {
                tipInfo = Global.deckConfig.DeckTip[3];
                isShowDeckTip = true;
            }
        }
        // While a save is being applied the tip button keeps its visibility.
        if (!isSaving)
        {
            if (isShowDeckTip)
            {
                deckTipBtn.gameObject.SetActive(true);
            }
            else
            {
                deckTipBtn.gameObject.SetActive(false);
            }
        }

        Race1NumText.text = Race1Num.ToString();
        Race2NumText.text = Race2Num.ToString();
        CardTotalNum.text = DeckMaxNum.ToString();
        // The count is shown in red while the deck is short of DeckMaxNum.
        CardNowNum.text = cardInDeck.Count < DeckMaxNum ? "<color=#B42626>" + cardInDeck.Count + "</color>" : cardInDeck.Count.ToString();
    }

    /// <summary>
    /// 刷新玩家所有卡牌列表 这里包含的卡牌可能是已经不验证了的
    /// </summary>
    public List<int> RefreshPlayerList()
    {
        // Builds one CardInfo per distinct owned ID into cardOfPlayerList and collects the races
        // in RaceList; IDs whose card data cannot be resolved are skipped.
        HashSet<int> tempSet = new HashSet<int>();
        cardAllList = Player.玩家数据.拥有卡牌;
        for (int i = 0; i < cardAllList.Count; i++)
        {
            CardInfo info = UITool.GetCardInfo(DBtools.GetCardMod(cardAllList[i]));
            if (info == null) continue;
            info.CardNum = 1;
            // -1 (all races) is added once, as soon as any owned card resolves.
            if (!RaceList.Contains(-1))
            {
                RaceList.Add(-1);
            }
            if (!RaceList.Contains((int)info.dCardInfo.种族))
            {
                RaceList.Add((int)info.dCardInfo.种族);
            }
            if (tempSet.Add(info.dCardInfo.ID))
            {
                cardOfPlayerList.Add(info);
            }
        }
        // Sorted so -1 comes first, putting the all-races entry in slot 0 in Show.
        RaceList.Sort();
        return RaceList;
    }

    /// <summary>
    /// 刷新整个套牌面板
    /// </summary>
    public void RefreshCardAll(bool isfirst = false)
    {
        // Recomputes the grid from scratch. Copies are counted per ID from cardAllList into the
        // CardInfo objects held in cardOfPlayerList, so their CardNum is overwritten on each call.
        // IDs not found or equal to 0 are skipped.
        cardDisplayList.Clear();
        cardAllList.Sort();
        for (int i = 0; i < cardAllList.Count; i++)
        {
            if (!cardDisplayList.Exists(s => s.dCardInfo.ID == cardAllList[i]))
            {
                CardInfo card = new CardInfo();
                card = cardOfPlayerList.Find(s => s.dCardInfo.ID == cardAllList[i]);
                if (card == null || card.dCardInfo.ID == 0) continue;
                card.CardNum = 1;
                cardDisplayList.Add(card);
            }
            else
            {
                cardDisplayList.Find(s => s.dCardInfo.ID == cardAllList[i]).CardNum++;
            }
        }

        // Rarity filter first; the type filter applies only when exactly one of the creature and
        // spell toggles is on, and both on or both off show all types.
        if (隐藏白卡.isOn)
        {
            cardDisplayList = cardDisplayList.FindAll(s => s.dCardInfo.稀有度 > 卡牌稀有度.白);
        }
        if (!选择法术.isOn && 选择生物.isOn)
        {
            cardDisplayList = cardDisplayList.FindAll(s => s.dCardInfo.类型 == 卡牌类型.生物);
        }
        else if (!选择生物.isOn && 选择法术.isOn)
        {
            cardDisplayList = cardDisplayList.FindAll(s => s.dCardInfo.类型 == 卡牌类型.辅助);
        }
        // hasNum keeps the owned count, then CardNum drops by one per deck copy, leaving the free
        // count: owning 3 with 2 in the deck gives hasNum 3 and CardNum 1.
        for (int i = 0; i < cardDisplayList.Count; i++)
        {
            cardDisplayList[i].hasNum = cardDisplayList[i].CardNum;
        }
        for (int i = 0; i < cardInDeck.Count; i++)
        {
            if (cardDisplayList.Exists(s => s.dCardInfo.ID == cardInDeck[i]))
            {
                cardDisplayList.Find(s => s.dCardInfo.ID == cardInDeck[i]).CardNum--;
            }
        }
        // Mana 1 matches cost 1 or less, 6 matches 6 or more, any other value matches exactly.
        if (ManaCache != -1)
        {
            cardDisplayList = cardDisplayList.FindAll(s =>
            {
                if (ManaCache == 6 && s.dCardInfo.Cost >= 6)
                {
                    return true;
                }
                else if (ManaCache == 1 && s.dCardInfo.Cost <= 1)
                {
                    return true;
                }
                else if (ManaCache == -1)
                {
                    return true;
                }
                else if (ManaCache == s.dCardInfo.Cost)
                {
                    return true;
                }
                return false;
            });
        }
        if (RaceCache != -1)
        {
            cardDisplayList = cardDisplayList.FindAll(s =>
            {
                if (RaceCache == (int)s.dCardInfo.种族)
                {
                    return true;
                }
                return false;
            });
        }
        // pageMax is the card count divided by CardRowNum, rounded up, with a minimum of 1: 13
        // cards give 2 + 1 = 3 pages, 12 give 2, none give 1.
        pageMax = cardDisplayList.Count / CardRowNum + (cardDisplayList.Count % CardRowNum == 0 ? 0 : 1) + (cardDisplayList.Count == 0 ? 1 : 0);
        // pageNow is clamped into 1..pageMax and the arrow at each end is hidden.
        if (pageNow <= 1)
        {
            pageNow = 1;
            prePageBtn.gameObject.SetActive(false);
            if (pageMax == 1)
            {
                prePageBtn.gameObject.SetActive(false);
            }
        }
        else
        {
            prePageBtn.gameObject.SetActive(true);
        }

        if (pageNow >= pageMax)
        {
            pageNow = pageMax;
            nextPageBtn.gameObject.SetActive(false);
            if (pageMax == 1)
            {
                prePageBtn.gameObject.SetActive(false);
            }
        }
        else
        {
            nextPageBtn.gameObject.SetActive(true);
        }
        pageNumText.text = pageNow + "/" + pageMax;
        // Sorted after filtering and before slicing, so pages follow CardSortFunc order.
        cardDisplayList.Sort(new CardSortFunc());
        for (int i = 0; i < displayCardList.Length; ++i)
        {
            // Slot i shows element (pageNow − 1)·6 + i; on page 3 of 13 cards only slot 0 is
            // filled and the others are hidden.
            if (cardDisplayList.Count > (pageNow - 1) * CardRowNum + i)
            {
                displayCardList[i].cardInfo = cardDisplayList[(pageNow - 1) * CardRowNum + i];
                if (!displayCardList[i].gameObject.activeInHierarchy)
                {
                    displayCardList[i].gameObject.SetActive(true);
                }
                // The deck's current races are handed to each slot's Refresh.
                displayCardList[i].Refresh(RaceImageIndex);
            }
            else
            {
                if (displayCardList[i].gameObject.activeInHierarchy)
                {
                    displayCardList[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 点击上一页按钮
    /// </summary>
    public void PrePageOnClick()
    {
        // Paging is ignored while the guide overlay is active.
        if (Guide.Instance != null)
        {
            if (Guide.Instance.Main.activeInHierarchy)
                return;
        }
        if (pageNow > 1)
            pageNow--;
        RefreshCardAll();
    }

    /// <summary>
    /// 点击下一页按钮
    /// </summary>
    public void NextPageOnClick()
    {
        if (Guide.Instance != null)
        {
            if (Guide.Instance.Main.activeInHierarchy)
                return;
        }
        // Stops at pageMax, but RefreshCardAll still redraws.
        if (pageNow < pageMax)
            pageNow++;
        RefreshCardAll();
    }

    /// <summary>
    /// 网络状态初始化   重点检测
    /// </summary>
    public void NetwordInit()
    {
        // Each server result type is bound to its handler, which receives the raw message bytes.
        Network.注册消息(MsgType.S2C_新建套牌结果, AddNewDeckCallback);
        Network.注册消息(MsgType.S2C_复制套牌结果, CopyDeckCallback);
        Network.注册消息(MsgType.S2C_修改套牌名结果, ChangeDeckNameCallback);
        Network.注册消息(MsgType.S2C_保存当前套牌结果, SaveDeckCallback);
        Network.注册消息(MsgType.S2C_删除当前套牌结果, RemoveDeckCallback);

    }

    /// <summary>
    /// Gate for AddNewDeckOnClick; true while no create request is pending.
    /// </summary>
    bool isGetAddDeckCallback = true;
    /// <summary>
    /// //新建卡组回调
    /// </summary>
    /// <param name="data"></param>
    public void AddNewDeckCallback(byte[] data)
    {
        // On result 1 it appends a widget and a local deck holding only name and races, then
        // starts a one-second scrollbar slide to 0 in Update. RefreshDeckList then numbers the
        // widgets and advances NewDeckIndex, and the gate reopens for any result code.
        try
        {
            isCopy = false;
            MessageTipControl.Instance.EndLoading();
            MemoryStream stream = new MemoryStream(data);
            ixlabex.消息_保存套牌相关信息结果 deckresult = Serializer.Deserialize<ixlabex.消息_保存套牌相关信息结果>(stream);
            if (deckresult.结果 == 1)
            {
                GameObject go = GameObject.Instantiate<GameObject>(DeckPrefab);
                Deck deck = go.GetComponent<Deck>();
                deck.DeckNameText.text = deckresult.deckInfo.名称;
                deck.DeckName = deckresult.deckInfo.名称;
                go.transform.SetParent(DeckGroupTrans);
                go.transform.localScale = Vector3.one;

                ixlabex.套牌 newDeck = new ixlabex.套牌();
                newDeck.名称 = deckresult.deckInfo.名称;
                newDeck.种族1 = deckresult.deckInfo.种族1;
                newDeck.种族2 = deckresult.deckInfo.种族2;
                玩家本地套牌列表.Add(newDeck);
                displayDeckList.Add(deck);
                TweenPosition tweenPosition = deck.GetComponentInChildren<TweenPosition>();
                DeckTweenList.Add(tweenPosition);
                tweenPosition.enabled = true;

                // deckStartValue and deletaTime feed the isScroll branch of Update.
                deckStartValue = DeckGroupScroll.verticalScrollbar.value;
                isScroll = true;
                deletaTime = 0;
            }
            else
            {
                Debug.Log("新建套牌失败");
            }

            RefreshDeckList();
            isGetAddDeckCallback = true;
        }
        catch (Exception e)
        {
            Debug.Log("新建套牌失败" + e.StackTrace);
        }
    }

    public void CopyDeckCallback(byte[] data)
    {
        try
        {
            // On success the server's deck stays at currentDeckIndex with the working card list,
            // and a new deck named after it plus "1" is appended with the server's card list;
            // editing then moves to that new deck.
            isCopy = false;
            MessageTipControl.Instance.EndLoading();
            MemoryStream stream = new MemoryStream(data);
            ixlabex.消息_保存套牌相关信息结果 deckresult = Serializer.Deserialize<ixlabex.消息_保存套牌相关信息结果>(stream);
            if (deckresult.结果 == 1)
            {
                ixlabex.套牌 newDeck = new ixlabex.套牌();
                newDeck.名称 = deckresult.deckInfo.名称 + "1";
                newDeck.种族1 = deckresult.deckInfo.种族1;
                newDeck.种族2 = deckresult.deckInfo.种族2;
                newDeck.Deck = deckresult.deckInfo.Deck;
                GameObject go = GameObject.Instantiate<GameObject>(DeckPrefab);
                Deck deck = go.GetComponent<Deck>();
                deck.DeckNameText.text = newDeck.名称;
                deck.DeckName = newDeck.名称;
                go.transform.SetParent(DeckGroupTrans);
                go.transform.localScale = Vector3.one;
                TweenPosition tweenPosition = deck.GetComponentInChildren<TweenPosition>();
                DeckTweenList.Add(tweenPosition);
                tweenPosition.enabled = true;

                deckStartValue = DeckGroupScroll.verticalScrollbar.value;
                isScroll = true;
                deletaTime = 0;
                displayDeckList[currentDeckIndex].RefreshDeck(currentDeckIndex, deckresult.deckInfo);
                玩家本地套牌列表[currentDeckIndex].种族1 = deckresult.deckInfo.种族1;
                玩家本地套牌列表[currentDeckIndex].种族2 = deckresult.deckInfo.种族2;
                // The stored deck takes the working list object itself; cardInDeck is then
                // replaced by a new empty list, so the two stop sharing it.
                玩家本地套牌列表[currentDeckIndex].Deck = cardInDeck;
                玩家本地套牌列表.Add(newDeck);
                displayDeckList.Add(deck);
                // The new deck is last, so its index is Count − 1.
                currentDeckIndex = 玩家本地套牌列表.Count - 1;
                deck.RefreshDeck(currentDeckIndex, newDeck);
                isInDeckFace = true;
                cardAllList = Player.玩家数据.拥有卡牌;
                cardInDeck = new List<int>();
                RefreshDeckInfo();
                RefreshCardAll();
                是否调整套牌 = false;
                DeckDetail.Instance.HideDialog();
                // Started by method name, so renaming continueCopyStep needs this string changed
                // too.
                StartCoroutine("continueCopyStep");
            }
            else
            {
                Debug.Log("复制套牌失败");
            }
        }
        catch (Exception)
        {
            Debug.Log("复制套牌失败");
        }
    }

    /// <summary>
    /// Waits 0.5 s, plays the panels back, waits for the detail tween's duration and delay plus 0.7
    /// s, then opens the deck at currentDeckIndex, which is the copy.
    /// </summary>
    IEnumerator continueCopyStep()
    {
        yield return new WaitForSeconds(0.5f);
        DeckMoveReverse();
        yield return new WaitForSeconds(DeckDetailTweenPos.duration + DeckDetailTweenPos.delay + 0.7f);
        ShowCurrentDeck(currentDeckIndex);
    }
    public void ChangeDeckNameCallback(byte[] data)
    {
        try
        {
            MessageTipControl.Instance.EndLoading();
            MemoryStream stream = new MemoryStream(data);
            ixlabex.消息_保存套牌相关信息结果 deckresult = Serializer.Deserialize<ixlabex.消息_保存套牌相关信息结果>(stream);
            if (deckresult.结果 == 1)
            {
                // The returned name goes to the deck at currentDeckIndex; result 3 reports a
                // rejected name and refocuses the name input after OK.
                displayDeckList[currentDeckIndex].DeckNameText.text = deckresult.deckInfo.名称;
                displayDeckList[currentDeckIndex].DeckName = deckresult.deckInfo.名称;
                玩家本地套牌列表[currentDeckIndex].名称 = deckresult.deckInfo.名称;
            }
            else if (deckresult.结果 == 3)
            {
                MessageBox.ShowMessage("提示", "名称中含有敏感字符，修改名称失败",
                    MessageBoxButtonChoice.Ok, () =>
                    {
                        DeckDetail.Instance.ChangeNameInput.ActivateInputField();
                    });
            }
            else
            {
                Debug.Log("修改套牌名失败");
            }
        }
        catch (Exception e)
        {
            Debug.Log("修改套牌名失败   " + e.Message);
        }
    }

    public void SaveDeckCallback(byte[] data)
    {
        try
        {
            // isSaving keeps the tip button unchanged during the refreshes below and is cleared at
            // the end of the success path.
            isSaving = true;
            isCopy = false;
            MessageTipControl.Instance.EndLoading();
            MemoryStream stream = new MemoryStream(data);
            ixlabex.消息_保存套牌相关信息结果 deckresult = Serializer.Deserialize<ixlabex.消息_保存套牌相关信息结果>(stream);
            if (deckresult.结果 == 1)
            {


                DeckMoveReverse();

                //刷新显示当前保存的套牌
                displayDeckList[currentDeckIndex].RefreshDeck(deckresult.deckIndex, deckresult.deckInfo);
                玩家本地套牌列表[currentDeckIndex].种族1 = deckresult.deckInfo.种族1;
                玩家本地套牌列表[currentDeckIndex].种族2 = deckresult.deckInfo.种族2;
                玩家本地套牌列表[currentDeckIndex].Race1Num = deckresult.deckInfo.Race1Num;
                玩家本地套牌列表[currentDeckIndex].Race2Num = deckresult.deckInfo.Race2Num;
                // Races and counts come from the server, while the card list is the working list
                // object; a new empty list then replaces cardInDeck, so the refresh clears the
                // editor.
                玩家本地套牌列表[currentDeckIndex].Deck = cardInDeck;
                isInDeckFace = true;
                cardAllList = Player.玩家数据.拥有卡牌;
                cardInDeck = new List<int>();
                RefreshDeckInfo();
                RefreshCardAll();
                // isInDeckFace is true during the refresh and false afterwards, as the detail view
                // is closing.
                isInDeckFace = false;
                是否调整套牌 = false;
                if (saveTipScale.gameObject.activeInHierarchy)
                {
                    saveTipScale.gameObject.SetActive(false);
                }
                isSaving = false;
                if (UITool.玩家历程 == 16)
                {
                    Guide.Instance.更新进程(16, new Vector2(795, -455), new Vector2(250, 150), UITool.deltaTime, true, false);
                    Guide.Instance.刷新手指(new Vector2(93, -83));
                }
            }
            else
            {
                Debug.Log("保存套牌失败");
            }
        }
        catch (Exception)
        {
            Debug.Log("保存套牌失败");
        }
    }

    public void RemoveDeckCallback(byte[] data)
    {
        try
        {
            MessageTipControl.Instance.EndLoading();
            MemoryStream stream = new MemoryStream(data);
            ixlabex.消息_保存套牌相关信息结果 deckresult = Serializer.Deserialize<ixlabex.消息_保存套牌相关信息结果>(stream);
            if (deckresult.结果 == 1)
            {
                // Widgets whose DeckIndex matches the server's index are destroyed, and the same
                // position is removed from displayDeckList and DeckTweenList, which expects child
                // order to match list order.
                Deck[] tempdeckTran = DeckGroupTrans.GetComponentsInChildren<Deck>();

                玩家本地套牌列表.RemoveAt(deckresult.deckIndex);
                for (int i = 0; i < tempdeckTran.Length; i++)
                {
                    if (tempdeckTran[i].DeckIndex == deckresult.deckIndex)
                    {
                        GameObject.Destroy(tempdeckTran[i].gameObject);
                        displayDeckList.RemoveAt(i);
                        DeckTweenList.RemoveAt(i);
                    }
                }
                // Clears the working deck and races; RefreshDeckList then renumbers the remaining
                // widgets before the panels play back.
                RaceImageIndex.Clear();
                cardInDeck.Clear();
                RefreshDeckList();
                RefreshDeckInfo();
                RefreshCardAll();
                isInDeckFace = false;
                DeckMoveReverse();
            }
            else
            {
                Debug.Log("删除套牌失败");
            }
        }
        catch (Exception e)
        {
            Debug.Log("删除套牌失败" + e.Message);
        }
    }

    public void QuitCardManager()
    {
        // With a deck open the screen stays and the save button flashes; otherwise the canvas
        // closes and guide step 17 may start.
        if (isInDeckFace)
        {
            SaveBtnTweenColor.ResetToBeginning();
            SaveBtnTweenColor.enabled = true;
            SaveBtnTweenColor.PlayForward();
        }
        else
        {
            DeckCanvas.gameObject.SetActive(false);
            if (UITool.玩家历程 == 17)
            {
                Guide.Instance.更新进程(17, new Vector2(-775, 310), new Vector3(300, 300), UITool.deltaTime, true);
                Guide.Instance.刷新手指(new Vector2(100, -115));
            }
        }
        QuitTipScale.gameObject.SetActive(false);
    }

    public void PlayRaceLimitTweenColor()
    {
        // Flashes the deck name and race background to signal the race limit.
        UITool.PlayTween(DeckNameTweenColor);
        UITool.PlayTween(DeckRaceBgTweenColor);
    }

    public void ShowScrollBarInDeck(Vector2 v2)
    {
        // Any scroll of the row list shows its scrollbar; Update hides it 0.5 s after the last
        // change.
        isCardScrollChange = true;
        cardScrollChangeTime = 0;
    }

    public void DragWithPage(PointerEventData v)
    {
        if (isCanDargPage)
        {
            // Only one event's horizontal delta counts: more than 30 to the right goes back a
            // page, more than 30 to the left goes forward. Paging then stays off until
            // DragWithPageEnd.
            if (v.delta.x > 30)
            {
                PrePageOnClick();
                isCanDargPage = false;
            }
            else if (v.delta.x < -30)
            {
                NextPageOnClick();
                isCanDargPage = false;
            }
        }
    }

    public void DragWithPageEnd()
    {
        isCanDargPage = true;
    }

    float cardScrollChangeTime = 0;
    bool isCardScrollChange;
    /// <summary>
    /// Returns the component stored in Awake.
    /// </summary>
    public static CardControl Instance
    {

        get

        {
            if (_Instance == null)
            {
                _Instance = new CardControl();
            }

            return _Instance;
        }
    }




    void Update()
    {
        // Polls guide steps 9, 10, 11 and 13 unless UITool.重返教程 is set; steps 10, 11 and 13
        // advance on a click or touch.
        if (!UITool.重返教程)
        {

            if (UITool.玩家历程 == 9)
            {
                // Step 9 is sent again every frame while it is the current step.
                Guide.Instance.更新进程(9, new Vector2(-220, 34), new Vector2(1200, 1000), 0.1f, 引导显示渐变图片: false, 引导指定光斑目标点: true);
                Guide.Instance.TargetPic.raycastTarget = true;
                Guide.Instance.刷新文字(new Vector2(-290, -450), "这里是你,拥有的全部卡牌", 是否更新黑底范围: true, 黑底范围偏移量: new Vector2(546,0));
            }
            else if (UITool.玩家历程 == 10)
            {
                if (Input.GetMouseButtonDown(0) || Input.touchCount > 0)
                {
                    Guide.Instance.更新进程(10, new Vector2(629, 350), new Vector2(600, 300), UITool.deltaTime, 引导显示渐变图片: false, 引导指定光斑目标点: true);
                    Guide.Instance.TargetPic.raycastTarget = true;
                    Guide.Instance.刷新文字(new Vector2(500, 180), "这是你,出战的卡组", 是否更新黑底范围: true, 黑底范围偏移量: new Vector2(380,0));
                }
            }
            else if (UITool.玩家历程 == 11)
            {
                if (Input.GetMouseButtonDown(0) || Input.touchCount > 0)
                {
                    Guide.Instance.更新进程(11, new Vector2(629, 350), new Vector2(600, 300), 0.1f, 引导显示渐变图片: false, 引导指定光斑目标点: false);
                    Guide.Instance.刷新手指(new Vector2(80, -60));
                    Guide.Instance.TargetPic.raycastTarget = false;
                    Guide.Instance.刷新文字(new Vector2(500, 180), "查看、编辑你的卡组", 是否更新黑底范围: true, 黑底范围偏移量: new Vector2(380,0));
                }
            }
            else if (UITool.玩家历程 == 13)
            {
                if (Input.GetMouseButtonDown(0) || Input.touchCount > 0)
                {
                    Guide.Instance.TargetPic.raycastTarget = false;
                    Guide.Instance.更新进程(13, new Vector2(630, -290), new Vector2(600, 100), 0.01f, true);
                    Guide.Instance.刷新手指(new Vector2(74, -74), 引导显示常驻手指: true, 引导常驻手指默认位置: new Vector2(-322, 120));
                    Guide.Instance.刷新文字(new Vector2(250, -420), "移除1张胖卫兵（他太弱了）");
                    Guide.Instance.CardFace.color = new Color32(0, 0, 0, 0);
                }
            }
        }


        // The deck list scrollbar eases from deckStartValue to 0 over one second.
        if (isScroll)
        {
            deletaTime += Time.deltaTime;
            DeckGroupScroll.verticalScrollbar.value = Mathf.Lerp(deckStartValue, 0, deletaTime);
            if (deletaTime > 1)
            {
                isScroll = false;
                deletaTime = 0;
            }
        }

        if (isLerpMoveDeck)
        {
            // deletaTime grows by deltaTime / lerpSpeed, so the slide lasts lerpSpeed seconds.
            deletaTime += Time.deltaTime / lerpSpeed;
            CardInGroupTrans.anchoredPosition = new Vector2(CardInGroupTrans.anchoredPosition.x, Mathf.Lerp(cardStartValue, cardEndValue, deletaTime));
            if (deletaTime > 1)
            {
                isLerpMoveDeck = false;
                deletaTime = 0;
            }
        }

        // The row scrollbar stays visible while scrolling and for 0.5 s after; otherwise it is
        // hidden whenever it is active.
        if (isCardScrollChange)
        {
            if (!CardInDeckScroll.verticalScrollbar.gameObject.activeInHierarchy)
            {
                CardInDeckScroll.verticalScrollbar.gameObject.SetActive(true);
            }
            cardScrollChangeTime += Time.deltaTime;
            if (cardScrollChangeTime > 0.5f)
            {
                isCardScrollChange = false;
            }
        }
        else if (CardInDeckScroll.verticalScrollbar.gameObject.activeInHierarchy)
        {
            CardInDeckScroll.verticalScrollbar.gameObject.SetActive(false);
        }
    }

}
