/*
 * Shows one row of the deck list and decides, for each drag, whether to scroll the list or pull
 * the card out. Awake finds the child widgets and Refresh paints them from cardInfo. A drag that
 * starts mostly vertical while isCanDragVertical is set goes to the ScrollRect on DeckGroup. Other
 * drags go to MoveCardInfo.Instance, and a row with a single copy is also lifted onto
 * CardControl.Instance to follow the pointer. Holding the pointer past a short delay reports a
 * press to MoveCardInfo on each frame until release or exit.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

public class CardInDeck : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
   public  static bool isCanDragVertical =false;//让外部卡牌可以进行纵向拖拽
    public CardInfo cardInfo;
    public Text CardNameText;
    public Text CardNumText;
    public Text CardCostText;
    public Image CardIcon;
    public Image CardLongImage;

    public int CardNum;
    public string ImageName;
    public int CardIndex;

    float cardImageLength;
    bool isDragOutDeck;
    bool isOutOfDeck;
    public VerticalLayoutGroup DeckGroup;

    public bool isPointDown;
    /// <summary>
    /// Screen-space x threshold copied from CardControl.Instance.xdistance in Start; a lifted
    /// single card hides its image and texts while it is at or left of it.
    /// </summary>
    float xPos;
    public bool isSingleCard;
    bool isPress;
    float pressTime;
    Vector3 pressCardPos;
    public bool isDragVertical = false;//是否是拖拽
    public static bool isDragRight = false;

    ScrollRect scrollView;

    Image selectIcon;
    TweenScale selectTweenScale;

    void Awake()
    {
        CardLongImage = transform.FindChild("CardInDeck").GetComponent<Image>();

        Transform tempChild = CardLongImage.transform;
        CardIcon = tempChild.FindChild("CardMask/CardIcon").GetComponent<Image>();
        CardCostText = tempChild.FindChild("CardCost").GetComponent<Text>();
        CardNameText = tempChild.FindChild("CardName").GetComponent<Text>();
        CardNumText = tempChild.FindChild("CardNum").GetComponent<Text>();
        selectIcon = tempChild.FindChild("CardSelect").GetComponent<Image>();
        selectTweenScale = selectIcon.GetComponent<TweenScale>();
    }
	// Use this for initialization
	void Start () {
        selectIcon.enabled = false;
        // The ScrollRect must be on the same GameObject as DeckGroup; otherwise scrollView stays
        // null for the vertical-drag branches.
        scrollView = DeckGroup.transform.GetComponent<ScrollRect>();
        cardImageLength = GetComponent<RectTransform>().sizeDelta.x;
        xPos = CardControl.Instance.xdistance;
	}


    public void Refresh()
    {
        // White and common names are plain; the other rarities are coloured.
        switch (cardInfo.dCardInfo.稀有度)
        {
            case 卡牌稀有度.白:
            case 卡牌稀有度.普通:
                CardNameText.text = cardInfo.dCardInfo.Name;
                break;
            case 卡牌稀有度.稀有:
                CardNameText.text = "<color=#12B5E8FF>" + cardInfo.dCardInfo.Name + "</color>";
                break;
            case 卡牌稀有度.史诗:
                CardNameText.text = "<color=#A64BDFFF>" + cardInfo.dCardInfo.Name + "</color>";
                break;
            case 卡牌稀有度.传说:
                CardNameText.text = "<color=#F98B00FF>" + cardInfo.dCardInfo.Name + "</color>";
                break;
        }
        CardNumText.text = "x" + cardInfo.CardNum;
        CardCostText.text = cardInfo.dCardInfo.Cost + "";
        CardIcon.sprite = CustomResources.GetSpriteByName(cardInfo.dCardInfo.图片精灵);
        CardIcon.SetNativeSize();
        CardIcon.transform.localPosition = new Vector2(cardInfo.dCardInfo.长条插画偏移X, cardInfo.dCardInfo.长条插画偏移Y);
        // The sprite name is a fixed prefix plus the numeric value of the 种族 enum, so each value
        // needs a sprite named to match.
        CardLongImage.sprite = CustomResources.GetSpriteByName("dm_btn_race" + (int)cardInfo.dCardInfo.种族);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (isDragVertical)
        {
            scrollView.OnDrag(eventData);
            return;
        }
        if (isSingleCard)
        {
            // Tests the position from the previous frame, before the move to the pointer below, so
            // hiding and showing lag the pointer by one frame.
            if (transform.position.x > xPos)
            {
                CardLongImage.enabled = true;
                CardNameText.enabled = true;
                CardNumText.enabled = true;
                CardCostText.enabled = true;
            }
            else
            {
                CardLongImage.enabled = false;
                CardNameText.enabled = false;
                CardNumText.enabled = false;
                CardCostText.enabled = false;
            }

            transform.position = Input.mousePosition;
        }
        isOutOfDeck = true;
        MoveCardInfo.Instance.OnDrag(eventData);
    }


    public void OnBeginDrag(PointerEventData eventData)
    {
        // Ratio of vertical to horizontal movement in the first drag delta: (2, 5) gives 2.5 and
        // counts as vertical, while (5, 2) gives 0.4 and does not. A zero x gives infinity, which
        // counts as vertical; a zero delta gives NaN, which fails the test.
        float tag = Mathf.Abs(eventData.delta.y / eventData.delta.x);
        if (isCanDragVertical && tag > 1)
        {
            isDragVertical = true;
            scrollView.OnBeginDrag(eventData);
            return;
        }
        if (cardInfo != null && MoveCardInfo.Instance!=null)
        {
            MoveCardInfo.Instance.isCanDrag = true;
            // A lone copy drags the row itself: it moves under CardControl, is registered as
            // mDargCard and mCacheCardInDeck, and is drawn last so it sits above its siblings.
            // With more copies the row stays put and only shows one fewer, e.g. 3 copies display
            // x2 while MoveCardInfo carries the third.
            if (cardInfo.CardNum == 1)
            {
              
                isSingleCard = true;
                transform.SetParent(CardControl.Instance.transform);
                CardControl.Instance.mDargCard=this;
                transform.position = Input.mousePosition;
                MoveCardInfo.Instance.isSingleCard = true;
                MoveCardInfo.Instance.mCacheCardInDeck = this;
                transform.SetAsLastSibling();
            }
            else
            {
                CardNumText.text = ("<size=40>x</size>" + (cardInfo.CardNum - 1)).Trim();
                 
                MoveCardInfo.Instance.isSingleCard = false;
                isSingleCard = false;
            }
            MoveCardInfo.Instance.isDragFromDeck = true;
            MoveCardInfo.Instance.cardInfo = cardInfo;
            MoveCardInfo.Instance.Refresh(cardInfo);
            MoveCardInfo.Instance.DradDeck(transform.position);
        }
    }


    public void OnEndDrag(PointerEventData eventData)
    {
        isDragRight = false;
        if (isDragVertical)
        {
            scrollView.OnEndDrag(eventData);
            isDragVertical = false;
            return;
        }
        if (isOutOfDeck && !isDragOutDeck)
        {
            CardLongImage.enabled = true;
            CardNameText.enabled = true;
            CardNumText.enabled = true;
            CardCostText.enabled = true;
        }
        // Always returns the row to DeckGroup, which undoes the lift of a single copy; a
        // multi-copy row is then deactivated.
        transform.SetParent(DeckGroup.transform);

        if (!isSingleCard)
        {
            transform.gameObject.SetActive(false);
        }
        MoveCardInfo.Instance.OnEndDrag(eventData);
        // Resets the hold timer so that a press which became a drag does not count as a long press
        // at once; isPress stays as the pointer handlers left it.
        pressTime = 0;
    }

    // Update is called once per frame
    void Update()
    {

        if (isPress)
        {
            pressTime += Time.deltaTime;
        }

        // Past 0.15 seconds, OnPress(true) runs every frame, not once, until pointer up or exit
        // clears pressTime.
        if (pressTime > 0.15f)
        {
            OnPress(true);
        }

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isPress = true;

    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPress = false;
        pressTime = 0;
        OnPress(false);
    }

    /// <summary>
    /// The highlight follows isPress, not b; b only goes to MoveCardInfo.OnPressCard, together with
    /// a point 360 units left of the row.
    /// </summary>
    public void OnPress(bool b = false)
    {
        if (isPress)
        {
            selectIcon.enabled = true;
        }
        else
        {
            selectIcon.enabled = false;
        }
        pressCardPos = new Vector3(transform.position.x - 360, transform.position.y);
        MoveCardInfo.Instance.OnPressCard(cardInfo, pressCardPos, b);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isPress = false;
        pressTime = 0f;
        OnPress(false);

    }

    public void ShowDeckOnline()
    {
        StartCoroutine("ShowOnline");
    }

    /// <summary>
    /// Waits 0.2 seconds, replays the highlight's scale tween from its start, and keeps the icon
    /// shown for 2 seconds.
    /// </summary>
    IEnumerator ShowOnline()
    {
        yield return new WaitForSeconds(0.2f);
        selectTweenScale.ResetToBeginning();
        selectTweenScale.enabled = true;
        selectTweenScale.PlayForward();
        selectIcon.enabled = true;
        yield return new WaitForSeconds(2f);
        selectIcon.enabled = false;
    }
}
