/*
 * Runs the campaign world map, with three campaign entries to each page. Init loads the entry
 * prefab, computes the last page index and registers the purchase reply handler, and it has to run
 * before Refresh for entries to be created. Refresh sums the player's stage completions, creates
 * the entries once, then sets each entry's progress, lock state and hint text. PrevMap and NextMap
 * slide the map by one page and save the page index. ShowBuyWar, BuyWar and the purchase reply
 * handler share the pending campaign and its entry to run the purchase.
 */
using ixlabex;
using ProtoBuf;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;

public class WorldMap : MonoBehaviour
{
    /// <summary>
    /// 单例模式
    /// </summary>
    private static WorldMap _Instance;

    /// <summary>
    /// 地图对象
    /// </summary>
    public Image ImageWorldMap;

    /// <summary>
    /// 预置体
    /// </summary>
    private GameObject PrefabEntryWar;

    /// <summary>
    /// 锁
    /// </summary>
    [SerializeField]
    Image imageLock;

    /// <summary>
    /// 锁信息
    /// </summary>
    [SerializeField]
    Text textLockInfo;

    /// <summary>
    /// 上一页按钮
    /// </summary>
    [SerializeField]
    Button buttonPrev;

    /// <summary>
    /// 下一页按钮
    /// </summary>
    [SerializeField]
    Button buttonNext;

    /// <summary>
    /// 地图动画
    /// </summary>
    [SerializeField]
    TweenPosition tpWorldMap;

    /// <summary>
    /// 未解锁颜色
    /// </summary>
    public Material materialDisColor;

    /// <summary>
    /// 总通关记录
    /// </summary>
    public Text textTotalProgress;

    /// <summary>
    /// Current page, starting at 0. It is saved to PlayerPrefs under the account name plus
    /// "warPageIndex" whenever the page changes.
    /// </summary>
    public int warPageIndex;

    /// <summary>
    /// Highest page index, set in Init from the total campaign count, hidden campaigns included.
    /// </summary>
    int maxPageIndex;

    /// <summary>
    /// 购买战役
    /// </summary>
    public GameObject goBuyWar;

    public Text textWarName;

    public Text textWarPrice;

    /// <summary>
    /// The campaign chosen in ShowBuyWar. BuyWar sends its number, and the reply handler names it
    /// in the success message.
    /// </summary>
    战役 待购买战役;

    /// <summary>
    /// The entry updated to the unlocked look when the purchase succeeds.
    /// </summary>
    EntryWar buyEntryWar;

    /// <summary>
    /// 战役列表
    /// </summary>
    List<EntryWar> entryWarList = new List<EntryWar>();

    /// <summary>
    /// 初始化
    /// </summary>
    bool initFinsh;

    /// <summary>
    /// Entry滚动框
    /// </summary>
    public ScrollRect entryRect;

    /// <summary>
    /// Returns the component stored in Awake, which has to run before other code reads this
    /// property.
    /// </summary>
    public static WorldMap Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = new WorldMap();
            }
            return _Instance;
        }
    }

    public void Init()
    {
        //消息注册
        PrefabEntryWar = CustomResources.GetPrefabByName("PrefabEntryWar");
        // Integer division by three per page. For example, 7 campaigns give (7-1)/3 = 2, so pages
        // 0 to 2.
        maxPageIndex = (PveDB.所有战役.Count - 1) / 3;

        Network.注册消息(MsgType.S2C_购买战役结果, 消息处理_购买战役结果);
    }

    private void Awake()
    {
        _Instance = this;
        // The object starts inactive and has to be shown by other code.
        gameObject.SetActive(false);
    }

    private void Start()
    {
    }

    private void Enable()
    {
    }

    public void entryDrag(Vector2 vec)
    {
    }

    /// <summary>
    /// 刷新
    /// </summary>
    public void Refresh()
    {
        int all_levelCompleteCount = 0;
        // Only campaigns the player has a record for count, and missing or hidden campaigns are
        // skipped.
        foreach (var war_record in Player.玩家数据.战役记录列表)
        {
            战役 war = PveDB.获取战役(war_record.战役编号);
            if (war == null || war.是否显示 == false)
            {
                continue;
            }

            foreach (var war_level_record in war_record.关卡记录列表)
            {
                关卡 level = war.获取关卡(war_level_record.编号);

                if (level == null)
                {
                    continue;
                }

                // Each stage adds its wins capped at the number required to complete it. For
                // example, with 3 required, 5 wins add 3 and 2 wins add 2.
                if (war_level_record.胜利次数 >= level.完成所需通关次数)
                {
                    all_levelCompleteCount += level.完成所需通关次数;
                }
                else
                {
                    all_levelCompleteCount += war_level_record.胜利次数;
                }
            }
        }

        if (textTotalProgress != null)
        {
            textTotalProgress.text = string.Format("关卡通关总数： {0}/{1}", all_levelCompleteCount, PveDB.获取所有战役关卡总数());
        }

        // Entries are built only once, on the first Refresh after Init has loaded the prefab, and
        // later calls only update them.
        if (entryWarList.Count < 1 && PrefabEntryWar != null)
        {
            for (int i = 0; i < PveDB.所有战役.Count; i++)
            {
                if (!PveDB.所有战役[i].是否显示)
                {
                    continue;
                }

                GameObject item = UnityEngine.Object.Instantiate<GameObject>(PrefabEntryWar);
                item.transform.SetParent(ImageWorldMap.transform);
                item.transform.localScale = Vector3.one;
                EntryWar ew = item.GetComponent<EntryWar>();
                ew.worldMap = this;
                ew.war = PveDB.所有战役[i];
                ew.ImageBG.sprite = CustomResources.GetSpriteByName(ew.war.背景图文件名);

                // The race icon is shown only when the campaign needs a minimum number of cards of
                // its main race.
                if (PveDB.所有战役[i].主要种族最少卡牌数量 > 0)
                {
                    ew.imageRace.sprite = CustomResources.GetSpriteByName("btn_race_img" + PveDB.所有战役[i].主要种族 + "_L");
                    ew.imageRace.gameObject.SetActive(true);
                }
                else
                {
                    ew.imageRace.gameObject.SetActive(false);
                }

                ew.TextName.text = PveDB.所有战役[i].名称;
                ew.ImageIsland1.sprite = CustomResources.GetSpriteByName(PveDB.所有战役[i].小岛图标名称);
                ew.ImageIsland2.sprite = CustomResources.GetSpriteByName(PveDB.所有战役[i].大岛图标名称);
                // The price is wrapped in red rich text when the player's diamonds are below it.
                // It is set again in the loop below, so it stays current after every Refresh.
                ew.buyWarPrice.text = Player.玩家数据.钻石 >= PveDB.所有战役[i].解锁战役钻石价格 ? PveDB.所有战役[i].解锁战役钻石价格 + "" : "<color=#A40000>" + PveDB.所有战役[i].解锁战役钻石价格 + "</color>";
                // The index i counts hidden campaigns too, so slots stay fixed: x is -500, 0 or
                // 500 within a page, plus 1920 for each page. For example, i = 4 gives
                // 500-500+1920 = 1920.
                item.transform.localPosition = new Vector2(i % 3 * 500 - 500 + i / 3 * 1920, 0);
                entryWarList.Add(ew);
            }
        }

        for (int i = 0; i < entryWarList.Count; i++)
        {
            EntryWar entryWar = entryWarList[i];
            玩家战役记录 war_rec = Player.获取玩家战役记录(entryWar.war.编号);
            entryWar.buyWarPrice.text = Player.玩家数据.钻石 >= entryWar.war.解锁战役钻石价格 ? entryWar.war.解锁战役钻石价格 + "" : "<color=#A40000>" + entryWar.war.解锁战役钻石价格 + "</color>";

            // With no campaign record, the state depends on the unlock count and price. A count of
            // 0 unlocks at once. If the total is reached, a free or already bought campaign is
            // unlocked and an unbought paid one needs purchase. Otherwise the entry is greyed and
            // locked.
            if (war_rec == null)
            {
                if (entryWar.war.解锁战役需通关数 > 0)
                {
                    if (all_levelCompleteCount >= entryWar.war.解锁战役需通关数)
                    {
                        // A campaign counts as free when its price is below 1. A paid campaign has
                        // to be listed among the player's bought campaigns.
                        if ((entryWar.war.解锁战役钻石价格 > 0 && Player.玩家数据.已购买战役.Contains(entryWar.war.编号)) || entryWar.war.解锁战役钻石价格 < 1)
                        {
                            entryWar.TextProgress.text = string.Format("0<color=#ffffff>/{0}</color>", entryWar.war.总挑战数);
                            entryWar.TextProgress1.text = "0";
                            entryWar.TextProgress2.text = "0";
                            entryWar.ImageProgressBG.gameObject.SetActive(true);
                            entryWar.ImageBG.material = null;
                            entryWar.warStatus = EntryWar.战役状态.已解锁;

                            entryWar.ShowLock(false);

                            // The hint tween plays only for campaigns in the player's newly
                            // unlocked list.
                            if (Player.玩家数据.玩家新解锁战役.Contains(entryWar.war.编号))
                            {
                                UITool.PlayTween(entryWar.tipScale);
                            }

                            if (entryWar.war.主要种族最少卡牌数量 > 0)
                            {
                                entryWar.TextInfo.text = "卡组中" + ((种族枚举)entryWar.war.主要种族).ToString() + "卡牌≥" + entryWar.war.主要种族最少卡牌数量 + "张";
                            }
                            else
                            {
                                entryWar.TextInfo.text = string.Empty;
                            }
                        }
                        else
                        {
                            entryWar.TextProgress.text = string.Format("<color=#ff0000>0</color><color=#ffffff>/{0}</color>", entryWar.war.总挑战数);
                            entryWar.TextInfo.text = "点击可购买";
                            // This state shows the lock, and the player can start the purchase
                            // from the entry.
                            entryWar.warStatus = EntryWar.战役状态.已解锁需购买;

                            entryWar.ShowLock(true);
                        }
                    }
                    else
                    {
                        entryWar.ImageProgressBG.gameObject.SetActive(false);
                        // The grey tint set here is cleared back to white only by the purchase
                        // success handler.
                        entryWar.ImageBG.color = Color.gray;
                        entryWar.ImageBG.material = materialDisColor;

                        if (entryWar.war.解锁战役钻石价格 > 0)
                        {
                            entryWar.TextInfo.text = "真理之路通关数" + entryWar.war.解锁战役需通关数 + "解锁购买";
                        }
                        else
                        {
                            entryWar.TextInfo.text = "真理之路通关数" + entryWar.war.解锁战役需通关数 + "解锁";
                        }

                        entryWar.warStatus = EntryWar.战役状态.未解锁;

                        entryWar.ShowLock(false);
                    }
                }
                else
                {
                    entryWar.TextProgress.text = string.Format("<color=#ff0000>0</color><color=#ffffff>/{0}</color>", entryWar.war.总挑战数);
                    entryWar.TextProgress1.text = "0";
                    entryWar.TextProgress2.text = "0";
                    entryWar.ImageProgressBG.gameObject.SetActive(true);
                    entryWar.ImageBG.material = null;
                    entryWar.warStatus = EntryWar.战役状态.已解锁;

                    if (entryWar.war.主要种族最少卡牌数量 > 0)
                    {
                        entryWar.TextInfo.text = "卡组中" + ((种族枚举)entryWar.war.主要种族).ToString() + "卡牌≥" + entryWar.war.主要种族最少卡牌数量 + "张";
                    }
                    else
                    {
                        entryWar.TextInfo.text = string.Empty;
                    }

                    entryWar.ShowLock(false);
                }
            }
            else
            {
                // With a campaign record, the entry is always shown unlocked, whatever its price.
                // It shows three stage-completion counts taken from the same records.
                int level_completeCount = 0;
                int element_completeCount = 0;
                int boss_completeCount = 0;

                foreach (var war_level_record in war_rec.关卡记录列表)
                {
                    关卡 level = entryWar.war.获取关卡(war_level_record.编号);

                    if (level != null)
                    {
                        // In this overall count, only normal-battle stages are capped at their
                        // required wins; other stage types add their full win count.
                        if (level.关卡类型 == (int)ixlabex.关卡类型枚举.普通战斗 && war_level_record.胜利次数 >= level.完成所需通关次数)
                        {
                            level_completeCount += level.完成所需通关次数;
                        }
                        else
                        {
                            level_completeCount += war_level_record.胜利次数;
                        }
                    }
                }

                entryWar.TextProgress.text = string.Format("<color=#ffffff>{0}</color><color=#ffffff>/{1}</color>", level_completeCount, entryWar.war.总挑战数);

                level_completeCount = 0;

                foreach (var war_level_record in war_rec.关卡记录列表)
                {
                    关卡 level = entryWar.war.获取关卡(war_level_record.编号);

                    // Counts normal-battle stages only, each capped at its required wins.
                    if (level != null && level.关卡类型 == (int)ixlabex.关卡类型枚举.普通战斗)
                    {
                        if (war_level_record.胜利次数 >= level.完成所需通关次数)
                        {
                            level_completeCount += level.完成所需通关次数;
                        }
                        else
                        {
                            level_completeCount += war_level_record.胜利次数;
                        }
                    }
                }

                entryWar.TextProgress1.text = level_completeCount.ToString();

                level_completeCount = 0;

                foreach (var war_level_record in war_rec.关卡记录列表)
                {
                    关卡 level = entryWar.war.获取关卡(war_level_record.编号);

                    // Counts special-battle stages only, each capped at its required wins.
                    if (level != null && level.关卡类型 == (int)关卡类型枚举.特殊战斗)
                    {
                        if (war_level_record.胜利次数 >= level.完成所需通关次数)
                        {
                            level_completeCount += level.完成所需通关次数;
                        }
                        else
                        {
                            level_completeCount += war_level_record.胜利次数;
                        }
                    }
                }

                entryWar.TextProgress2.text = level_completeCount.ToString();
                entryWar.ImageProgressBG.gameObject.SetActive(true);
                entryWar.ImageBG.material = null;
                entryWar.warStatus = EntryWar.战役状态.已解锁;
                entryWar.ShowLock(false);

                if (entryWar.war.主要种族最少卡牌数量 > 0)
                {
                    entryWar.TextInfo.text = "卡组中" + ((种族枚举)entryWar.war.主要种族).ToString() + "卡牌≥" + entryWar.war.主要种族最少卡牌数量 + "张";
                }
                else
                {
                    entryWar.TextInfo.text = string.Empty;
                }
            }
        }

        // Sets the page buttons for the current page after each Refresh.
        RefreshPrevAndNext();
    }

    public void ShowLockInfo(string text)
    {
        textLockInfo.text = text;
        imageLock.gameObject.SetActive(true);
    }

    public void HideLockInfo()
    {
        imageLock.gameObject.SetActive(false);
    }

    public void PrevMap(bool b = false)
    {
        // Already on the first page, so nothing moves or is saved.
        if (warPageIndex == 0)
        {
            return;
        }

        warPageIndex--;
        // Both buttons are hidden while the map slides, and this method does not show them again.
        buttonPrev.gameObject.SetActive(false);
        buttonNext.gameObject.SetActive(false);
        tpWorldMap.from = ImageWorldMap.transform.localPosition;
        // Page p centres at x = -p*1920+960. For example, page 0 gives 960 and page 1 gives -960.
        tpWorldMap.to = new Vector2(-warPageIndex * 1920 + 960, 0);

        // Passing true makes the slide take 0.1 seconds in place of 0.3.
        if (b)
        {
            tpWorldMap.duration = 0.1f;
        }
        else
        {
            tpWorldMap.duration = 0.3f;
        }
        tpWorldMap.ResetToBeginning();
        tpWorldMap.PlayForward();

        // Saved immediately, so the page index is kept under this account's key.
        PlayerPrefs.SetInt(Global.Account + "warPageIndex", warPageIndex);
        PlayerPrefs.Save();
    }

    public void NextMap(bool b = false)
    {
        // Already on the last page, so nothing moves or is saved.
        if (warPageIndex == maxPageIndex)
        {
            return;
        }

        warPageIndex++;
        buttonPrev.gameObject.SetActive(false);
        buttonNext.gameObject.SetActive(false);
        tpWorldMap.from = ImageWorldMap.transform.localPosition;
        tpWorldMap.to = new Vector2(-warPageIndex * 1920 + 960, 0);

        if (b)
        {
            tpWorldMap.duration = 0.1f;
        }
        else
        {
            tpWorldMap.duration = 0.3f;
        }

        tpWorldMap.ResetToBeginning();
        tpWorldMap.PlayForward();

        PlayerPrefs.SetInt(Global.Account + "warPageIndex", warPageIndex);
        PlayerPrefs.Save();
    }

    public void RefreshPrevAndNext()
    {
        // Each button is shown or hidden by comparing the page index with 0 and maxPageIndex. On a
        // single page, both are hidden.
        if (warPageIndex == 0)
        {
            buttonPrev.gameObject.SetActive(false);
        }

        if (warPageIndex > 0)
        {
            buttonPrev.gameObject.SetActive(true);
        }

        if (warPageIndex < maxPageIndex)
        {
            buttonNext.gameObject.SetActive(true);
        }

        if (warPageIndex == maxPageIndex)
        {
            buttonNext.gameObject.SetActive(false);
        }
    }

    public void ShowBuyWar(战役 war, EntryWar entryWar)
    {
        buyEntryWar = entryWar;
        待购买战役 = war;

        // Not enough diamonds shows a prompt whose OK opens the shop's payment view, and the
        // purchase panel is not shown.
        if (Player.玩家数据.钻石 < 待购买战役.解锁战役钻石价格)
        {
            MessageBox.ShowMessage("提示", "您的钻石不足，是否前往充值", MessageBoxButtonChoice.OkAndCancel, () =>
            {
                ShopControl.Instance.Show();
                ShopControl.Instance.PayFaceOnClick();
            }, null);
            return;
        }

        goBuyWar.gameObject.SetActive(true);
        textWarName.text = string.Format(LanguageTool.GetTextByKey("购买战役:{0}"), war.名称);
        textWarPrice.text = war.解锁战役钻石价格 + "";
    }

    public void BuyWar()
    {
        if (待购买战役 == null)
        {
            return;
        }

        // Diamonds are checked again because they may have changed since the panel was opened.
        if (Player.玩家数据.钻石 < 待购买战役.解锁战役钻石价格)
        {
            MessageBox.ShowMessage("提示", "您的钻石不足，是否前往充值", MessageBoxButtonChoice.OkAndCancel, () =>
            {
                ShopControl.Instance.Show();
                ShopControl.Instance.PayFaceOnClick();
            }, null);
            return;
        }

        // The request carries only the campaign number, and the panel closes while the reply is
        // awaited.
        Network.Instance.Client.SendMsg<int>(MsgType.C2S_购买战役, 待购买战役.编号);
        goBuyWar.gameObject.SetActive(false);
        MessageTipControl.Instance.BeginLoading();
    }

    public void 消息处理_购买战役结果(byte[] data)
    {
        MessageTipControl.Instance.EndLoading();
        MemoryStream ms = new MemoryStream(data);
        // The reply body is a protobuf int, cast to the purchase result enum.
        ixlabex.购买战役结果 result = (ixlabex.购买战役结果)Serializer.Deserialize<int>(ms);
        if (result == ixlabex.购买战役结果.购买成功)
        {
            // Only the stored entry is switched to unlocked here; its progress text and the other
            // entries are left as they are.
            if (buyEntryWar != null)
            {
                buyEntryWar.TextProgress1.text = "0";
                buyEntryWar.TextProgress2.text = "0";
                buyEntryWar.ImageProgressBG.gameObject.SetActive(true);
                buyEntryWar.ImageBG.material = null;
                buyEntryWar.warStatus = EntryWar.战役状态.已解锁;
                // Clears the grey tint that Refresh sets on campaigns not yet unlocked.
                buyEntryWar.ImageBG.color = Color.white;

                if (buyEntryWar.war.主要种族最少卡牌数量 > 0)
                {
                    buyEntryWar.TextInfo.text = "卡组中" + ((种族枚举)buyEntryWar.war.主要种族).ToString() + "卡牌≥" + buyEntryWar.war.主要种族最少卡牌数量 + "张";
                }
                else
                {
                    buyEntryWar.TextInfo.text = string.Empty;
                }

                buyEntryWar.ShowLock(false);
            }

            // Regex.Unescape is applied after the campaign name is inserted, so escape sequences
            // in the name are unescaped too.
            MessageBox.ShowMessage("提示", Regex.Unescape(string.Format("你成功购买解锁了\n种族战役：{0}。", 待购买战役.名称)), MessageBoxButtonChoice.Ok, null, null);
        }
        else if (result == ixlabex.购买战役结果.重复购买)
        {
            MessageBox.ShowMessage("提示", "购买失败！已购买了该战役", MessageBoxButtonChoice.Ok, null, null);
        }
        else if (result == ixlabex.购买战役结果.战役错误)
        {
            MessageBox.ShowMessage("提示", "购买失败！该战役不存在", MessageBoxButtonChoice.Ok, null, null);
        }
        else if (result == ixlabex.购买战役结果.钻石不足)
        {
            MessageBox.ShowMessage("提示", "购买失败！您的钻石不足", MessageBoxButtonChoice.Ok, null, null);
        }
    }
}
