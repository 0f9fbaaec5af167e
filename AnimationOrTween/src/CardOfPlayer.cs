/*
 * Shows one card of the player's collection and controls whether it may be dragged into a deck.
 * Refresh fills the card face from cardInfo and sets isRaceLimit and isNumLimit, which mask the
 * card. The drag methods take BaseEventData and forward to MoveCardInfo.Instance only while
 * CardControl.isInDeckFace is true and neither limit is set. Clicking plays an enlarge tween, and
 * Update shrinks the card again on the next mouse press or touch. Clicking or dragging a card that
 * is still in Player.玩家数据.新卡列表 hides its marker and sends C2S_查看新卡牌 with its ID.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ixlabex;
using System.Collections.Generic;
using Svr;
using System.Text.RegularExpressions;

/*
 *挂载在牌库卡片上的方法
 */
public class CardOfPlayer : CardBase
{
    Button CardBtn;
    RectTransform CardBtnRect;
    GameObject CardMask;
    GameObject NewCardBg;
    GameObject RaceMask;
    GameObject NumMask;

    public bool isRaceLimit;
    public bool isNumLimit;
    /// <summary>
    /// True only after the enlarge tween has had time to finish; Update reads it to decide when a
    /// press should shrink the card, and ClickCard reads it to avoid enlarging twice.
    /// </summary>
    bool isBigCard;

    TweenScale cardTweenScale;
    private Transform FrameTrans;

    void Awake()
    {
        OnAwake();
        FrameTrans = this.transform.FindChild("Bg");
        cardTweenScale = FrameTrans.GetComponent<TweenScale>();

        CardBtn = FrameTrans.FindChild("DragArea").GetComponent<Button>();
        CountText = ((RectTransform)transform.FindChild("NumBg/Num")).GetComponent<Text>();
        CardMask = FrameTrans.FindChild("CardMask").gameObject;
        CardMask.SetActive(false);
        NewCardBg = FrameTrans.FindChild("NewCardBg").gameObject;
        RaceMask = CardMask.transform.FindChild("RaceMask").gameObject;
        NumMask = CardMask.transform.FindChild("NumMask").gameObject;

        // This length also sets both coroutine waits below, which come to 0.18 seconds each.
        cardTweenScale.duration = 0.08f;

        CardBtnRect = CardBtn.transform.GetComponent<RectTransform>();

    }

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    void Start()
    {
        NewCardBg.SetActive(false);
        // The GameObject name must parse as an integer, or int.Parse throws; names of 3 and above
        // push the drag button down to y = -94, so "4" moves it and "2" does not.
        if (int.Parse(this.gameObject.name) >= 3)
        {
            CardBtnRect.anchoredPosition = new Vector2(CardBtnRect.anchoredPosition.x, -94);
        }
        CardBtn.onClick.AddListener(ClickCard);

    }

    public void ClickCard()
    {
        if (NewCardBg.activeInHierarchy)
        {
            NewCardBg.SetActive(false);
        }
        if (!isBigCard)
        {
            StartCoroutine(playTweenScale());
        }
        if (Player.玩家数据.新卡列表.Contains(cardInfo.dCardInfo.ID))
        {
            消息_查看新套牌 msg = new 消息_查看新套牌(cardInfo.dCardInfo.ID);
            Network.Instance.Client.SendMsg(MsgType.C2S_查看新卡牌, msg);//移除NewCard标志
        }
    }
    /// <summary>
    /// 进行刷新
    /// List<int> RaceList = null   卡包的种族限制
    /// int MaxNum = 0
    /// </summary>
    public void Refresh(List<int> RaceList = null, int MaxNum = 0)
    {
        if (CardControl.Instance != null)
        {
            // Race limits apply only when exactly two races are given; a null or differently sized
            // list clears the limit and hides the mask.
            if (RaceList != null && RaceList.Count == 2)//种族限制
            {
                if (!RaceList.Contains((int)cardInfo.dCardInfo.种族))//不包含
                {
                    isRaceLimit = true;
                    if (RaceMask != null)
                    {
                        CardMask.SetActive(true);
                        RaceMask.SetActive(true);
                        NumMask.SetActive(false);
                    }
                }
                else
                {
                    isRaceLimit = false;
                    if (NumMask != null)
                    {
                        CardMask.SetActive(false);
                    }
                }
            }
            else
            {
                isRaceLimit = false;
                CardMask.SetActive(false);
            }
            // Runs after the race check and can override its masks: with CardNum 0 the number mask
            // replaces the race mask, while isRaceLimit keeps the value set above. A card with
            // CardNum of 1 or more never has isNumLimit.
            if (cardInfo.CardNum < 2)
            {
                if (cardInfo.CardNum < 1)
                {
                    CardMask.SetActive(true);
                    RaceMask.SetActive(false);
                    NumMask.SetActive(true);
                    isNumLimit = true;
                }
                else
                {
                    NumMask.SetActive(false);
                    isNumLimit = false;
                }
            }
            else
            {
                NumMask.SetActive(false);
                isNumLimit = false;
            }
            // For example, CardNum 3 and hasNum 4 show "3/4"; at zero copies the 0 is drawn in
            // red.
            if (isNumLimit)
            {
                CountText.text = "<color=#e60012>0</color>/" + cardInfo.hasNum;
            }
            else
            {
                CountText.text = cardInfo.CardNum + "/" + cardInfo.hasNum;
            }
            CostText.text = cardInfo.dCardInfo.Cost + "";
            //攻血信息
            if (cardInfo.dCardInfo.类型 == 卡牌类型.辅助)
            {
                ATKNumText.enabled = false;
                HPNumText.enabled = false;
                AttackIcon.enabled = false;
                LifeIcon.enabled = false;
            }
            else
            {
                ATKNumText.enabled = true;
                HPNumText.enabled = true;
                AttackIcon.enabled = true;
                LifeIcon.enabled = true;
                ATKNumText.text = cardInfo.攻击 + "";
                HPNumText.text = cardInfo.生命 + "";
            }
            // Regex.Unescape turns escape sequences stored in the description, such as \n, into
            // real characters.
            InfoText.text = Regex.Unescape(cardInfo.dCardInfo.描述);
            NameText.text = cardInfo.dCardInfo.Name;
            Icon.sprite = CustomResources.GetSpriteByName(cardInfo.dCardInfo.图片精灵);
            Icon.SetNativeSize();
            // Converts the sprite's pivot from pixels to a 0–1 fraction of its rect, e.g. pivot
            // (50, 100) in a 100×200 rect gives (0.5, 0.5). Setting the anchored position to zero
            // below then places the art by its own pivot point.
            Icon.rectTransform.pivot = new Vector2(Icon.sprite.pivot.x / Icon.sprite.rect.size.x, Icon.sprite.pivot.y / Icon.sprite.rect.size.y);
            Icon.rectTransform.anchoredPosition = Vector2.zero;
            // These sprite names append the numeric value of the 稀有度 or 种族 enum, so each value
            // needs matching sprites.
            RarityIcon.sprite = CustomResources.GetSpriteByName("card_img_rank" + (int)cardInfo.dCardInfo.稀有度);
            RaceBg.sprite = CustomResources.GetSpriteByName("card_bg_0" + (int)cardInfo.dCardInfo.种族);
            RaceDescIcon.sprite = CustomResources.GetSpriteByName("dm_race_img" + (int)cardInfo.dCardInfo.种族);
            RaceIcon.sprite = CustomResources.GetSpriteByName("btn_race_img" + (int)cardInfo.dCardInfo.种族 + "_L");

            RaceDescIcon.SetNativeSize();

            if (Player.玩家数据.新卡列表.Contains(cardInfo.dCardInfo.ID))
            {
                NewCardBg.SetActive(true);
            }
            else
            {
                NewCardBg.SetActive(false);
            }


        }
    }

    public void OnDrag(BaseEventData eventData)
    {
        PointerEventData newEventDate = eventData as PointerEventData;
        if (CardControl.isInDeckFace && !isRaceLimit && !isNumLimit)
        { 
            MoveCardInfo.Instance.OnDrag(newEventDate);
        }

    }

    public void OnBeginDrag()
    {
        // Any drag drops the enlarged state at once, without the reverse tween.
        isBigCard = false;
        FrameTrans.localScale = Vector3.one;
        if (NewCardBg.activeInHierarchy)
        {
            NewCardBg.SetActive(false);
        }
        MoveCardInfo.Instance.isCanDrag = true;
        if (Player.玩家数据.新卡列表.Contains(cardInfo.dCardInfo.ID))
        {
            消息_查看新套牌 msg = new 消息_查看新套牌(cardInfo.dCardInfo.ID);
            Network.Instance.Client.SendMsg(MsgType.C2S_查看新卡牌, msg);//移除NewCard标志
        }
        // A race-limited card still plays CardControl's warning and is then refused by the check
        // below; a number-limited card stops here.
        if (isRaceLimit)
        {
            CardControl.Instance.PlayRaceLimitTweenColor();
        }
        if (isNumLimit)
        {
            return;
        }
        //设置可拖拽的状态
        if (CardControl.isInDeckFace && !isRaceLimit && !isNumLimit)
        { 
            MoveCardInfo.Instance.DragCard(transform.position);
            MoveCardInfo.Instance.isDragFromDeck = false;
            MoveCardInfo.Instance.isSingleCard = false;
            if (cardInfo != null)
            {
                MoveCardInfo.Instance.Refresh(cardInfo);
                // Shows one fewer copy while MoveCardInfo carries one; nothing here puts the
                // number back, so a later Refresh has to.
                CountText.text = (cardInfo.CardNum - 1) + "/" + cardInfo.hasNum;
            }
        }

    }
    public void OnEndDrag(BaseEventData eventData)
    {
        if (CardControl.isInDeckFace && !isRaceLimit && !isNumLimit)
        {
            PointerEventData newEventDate = eventData as PointerEventData;
            MoveCardInfo.Instance.OnEndDrag(newEventDate);
        }
    }

    IEnumerator playTweenScale()
    {
        cardTweenScale.enabled = true;
        cardTweenScale.ResetToBeginning();
        cardTweenScale.PlayForward();
        // The flag is set only after the tween plus 0.1 seconds, so a press that arrives while the
        // card is growing does not start the shrink.
        yield return new WaitForSeconds(cardTweenScale.duration + 0.1f);
        isBigCard = true;
    }

    IEnumerator playTweenOver()
    {
        yield return new WaitForSeconds(cardTweenScale.duration + 0.1f);
        isBigCard = false;
    }

    void Update()
    {
        // Any left mouse press, or any frame with a touch anywhere on screen, shrinks an enlarged
        // card, not only presses on this card.
        if (Input.GetMouseButtonDown(0) || Input.touchCount > 0)
        {
            if (isBigCard)
            {
                cardTweenScale.PlayReverse();
                StartCoroutine("playTweenOver");
            }
        }
    }
}
