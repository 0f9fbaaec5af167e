/*
 * Runs the tour screen as a scene-wide singleton. Awake sets Instance and registers three server
 * handlers. Requests go out through SendMsg, and their replies arrive in those handlers. The enter
 * reply fills mapList with levels, stores the cleared levels and unusable races in Player.玩家数据,
 * and swaps the tournament canvas for PveTourCanvas. Choosing a level shows its boss icons, the
 * race icons, the award and the selected deck. The deck index is kept in PlayerPrefs under the
 * account plus "DeckIndex". A challenge is sent only after the deck checks pass, and a successful
 * reply starts the battle.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ixlabex;
using System.IO;
using ProtoBuf;

public class PveTournament : MonoBehaviour 
{
    /// <summary>
    /// Stays null until Awake runs, so callers must not use Instance before this component is
    /// awake.
    /// </summary>
    private static PveTournament _Instance = null;
    public static PveTournament Instance
    {
        get
        {
            return _Instance;
        }
    }

    public GameObject PrefabPveTourMap;
    public GameObject PrefabPve;
    //prefab


    public GameObject PveTourCanvas;

    public GameObject RuleObj;

    public Transform Content;
    public RectTransform RaceContent;
    public RectTransform TipRaceContent;
    public Image titleBg;

    private BattleDeck[] battleDecks;
    public List<PveTourItem> mapList =  new List<PveTourItem>();
    public VerticalLayoutGroup groupDeckList;
    public GameObject goBattleDeckList, prefabBattleDeck, prefabTourBossIcon;
    public BattleDeck battleDeck;
    public Text battleNameText;
    public GameObject goBattleDesc;
    public Image battleAwardIcon;
    public Text battleAwardText;
    public Image bonusIcon;
    public GameObject TipObj;
    private List<int> RaceList;
    private List<Image> raceIconList = new List<Image>();
    private List<GameObject> tipRaceIconLis = new List<GameObject>();
    private List<GameObject> listOldBossImages = new List<GameObject>();

    /// <summary>
    /// Stays -1 until 显示关卡信息 stores a level number, and is sent unchanged in the challenge request.
    /// </summary>
    private int battleIndex = -1;
    /// <summary>
    /// Set from outside. UnlockItem consumes it once and clears it, so the effect plays a single
    /// time per setting.
    /// </summary>
    public bool isPlayUnlockEffect = false;
    public float iUnlockMoveX = 0.0f;

    public  List<int> 已通关关卡编号;
    public bool isGetAward;
    public GameObject goBonus;
    public Text AwardNumText;
    public CardCommon CardIcon;
    public GameObject CardInfoObj;

    void Awake()
    {
        _Instance = this;
        // The handlers are registered in Awake, so they are in place before any request from this
        // screen gets a reply.
        Network.注册消息(MsgType.S2C_请求进入远征星海结果, 消息处理_进入远征星海);
        Network.注册消息(MsgType.S2C_请求挑战远征星海结果, 消息处理_挑战远征星海);
        Network.注册消息(MsgType.S2C_远征星海胜利奖励, 消息处理_显示奖励);
    }
    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// On a win this shows "X" plus the amount, using the gold icon for 奖励类型._金币_ and the diamond
    /// icon for any other type. On a loss it only stores the races that cannot be used.
    /// </summary>
    public void 消息处理_显示奖励(byte[] data)
    {
        MemoryStream ms = new MemoryStream(data);
        消息_远征星海胜利奖励 msg = Serializer.Deserialize<消息_远征星海胜利奖励>(ms);
        if (msg.是否获胜)
        {
            AwardNumText.text = "X" + msg.奖励数量;
            if (msg.关卡奖励类型 == 奖励类型._金币_)
            {
                bonusIcon.sprite = CustomResources.GetSpriteByName("img_gold");
            }
            else
            {
                bonusIcon.sprite = CustomResources.GetSpriteByName("shop_img_diamond");
            }
            goBonus.SetActive(true);
        }
        else
        {
            Player.玩家数据.远征星海无法使用的种族 = msg.无法使用的种族;
        }
    }

    /// <summary>
    /// Sends the enter request again, so that the enter reply reloads the levels. The bonus panel
    /// is hidden at once.
    /// </summary>
    public void GetAward()
    {
        消息_查看新套牌 msg = new 消息_查看新套牌(1);
        Network.Instance.Client.SendMsg(ixlabex.MsgType.C2S_请求进入远征星海, msg);
        needRefresh = false;
        Debug.Log("刷新");
        goBonus.SetActive(false);
        isGetAward = true;
    }

    public void 消息处理_进入远征星海(byte[] data)
    {
        // Loading ends before the result is read, so the indicator closes even when 结果 is not 0.
        MessageTipControl.Instance.EndLoading();
        MemoryStream ms = new MemoryStream(data);
        消息_请求进入远征星海结果 msg = Serializer.Deserialize<消息_请求进入远征星海结果>(ms);
        // Only a 结果 of 0 is handled; any other value leaves the screen as it was.
        if (msg.结果 == 0)
        {
            //无法使用的种族
            if (msg.无法使用种族 != null && msg.无法使用种族.Count > 0)
            {
                Player.玩家数据.远征星海无法使用的种族 = msg.无法使用种族;
            }
            else
            {
                // A null or empty list is replaced by a new empty list, so later Contains and
                // Count calls always have a list to work on.
                Player.玩家数据.远征星海无法使用的种族 = new List<int>();
            }
            //已解锁关卡
            if (msg.已通关关卡编号 != null)
            {
                this.已通关关卡编号 = msg.已通关关卡编号;
            }
            else
            {
                this.已通关关卡编号 = new List<int>();
            }
            // The player data holds the same list instance as this component, not a copy.
            Player.玩家数据.远征星海已通关关卡编号 = this.已通关关卡编号;
            // Levels are matched to mapList by position, so mapList needs at least as many items
            // as the server sends. Any extra items keep their old data.
            for (int i = 0; i < msg.关卡列表.Count; i++)
            {
                mapList[i]._关卡 = msg.关卡列表[i];
                mapList[i].index = i;
                mapList[i].Refresh();
            }


            // The tournament canvas is hidden and this screen is shown, which BackBtnOnClick
            // reverses.
            SceneTournament.Instance.canvas.gameObject.SetActive(false);
            PveTourCanvas.SetActive(true);
            if (isPlayUnlockEffect)
            {
                UnlockItem();
            }
        }
    }

    /// <summary>
    /// Sets isRefresh, so the next 显示关卡信息 rebuilds the race icons even when no race is banned.
    /// </summary>
    public void 一键刷新远征星海()
    {
        消息_查看新套牌 msg = new 消息_查看新套牌(1);
        Network.Instance.Client.SendMsg(ixlabex.MsgType.C2S_一键刷新远征星海, msg);
        isRefresh = true;
        MessageTipControl.Instance.BeginLoading();
    }

    public void 显示关卡信息(活动特殊关卡 battle, int 编号)
    {
        battleNameText.text = battle.名称;
        battleIndex = 编号;

        // The previous level's boss icons are destroyed before the new ones are added.
        foreach (var item in listOldBossImages)
        {
            GameObject.Destroy(item);
        }
        listOldBossImages.Clear();

        int spawnCount = 0;
        if (battle.关卡显示敌方卡牌编号 != null)
        {
            for (int i = 0; i < battle.关卡显示敌方卡牌编号.Count; i++)
            {
                if (battle.关卡显示敌方卡牌编号[i] > 0)
                {
                    // Icons are spaced by 200 starting at -200: the first is at -200, then 0, then
                    // 200. Ids of 0 or below are skipped and take no slot.
                    GameObject go = AddBossIcon(titleBg.transform, battle.关卡显示敌方卡牌编号[i], spawnCount * 200 - 200, 0);
                    go.transform.SetAsLastSibling();
                    listOldBossImages.Add(go);
                    spawnCount++;
                }
            }
        }
        RaceList = CardControl.Instance.RefreshPlayerList();
        // With more than 8 races the row is placed at y -60, otherwise at -100.
        if (RaceList.Count > 8)
        {
            RaceContent.anchoredPosition = new Vector2(RaceContent.anchoredPosition.x, -60);
        }
        else
        {
            RaceContent.anchoredPosition = new Vector2(RaceContent.anchoredPosition.x, -100);
        }
        // The icons are rebuilt when there are fewer than RaceList.Count - 1 of them, when any
        // race is banned, or when isRefresh is set. For example, 9 races, 8 existing icons, no
        // bans and no refresh keep the old icons.
        if (raceIconList.Count < RaceList.Count - 1 || Player.玩家数据.远征星海无法使用的种族.Count > 0 || isRefresh)
        {
            foreach (var item in raceIconList)
            {
                GameObject.Destroy(item.gameObject);
            }
            foreach (var item in tipRaceIconLis)
            {
                GameObject.Destroy(item);
            }
            raceIconList.Clear();
            tipRaceIconLis.Clear();
            //将可用的种族显示在前面
            for (int i = 0; i < RaceList.Count; i++)
            {
                // Negative race ids are skipped. Usable races come first and use the "_L" sprite.
                if (RaceList[i] >= 0 && !Player.玩家数据.远征星海无法使用的种族.Contains(RaceList[i]))
                {
                    GameObject icon = new GameObject();
                    icon.transform.SetParent(RaceContent);
                    Image iconImage = icon.AddComponent<Image>();
                    raceIconList.Add(iconImage);
                    iconImage.sprite = CustomResources.GetSpriteByName("btn_race_img" + RaceList[i] + "_L");

                    // The tip copy is cloned before SetNativeSize, so only the icon in RaceContent
                    // is resized to its sprite.
                    GameObject tipIcon = Instantiate(iconImage.gameObject) as GameObject;
                    tipIcon.transform.SetParent(TipRaceContent);
                    tipIcon.transform.localScale = Vector3.one;
                    iconImage.SetNativeSize();
                    tipRaceIconLis.Add(tipIcon);
                }
            }
            //将禁用的种族显示在ui后面
            for (int i = 0; i < RaceList.Count; i++)
            {
                // Banned races come second and use the "_n" sprite.
                if (RaceList[i] >= 0 && Player.玩家数据.远征星海无法使用的种族.Contains(RaceList[i]))
                {
                    GameObject icon1 = new GameObject();
                    icon1.transform.SetParent(RaceContent);
                    Image iconImage1 = icon1.AddComponent<Image>();
                    raceIconList.Add(iconImage1);
                    iconImage1.sprite = CustomResources.GetSpriteByName("btn_race_img" + RaceList[i] + "_n");

                    GameObject tipIcon = Instantiate(iconImage1.gameObject) as GameObject;
                    tipIcon.transform.SetParent(TipRaceContent);
                    tipIcon.transform.localScale = Vector3.one;
                    iconImage1.SetNativeSize();
                    tipRaceIconLis.Add(tipIcon);
                }
            }
        }
        // isRefresh forces at most one rebuild.
        isRefresh = false;
        if (battle.关卡奖励类型 == 奖励类型._金币_)
        {
            battleAwardIcon.sprite = CustomResources.GetSpriteByName("img_gold");
        }
        else
        {
            battleAwardIcon.sprite = CustomResources.GetSpriteByName("shop_img_diamond");
        }
        battleAwardText.text = "X" + battle.奖励数量;
        Player.当前套牌编号 = PlayerPrefs.GetInt(Global.Account + "DeckIndex", 0);
        // An index outside the deck list is reset to 0 and saved back, so RefreshDeck can index
        // 套牌列表 safely.
        if (Player.当前套牌编号 >= Player.玩家数据.套牌列表.Count || Player.当前套牌编号 < 0)
        {
            Player.当前套牌编号 = 0;
            PlayerPrefs.SetInt(Global.Account + "DeckIndex", Player.当前套牌编号);
        }
        RefreshDeck();
        goBattleDesc.SetActive(true);
    }

    public void 消息处理_挑战远征星海(byte[] data)
    {
        MessageTipControl.Instance.EndLoading();
        MemoryStream ms = new MemoryStream(data);
        消息_请求挑战远征星海结果 msg = Serializer.Deserialize<消息_请求挑战远征星海结果>(ms);
        // Only a 结果 of 1 enters battle. The screen is closed and 在赛事界面序号 is set to 3 first.
        if (msg.结果 == 1)
        {
            isGetAward = false;
            PveTourCanvas.SetActive(false);
            Player.在赛事界面序号 = 3;
            goBattleDesc.SetActive(false);
            GameMain.Instance.EnterBattle(null);
        }
    }

    /// <summary> 解锁后播放特效
    /// </summary>
    public void UnlockItem()
    {
        if (isPlayUnlockEffect)
        {
            isPlayUnlockEffect = false;
            foreach (PveTourItem itema in mapList)
            {
                itema.PlayUnlockEffect(0.2f);
            }
        }
    }

    public void 请求进入战斗()
    {
        // A deck must hold exactly 30 cards. A second race of 0 or below, or either race being
        // banned, opens TipObj instead of sending.
        if (battleDeck.deck.Deck.Count != 30)
        {
            MessageBox.ShowMessage("提示", "参战卡组数量不足", MessageBoxButtonChoice.Ok);
        }
        else if (battleDeck.deck.种族2 <= 0 || Player.玩家数据.远征星海无法使用的种族.Contains(battleDeck.deck.种族1) || Player.玩家数据.远征星海无法使用的种族.Contains(battleDeck.deck.种族2))
        {
            TipObj.SetActive(true);
        }
        else
        {
            消息_请求挑战远征星海 msg = new 消息_请求挑战远征星海(battleIndex, Player.当前套牌编号);
            Network.Instance.Client.SendMsg(ixlabex.MsgType.C2S_请求挑战远征星海, msg);
            MessageTipControl.Instance.BeginLoading();
        }
    }

    public void BackBtnOnClick()
    {
        PveTourCanvas.SetActive(false);
        SceneTournament.Instance.canvas.gameObject.SetActive(true);
    }

    public void ShowRule()
    {
        RuleObj.SetActive(true);
    }

    public void CloseRule()
    {
        RuleObj.SetActive(false);
    }

    public void ShowDeck()
    {
        CardControl.Instance.Show();
    }

    public void ShowDeckList()
    {
        // Only an index at or past the deck count is reset to 0 here.
        Player.当前套牌编号 = PlayerPrefs.GetInt(Global.Account + "DeckIndex", 0);
        if (Player.当前套牌编号 >= Player.玩家数据.套牌列表.Count)
        {
            Player.当前套牌编号 = 0;
        }

        // Entries from an earlier call are destroyed before the array is rebuilt.
        if (battleDecks != null)
        {
            foreach (BattleDeck bd in battleDecks)
            {
                GameObject.Destroy(bd.gameObject);
            }
        }

        battleDecks = new BattleDeck[Player.玩家数据.套牌列表.Count];
        for (int i = 0; i < Player.玩家数据.套牌列表.Count; i++)
        {
            GameObject go = Instantiate(prefabBattleDeck);
            go.transform.SetParent(groupDeckList.transform);
            go.transform.localScale = Vector3.one;
            BattleDeck battleDeck = go.GetComponent<BattleDeck>();
            battleDeck.isInPveTour = true;
            battleDeck.deck = Player.玩家数据.套牌列表[i];
            battleDeck.套牌编号 = i;
            if (i == Player.当前套牌编号)
            {
                battleDeck.imageHightlight.gameObject.SetActive(true);
            }
            battleDeck.Refresh();
            battleDecks[i] = battleDeck;
        }
        RectTransform rt = groupDeckList.GetComponent<RectTransform>();
        // The list is 150 units high per deck, so 4 decks give 600.
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, 150 * Player.玩家数据.套牌列表.Count);
        goBattleDeckList.SetActive(true);
    }

    /// <summary>
    /// Expects battleDecks from ShowDeckList and an index inside it. It highlights only that entry,
    /// saves the choice and updates the shown deck.
    /// </summary>
    public void SelectDeck(int index)
    {
        for (int i = 0; i < battleDecks.Length; i++)
        {
            if (i != index)
            {
                battleDecks[i].imageHightlight.gameObject.SetActive(false);
            }
            else
            {
                battleDecks[i].imageHightlight.gameObject.SetActive(true);
            }
        }
        Player.当前套牌编号 = index;
        PlayerPrefs.SetInt(Global.Account + "DeckIndex", Player.当前套牌编号);
        RefreshDeck();
    }

    public void RefreshDeck()
    {
        // Needs Player.当前套牌编号 to be a valid index into 套牌列表.
        battleDeck.deck = Player.玩家数据.套牌列表[Player.当前套牌编号];
        battleDeck.Refresh();
    }
    void Update()
    {
        // The card info panel closes on the first frame with no touches, so it stays open only
        // while a finger is down.
        if (CardInfoObj.gameObject.activeInHierarchy && Input.touchCount == 0)
        {
            CardInfoObj.SetActive(false);
        }
    }

    public void ShowCardInfo(int ID)
    {
        CardIcon.Refresh(ID);
        CardInfoObj.SetActive(true);
    }

    private bool isRefresh;

    /// <summary>
    /// The sprite is found by the card id as text. The object is returned so that the caller can
    /// track it and destroy it later.
    /// </summary>
    public GameObject AddBossIcon(Transform parent, int card_id, float x, float y)
    {
        GameObject go = Instantiate(prefabTourBossIcon) as GameObject;
        TourIcon bossIcon = go.GetComponent<TourIcon>();
        bossIcon.card_id = card_id;
        go.transform.SetParent(parent);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = new Vector2(x, y);
        bossIcon.imageIcon.sprite = CustomResources.GetSpriteByName(card_id.ToString());
		bossIcon.imageIcon.SetNativeSize();
        return go;
    }
    public static bool needRefresh = false;
}
