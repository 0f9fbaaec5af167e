/*
 * Drives a campaign map screen: it builds one map item per entry of the assigned campaign, shows
 * stage details, checks the chosen deck and sends a stage challenge request, and displays victory
 * rewards. Init must run first, because it loads the item and deck prefabs and registers the three
 * server reply handlers. The screen's `war` field must be set before Create, which restores the
 * saved horizontal map offset; ShowBattleDesc saves that offset and stores the chosen stage in
 * Player.当前准备挑战关卡, which ChallengeBattle then validates and sends. Server replies arrive in the
 * 消息处理_ handlers, which deserialize protobuf payloads and open the battle or the reward window.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;
using ProtoBuf;
using ixlabex;
using UnityEngine.SceneManagement;
using System.Text.RegularExpressions;
using System;
using UnityEngine.Events;

public class WarMap : MonoBehaviour
{
    /// <summary>
    /// Holds the most recently awoken WarMap; it stays null until Awake has run.
    /// </summary>
    public static WarMap Instance
    {
        get { return _Instance; }
    }
    /// <summary>
    /// Loads the map item and battle deck prefabs and subscribes to three server messages. It must
    /// run before Create or ShowDeckList instantiate those prefabs, and before a challenge or
    /// purchase reply can be handled.
    /// </summary>
    public void Init()
    {
        PrefabWarMapItem = CustomResources.GetPrefabByName("PrefabWarMapItem");
        prefabBattleDeck = CustomResources.GetPrefabByName("PrefabBattleDeck");

        Network.注册消息(MsgType.S2C_请求挑战关卡结果, 消息处理_请求挑战关卡结果);
        Network.注册消息(MsgType.S2C_胜利奖励, 消息处理_胜利奖励);
        Network.注册消息(MsgType.S2C_购买活力结果, 消息处理_购买活力结果);
    }

    void Awake()
    {
        // The singleton is assigned before the object is deactivated, so other code can reach the
        // hidden screen through Instance.
        _Instance = this;
        // These four lookups follow fixed child paths; if a path is missing, FindChild returns
        // null and the GetComponent call throws.
        EnterWorldTipScale = transform.FindChild("goUI/ButtonEnterWorldMap/tip").GetComponent<TweenScale>();
        AchivementTipScale = transform.FindChild("goUI/ButtonAchivement/tip").GetComponent<TweenScale>();
        ShopTipScale = transform.FindChild("goUI/ButtonShop/tip").GetComponent<TweenScale>();
        DeckTipScale = transform.FindChild("goUI/ButtonDeck/tip").GetComponent<TweenScale>();
        // The screen starts hidden; Start runs only on the first activation, not here.
        gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        // The map index is stored per account, so players who share a device keep separate values.
        mapIndex = PlayerPrefs.GetInt(Global.Account + "MapIndex", 0);
        // Status events refresh only the 活力 and gold labels, while data events rebuild every label
        // through Refresh.
        PRITALIAEventDispatch.RegisterEvent("玩家状态更新", RefreshPlayerStatus);
        PRITALIAEventDispatch.RegisterEvent("玩家数据更新", RefreshPlayerData);
		
		Debug.Log(taskbtnTran.transform.localPosition);
        // The task button's starting y is saved once so the guide calls in the victory reward
        // handler and CloseBattleBonus can point at it.
        yValue = taskbtnTran.transform.localPosition.y;
    }

    void Enable()
    {
        Debug.Log(taskbtnTran.transform.localPosition);
    }

    void OnDestroy()
    {
        // These unregister the same handlers that Start registered, so the dispatcher keeps no
        // reference to a destroyed screen.
        PRITALIAEventDispatch.UnregisterEvent("玩家状态更新", RefreshPlayerStatus);
        PRITALIAEventDispatch.UnregisterEvent("玩家数据更新", RefreshPlayerData);
    }

    public void RefreshPlayerStatus(object ob)
    {
        textPlayerMP.text = Player.玩家数据.活力 + "/" + Player.玩家数据.活力值上限;
        textPlayerGold.text = Player.玩家数据.金钱.ToString();
    }

    public void RefreshPlayerData(object ob)
    {
        Refresh();
    }

    /// <summary>
    /// Rebuilds the item list from `war` and returns early with a log message when no campaign is
    /// assigned. Old items are destroyed first, so repeated calls do not stack duplicates.
    /// </summary>
    public void Create()
    {
        if (null == war)
        {
            Debug.Log("错误：地图数据文件为空");
            return;
        }
        foreach (var wmi in listWarMapItems)
        {
            Destroy(wmi.gameObject);
        }
        listWarMapItems.Clear();

        // Reads the offset that SavePosition writes under the same account-plus-campaign key; 0 is
        // used when nothing has been saved.
        float fPos = PlayerPrefs.GetFloat(Global.Account + "War_" + war.编号 + "_MapPosition", 0);
        goMap.transform.localPosition = new Vector2(fPos, 0);
        for (int i = 0; i < war.地图列表.Count; i++)
        {
            // Each item gets its map entry before Refresh, because Refresh draws from that entry.
            GameObject g = Instantiate(PrefabWarMapItem);
            WarMapItem wmi = g.GetComponent<WarMapItem>();
            g.transform.SetParent(goMap.transform);
            g.transform.localScale = Vector3.one;
            wmi.map = war.地图列表[i];
            wmi.Refresh();
            listWarMapItems.Add(wmi);
        }

        textWarName.text = war.名称;
        // Shows the valid win count over the campaign total, e.g. "4/12".
        textWarCount.text = string.Format("{0}/{1}", Player.获取玩家战役有效胜利次数(war.编号), war.总挑战数);
        textPlayerMP.text = Player.玩家数据.活力 + "/" + Player.玩家数据.活力值上限;
        textPlayerGold.text = Player.玩家数据.金钱.ToString();

        // mapIndex may come from PlayerPrefs and can belong to a longer campaign, so it is reset
        // to 0 when it is outside 0..Count-1. For example, 5 with a 3-map campaign becomes 0.
        if (mapIndex < 0 || mapIndex > war.地图列表.Count - 1)
        {
            mapIndex = 0;
        }
        RefreshPrevAndNext();
    }

    /// <summary>
    /// Redraws the existing items and labels without rebuilding the list. It assumes Create has
    /// already run and that `war` is not null.
    /// </summary>
    public void Refresh()
    {
        foreach (var wmi in listWarMapItems)
        {
            wmi.Refresh();
        }

        textWarName.text = war.名称;
        textWarCount.text = string.Format("{0}/{1}", Player.获取玩家战役有效胜利次数(war.编号), war.总挑战数);
        textPlayerMP.text = Player.玩家数据.活力 + "/" + Player.玩家数据.活力值上限;
        textPlayerGold.text = Player.玩家数据.金钱.ToString();

        if (mapIndex < 0 || mapIndex > war.地图列表.Count - 1)
        {
            mapIndex = 0;
        }
        RefreshPrevAndNext();
    }

    public void RefreshPrevAndNext()
    {
    }

    public void OnMapDrag(Vector2 pos)
    {
    }

    public void PrevMap(bool b = false)
    {
    }

    public void NextMap(bool b = false)
    {
    }

    public void CloseDesc()
    {
        goDesc.SetActive(false);
    }

    /// <summary>
    /// Fills and opens the campaign description panel, and does nothing when no campaign is set.
    /// </summary>
    public void ShowWarDesc()
    {
        if (null == war)
            return;
        textWarName.text = war.名称;
        textWarCount.text = string.Format("{0}/{1}", Player.获取玩家战役有效胜利次数(war.编号), war.总挑战数);
        textName.text = war.名称;
        textDesc.text = war.描述;
        //limit
        Image[] imgs = textLimit.GetComponentsInChildren<Image>();
        for (int i = 0; i < imgs.Length; i++)
        {
            Destroy(imgs[i].gameObject);
        }
        // A minimum of 0 means the campaign imposes no main-race card requirement.
        if (war.主要种族最少卡牌数量 > 0)
        {
            textCardNumLimit.text = "参战条件：卡组" + (种族枚举)war.主要种族 + "卡牌数量>=" + war.主要种族最少卡牌数量 + "张";
        }
        else
        {
            textCardNumLimit.text = "参战条件：可使用所有种族";
        }
        goDesc.SetActive(true);
    }

    public void ShowBattleMessageBox(string text)
    {
        textBattleMessageBox.text = text;
        goBattleMessageBox.SetActive(true);
    }

    public void CloseBattleLock()
    {
        goBattleMessageBox.SetActive(false);
    }

    /// <summary>
    /// Opens the stage panel: it advances the guide at two fixed progress steps, saves the map
    /// offset, draws up to three enemy icons and the reward tiers, and clamps the saved deck index.
    /// The stage it receives becomes the target of ChallengeBattle.
    /// </summary>
    public void ShowBattleDesc(关卡 battle)
    {
        if (UITool.玩家历程 == 2)
        {
            Guide.Instance.更新进程(1, new Vector2(0, -418), new Vector2(420, 250), UITool.deltaTime, true);
            Guide.Instance.刷新手指(new Vector2(140, -31));
        }
        else if (UITool.玩家历程 == 18)
        {           
            //指引花了战斗牌组面板
            Guide.Instance.更新进程(18, new Vector2(0, -418), new Vector2(420, 250), UITool.deltaTime, true);
            Guide.Instance.刷新手指(new Vector2(140, -31));
            // Guide step 18 marks the guide as finished for this account.
            PlayerPrefs.SetInt(Global.Account + "GuideFinish", 1);        
        }
        //指引结束

        SavePosition();

        textBattleName.text = battle.名称;
        //boss
        foreach (var go in listOldBossImages)
        {
            Destroy(go);
        }
        listOldBossImages.Clear();
        if (null != battle.关卡显示敌方卡牌编号)
        {
            for (int i = 0; i < battle.关卡显示敌方卡牌编号.Count; i++)
            {
                // Only the first three entries are shown, placed at x = -200, 0 and 200
                // (i*200-200). Entries of 0 or less are skipped but still use up their slot.
                if (i > 2)
                    break;
                if (battle.关卡显示敌方卡牌编号[i] > 0)
                {
                    GameObject g = AddBossIcon(goBattleDesc.transform, battle.关卡显示敌方卡牌编号[i],
                        (int)(i * 200f - 200), 280);
                    listOldBossImages.Add(g);
                }
            }
        }
        //奖励
        foreach (var go in listOldBonusImages)
        {
            Destroy(go);
        }
        listOldBonusImages.Clear();
        // A stage that has no record is treated as a fresh record, so the win-count checks below
        // work without null checks.
        var record = Player.获取玩家关卡记录(war.编号, battle.编号);
        if (null == record)
        {
            record = new 玩家关卡记录();
        }
        // After three wins every reward tier has been claimed, so the bonus panel is hidden and
        // the challenge label moves to the centre.
        if (record.胜利次数 >= 3)
        {
            goBonus.gameObject.SetActive(false);
            testNoBonus.gameObject.SetActive(true);
            textChallenge.transform.localPosition = Vector2.zero;
            imageChallenge.gameObject.SetActive(false);
        }
        else
        {
            if (battle.首胜奖励金钱数 > 0)
            {
                textBonus1.text = battle.首胜奖励金钱数.ToString();
                textBonus1.gameObject.SetActive(true);
            }
            else
            {
                textBonus1.gameObject.SetActive(false);
            }
            int offset = 0;
            if (null != battle.首胜奖励卡牌编号)
            {
                // Reward card icons line up from x=216 in steps of 86 (216, 302, 388, ...). Only
                // positive ids advance the offset, so gaps in the list leave no holes.
                for (int i = 0; i < battle.首胜奖励卡牌编号.Count; i++)
                {
                    if (battle.首胜奖励卡牌编号[i] > 0)
                    {
                        // Reward card icons go into the boss icon list, so the boss loop above
                        // also destroys them the next time this panel opens.
                        listOldBossImages.Add(AddCardIcon(textBonus1.transform.parent, battle.首胜奖励卡牌编号[i],
                            offset * 86 + 216, 0));
                        offset++;
                    }
                }
            }
            // Each check mark shows once the win count passes its tier: 1 win ticks tier one, 2
            // wins tick tier two, 3 wins tick tier three.
            imageCheck1.gameObject.SetActive(record.胜利次数 > 0);
            //---------------------------------
            if (battle.两胜奖励金钱数 > 0)
            {
                textBonus2.text = battle.两胜奖励金钱数.ToString();
                textBonus2.gameObject.SetActive(true);
            }
            else
            {
                textBonus2.gameObject.SetActive(false);
            }
            offset = 0;
            if (null != battle.两胜奖励卡牌编号)
            {
                for (int i = 0; i < battle.两胜奖励卡牌编号.Count; i++)
                {
                    if (battle.两胜奖励卡牌编号[i] > 0)
                    {
                        listOldBossImages.Add(AddCardIcon(textBonus2.transform.parent, battle.两胜奖励卡牌编号[i],
                            offset * 86 + 216, 0));
                        offset++;
                    }
                }
            }
            imageCheck2.gameObject.SetActive(record.胜利次数 > 1);
            //------------------------------------
            if (battle.三胜奖励金钱数 > 0)
            {
                textBonus3.text = battle.三胜奖励金钱数.ToString();
                textBonus3.gameObject.SetActive(true);
            }
            else
            {
                textBonus3.gameObject.SetActive(false);
            }
            offset = 0;
            if (null != battle.三胜奖励卡牌编号)
            {
                for (int i = 0; i < battle.三胜奖励卡牌编号.Count; i++)
                {
                    if (battle.三胜奖励卡牌编号[i] > 0)
                    {
                        listOldBossImages.Add(AddCardIcon(textBonus3.transform.parent, battle.三胜奖励卡牌编号[i],
                            offset * 86 + 216, 0));
                        offset++;
                    }
                }
            }
            imageCheck3.gameObject.SetActive(record.胜利次数 > 2);


            goBonus.gameObject.SetActive(true);
            testNoBonus.gameObject.SetActive(false);
            textChallenge.transform.localPosition = new Vector2(-40, 0);
            imageChallenge.gameObject.SetActive(true);
        }
        //------------------------
        Player.当前套牌编号 = PlayerPrefs.GetInt(Global.Account + "DeckIndex", 0);
        if (Player.当前套牌编号 >= Player.玩家数据.套牌列表.Count || Player.当前套牌编号 < 0)
        {
            Player.当前套牌编号 = 0;
            PlayerPrefs.SetInt(Global.Account + "DeckIndex", Player.当前套牌编号);
        }
        RefreshDeck();
        //------------------------
        Player.当前准备挑战关卡 = battle;
        goBattleDesc.SetActive(true);
    }
    public void CloseBattleDesc()
    {
        goBattleDesc.SetActive(false);
    }
    public void ShowCardInfo(int card_id)
    {
        cardCommon.Refresh(card_id);
        goCardInfo.gameObject.SetActive(true);
    }

    /// <summary>
    /// Diamonds are checked before the daily limit, so a player short of diamonds sees that message
    /// even when no purchases are left. The remaining count is the daily limit minus the purchases
    /// already made; for example, 5 - 2 shows 3.
    /// </summary>
    public void 显示购买活力对话框()
    {
        if (Player.玩家数据.钻石 < Global.玩家每次购买活力点的价格)
        {
            MessageBox.ShowMessage("提示", LanguageTool.GetTextByKey("您的钻石不足，无法购买"), MessageBoxButtonChoice.Ok);
            return;
        }
        if (Global.玩家每日可购买活力点的次数 > Player.玩家数据.已购买活力点的次数)
        {
            MessageBox.ShowMessage("提示", string.Format(LanguageTool.GetTextByKey("花费{0}钻石购买{1}点活力，是否继续？\n今日还可购买{2}次"),
                Global.玩家每次购买活力点的价格,
                Global.玩家每次可购买活力点数量, Global.玩家每日可购买活力点的次数 - Player.玩家数据.已购买活力点的次数),
            MessageBoxButtonChoice.OkAndCancel, 购买活力, null);
        }
        else
        {
            MessageBox.ShowMessage("提示", LanguageTool.GetTextByKey("您今天购买活力的次数已用完，暂时不能购买。"), MessageBoxButtonChoice.Ok);
        }
    }
    public void 购买活力()
    {
        // The request carries a count of 1.
        Network.Instance.Client.SendMsg(MsgType.C2S_购买活力, 1);
    }

    /// <summary>
    /// Validates 活力, the deck and its races in that order, then sends the challenge and shows a
    /// loading indicator. The first failed check shows its message and stops.
    /// </summary>
    public void ChallengeBattle()
    {
        // Ignores clicks for 3 seconds after an accepted click. The field starts at
        // DateTime.MinValue, so the first click always passes.
        if (DateTime.Now < dtLastClickChallengeButton)
            return;
        dtLastClickChallengeButton = DateTime.Now.AddSeconds(3);
        if (Player.玩家数据.活力 < Player.当前准备挑战关卡.挑战所需活力值)
        {
            // With too little 活力 the player is offered a purchase only while purchases remain for
            // the day; otherwise a plain error is shown.
            if (Player.玩家数据.已购买活力点的次数 >= Global.玩家每日可购买活力点的次数)
            {
                MessageBox.ShowMessage("错误", LanguageTool.GetTextByKey("活力值不够"), MessageBoxButtonChoice.Ok);
                return;
            }
            显示购买活力对话框();
            return;
        }
        if (Player.当前套牌编号 >= Player.玩家数据.套牌列表.Count)
        {
            MessageBox.ShowMessage("错误", LanguageTool.GetTextByKey("无法挑战_卡组异常"), MessageBoxButtonChoice.Ok);
            return;
        }
        // A deck needs at least 30 cards to challenge.
        if (Player.玩家数据.套牌列表[Player.当前套牌编号].Deck.Count < 30)
        {
            MessageBox.ShowMessage("错误", LanguageTool.GetTextByKey("无法挑战_卡牌不足"), MessageBoxButtonChoice.Ok);
            return;
        }
        int c = 0;
        foreach (var cardid in Player.玩家数据.套牌列表[Player.当前套牌编号].Deck)
        {
            dCard card = DBtools.getCardMod(cardid);
            // war.种族限制 is a bit mask with one bit per race value: race 3 tests bit 1<<3 = 8. A
            // card with no model or with a race outside the mask rejects the deck.
            if (null == card || ((1 << (int)card.种族) & war.种族限制) == 0)
            {
                MessageBox.ShowMessage("错误", "无法挑战：卡组中" + (种族枚举)Player.当前战役.主要种族 + "卡牌≥"
                                                                + Player.当前战役.主要种族最少卡牌数量 + "张",
                    MessageBoxButtonChoice.Ok);
                return;
            }
            // Counts the cards of the main race; for example, 12 such cards against a minimum of
            // 15 fails the check below.
            if ((int)card.种族 == Player.当前战役.主要种族)
            {
                c++;
            }
        }
        if (c < Player.当前战役.主要种族最少卡牌数量)
        {
            MessageBox.ShowMessage("错误", "无法挑战：卡组中" + (种族枚举)Player.当前战役.主要种族 + "卡牌≥"
                                                            + Player.当前战役.主要种族最少卡牌数量 + "张",
                MessageBoxButtonChoice.Ok);
            return;
        }

        if (Guide.Instance != null)
        {
            Guide.Instance.Main.SetActive(false);
        }
        StatisticsSystem.OnEvent("挑战关卡");
        StatisticsSystem.MissionStart("挑战关卡_" + Player.当前战役.名称 + "_" + Player.当前准备挑战关卡.名称);
        Player.当前准备挑战关卡名称 = Player.当前准备挑战关卡.名称;
        // The stage name is kept in memory and in PlayerPrefs, and the result and reward handlers
        // use it to build their statistics mission names.
        PlayerPrefs.SetString(Global.Account + "CurrentBattleName", Player.当前准备挑战关卡名称);
        消息_请求挑战关卡 data = new 消息_请求挑战关卡(Player.当前战役.编号, Player.当前准备挑战关卡.编号, Player.当前套牌编号);
        Network.Instance.Client.SendMsg(MsgType.C2S_请求挑战关卡, data);
        MessageTipControl.Instance.BeginLoading();
    }

    /// <summary>
    /// Handles the challenge reply: the loading indicator and stage panel always close, and on OK
    /// the PVE scene is hidden and the battle is entered.
    /// </summary>
    public void 消息处理_请求挑战关卡结果(byte[] data)
    {
        MessageTipControl.Instance.EndLoading();
        CloseBattleDesc();
        MemoryStream ms = new MemoryStream(data);
        ixlabex.消息_请求挑战关卡结果 r = Serializer.Deserialize<ixlabex.消息_请求挑战关卡结果>(ms);
        if (r.结果 == (int)ixlabex.请求挑战关卡结果.OK)
        {

            MessageTipControl.Instance.showLoadingBattle();

            ScenePVE.Instance.gameObject.SetActive(false);

            GameMain.Instance.EnterBattle(null);
        }
        else
        {
            // Failure is reported under the same mission name that ChallengeBattle started, with
            // the result enum's name as the reason.
            StatisticsSystem.MissionFailed("挑战关卡_" + Player.当前战役.名称 + "_" + Player.当前准备挑战关卡名称, ((ixlabex.请求挑战关卡结果)r.结果).ToString());
            MessageTipControl.Instance.EndLoading();
        }
    }

    public void CloseBattle()
    {
        SceneManager.UnloadScene("Battle");
    }

    /// <summary>
    /// Instantiates a boss icon prefab under the parent at the given local position and sets its
    /// sprite, named by the card id, at native size.
    /// </summary>
    public GameObject AddBossIcon(Transform parent, int card_id, float x, float y)
    {
        GameObject g = Instantiate(CustomResources.GetPrefabByName("BossIcon"));
        g.transform.SetParent(parent);
        g.transform.localScale = Vector3.one;
        g.transform.localPosition = new Vector2(x, y);
        BossIcon boss = g.GetComponent<BossIcon>();
        boss.imageIcon.sprite = CustomResources.GetSpriteByName(card_id.ToString());
        boss.imageIcon.SetNativeSize();
        boss.card_id = card_id;
        return g;
    }

    /// <summary>
    /// Builds a plain 64x64 Image named "card" plus the id, and turns raycasts off so it does not
    /// block clicks on the elements behind it.
    /// </summary>
    public GameObject AddBonusCardIcon(Transform parent, int card_id, float x, float y)
    {
        GameObject g = new GameObject("card" + card_id);
        g.transform.SetParent(parent);
        g.transform.localScale = Vector3.one;
        g.transform.localPosition = new Vector2(x, y);
        Image img = g.AddComponent<Image>();
        img.sprite = (CustomResources.GetSpriteByName(card_id.ToString()));
        img.raycastTarget = false;
        img.rectTransform.sizeDelta = new Vector2(64, 64);
        return g;
    }

    /// <summary>
    /// Returns null when the CardIcon prefab cannot be found, so callers get no icon instead of an
    /// exception.
    /// </summary>
    public GameObject AddCardIcon(Transform parent, int card_id, float x, float y)
    {
        GameObject prefab = CustomResources.GetPrefabByName("CardIcon");
        if (prefab == null)
        {
            return null;
        }
        GameObject g = Instantiate(prefab);
        CardIcon icon = g.GetComponent<CardIcon>();
        g.transform.SetParent(parent);
        g.transform.localScale = Vector3.one;
        icon.card_id = card_id;
        icon.Refresh();
        // The position is set after SetParent so it is measured in the parent's local space.
        g.transform.localPosition = new Vector2(x, y);
        return g;
    }

    /// <summary>
    /// Handles the battle reward message: it records the outcome, then returns early for new-player
    /// step 2, for battle types other than 2, and for losses. Otherwise it opens the reward window
    /// with either money or cards.
    /// </summary>
    public void 消息处理_胜利奖励(byte[] data)
    {
        MemoryStream ms = new MemoryStream(data);
        ixlabex.消息_胜利奖励 r = Serializer.Deserialize<ixlabex.消息_胜利奖励>(ms);

        // isWin is stored before any early return, so CloseBattleBonus sees the outcome even when
        // no window is shown.
        isWin = r.是否获胜;

        //新手进程
        if (GameMain.iNewPlayerStep == 2)
            return;
        if (r.战斗类型 != 2)
        {
            return;
        }
        是否得到奖励消息 = true;
        //1.指引任务赢得一局试练赛
        if (Player.玩家数据.总挑战次数 == 2 && UITool.玩家历程 == 3 && r.是否获胜 == false && GameMain.Instance.是否退出了战斗)
        {
            Debug.Log("消息处理_胜利奖励");
            Guide.Instance.更新进程(3, new Vector2(0f, yValue), new Vector2(300, 300), UITool.deltaTime, true);
            Guide.Instance.刷新手指(new Vector2(80f, -50f));
            Guide.Instance.刷新文字(new Vector2(45f, -200f), "任务完成,领取奖励");
        }//指引结束
        if (r.是否获胜 == false)
        {
            return;
        }
        foreach (var go in listOldBonusImages)
        {
            Destroy(go);
        }
        listOldBonusImages.Clear();
        StatisticsSystem.MissionFnished("挑战关卡_" + Player.当前战役.名称 + "_" + Player.当前准备挑战关卡名称);
        CloseBattleDesc();
        // A money reward takes precedence: when it is positive, card rewards are not drawn.
        if (r.金钱奖励 > 0)
        {
            imageBonusWindow.rectTransform.localPosition = Vector2.zero;
            imageBonusWindow.rectTransform.sizeDelta = new Vector2(676, 563);
            textFinalBonus.text = "x" + r.金钱奖励;
            textFinalBonus.gameObject.SetActive(true);
        }
        else
        {
            textFinalBonus.gameObject.SetActive(false);
            if (r.卡牌奖励.Count > 0)
            {
                imageBonusWindow.rectTransform.localPosition = Vector2.zero;
                imageBonusWindow.rectTransform.sizeDelta = new Vector2(800, 770);
                for (int i = 0; i < r.卡牌奖励.Count; i++)
                {
                    GameObject g = Instantiate(CustomResources.GetPrefabByName("CardCommon"));
                    g.transform.SetParent(imageBonusWindow.transform);
                    g.transform.localScale = new Vector2(1.2f, 1.2f);
                    // Cards are centred around x=0 at a spacing of 336. With 3 cards x is -336, 0
                    // and 336; with 2 cards it is -168 and 168.
                    g.transform.localPosition = new Vector2(i * 336 - (r.卡牌奖励.Count - 1) / 2f * 336, 30);
                    g.GetComponent<CardCommon>().Refresh(r.卡牌奖励[i]);
                    listOldBonusImages.Add(g);
                }
            }
        }
        goBattleBonus.SetActive(true);
    }

    /// <summary>
    /// Closes the reward window. If an unlock effect is pending, it first tweens the map and plays
    /// each item's unlock effect for the same duration; it always hands control back through
    /// ScenePVE.DisGameMain.
    /// </summary>
    public void CloseBattleBonus()
    {
        if (isPlayUnlockEffect)
        {
            isPlayUnlockEffect = false;
            TweenPosition tp = goMap.GetComponent<TweenPosition>();
            if (tp != null)
            {
                // A positive target is replaced with 0 before it is used as the tween end, so the
                // map snaps back to x=0 in 0.2s. Zero or negative targets are approached over 1s.
                if (iUnlockMoveX > 0)
                {
                    iUnlockMoveX = 0;
                    tp.duration = 0.2f;
                }
                else
                {
                    tp.duration = 1f;
                }
                tp.from = goMap.transform.localPosition;
                tp.to = new Vector2(iUnlockMoveX, 0);
                tp.delay = 0f;
                tp.ResetToBeginning();
                tp.PlayForward();
            }
            foreach (var wmi in listWarMapItems)
            {
                // Items use the tween's duration, or 1 second when the map has no TweenPosition,
                // so they finish together with the map move.
                wmi.PlayUnlockEffect(tp != null ? tp.duration : 1f);
            }
        }
        goBattleBonus.SetActive(false);

        if (Player.玩家数据.总挑战次数 == 2 && UITool.玩家历程 == 3 && isWin)
        {
            //  赢得一局试练赛
            Guide.Instance.更新进程(3, new Vector2(0f, yValue), new Vector2(300, 300), UITool.deltaTime, true);
            Guide.Instance.刷新手指(new Vector2(80f, -50f));
            Guide.Instance.刷新文字(new Vector2(45f, -200f), "任务完成,领取奖励");
        }//指引结束

        ScenePVE.Instance.DisGameMain();
    }

    public void EnterDeckManager()
    {
        GameMain.Instance.EnterDeckManager();
    }

    public void EnterTask()
    {
        GameMain.Instance.EnterTask();
    }

    public void EnterShop()
    {
        GameMain.Instance.EnterShop();
        // Entering the shop hides the deck tip if it is showing.
        if (DeckTipScale != null)
        {
            if (DeckTipScale.gameObject.activeInHierarchy)
            {
                DeckTipScale.gameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Rebuilds the deck picker with one entry per deck and highlights the saved index, which is
    /// reset to 0 when it is past the end of the list. Any previous entries are destroyed first.
    /// </summary>
    public void ShowDeckList()
    {
        Player.当前套牌编号 = PlayerPrefs.GetInt(Global.Account + "DeckIndex", 0);
        if (Player.当前套牌编号 >= Player.玩家数据.套牌列表.Count)
        {
            Player.当前套牌编号 = 0;
        }
        if (battleDecks != null)
        {
            foreach (var bd in battleDecks)
            {
                Destroy(bd.gameObject);
            }
        }
        battleDecks = new BattleDeck[Player.玩家数据.套牌列表.Count];
        for (int i = 0; i < Player.玩家数据.套牌列表.Count; i++)
        {
            GameObject g = Instantiate(prefabBattleDeck);
            g.transform.SetParent(groupDeckList.transform);
            g.transform.localScale = Vector3.one;
            BattleDeck bd = g.GetComponent<BattleDeck>();
            bd.deck = Player.玩家数据.套牌列表[i];
            bd.套牌编号 = i;
            if (i == Player.当前套牌编号)
            {
                bd.imageHightlight.gameObject.SetActive(true);
            }
            bd.Refresh();
            battleDecks[i] = bd;
        }
        RectTransform r = groupDeckList.GetComponent<RectTransform>();
        // The list height grows by 150 per deck; for example, 4 decks give 600.
        r.sizeDelta = new Vector2(r.sizeDelta.x, 150 * Player.玩家数据.套牌列表.Count);
        goBattleDeckList.SetActive(true);
    }

    /// <summary>
    /// Highlights only the chosen entry, saves its index for this account and updates the stage
    /// panel's deck display. battleDecks must already have been built by ShowDeckList.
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
        // Assumes Player.当前套牌编号 is a valid index; ShowBattleDesc and SelectDeck set it before
        // calling this.
        battleDeck.deck = Player.玩家数据.套牌列表[Player.当前套牌编号];
        battleDeck.Refresh();
    }

    public void CloseDeckList()
    {
        goBattleDeckList.SetActive(false);
    }

    public void IconOnClick(int card_id)
    {
        cardCommon.Refresh(card_id);
        goCardInfo.gameObject.SetActive(true);
    }

    public void CardOnClick()
    {
        goCardInfo.gameObject.SetActive(false);
    }

    void Update()
    {
        // The recovery countdown runs only while this screen is active, and it is shown in the 活力
        // tip below.
        if (Player.体力恢复剩余时间 > 0)
        {
            Player.体力恢复剩余时间 -= Time.deltaTime;
        }
        // Hides the deck scrollbar once 0.1s pass without a scroll change, because each change
        // pushes the hide time forward.
        if (DeckScrollBar.activeSelf && Time.time > fDeckScrollBarHideTime)
        {
            DeckScrollBar.SetActive(false);
        }
        if (isPressMp)
        {
            mpPressTime += Time.deltaTime;
            // The 活力 tip appears after the label has been held for 0.35s. The countdown line is
            // added only while 活力 is below its cap.
            if (mpPressTime > 0.35f)
            {
                mpTipText.text = Regex.Unescape(" 每场PVE战斗消耗1点活力值" +
                    (Player.玩家数据.活力 >= Player.玩家数据.活力值上限 ? string.Empty : "\n活力值恢复倒计时：" + UITool.dateTime((int)Player.体力恢复剩余时间)));
                if (!mpTipObj.activeInHierarchy)
                {
                    mpTipObj.SetActive(true);
                }
            }
        }
        if (goCardInfo.gameObject.activeInHierarchy)
        {
            // The card info panel closes as soon as no touch is on the screen, so it stays up only
            // while a finger is held down.
            if (Input.touchCount == 0)
            {
                goCardInfo.gameObject.SetActive(false);
            }
        }

    }

    public void OnDeckScrollViewValueChange()
    {
        fDeckScrollBarHideTime = Time.time + 0.1f;
        DeckScrollBar.SetActive(true);
    }

    public void OnPressMp()
    {
        isPressMp = true;
    }

    public void OnUnPressMp()
    {
        isPressMp = false;
        // Releasing resets the hold timer, so the next press waits the full 0.35s again.
        mpPressTime = 0;
        mpTipObj.SetActive(false);
    }

    public void SavePosition()
    {
        // Writes under the same key that Create reads, and saves immediately so the offset
        // survives an abrupt exit.
        PlayerPrefs.SetFloat(Global.Account + "War_" + war.编号 + "_MapPosition", goMap.transform.localPosition.x);
        PlayerPrefs.Save();
    }

    public void 消息处理_购买活力结果(byte[] data)
    {
        MemoryStream ms = new MemoryStream(data);
        // The payload is a single protobuf int cast to the result enum; values other than the
        // three handled below show no message.
        var r = (购买活力结果)Serializer.Deserialize<int>(ms);
        if (r == 购买活力结果.成功)
        {
            MessageBox.ShowMessage("提示", "您成功购买了活力", MessageBoxButtonChoice.Ok);
        }
        else if (r == 购买活力结果.失败_购买次数用完)
        {
            MessageBox.ShowMessage("提示", "购买失败！您购买活力的次数已用完", MessageBoxButtonChoice.Ok);
        }
        else if (r == 购买活力结果.失败_钻石不足)
        {
            MessageBox.ShowMessage("提示", "购买失败！您的钻石不足", MessageBoxButtonChoice.Ok);
        }
    }

    static WarMap _Instance = null;
    GameObject PrefabWarMapItem;
    /// <summary>
    /// Index into the campaign's map list; it is loaded per account in Start and clamped in Create
    /// and Refresh.
    /// </summary>
    public int mapIndex;
    /// <summary>
    /// Items created by Create; they are destroyed and rebuilt on each Create and redrawn by
    /// Refresh.
    /// </summary>
    List<WarMapItem> listWarMapItems = new List<WarMapItem>();
    /// <summary>
    /// The campaign shown on this screen; Create, Refresh, ShowBattleDesc, ChallengeBattle and
    /// SavePosition all read it.
    /// </summary>
    public 战役 war;
    public bool isShowDesc;

    [SerializeField]
    GameObject goMap;
    [SerializeField]
    GameObject goDesc;
    [SerializeField]
    Text textName;
    [SerializeField]
    Text textDesc;
    [SerializeField]
    Text textLimit;
    [SerializeField]
    Text textCardNumLimit;
    [SerializeField]
    Text textWarName;
    [SerializeField]
    Text textWarCount;
    [SerializeField]
    Text textPlayerMP;
    [SerializeField]
    Text textPlayerGold;
    [SerializeField]
    Button buttonPrev;
    [SerializeField]
    Button buttonNext;
    [SerializeField]
    TweenPosition tpWarMap;
    [SerializeField]
    GameObject goBattleMessageBox;
    [SerializeField]
    Text textBattleMessageBox;

    [SerializeField]
    GameObject goBattleDesc;
    [SerializeField]
    Text textBattleName;
    [SerializeField]
    Text textBonus1;
    [SerializeField]
    Text textBonus2;
    [SerializeField]
    Text textBonus3;
    [SerializeField]
    Image imageCheck1;
    [SerializeField]
    Image imageCheck2;
    [SerializeField]
    Image imageCheck3;
    public GameObject goBonus;
    public Text testNoBonus;
    public Text textChallenge;
    public Image imageChallenge;
    public BattleDeck battleDeck;
    float fDeckScrollBarHideTime;
    [SerializeField]
    GameObject DeckScrollBar;

    [SerializeField]
    GameObject prefabBattleDeck;
    [SerializeField]
    GameObject goBattleDeckList;
    BattleDeck[] battleDecks;

    [SerializeField]
    VerticalLayoutGroup groupDeckList;

    [SerializeField]
    GameObject goBattleBonus;
    [SerializeField]
    Text textFinalBonus;
    [SerializeField]
    Image imageBonusWindow;
    [SerializeField]
    Image imageBonusFrame;
    [SerializeField]
    Button buttonCloseBonus;

    [SerializeField]
    GameObject goCardInfo;
    [SerializeField]
    CardCommon cardCommon;

    /// <summary>
    /// Holds both the boss icons and the reward card icons from ShowBattleDesc; they are destroyed
    /// when the panel next opens.
    /// </summary>
    List<GameObject> listOldBossImages = new List<GameObject>();
    /// <summary>
    /// Holds the reward cards created by the reward handler; they are destroyed before that window
    /// is filled again.
    /// </summary>
    List<GameObject> listOldBonusImages = new List<GameObject>();

    public TweenScale EnterWorldTipScale;
    TweenScale AchivementTipScale;
    TweenScale ShopTipScale;
    TweenScale DeckTipScale;
    public TweenScale firstScale;
    
    /// <summary>
    /// The earliest time at which ChallengeBattle accepts another click.
    /// </summary>
    DateTime dtLastClickChallengeButton;
    /// <summary>
    /// When set, the next CloseBattleBonus call plays the map unlock tween once and then clears
    /// this flag.
    /// </summary>
    public bool isPlayUnlockEffect;
    /// <summary>
    /// Target x for the unlock tween; positive values are reset to 0 when the tween starts.
    /// </summary>
    public float iUnlockMoveX;
    float mpPressTime;
    public Text mpTipText;
    public GameObject mpTipObj;
    bool isPressMp;

    public bool isWin;
    /// <summary>
    /// Set only when a battle-type-2 reward message gets past the new-player check.
    /// </summary>
    public bool 是否得到奖励消息;
    public Transform taskbtnTran;
    public Transform deckBtnTran;
    /// <summary>
    /// The task button's starting local y, used by the guide calls that advance progress step 3.
    /// </summary>
    public float yValue;
}
