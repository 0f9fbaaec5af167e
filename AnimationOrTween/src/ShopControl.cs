/*
 * Runs the shop screen, which has three tabs: card packs paid in coin or diamond, a market of
 * single cards paid in crystal, and a list of pay items. Each tab sends a request through
 * Network.Instance.Client and redraws when the matching server reply arrives. Awake caches UI
 * references by hierarchy path and registers the reply handlers through NetworkInit. Start wires
 * the buttons and hides the canvas, so Show must be called to open the screen. Each reply is
 * protobuf-deserialized with Serializer, refreshes the cached coin/diamond/crystal counts and
 * labels, and ends the loading indicator started by the request.
 */
using ixlabex;
using ProtoBuf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
public class ShopControl : MonoBehaviour
{
    /// <summary>
    /// Swapped onto buyBtn's image by ShowCardInfo when the player cannot afford the shown card;
    /// setting it back to null restores the default look.
    /// </summary>
    public Material disColorMaterial;
    
    private Button AddAllBtn;
    /// <summary>
    /// These three labels are read by AddMoney and parsed with int.Parse, so they must hold plain
    /// integers for a request to go out.
    /// </summary>
    private Text TempAddCoinInput;
    private Text TempAddDiamondInput;
    private Text TempAddCrystalInput;
    private Button TempAddBtn;
    private GameObject AddMoneyObj;
    private Button AddDiomondBtn;
    private Button CloseAddMoneyBtn;
    private Button backBtn;
    /// <summary>
    /// Root canvas of the shop; Start hides it, Show and FinishOpenPack reveal it, and BackOnClick
    /// and BuyPackCallback hide it again.
    /// </summary>
    public Canvas ShopCanvas;
    private Button UnlockBtn;

    /// <summary>
    /// Pack configs picked for display by EnterShopCallback and rebuilt from scratch on every
    /// successful reply; entry i is drawn by CardPackList[i].
    /// </summary>
    private List<CardPackConfig> mCardPackList = new List<CardPackConfig>();
    /// <summary>
    /// Pooled pack views; this class only ever adds to it, and entries past mCardPackList.Count are
    /// deactivated instead of destroyed.
    /// </summary>
    private List<CardPack> CardPackList = new List<CardPack>();

    private Button buyLevelBtn;
    private Button buyPackBtn;
    private Button buyCardsBtn;
    private Button buyDiamondBtn;

    public SpriteRenderer cardBg;
    private Transform packShopArea;
    private GameObject cardPackPrefab;
    private RectTransform packRectTrans;
    
    private GameObject playerCoinObj;
    private GameObject playerDiamondObj;
    private Text playerCoinText;
    private Text playerDiamondText;
    private PackShow[] PackShowArray;
    public ScrollRect packScrollRect;
    private bool isScroll;
    /// <summary>
    /// Starting anchored position of payRectTrans, captured in Start and restored whenever the item
    /// list arrives, so that list opens scrolled back to its start.
    /// </summary>
    private Vector2 beginPos = new Vector2();

    private GameObject packTweenObj;
    private GameObject packDetail;
    private PackDetail[] packDetails;

    private TweenScale packTweenScale;
    private bool isCanQuit;

    /// <summary>
    /// Set in BuyPackCallback when the PVE canvas was visible at purchase time, so FinishOpenPack
    /// knows to show it again.
    /// </summary>
    private bool isInPve;
    public GameObject OpenPackCanvasObj;
    public GameObject CameraObj;
    public GameObject CardPaskCtPrefab;
    /// <summary>
    /// Image of the pack whose purchase was last sent, captured at send time and handed to the
    /// opening animation when BuyPackCallback succeeds.
    /// </summary>
    private Sprite mBuyPackSprite;

    public List<PayItem> payItemList = new List<PayItem>();

    private Transform cardsShopArea;
    /// <summary>
    /// Market slots found under Bg/CardLayout in hierarchy order; slot i is paired with
    /// RefreshCards[i] and CardRecord[i] in the market replies.
    /// </summary>
    private CardInShop[] cardsInShop;
    private Text playerCrystalText;
    private GameObject playerCrystalObj;

    private Text RefreshTimeText;
    private Button RefreshBtn;

    private GameObject Dialog;
    private Button ConfirmRefreshBtn;
    private Button CancelRefreshBtn;

    private Transform buyCardDetailTrans;

    /// <summary>
    /// Outline and text colours for the buy button: the grey pair when the shown card is
    /// unaffordable, the green outline with white text when it is affordable.
    /// </summary>
    private Color32 灰色描边 = new Color32(47, 47, 47, 255);
    private Color32 灰色字体 = new Color32(229, 229, 229, 255);
    private Color32 绿色描边 = new Color32(60, 117, 25, 255);

    protected Image buyRaceBg;
    protected Image buyIcon;
    protected Image buyRarityIcon;
    protected Image buyRaceIcon;
    protected Image buyRaceDescIcon;
    protected Image buyAttackIcon;
    protected Image buyLifeIcon;
    protected Text buyNameText;
    protected Text buyInfoText;
    protected Text buyCountText;
    protected Text buyCostText;
    protected Text buyATKNumText;
    protected Text buyHPNumText;

    private Button buyCardBackBtn;
    private Text buyCardPriceText;
    private BetterOutline buyBtnOutline;
    private Text buyBtnText;
    private Button buyBtn;

    private Transform payShopArea;
    private RectTransform payRectTrans;

    private GameObject PayPrefab;

    public GameObject goCardPackInfo;
    public Text textCardPackName;
    public Text textCardPackInfo;

    /// <summary>
    /// Awake assigns the scene component here, so callers such as Network handlers and other
    /// screens reach this instance once Awake has run.
    /// </summary>
    private static ShopControl _Instance;
    public static ShopControl Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = new ShopControl();
            }
            return _Instance;
        }
    }

    /// <summary>
    /// Balances mirrored from server replies; they are used only for local affordability checks
    /// before a request is sent, and the server reply stays the final word.
    /// </summary>
    private int mPlayerCoinNum;
    private int mPlayerDiamondNum;
    public int mPlayerCrystalNum = 0;

    /// <summary>
    /// Diamond cost of a market refresh as last reported by the server; it drives the refresh
    /// button state and the confirm check in RefreshBuyCardsConfirm.
    /// </summary>
    private int CurrentRefreshDiamond;
    /// <summary>
    /// The card id, slot index and crystal price are stored by ShowCardInfo and read later by
    /// BuyCardWithCrystal and BuyOneCardCallback, so the detail panel must be opened before buying.
    /// </summary>
    private int CurrentBuyCardId;
    private int CurrentBuyIndex;
    private int CurrentBuyCardCrystal;
    /// <summary>
    /// True only while the card market tab is shown; FixedUpdate re-enters the market on timer
    /// expiry only while it is set.
    /// </summary>
    private bool isInBuyCardFace;

    /// <summary>
    /// Unpressed tab sprites captured in Start; each tab handler gives its own button the pressed
    /// sprite and restores these on the other buttons.
    /// </summary>
    private Sprite mBuyLevelBtnSprite;
    private Sprite mBuyPackBtnSprite;
    private Sprite mBuyCardsBtnSprite;
    private Sprite mbuyDiamondBtnSprite;

    /// <summary>
    /// Pack index of the last purchase attempt. It is set even when the balance check fails, and
    /// BuyPackCallback uses it to find the CardPack whose tipScale it hides.
    /// </summary>
    public int buyCardPackIndex;
    private bool isShouldRefresh;
    /// <summary>
    /// Seconds left until the market refreshes; it is set from the server's RefreshSpan and
    /// decremented in FixedUpdate.
    /// </summary>
    private float timespan;

    private Text RefreshDiamond;
    /// <summary>
    /// Blocks a second pack purchase while one is in flight. The buy methods set it on send, and
    /// this class clears it when a purchase fails or throws.
    /// </summary>
    public bool isRequesting;
    private void Awake()
    {
        // Assigned before anything else so Instance works for code that runs during the rest of
        // Awake. NetworkInit runs next, so the reply handlers exist before any request can be
        // sent.
        _Instance = this;

        NetworkInit();
        DataDB.初始化();

        // Every FindChild path below must match the shop prefab hierarchy. A missing child returns
        // null, and the chained GetComponent call then throws, stopping Awake.
        var ShopTrans = transform.FindChild("Canvas/Shop");
        AddAllBtn = ShopTrans.FindChild("MoneyArea/AddAll").GetComponent<Button>();
        UnlockBtn = ShopTrans.FindChild("MoneyArea/UnlockPack").GetComponent<Button>();
        playerCoinObj = ShopTrans.FindChild("MoneyArea/playerCoin").gameObject;
        playerCoinText = playerCoinObj.transform.FindChild("Text").GetComponent<Text>();
        playerDiamondObj = ShopTrans.FindChild("MoneyArea/playerDiamond").gameObject;
        playerDiamondText = playerDiamondObj.transform.FindChild("Text").GetComponent<Text>();
        playerCrystalObj = ShopTrans.FindChild("MoneyArea/playerCrystal").gameObject;
        playerCrystalText = playerCrystalObj.transform.FindChild("Text").GetComponent<Text>();

        var BgTrans = ShopTrans.FindChild("Bg");
        backBtn = BgTrans.FindChild("BackBtn").GetComponent<Button>();

        var buttonTrans = BgTrans.FindChild("ButtonGroup");

        buyLevelBtn = buttonTrans.FindChild("buyLevelBtn").GetComponent<Button>();
        buyPackBtn = buttonTrans.FindChild("buyPackBtn").GetComponent<Button>();
        buyCardsBtn = buttonTrans.FindChild("buyCardsBtn").GetComponent<Button>();
        buyDiamondBtn = buttonTrans.FindChild("buyDiamondBtn").GetComponent<Button>();


        packShopArea = BgTrans.FindChild("PackShopArea");
        packRectTrans = packShopArea.FindChild("Mask/PackArea/PackRect").GetComponent<RectTransform>();
        packScrollRect = packRectTrans.transform.GetComponent<ScrollRect>();
        
        cardsShopArea = BgTrans.FindChild("CardsShopArea");
        // GetComponentsInChildren returns the slots in hierarchy order, which fixes how market
        // slot indices map to on-screen positions.
        cardsInShop = cardsShopArea.FindChild("Bg/CardLayout").GetComponentsInChildren<CardInShop>();
        var infoTrans = cardsShopArea.FindChild("infobg/Info");
        RefreshTimeText = infoTrans.FindChild("RefreshTime").GetComponent<Text>();
        RefreshBtn = infoTrans.FindChild("RefreshBtn").GetComponent<Button>();
        RefreshDiamond = infoTrans.FindChild("RefreshDiamond/Text").GetComponent<Text>();

        buyCardDetailTrans = BgTrans.FindChild("buyCardDetail");

        buyCardBackBtn = buyCardDetailTrans.FindChild("CancelBtn").GetComponent<Button>();
        buyCardPriceText = buyCardDetailTrans.FindChild("price/Text").GetComponent<Text>();
        buyBtn = buyCardDetailTrans.FindChild("buyBtn").GetComponent<Button>();
        buyBtnOutline = buyBtn.transform.FindChild("Text").GetComponent<BetterOutline>();
        buyBtnText = buyBtnOutline.transform.GetComponent<Text>();

        cardPackPrefab = CustomResources.GetPrefabByName("CardPack");

        var CardTrans = buyCardDetailTrans.FindChild("Card");
        buyRaceBg = CardTrans.FindChild("RaceBg").GetComponent<Image>();
        buyIcon = buyRaceBg.transform.FindChild("IconPos/Icon").GetComponent<Image>();
        buyRaceDescIcon = CardTrans.FindChild("DescIcon/Race").GetComponent<Image>();
        buyRarityIcon = CardTrans.FindChild("RarityIcon").GetComponent<Image>();
        buyInfoText = CardTrans.FindChild("Info").GetComponent<Text>();
        buyNameText = buyRarityIcon.transform.FindChild("Name").GetComponent<Text>();
        buyAttackIcon = CardTrans.FindChild("AttackIcon").GetComponent<Image>();
        buyATKNumText = buyAttackIcon.transform.FindChild("Attack").GetComponent<Text>();
        buyLifeIcon = CardTrans.FindChild("DefendIcon").GetComponent<Image>();
        buyHPNumText = buyLifeIcon.transform.FindChild("Life").GetComponent<Text>();
        buyCostText = buyRarityIcon.transform.FindChild("CostIcon/Cost").GetComponent<Text>();
        buyRaceIcon = CardTrans.FindChild("Race").GetComponent<Image>();

        Transform AddMoney = ShopTrans.FindChild("AddMoney");
        AddMoneyObj = AddMoney.gameObject;
        TempAddCoinInput = AddMoney.FindChild("Coin/Text").GetComponent<Text>();
        TempAddDiamondInput = AddMoney.FindChild("Diamond/Text").GetComponent<Text>();
        TempAddCrystalInput = AddMoney.FindChild("Crystal/Text").GetComponent<Text>();
        TempAddBtn = AddMoney.FindChild("Button").GetComponent<Button>();
        AddDiomondBtn = ShopTrans.FindChild("MoneyArea/AddDiamod").GetComponent<Button>();
        CloseAddMoneyBtn = AddMoney.FindChild("Close").GetComponent<Button>();

        Dialog = ShopTrans.FindChild("Dialog").gameObject;
        ConfirmRefreshBtn = Dialog.transform.FindChild("bg/Confirm").GetComponent<Button>();
        CancelRefreshBtn = Dialog.transform.FindChild("bg/Cancel").GetComponent<Button>();

        payShopArea = BgTrans.FindChild("PayShopArea");
        payRectTrans = payShopArea.FindChild("Mask/PayRect").GetComponent<RectTransform>();

        AddDiomondBtn.onClick.AddListener(() => { AddMoneyObj.SetActive(true); });
        CloseAddMoneyBtn.onClick.AddListener(() => AddMoneyObj.SetActive(false));
        // The refresh dialog's confirm button runs the same diamond check and request as the
        // confirm in QueryRefreshDiamond's message box.
        ConfirmRefreshBtn.onClick.AddListener(RefreshBuyCardsConfirm);
        CancelRefreshBtn.onClick.AddListener(() => Dialog.SetActive(false));
        // Sends C2S_临时添加所有卡 with a 消息_进入卡包购买(1) payload and switches to the pack area straight
        // away, without waiting for a reply.
        AddAllBtn.onClick.AddListener(() =>
        {
            try
            {
                消息_进入卡包购买 _Msg = new 消息_进入卡包购买(1);
                Network.Instance.Client.SendMsg(MsgType.C2S_临时添加所有卡, _Msg);
                cardsShopArea.gameObject.SetActive(false);
                packShopArea.gameObject.SetActive(true);
                isInBuyCardFace = false;
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        });
        UnlockBtn.onClick.AddListener(() =>
        {
            // The flag is set before the request so that the next EnterShopCallback lists every
            // pack the server reports, skipping the unlock checks; PackFaceOnClick then asks for
            // that list.
            UITool.isUnlockPack = true;
            try
            {
                消息_进入卡包购买 _Msg = new 消息_进入卡包购买(1);
                Network.Instance.Client.SendMsg(MsgType.C2S_临时解锁卡包, _Msg);
                PackFaceOnClick();
            }
            catch (Exception e)
            {
                Debug.Log(e.StackTrace);
            }
        });

        PayPrefab = CustomResources.GetPrefabByName("PayItem");
    }
    private void Start()
    {
        // Any "玩家数据更新" event re-requests the pack list through RefreshPackData.
        PRITALIAEventDispatch.RegisterEvent("玩家数据更新", RefreshPackData);
        TempAddBtn.onClick.AddListener(AddMoney);

        // The default sprites must be captured before any tab handler runs, because those handlers
        // overwrite image.sprite with the pressed sprite.
        mBuyLevelBtnSprite = buyLevelBtn.image.sprite;
        mBuyPackBtnSprite = buyPackBtn.image.sprite;
        mBuyCardsBtnSprite = buyCardsBtn.image.sprite;
        mbuyDiamondBtnSprite = buyDiamondBtn.image.sprite;

        buyPackBtn.onClick.AddListener(PackFaceOnClick);
        buyCardsBtn.onClick.AddListener(CardsFaceOnClick);

        buyBtn.onClick.AddListener(BuyCardWithCrystal);
        buyDiamondBtn.onClick.AddListener(PayFaceOnClick);

        backBtn.onClick.AddListener(BackOnClick);
        buyCardBackBtn.onClick.AddListener(() => { buyCardDetailTrans.gameObject.SetActive(false); });

        if (cardBg != null)
        {
            // Scales the background so a 16:9 image covers the screen. On 2560x1080 (ratio about
            // 2.37, above 1.78) x becomes 100*1.33; on 1440x1080 (ratio 1.33, below) y becomes
            // 100*1.33.
            float sceneRatio = 1920f / 1080f;
            float screenRatio = (float)Screen.currentResolution.width / Screen.currentResolution.height;
            if (screenRatio > sceneRatio)
            {
                cardBg.transform.localScale = 100 * new Vector3(screenRatio / sceneRatio, 1, 1);
            }
            else
            {
                cardBg.transform.localScale = 100 * new Vector3(1, sceneRatio / screenRatio, 1);
            }
        }
        // Read before the canvas is hidden, so the pay list's original scroll position is kept for
        // later resets.
        beginPos = payRectTrans.anchoredPosition;
        ShopCanvas.gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the shop on the pack tab, which also sends the pack-list request.
    /// </summary>
    public void Show()
    {
        ShopCanvas.gameObject.SetActive(true);
        PackFaceOnClick();
    }

    /// <summary>
    /// Closing the shop also tells WorldMap to redraw, so balance changes made here show up there.
    /// </summary>
    private void BackOnClick()
    {
        ShopCanvas.gameObject.SetActive(false);
        WorldMap.Instance.Refresh();
    }

    /// <summary>
    /// Highlights the market tab and shows crystal in place of coin. It switches the areas right
    /// away, but the slot contents come later from EnterBuyCardsCallback. FixedUpdate also calls it
    /// when the refresh timer runs out.
    /// </summary>
    public void CardsFaceOnClick()
    {
        buyPackBtn.image.sprite = mBuyPackBtnSprite;
        buyLevelBtn.image.sprite = mBuyLevelBtnSprite;
        buyCardsBtn.image.sprite = buyCardsBtn.spriteState.pressedSprite;
        buyDiamondBtn.image.sprite = mbuyDiamondBtnSprite;

        playerCrystalObj.SetActive(true);
        playerCoinObj.SetActive(false);

        try
        {
            消息_进入黑市商店 _Msg = new 消息_进入黑市商店();
            MessageTipControl.Instance.BeginLoading();
            Network.Instance.Client.SendMsg(MsgType.C2S_进入黑市商店, _Msg);
            cardsShopArea.gameObject.SetActive(true);
            packShopArea.gameObject.SetActive(false);
            payShopArea.gameObject.SetActive(false);
            isInBuyCardFace = true;
            isShouldRefresh = false;
        }
        catch (Exception e)
        {
            Debug.Log(e.StackTrace);
        }
    }

    public void PackFaceOnClick()
    {
        // At tutorial step 6 the Guide overlay, finger and text are placed over the pack area.
        // BuyPackCallback advances the step after the first successful purchase.
        if (UITool.玩家历程 == 6)
        {
            Guide.Instance.更新进程(6, new Vector2(-220, -265), new Vector2(300, 160), UITool.deltaTime, true, false);
            Guide.Instance.刷新手指(new Vector2(136, -110), false, new Vector2());
            Guide.Instance.刷新文字(new Vector2(), "购买卡包，获得新卡牌", false, new Vector2());
        }
        buyPackBtn.image.sprite = buyPackBtn.spriteState.pressedSprite;
        buyLevelBtn.image.sprite = mBuyLevelBtnSprite;
        buyCardsBtn.image.sprite = mBuyCardsBtnSprite;
        buyDiamondBtn.image.sprite = mbuyDiamondBtnSprite;

        playerCrystalObj.SetActive(false);
        playerCoinObj.SetActive(true);
        try
        {
            消息_进入卡包购买 _Msg = new 消息_进入卡包购买(1);
            // The pack list is filled in by EnterShopCallback, which also ends the loading
            // indicator started here.
            Network.Instance.Client.SendMsg(MsgType.C2S_进入卡包购买, _Msg);
            cardsShopArea.gameObject.SetActive(false);
            packShopArea.gameObject.SetActive(true);
            payShopArea.gameObject.SetActive(false);
            isInBuyCardFace = false;
            MessageTipControl.Instance.BeginLoading();
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    /// <summary>
    /// Sends only a plain int payload and keeps the current area visible. The pay area is swapped
    /// in by 消息处理_商品列表信息 when the list arrives. QueryRefreshDiamond also uses this method as the OK
    /// action when diamonds are short.
    /// </summary>
    public void PayFaceOnClick()
    {
        Network.Instance.Client.SendMsg(MsgType.C2S_请求商品列表信息, 1);
        buyPackBtn.image.sprite = mBuyPackBtnSprite;
        buyLevelBtn.image.sprite = mBuyLevelBtnSprite;
        buyCardsBtn.image.sprite = mBuyCardsBtnSprite;
        buyDiamondBtn.image.sprite = buyDiamondBtn.spriteState.pressedSprite;
        MessageTipControl.Instance.BeginLoading();
    }

    public void buyPackWithCoinOnClick(int currentPackIndex, int CurrentPackCoin)
    {
        // The tutorial overlay for step 7 is hidden on any tap, even when the purchase is then
        // blocked by isRequesting.
        if (UITool.玩家历程 == 7)
        {
            Guide.Instance.Main.SetActive(false);
        }
        if (isRequesting)
            return;
        buyCardPackIndex = currentPackIndex;
        // Local pre-check: with 80 coins and a price of 100 the player sees a message box and
        // nothing is sent.
        if (mPlayerCoinNum < CurrentPackCoin)
        {
            MessageBox.ShowMessage(string.Empty, "你的金币不足，抽取失败");
        }
        else
        {
            try
            {
                MessageTipControl.Instance.BeginLoading();
                // The message carries the pack's versionIndex, its index, the coin price and zero
                // diamonds. An index outside Global.ShopPackInfo throws before isRequesting is
                // set, and the catch leaves it false.
                消息_购买卡包 _Msg = new 消息_购买卡包(Global.ShopPackInfo[currentPackIndex].versionIndex,
                    currentPackIndex, CurrentPackCoin, 0, false);
                Network.Instance.Client.SendMsg(MsgType.C2S_购买卡包, _Msg);
                mBuyPackSprite = CustomResources.GetSpriteByName(Global.ShopPackInfo[currentPackIndex].imageName);
                isRequesting = true;
            }
            catch (Exception e)
            {
                Debug.Log(e.StackTrace);
                isRequesting = false;
            }
        }
    }

    public void buyPackWithDiamondOnClick(int currentPackIndex, int CurrentPackDiamond)
    {
        if (isRequesting)
            return;
        buyCardPackIndex = currentPackIndex;
        // Same flow as the coin purchase, but it pays in diamonds. A shortfall offers an OK/Cancel
        // box whose OK runs GoRecharge.
        if (mPlayerDiamondNum < CurrentPackDiamond)
        {
            MessageBox.ShowMessage("钻石不足", LanguageTool.GetTextByKey("钻石不够"), MessageBoxButtonChoice.OkAndCancel,
                    GoRecharge, () => { });
        }
        else
        {
            try
            {
                消息_购买卡包 _Msg = new 消息_购买卡包(Global.ShopPackInfo[currentPackIndex].versionIndex,
                    currentPackIndex, 0, CurrentPackDiamond, false);
                Network.Instance.Client.SendMsg(MsgType.C2S_购买卡包, _Msg);
                mBuyPackSprite = CustomResources.GetSpriteByName(Global.ShopPackInfo[currentPackIndex].imageName);
                isRequesting = true;
                MessageTipControl.Instance.BeginLoading();
            }
            catch (Exception e)
            {
                Debug.Log(e.StackTrace);
                isRequesting = false;
            }
        }
    }

    /// <summary>
    /// Undoes the screen swap made by BuyPackCallback: the main and shop canvases come back, the
    /// opening camera and canvas go away, and the PVE canvas returns if it was hidden for the
    /// purchase.
    /// </summary>
    public void FinishOpenPack()
    {
        GameMain.Instance.GameMainCanvasObj.SetActive(true);
        ShopCanvas.gameObject.SetActive(true);
        CameraObj.SetActive(false);
        OpenPackCanvasObj.SetActive(false);

        if (isInPve)
        {
            ScenePVE.Instance.CanvasPVE.gameObject.SetActive(true);
        }
    }

    public void ShowCardInfo(int index, CardInfo card, int crystal)
    {
        // These three values are remembered for BuyCardWithCrystal, so buying always acts on the
        // card last shown here.
        CurrentBuyIndex = index;
        CurrentBuyCardId = card.dCardInfo.ID;
        CurrentBuyCardCrystal = crystal;
        buyCardDetailTrans.gameObject.SetActive(true);
        buyCostText.text = card.dCardInfo.Cost + string.Empty;
        // Cards of type 辅助 have no attack or life, so those icons and numbers are hidden; other
        // types turn them back on because the panel is reused.
        if (card.dCardInfo.类型 == 卡牌类型.辅助)
        {
            buyATKNumText.enabled = false;
            buyHPNumText.enabled = false;
            buyAttackIcon.enabled = false;
            buyLifeIcon.enabled = false;
        }
        else
        {
            buyATKNumText.enabled = true;
            buyHPNumText.enabled = true;
            buyAttackIcon.enabled = true;
            buyLifeIcon.enabled = true;
            buyATKNumText.text = card.攻击 + string.Empty;
            buyHPNumText.text = card.生命 + string.Empty;
        }
        // Regex.Unescape turns escape sequences stored in the description, such as \n, into real
        // characters.
        buyInfoText.text = Regex.Unescape(card.dCardInfo.描述);
        buyNameText.text = card.dCardInfo.Name;
        buyIcon.sprite = CustomResources.GetSpriteByName(card.dCardInfo.图片精灵);
        buyIcon.SetNativeSize();
        // Sets the pivot to the sprite's own pivot, normalised. A 200x300 sprite with its pivot at
        // (100,30) gives (0.5,0.1), and a zero anchoredPosition then puts that point on the
        // anchor.
        buyIcon.rectTransform.pivot = new Vector2(buyIcon.sprite.pivot.x / buyIcon.sprite.rect.size.x, buyIcon.sprite.pivot.y / buyIcon.sprite.rect.size.y);
        buyIcon.rectTransform.anchoredPosition = Vector2.zero;
        // Sprite names are built from the enum's integer value, so resources must exist for every
        // rarity and race value.
        buyRarityIcon.sprite = CustomResources.GetSpriteByName("card_img_rank" + (int)card.dCardInfo.稀有度);
        buyRaceBg.sprite = CustomResources.GetSpriteByName("card_bg_0" + (int)card.dCardInfo.种族);
        buyRaceDescIcon.sprite = CustomResources.GetSpriteByName("dm_race_img" + (int)card.dCardInfo.种族);
        buyRaceIcon.sprite = CustomResources.GetSpriteByName("btn_race_img" + (int)card.dCardInfo.种族 + "_L");
        buyRaceDescIcon.SetNativeSize();

        // Needing 50 crystal while holding 30 shows the price in red, greys the button and
        // disables the Button component so it ignores clicks.
        if (mPlayerCrystalNum < crystal)
        {
            buyCardPriceText.text = "<color=#A40000FF>" + crystal + "</color>";
            buyBtn.image.material = disColorMaterial;
            buyBtn.enabled = false;

            buyBtnOutline.effectColor = 灰色描边;
            buyBtnText.color = 灰色字体;
        }
        else
        {
            buyCardPriceText.text = "<color=white>" + crystal + "</color>";
            buyBtn.image.material = null;
            buyBtn.enabled = true;

            buyBtnOutline.effectColor = 绿色描边;
            buyBtnText.color = Color.white;
        }
    }

    public void BuyCardWithCrystal()
    {
        // Checks the cached crystal count again, because the count may have changed since the
        // panel was opened.
        if (mPlayerCrystalNum >= CurrentBuyCardCrystal)
        {
            try
            {
                消息_购买单卡 _Msg = new 消息_购买单卡(CurrentBuyIndex, CurrentBuyCardId);
                Network.Instance.Client.SendMsg(MsgType.C2S_购买单卡, _Msg);
                MessageTipControl.Instance.BeginLoading();
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }
        else
        {
            MessageBox.ShowMessage(string.Empty, LanguageTool.GetTextByKey("水晶不足"));
        }
    }

    /// <summary>
    /// Asks the server for the current refresh cost. QueryRefreshDiamond handles the reply and
    /// shows the confirm prompt.
    /// </summary>
    public void RefreshBuyCardsTime()
    {
        try
        {
            消息_查询刷新钻石 _Msg = new 消息_查询刷新钻石();
            Network.Instance.Client.SendMsg(MsgType.C2S_查询刷新钻石, _Msg);

        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    public void RefreshBuyCardsConfirm()
    {
        try
        {
            // Compares the cached diamonds with the last reported refresh cost. When enough, it
            // sends the refresh, and RefreshBuyCardsCallback redraws the slots.
            if (mPlayerDiamondNum >= CurrentRefreshDiamond)
            {
                消息_刷新黑市商店 _Msg = new 消息_刷新黑市商店();
                Network.Instance.Client.SendMsg(MsgType.C2S_刷新黑市商店, _Msg);
            }
            else
            {
                MessageBox.ShowMessage("钻石不足", LanguageTool.GetTextByKey("钻石不够"), MessageBoxButtonChoice.OkAndCancel, 
                    GoRecharge, () => { });
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    public void GoRecharge()
    {
    }

    /// <summary>
    /// Maps each server reply type to its handler. Every handler gets the raw bytes and
    /// deserializes its own message type.
    /// </summary>
    private void NetworkInit()
    {
        Network.注册消息(MsgType.S2C_进入卡包购买结果, EnterShopCallback);
        Network.注册消息(MsgType.S2C_购买卡包结果, BuyPackCallback);
        Network.注册消息(MsgType.S2C_进入黑市商店结果, EnterBuyCardsCallback);
        Network.注册消息(MsgType.S2C_查询刷新钻石结果, QueryRefreshDiamond);
        Network.注册消息(MsgType.S2C_刷新黑市商店结果, RefreshBuyCardsCallback);
        Network.注册消息(MsgType.S2C_购买单卡结果, BuyOneCardCallback);
        Network.注册消息(MsgType.S2C_临时加钱结果, AddMoneyCallback);
        Network.注册消息(MsgType.S2C_商品列表信息, 消息处理_商品列表信息);
    }

    public void EnterShopCallback(byte[] data)
    {
        try
        {
            MemoryStream _Stream = new MemoryStream(data);

            消息_进入卡包购买结果 Message = Serializer.Deserialize<消息_进入卡包购买结果>(_Stream);

            MessageTipControl.Instance.EndLoading();

            // Any result other than 1 leaves the pack view as it was, though the loading indicator
            // has already been ended.
            if (Message.结果 == 1)
            {
                mPlayerCoinNum = Message.Coin;
                mPlayerDiamondNum = Message.Diamond;
                playerCoinText.text = mPlayerCoinNum.ToString();
                playerDiamondText.text = mPlayerDiamondNum.ToString();

                mCardPackList.Clear();

                for (int i = 0; i < Global.ShopPackInfo.Length; ++i)
                {
                    // A pack is shown only if the server listed its packIndex and no pack with
                    // that index has been added yet. Unlockable packs also need an entry in 已解锁卡包
                    // with isAlwaysShow set, a positive count or isInfinity; for example, an entry
                    // with count 0 and neither flag stays hidden.
                    if (Message.cardList.Contains(Global.ShopPackInfo[i].packIndex) && !mCardPackList.Exists(s => s.packIndex == Global.ShopPackInfo[i].packIndex))
                    {
                        if (UITool.isUnlockPack)
                        {
                            mCardPackList.Add(Global.ShopPackInfo[i]);
                        }
                        else
                        {
                            if (!Global.ShopPackInfo[i].isNeedUnlock)
                            {
                                mCardPackList.Add(Global.ShopPackInfo[i]);
                            }
                            else if (Player.玩家数据.已解锁卡包.ContainsKey(Global.ShopPackInfo[i].packIndex))
                            {
                                if (Global.ShopPackInfo[i].isAlwaysShow || Player.玩家数据.已解锁卡包[Global.ShopPackInfo[i].packIndex] > 0 || Global.ShopPackInfo[i].isInfinity)
                                    mCardPackList.Add(Global.ShopPackInfo[i]);
                            }
                        }
                    }
                }

                // Moves pack 3 to the front. [A,B,P3] at i=2 becomes [P3,A,B]; duplicates were
                // excluded above, so at most one entry matches.
                for (int i = 0; i < mCardPackList.Count; i++)
                {
                    if (mCardPackList[i].packIndex == 3)
                    {
                        CardPackConfig card = mCardPackList[i];
                        mCardPackList.Remove(card);
                        mCardPackList.Insert(0, card);
                    }
                }

                for (int i = 0; i < mCardPackList.Count; ++i)
                {
                    GameObject cardPackObj;
                    CardPack cardPack;
                    // Reuses pooled views where it can and instantiates more only when this reply
                    // has more packs than any earlier one.
                    if (i >= CardPackList.Count)
                    {
                        cardPackObj = Instantiate(cardPackPrefab);
                        cardPack = cardPackObj.GetComponent<CardPack>();
                        CardPackList.Add(cardPack);
                        cardPackObj.transform.SetParent(packRectTrans.transform);
                        cardPackObj.transform.localScale = Vector3.one;
                    }
                    else
                    {
                        cardPack = CardPackList[i];
                    }

                    // index is reset to the display position each time because the order can
                    // change between replies.
                    cardPack.index = i;
                    cardPack.gameObject.SetActive(true);
                    cardPack.RefreshPackInfo(mCardPackList[i]);
                }
                if (mCardPackList.Count < CardPackList.Count)
                {
                    for (int i = mCardPackList.Count; i < CardPackList.Count; ++i)
                    {
                        CardPackList[i].gameObject.SetActive(false);
                    }
                }
                // After a 0.3 s delay the coroutine scrolls the pack list back to x = 0 and keeps
                // its y position.
                StartCoroutine(RefreshPackRect());
            }
        }
        catch (Exception e)
        {
            Debug.Log("进入商店界面失败");
        }
    }

    private IEnumerator RefreshPackRect()
    {
        yield return new WaitForSeconds(0.3f);
        packRectTrans.anchoredPosition = new Vector2(0, packRectTrans.anchoredPosition.y);
    }
    
    public void BuyPackCallback(byte[] data)
    {
        try
        {
            MemoryStream _Stream = new MemoryStream(data);

            消息_购买卡包结果 Message = Serializer.Deserialize<消息_购买卡包结果>(_Stream);

            MessageTipControl.Instance.EndLoading();

            if (Message.结果 == 1)
            {
                // The first successful purchase at tutorial step 6 advances the tutorial.
                if(UITool.玩家历程 == 6)
                {
                    UITool.玩家历程推进(6);
                }

                mPlayerCoinNum = Message.Coin;
                mPlayerDiamondNum = Message.Diamond;
                playerCoinText.text = string.Empty + Message.Coin;
                playerDiamondText.text = string.Empty + Message.Diamond;

                // The player's owned-card list is replaced wholesale by the one the server sends
                // back.
                Player.玩家数据.拥有卡牌 = Message.playerList;

                // Holds up to five cards; slots past Message.cardPack.Count stay null and are
                // passed to 初始化 that way.
                dCard[] cardArray = new dCard[5];

                for (int i = 0; i < Message.cardPack.Count; ++i)
                {
                    cardArray[i] = DBtools.GetCardMod(Message.cardPack[i]);
                }
                // Spawns the opening animation under OpenPackCanvasObj, then hides the main and
                // shop canvases and turns on the opening camera; FinishOpenPack reverses all of
                // this.
                GameObject CardPackObj = Instantiate(CardPaskCtPrefab);
                GameMain.Instance.GameMainCanvasObj.SetActive(false);
                CardPackObj.transform.SetParent(OpenPackCanvasObj.transform);
                CardPackObj.transform.localScale = Vector3.one;
                CardPackObj.transform.localPosition = Vector3.zero;

                CardPaskCt openPack = CardPackObj.GetComponent<CardPaskCt>();

                ShopCanvas.gameObject.SetActive(false);
                CameraObj.SetActive(true);

                if (ScenePVE.Instance.CanvasPVE.gameObject.activeInHierarchy)
                {
                    ScenePVE.Instance.CanvasPVE.gameObject.SetActive(false);
                    isInPve = true;
                }

                OpenPackCanvasObj.SetActive(true);

                // Uses the sprite captured when the request was sent, together with the new-card
                // flags and dust amount from the reply.
                openPack.初始化(mBuyPackSprite, cardArray, Message.isNewCard, Message.dustNum);
                CardPackList.Find(s => s.CurrentPackIndex == buyCardPackIndex).tipScale.gameObject.SetActive(false);
            }
            else
            {
                Debug.Log("购买卡包失败");
                isRequesting = false;
            }
        }
        catch (Exception e)
        {
            isRequesting = false;
            Debug.Log("购买卡包失败 " + e.StackTrace);
        }
    }

    /// <summary>
    /// There is no 结果 check here. Crystal, refresh cost, timer and slots are always taken from the
    /// reply. The refresh button is enabled when affordable and otherwise left in its current
    /// state.
    /// </summary>
    public void EnterBuyCardsCallback(byte[] data)
    {
        try
        {
            MessageTipControl.Instance.EndLoading();
            MemoryStream _Stream = new MemoryStream(data);

            消息_进入黑市商店结果 message = Serializer.Deserialize<消息_进入黑市商店结果>(_Stream);

            playerCrystalText.text = message.Crystal + string.Empty;
            mPlayerCrystalNum = message.Crystal;
            CurrentRefreshDiamond = message.RefreshDiamond;
            if (message.RefreshDiamond <= mPlayerDiamondNum)
            {
                RefreshBtn.enabled = true;
                RefreshDiamond.text = "需消耗" + message.RefreshDiamond;
            }
            else
            {
                RefreshDiamond.text = "需消耗" + message.RefreshDiamond;
            }

            // The refresh span is cut to whole seconds before FixedUpdate starts counting it down.
            timespan = (int)message.RefreshSpan.TotalSeconds;
            if (message.RefreshCards != null)
            {
                for (int i = 0; i < message.RefreshCards.Length; ++i)
                {
                    // A slot id of -1 marks an empty slot, which is drawn with ShowNull. An id
                    // with no card model is skipped, leaving that slot as it was.
                    if(message.RefreshCards[i]!=-1)
                    {
                        
                        dCard card = DBtools.GetCardMod(message.RefreshCards[i]);
                        if (card == null)
                            continue;
                        CardInfo info = UITool.GetCardInfo(card);

                        // The price comes from CardRarityPrice keyed by the rarity enum's name, so
                        // every rarity needs an entry. CardRecord[i] is passed as the slot's third
                        // argument.
                        cardsInShop[i].RefreshInfo(info, Global.ShopBuyCardInfo.CardRarityPrice[info.dCardInfo.稀有度.ToString()], message.CardRecord[i], i);
                    }
                    else
                    {
                        cardsInShop[i].ShowNull();
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("进入黑市商店出错" + e.StackTrace);
        }
    }

    public void QueryRefreshDiamond(byte[] data)
    {
        try
        {
            MemoryStream _Stream = new MemoryStream(data);

            消息_查询刷新钻石结果 message = Serializer.Deserialize<消息_查询刷新钻石结果>(_Stream);

            mPlayerDiamondNum = message.playerDiamond;
            playerDiamondText.text = message.playerDiamond + string.Empty;

            // A cost of 0 or less is treated as a failed query. Otherwise, for example, 40
            // diamonds against a cost of 50 shows a prompt whose OK opens the pay tab, while
            // enough diamonds shows a refresh confirm.
            if (message.diamond > 0)
            {
                CurrentRefreshDiamond = message.diamond;
                if (mPlayerDiamondNum < message.diamond)
                {
                    MessageBox.ShowMessage("提示", "您的钻石不足，是否前往充值?", MessageBoxButtonChoice.OkAndCancel, PayFaceOnClick, () => { });
                }
                else
                {
                    MessageBox.ShowMessage("提示", string.Format(LanguageTool.GetTextByKey("是否刷新商店"), message.diamond), MessageBoxButtonChoice.OkAndCancel, RefreshBuyCardsConfirm, () => { });
                }
            }
            else
            {
                Debug.Log("查询失败");
            }
            MessageTipControl.Instance.EndLoading();
        }
        catch (Exception e)
        {
            Debug.Log("查询失败");
        }
    }

    /// <summary>
    /// Unlike the enter reply, this one checks 结果, disables the refresh button when it is
    /// unaffordable, and passes false as every slot's third argument.
    /// </summary>
    public void RefreshBuyCardsCallback(byte[] data)
    {
        try
        {
            MessageTipControl.Instance.EndLoading();
            MemoryStream _Stream = new MemoryStream(data);

            消息_刷新黑市商店结果 message = Serializer.Deserialize<消息_刷新黑市商店结果>(_Stream);
            
            MessageTipControl.Instance.EndLoading();
            if (message.结果 == 1)
            {
                playerCrystalText.text = message.Crystal + string.Empty;
                mPlayerCrystalNum = message.Crystal;
                CurrentRefreshDiamond = message.RefreshDiamond;
                if (message.RefreshDiamond <= mPlayerDiamondNum)
                {
                    RefreshBtn.enabled = true;
                    RefreshDiamond.text = "需消耗" + message.RefreshDiamond;
                }
                else
                {
                    RefreshDiamond.text = "需消耗" + message.RefreshDiamond;
                    RefreshBtn.enabled = false;
                }
                
                for (int i = 0; i < message.RefreshCards.Length; ++i)
                {
                    if (message.RefreshCards[i] != -1)
                    {
                        dCard card = DBtools.GetCardMod(message.RefreshCards[i]);
                        if (card == null)
                            continue;
                        CardInfo info = UITool.GetCardInfo(card);

                        cardsInShop[i].RefreshInfo(info, Global.ShopBuyCardInfo.CardRarityPrice[info.dCardInfo.稀有度.ToString()], false, i);
                    }
                    else
                    {
                        cardsInShop[i].ShowNull();
                    }
                }
            }
            else
            {
                Debug.Log("刷新失败");
            }
            MessageTipControl.Instance.EndLoading();

        }
        catch(Exception e)
        {
            Debug.Log("刷新失败");
        }
    }

    /// <summary>
    /// On success it closes the detail panel, updates crystal, marks the slot sold out when its
    /// index is below 6, and replaces the owned-card list. The text then reads the bought card's
    /// name from the same slot.
    /// </summary>
    public void BuyOneCardCallback(byte[] data)
    {
        try
        {
            MessageTipControl.Instance.EndLoading();
            MemoryStream _Stream = new MemoryStream(data);

            消息_购买单卡结果 message = Serializer.Deserialize<消息_购买单卡结果>(_Stream);

            MessageTipControl.Instance.EndLoading();

            if (message.结果 == 1)
            {
                buyCardDetailTrans.gameObject.SetActive(false);
                playerCrystalText.text = message.Crystal + string.Empty;
                mPlayerCrystalNum = message.Crystal;
                if(CurrentBuyIndex < 6)
                    cardsInShop[CurrentBuyIndex].SellOut();
                Player.玩家数据.拥有卡牌 = message.playerList;
                MessageBox.ShowMessage("提示", LanguageTool.GetTextByKey("买卡成功") + cardsInShop[CurrentBuyIndex].cardInfo.dCardInfo.Name + " x 1", MessageBoxButtonChoice.Ok, null);
            }
            else if (message.CardId == 0)
            {
                MessageBox.ShowMessage("提示", "该卡牌以达到上限，无法购买", MessageBoxButtonChoice.Ok, null);
            }
            else
            {
                MessageBox.ShowMessage("提示", LanguageTool.GetTextByKey("水晶不足"), MessageBoxButtonChoice.Ok, null);
            }
        }
        catch(Exception e)
        {
            Debug.Log("BuyOneCardCallback失败");
        }
    }

    /// <summary>
    /// All three fields must parse as integers. A FormatException from any of them is caught, so
    /// nothing is sent.
    /// </summary>
    public void AddMoney()
    {
        try
        {
            int addCoin = int.Parse(TempAddCoinInput.text.Trim());
            int addDiamond = int.Parse(TempAddDiamondInput.text.Trim());
            int coin = int.Parse(TempAddCrystalInput.text.Trim());
            消息_临时加钱 _Msg = new 消息_临时加钱(addCoin, addDiamond,coin);
            Network.Instance.Client.SendMsg(MsgType.C2S_临时加钱, _Msg);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    /// <summary>
    /// The reply uses the same message type as the request and carries the new totals. They replace
    /// the cached balances, and the refresh button is then re-checked against the last known
    /// refresh cost.
    /// </summary>
    public void AddMoneyCallback(byte[] data)
    {
        try
        {
            MemoryStream _stream = new MemoryStream(data);

            消息_临时加钱 _MSg = Serializer.Deserialize<消息_临时加钱>(_stream);

            playerCoinText.text = _MSg.coin + string.Empty;
            playerDiamondText.text = _MSg.diamond + string.Empty;

            mPlayerCrystalNum = _MSg.crystal;
            mPlayerDiamondNum = _MSg.diamond;
            mPlayerCoinNum = _MSg.coin;

            if (CurrentRefreshDiamond <= mPlayerDiamondNum)
            {
                RefreshBtn.enabled = true;
                RefreshDiamond.text = "需消耗" + CurrentRefreshDiamond;
            }
            else
            {
                RefreshDiamond.text = "需消耗" + CurrentRefreshDiamond;
                RefreshBtn.enabled = false;
            }
        }
        catch(Exception e)
        {
            Debug.Log("加钱失败");
        }
    }

    /// <summary>
    /// Handler for the "玩家数据更新" event; it ignores its argument and re-requests the pack list
    /// without the loading indicator.
    /// </summary>
    public void RefreshPackData(object b)
    {
        try
        {
            消息_进入卡包购买 _Msg = new 消息_进入卡包购买(1);
            Network.Instance.Client.SendMsg(MsgType.C2S_进入卡包购买, _Msg);
        }
        catch(Exception e)
        {
            Debug.Log(e.StackTrace);
        }
        
    }

    /// <summary>
    /// Inside FixedUpdate, Unity's Time.deltaTime returns the fixed timestep, so the countdown runs
    /// in real seconds, even while the shop is hidden. While the market tab is open and the time is
    /// up, each fixed step calls CardsFaceOnClick until a reply sets a new timespan.
    /// </summary>
    void FixedUpdate()
    {
        timespan -= Time.deltaTime;
        RefreshTimeText.text = UITool.dateTime((int)timespan);
        if (isInBuyCardFace && timespan <= 0)
        {
            isShouldRefresh = true;
            CardsFaceOnClick();
        }
    }

    public void ShowCardPackInfo(CardPackConfig cardPack)
    {
        // The pack description panel stays closed until tutorial step 19 has been reached.
        if (UITool.玩家历程 < 19)
        {
            return;
        }
        textCardPackName.text = cardPack.packName;
        textCardPackInfo.text = cardPack.packInfo;

        goCardPackInfo.SetActive(true);

    }

    public void 消息处理_商品列表信息(byte[] data)
    {
        // The scroll position is reset before parsing, so the list opens at its start even when it
        // is redrawn.
        payRectTrans.anchoredPosition = beginPos;
        MemoryStream _Stream = new MemoryStream(data);
        商品信息[] itemData = Serializer.Deserialize<商品信息[]>(_Stream);

        // A null or empty list returns early, leaving the loading indicator and the current area
        // unchanged.
        if (itemData == null || itemData.Length < 1)
            return;

        // The pool grows to the item count and is never reduced; items beyond the count are hidden
        // below.
        for (int i = payItemList.Count; i < itemData.Length; i++)
        {
            GameObject prefab = Instantiate(PayPrefab);
            prefab.transform.SetParent(payRectTrans);
            prefab.transform.localScale = Vector3.one;
            payItemList.Add(prefab.GetComponent<PayItem>());
        }

        for (int i = 0; i < payItemList.Count; i++)
        {
            payItemList[i].gameObject.SetActive(i < itemData.Length);
            if (i < itemData.Length)
                payItemList[i].Refresh(itemData[i]);
        }

        MessageTipControl.Instance.EndLoading();
        // The pay area is only shown once its items are filled, which is why PayFaceOnClick leaves
        // the previous area visible.
        cardsShopArea.gameObject.SetActive(false);
        packShopArea.gameObject.SetActive(false);
        payShopArea.gameObject.SetActive(true);


    }
}
