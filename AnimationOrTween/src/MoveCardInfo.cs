/*
 * Shows a card's large preview and its deck-strip form, and turns pointer drags into deck changes
 * on the deck-building screen. Awake caches the child views by path, so the "Card", "CardInDeck"
 * and "GlassMask" hierarchy must exist. While dragging, this object and both views follow the
 * mouse. The screen x relative to xPos decides which view is visible and, in OnEndDrag, whether
 * the card is added to the deck, removed from it, or the lists are simply refreshed. OnPressCard
 * and Refresh fill the views from a CardInfo. The flags isShowTweenFinsh and isCanDrag, together
 * with GlassMask, decide when drags are accepted.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MoveCardInfo : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler {
    #region 相关Image引用

    // 卡的背景
    protected Image RaceBg;
    // 卡的图片
    protected Image Icon;
    // 卡的稀有度
    protected Image RarityIcon;
    // 大卡的种族
    protected Image RaceIcon;
    // 卡的名字的种族背景
    protected Image RaceDescIcon;
    // 大卡攻击的图标
    protected Image AttackIcon;
    // 大卡生命的图标
    protected Image LifeIcon;

    // 大卡的名字
    protected Text NameText;
    // 大卡的信息
    protected Text InfoText;
    // 大卡张数
    protected Text CountText;
    // 大卡消耗
    protected Text CostText;
    // 大卡攻击力
    protected Text ATKNumText;
    // 大卡生命值
    protected Text HPNumText;
    #endregion

    
    #region 相关Prefab以及引用
    // 对应的CardInfo
    public CardInfo cardInfo;
    // 大卡的预制件
    public Transform CardTrans;
    // 长条卡的预制件
    public Transform CardInDeckTrans;
    // 长条卡的名字
    Text CardNameText;
    // 长条卡的消耗
    Text CardCostText;
    // 长条卡的位置
    Image CardIcon;
    // 长条卡的背景框
    Image LongImage;
    // 长条卡的点击按钮
    Button LongImageBtn;
    // 大卡是否在显示
    [HideInInspector]
    public bool isShowBigCard = false;
    // 大卡动画
    TweenPosition BigCardTweenPos;
    TweenScale BigCardTweenScale;
    #endregion

    
    #region 长按以及拖动相关
    // 大卡是否显示完动画
    [HideInInspector]
    public bool isShowTweenFinsh = true;
    // 是否是从卡组来的拖拽
    public bool isDragFromDeck = false;

    /// <summary>
    /// Screen-x boundary copied from CardControl.xdistance in Start. Drags to the right of it show
    /// the strip view, and drags at or left of it show the large card.
    /// </summary>
    float xPos;
    /// <summary>
    /// World position of the large card captured in Awake, before any drag moves it. OnPressCard
    /// puts the card back here.
    /// </summary>
    Vector3 mCardPos = new Vector3();

    /// <summary>
    /// The large card's local position as it was in Start.
    /// </summary>
    public Vector2 tweenPos=new Vector2();
    #endregion

    
    #region 规则限制
    private GameObject GlassMask;

    #endregion
    private static MoveCardInfo _Instance;
    public static MoveCardInfo Instance
    {
        get {
            // Awake overwrites _Instance, so this returns the most recently awakened component.
            if (_Instance == null)
                _Instance = new MoveCardInfo();
            return _Instance;
        }
    }

    /// <summary>
    /// When a drag crosses to x ≤ xPos while isColidering is true, OnDrag turns mCacheCardInDeck's
    /// strip image white and resets all three of these fields.
    /// </summary>
    int ColiderCardIndex = 0;
    bool isColidering = false;
    public CardInDeck mCacheCardInDeck;

    void Awake()
    {
        // Every lookup below assumes the child path exists; a missing child throws when
        // GetComponent is called on null.
        _Instance = this;
        CardTrans = transform.FindChild("Card");
        mCardPos = CardTrans.position;
        Transform BgTrans = CardTrans.FindChild("Bg");
        RaceBg = BgTrans.FindChild("RaceBg").GetComponent<Image>();
        Icon = (RaceBg.transform.FindChild("IconPos/Icon") as Transform).GetComponent<Image>();
        RaceDescIcon = BgTrans.FindChild("DescIcon/Race").GetComponent<Image>();

        RarityIcon = (BgTrans.FindChild("RarityIcon") as Transform).GetComponent<Image>();
        InfoText = (BgTrans.FindChild("Info") as Transform).GetComponent<Text>();
        NameText = (RarityIcon.transform.FindChild("Name") as Transform).GetComponent<Text>();
        AttackIcon = (BgTrans.FindChild("AttackIcon") as Transform).GetComponent<Image>();
        ATKNumText = (AttackIcon.transform.FindChild("Attack") as Transform).GetComponent<Text>();
        LifeIcon = (BgTrans.FindChild("DefendIcon") as Transform).GetComponent<Image>();
        HPNumText = (LifeIcon.transform.FindChild("Life") as Transform).GetComponent<Text>();
        
        CostText = (RarityIcon.transform.FindChild("CostIcon/Cost") as Transform).GetComponent<Text>();
        RaceIcon = (BgTrans.FindChild("Race") as Transform).GetComponent<Image>();
        BigCardTweenPos = CardTrans.GetComponent<TweenPosition>();
        BigCardTweenScale = CardTrans.GetComponent<TweenScale>();
        CardInDeckTrans = transform.FindChild("CardInDeck");
        CardNameText = (CardInDeckTrans.FindChild("CardName") as Transform).GetComponent<Text>();
        CardCostText = (CardInDeckTrans.FindChild("CardCost") as Transform).GetComponent<Text>();
        CardIcon = (CardInDeckTrans.FindChild("CardMask/CardIcon") as Transform).GetComponent<Image>();
        LongImage = CardInDeckTrans.GetComponent<Image>();
        LongImageBtn = CardInDeckTrans.GetComponent<Button>();
        GlassMask = transform.FindChild("GlassMask").gameObject;
    }
    bool isOnFous = false;
    void Start()
    {
        tweenPos = CardTrans.localPosition;
        // Requires CardControl.Instance to exist by the time Start runs.
        xPos = CardControl.Instance.xdistance;
        GlassMask.SetActive(false);
        // isShowBigCard becomes true only when the scale tween finishes, and BigCardOnClick waits
        // for that.
        BigCardTweenScale.SetOnFinished(delegate()
        {
            isShowBigCard = true;
        });
        
    }

    void Update()
    {
    }

    bool isPressing = false;
    public bool isCanDrag = false;
    PointerEventData mEventData;
    public void OnDrag(PointerEventData eventData)
    {
        // Ignored outside the deck screen, while the glass mask is shown, or when isCanDrag is
        // false. OnEndDrag clears isCanDrag, so it must be set again before each drag.
        if (!(CardControl.isInDeckFace)|| GlassMask.activeInHierarchy || !isCanDrag)
            return;
        mEventData = eventData;
        transform.position = Input.mousePosition;
        CardTrans.position = Input.mousePosition;
        CardInDeckTrans.position = Input.mousePosition;
        if(cardInfo!=null)
        {
            if (transform.position.x <= xPos&&isColidering)
            {
                mCacheCardInDeck.CardLongImage.color = Color.white;
                mCacheCardInDeck = null;
                ColiderCardIndex = 0;
                isColidering = false;
            }
            if (transform.position.x > xPos)
            {
                if (!CardInDeckTrans.gameObject.activeInHierarchy)
                    CardInDeckTrans.gameObject.SetActive(true);
                if (CardTrans.gameObject.activeInHierarchy)
                    CardTrans.gameObject.SetActive(false);
            }
            else
            {
                // Dragging back to the left of xPos also clears CardControl's isDeckInfoScroll
                // flag.
                CardControl.Instance.isDeckInfoScroll = false;
                if (!CardTrans.gameObject.activeInHierarchy)
                    CardTrans.gameObject.SetActive(true);
                if (CardInDeckTrans.gameObject.activeInHierarchy)
                    CardInDeckTrans.gameObject.SetActive(false);
            }
            // The strip is rebuilt from cardInfo on every drag event. Its frame sprite name uses
            // the race number; race 3, for example, gives "dm_btn_race3".
            if (cardInfo != null)
            {
                CardNameText.text = cardInfo.dCardInfo.Name;
                CardCostText.text = cardInfo.dCardInfo.Cost + "";
                CardIcon.sprite = CustomResources.GetSpriteByName(cardInfo.dCardInfo.图片精灵);
                CardIcon.SetNativeSize();
                CardIcon.transform.localPosition = new Vector2(cardInfo.dCardInfo.长条插画偏移X, cardInfo.dCardInfo.长条插画偏移Y);
                LongImage.sprite = CustomResources.GetSpriteByName("dm_btn_race" + (int)cardInfo.dCardInfo.种族);
            }
        }
    }
    
    /// <summary>
    /// 拖动大卡牌
    /// </summary>
    /// <param name="iniPosition"></param>
    public void DragCard(Vector3 iniPosition)
    {
        // iniPosition is not used; the card is moved to the current mouse position.
        CardTrans.position=Input.mousePosition;
        CardTrans.gameObject.SetActive(true);
    }
    public bool isSingleCard = false;
    /// <summary>
    /// 拖动长条卡牌
    /// </summary>
    /// <param name="iniPosition"></param>
    public void DradDeck(Vector3 iniPosition)
    {
        CardInDeckTrans.position = Input.mousePosition;
        // isSingleCard keeps the strip hidden while it is positioned.
        if (isSingleCard)
            CardInDeckTrans.gameObject.SetActive(false);
        else
            CardInDeckTrans.gameObject.SetActive(true);
    }
    /// <summary>
    /// 牌堆中单击后查看卡牌
    /// </summary>
    /// <param name="cardInfo"></param>
    /// <param name="iniPostion"></param>
    /// <param name="isRaceLimit"></param>
    /// <param name="isNumLimit"></param>
    public void CardOnClick(CardInfo cardInfo, Vector3 iniPostion, bool isRaceLimit = false, bool isNumLimit = false)
    {
        if (CardControl.isInDeckFace)
        {
            // Always refreshes the views, but only adds the card through SelectCardOnClick when
            // neither the race limit nor the count limit applies. iniPostion is not used.
            Refresh(cardInfo);
            if (!isRaceLimit && !isNumLimit)
            {
                CardControl.Instance.SelectCardOnClick(cardInfo);
            }
        }
    }

    IEnumerator OnClickOther(CardInfo cardInfo, Vector3 iniPostion, bool isRaceLimit = false, bool isNumLimit = false)
    {
        // Waits the scale tween's duration plus 0.1 s before handling the click, then clears
        // isClickCarding.
        yield return new WaitForSeconds(BigCardTweenScale.duration + 0.1f);
        CardOnClick(cardInfo, iniPostion, isRaceLimit, isNumLimit);
        isClickCarding = false;
    }
    /// <summary>
    /// 大卡点击收回
    /// </summary>
    public void BigCardOnClick()
    {
        if (isShowBigCard && !isShowTweenFinsh)
            StartCoroutine("BigCardTweenReverse");

    }

    public bool isClickCarding = false;
    IEnumerator BigCardTweenReverse()
    {
        // Setting from to unit scale before PlayReverse makes the reversed tween finish at normal
        // size.
        BigCardTweenScale.from = Vector3.one;
        BigCardTweenScale.PlayReverse();
        // Cleared at once so that further clicks during the reverse animation do not start another
        // coroutine.
        isShowBigCard = false;
        // After the animation has had time to finish, the tweens are disabled, the flags are
        // reset, and the card and mask are hidden.
        yield return new WaitForSeconds(BigCardTweenScale.duration + 0.1f);
        BigCardTweenPos.enabled = false;
        BigCardTweenScale.enabled = false;
        isShowTweenFinsh = true;
        isShowBigCard = false;
        CardTrans.gameObject.SetActive(false);
        GlassMask.SetActive(false);
        
    }

    /// <summary>
    /// 卡牌结束拖动
    /// </summary>
    /// <param name="eventData"></param>
    public void OnEndDrag(PointerEventData eventData)
    {
        // Skipped outside the deck screen or while the large-card animation is unfinished;
        // isCanDrag is not checked here.
        if (!(CardControl.isInDeckFace) || !isShowTweenFinsh)
            return;
        // Hides every drag view before deciding the outcome, so the views disappear even when
        // cardInfo is null.
        isCanDrag = false;
        CardTrans.gameObject.SetActive(false);
        GlassMask.SetActive(false);
        CardControl.Instance.isDeckInfoScroll = false;
        CardInDeckTrans.gameObject.SetActive(false);
        if (cardInfo != null)
        {
            // Decision: a card dragged from the collection and dropped right of xPos is added
            // while the deck holds fewer than 30 cards, and a "deck full" message is shown at
            // exactly 30. A card dragged from the deck is removed by ID when it is dropped at or
            // left of xPos, or beyond 92% of the screen width (1766.4 px on a 1920-wide screen).
            // Every other drop refreshes the deck and card lists.
            if (transform.position.x > xPos && !isDragFromDeck)
            {
                if (CardControl.Instance.currentDeckNum < 30)
                    CardControl.Instance.SelectCardOnClick(cardInfo);
                else if (CardControl.Instance.currentDeckNum == 30)
                {
                    MessageBox.ShowMessage("提示", "套牌张数已满", MessageBoxButtonChoice.Ok);
                }
            }
            else if ((transform.position.x <= xPos || transform.position.x > Screen.width * 0.92f) && isDragFromDeck)
            {
                CardControl.Instance.RemoveCardFromDeck(cardInfo.dCardInfo.ID);
            }
            else
            {
                CardControl.Instance.RefreshDeckInfo();
                CardControl.Instance.RefreshCardAll();
            }
        }
    }
    /// <summary>
    /// 卡牌开始拖动
    /// </summary>
    /// <param name="eventData"></param>
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!(CardControl.isInDeckFace) || !isShowTweenFinsh||GlassMask.activeInHierarchy)
            return;
        // Resets the 1.8× scale set by OnPressCard so the dragged card appears at normal size.
        CardTrans.localScale = Vector3.one;
        transform.position = Input.mousePosition;
        CardTrans.position = Input.mousePosition;
        CardInDeckTrans.position = Input.mousePosition;
    }
    /// <summary>
    /// 长按卡牌
    /// </summary>
    /// <param name="card"></param>
    /// <param name="position"></param>
    /// <param name="b"></param>
    public void OnPressCard(CardInfo card, Vector3 position, bool b = false)
    {
        // With b true and no animation running, the large card is filled and shown once per press;
        // isPressing makes repeated calls do nothing until a call with b false hides it and resets
        // the flag.
        if (b && isShowTweenFinsh)
        {
            if (!isPressing)
            {
                cardInfo = card;
                InfoText.text = System.Text.RegularExpressions.Regex.Unescape(cardInfo.dCardInfo.描述);
                NameText.text = cardInfo.dCardInfo.Name;
                Icon.sprite = CustomResources.GetSpriteByName(cardInfo.dCardInfo.图片精灵); 
                Icon.SetNativeSize();
                // Moves the image's pivot to the sprite's own pivot in normalized form. A 200×100
                // sprite with its pivot at (100, 25) gives (0.5, 0.25), and the zero anchored
                // position then places that point on the anchor.
                Icon.rectTransform.pivot = new Vector2(Icon.sprite.pivot.x / Icon.sprite.rect.size.x, Icon.sprite.pivot.y / Icon.sprite.rect.size.y);
                Icon.rectTransform.anchoredPosition = Vector2.zero;
                RarityIcon.sprite = CustomResources.GetSpriteByName("card_img_rank" + (int)cardInfo.dCardInfo.稀有度);
                // The name is the literal "card_bg_0" followed by the race number, so race 2 gives
                // "card_bg_02" and race 12 gives "card_bg_012".
                RaceBg.sprite = CustomResources.GetSpriteByName("card_bg_0" + (int)cardInfo.dCardInfo.种族);
                RaceDescIcon.sprite = CustomResources.GetSpriteByName("dm_race_img" + (int)cardInfo.dCardInfo.种族);
                RaceIcon.sprite = CustomResources.GetSpriteByName("btn_race_img" + (int)cardInfo.dCardInfo.种族 + "_L");
                RaceDescIcon.SetNativeSize();
                CostText.text = cardInfo.dCardInfo.Cost + "";
                //法术爪子图标隐藏
                if (cardInfo.dCardInfo.类型 == 卡牌类型.单位)
                {
                    ATKNumText.enabled = true;
                    HPNumText.enabled = true;
                    AttackIcon.enabled = true;
                    LifeIcon.enabled = true;
                    ATKNumText.text = cardInfo.攻击 + "";
                    HPNumText.text = cardInfo.生命 + "";
                }
                else
                {
                    ATKNumText.enabled = false;
                    HPNumText.enabled = false;
                    AttackIcon.enabled = false;
                    LifeIcon.enabled = false;
                }
                // Shows the preview at 1.8× scale at the position saved in Awake.
                CardTrans.localScale = new Vector3(1.8f, 1.8f, 1f);
                CardTrans.position = mCardPos;
                CardTrans.gameObject.SetActive(true);
                isPressing = true;
            }
        }
        else
        {
            CardTrans.localScale = Vector3.one;
            CardTrans.gameObject.SetActive(false);
            GlassMask.SetActive(false);
            isPressing = false;
        }

    }

    /// <summary>
    /// 直接刷新卡牌
    /// </summary>
    /// <param name="card"></param>
    public void Refresh(CardInfo card)
    {
        // Fills both the strip and the large card in one pass, without changing visibility or
        // isPressing.
        cardInfo = card;
        CardNameText.text = cardInfo.dCardInfo.Name;
        CardCostText.text = cardInfo.dCardInfo.Cost + "";
        CardIcon.sprite = CustomResources.GetSpriteByName(cardInfo.dCardInfo.图片精灵);
        CardIcon.SetNativeSize();
        CardIcon.transform.localPosition = new Vector2(cardInfo.dCardInfo.长条插画偏移X, cardInfo.dCardInfo.长条插画偏移Y);
        LongImage.sprite = CustomResources.GetSpriteByName("dm_btn_race" + (int)cardInfo.dCardInfo.种族);
        InfoText.text = System.Text.RegularExpressions.Regex.Unescape(cardInfo.dCardInfo.描述);
        NameText.text = cardInfo.dCardInfo.Name;
        Icon.sprite = CustomResources.GetSpriteByName(cardInfo.dCardInfo.图片精灵); 
        Icon.SetNativeSize();
        RarityIcon.sprite = CustomResources.GetSpriteByName("card_img_rank" + (int)cardInfo.dCardInfo.稀有度);
        RaceBg.sprite = CustomResources.GetSpriteByName("card_bg_0" + (int)cardInfo.dCardInfo.种族);
        RaceDescIcon.sprite = CustomResources.GetSpriteByName("dm_race_img" + (int)cardInfo.dCardInfo.种族);
        RaceIcon.sprite = CustomResources.GetSpriteByName("btn_race_img" + (int)cardInfo.dCardInfo.种族 + "_L");
        RaceDescIcon.SetNativeSize();

        Icon.rectTransform.pivot = new Vector2(Icon.sprite.pivot.x / Icon.sprite.rect.size.x, Icon.sprite.pivot.y / Icon.sprite.rect.size.y);
        Icon.rectTransform.anchoredPosition = Vector2.zero;
        CostText.text = cardInfo.dCardInfo.Cost + "";
        if (cardInfo.dCardInfo.类型 == 卡牌类型.单位)
        {
            ATKNumText.enabled = true;
            HPNumText.enabled = true;
            AttackIcon.enabled = true;
            LifeIcon.enabled = true;
            ATKNumText.text = cardInfo.攻击 + "";
            HPNumText.text = cardInfo.生命 + "";
        }
        else
        {
            ATKNumText.enabled = false;
            HPNumText.enabled = false;
            AttackIcon.enabled = false;
            LifeIcon.enabled = false;
        }
    }
    void OnApplicationFocus()
    {
        // isOnFous flips on each call, so the first call only sets the flag. On every later call
        // where the flag is still true and the large card is visible, the drag is finished through
        // OnEndDrag with the event data from the last OnDrag.
        if (isOnFous && CardTrans.gameObject.activeInHierarchy)
            OnEndDrag(mEventData);
        isOnFous = !isOnFous;
    }
}
