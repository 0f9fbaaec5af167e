/*
 * Drives one hand card's on-screen behaviour in battle: Start wires pointer events from the card
 * and its deploy marker, and Update polls the pointer every frame through dragmove to move the
 * card, unit sprite or marker while a drag is active. 初始化 must run before any event or Update,
 * because nearly every method reads Sys and playerIndex. 更新卡牌 binds the card data and resets the
 * visuals, and 显示出卡牌 and 隐藏卡牌 start coroutines that animate the layout width and Body position.
 * The static carddraging flag is shared by every hand card.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 挂载在手牌上的组件
/// </summary>
public class BattleUI_HandCard : MonoBehaviour
{
    public Image pic;
    public Text Cost;
    public Image boarder;
    public EventTrigger et;
    public GameObject Body;
    public LayoutElement le;
    [HideInInspector] public dCard Cardmod;

    BattleUI_Sys Sys;
    /// <summary>
    /// Resting local position of Body that every animation and cancel returns to; Start sets it to
    /// zero.
    /// </summary>
    [HideInInspector] public Vector3 stpos;
    public EventTrigger 部署标记et;
    Color 底色;
    Color 边色;
    /// <summary>
    /// cardwidth holds the full layout width captured in 初始化, which the show and hide animations
    /// grow from or shrink to.
    /// </summary>
    float cardwidth, Ysc = 240;
    bool 悬停; //是否正在悬浮
    float DragTime;
    public GameObject 取消提示;
    public SpriteRenderer 单位精灵;//关于拖动卡牌的图片
    /// <summary>
    /// Static, so it is one flag for every hand card: true from 拖动卡牌 until CancelDrag.
    /// </summary>
    public static bool carddraging;
    Vector3 和触摸点差距;
    int playerIndex;
    public Animator 弃牌动画;
    bool 悬停于格子;
    public GameObject ShowEffect;

    /// <summary>
    /// Backing field for 已部署; non-null means this card is already placed on that cell.
    /// </summary>
    BattleCell isused;
    [HideInInspector]
    public 卡牌UI状态 状态;
    public GameObject 部署标记UI;
    public Image 部署标记Icon;
    public Color 普通卡框, 稀有卡框, 史诗卡框, 传说卡框;
    public Color 普通卡框边, 稀有卡框边, 史诗卡框边, 传说卡框边;
    internal BattleCell 部署格;
    internal int CARDGUID;
    internal bool 烧卡悬停中;
    public Image bg;
    public 手牌 Card;


    void Start()
    {
        // Pointer down, pointer up and the three drag events go to both the card and the deploy
        // marker, so a deployed card can be grabbed again by its marker; click goes only to the
        // card. Each TriggerEvent instance is shared by the two entries that use it.
        EventTrigger.TriggerEvent enter = new EventTrigger.TriggerEvent();
        enter.AddListener(click);
        et.triggers.Add(new EventTrigger.Entry() { eventID = EventTriggerType.PointerClick, callback = enter });

        enter = new EventTrigger.TriggerEvent();
        enter.AddListener(Down);
        et.triggers.Add(new EventTrigger.Entry(){eventID = EventTriggerType.PointerDown, callback = enter});
        if (部署标记et != null)
            部署标记et.triggers.Add(new EventTrigger.Entry() { eventID = EventTriggerType.PointerDown, callback = enter });
        enter = new EventTrigger.TriggerEvent();
        enter.AddListener(up);
        et.triggers.Add(new EventTrigger.Entry() { eventID = EventTriggerType.PointerUp, callback = enter });
        if (部署标记et != null)
            部署标记et.triggers.Add(new EventTrigger.Entry() { eventID = EventTriggerType.PointerUp, callback = enter });

        enter = new EventTrigger.TriggerEvent();
        enter.AddListener(BeginDragIcon);
        et.triggers.Add(new EventTrigger.Entry() { eventID = EventTriggerType.BeginDrag, callback = enter });
        if (部署标记et != null)
            部署标记et.triggers.Add(new EventTrigger.Entry() { eventID = EventTriggerType.BeginDrag, callback = enter });
        enter = new EventTrigger.TriggerEvent();
        enter.AddListener(Drag);
        et.triggers.Add(new EventTrigger.Entry() { eventID = EventTriggerType.Drag, callback = enter });
        if (部署标记et != null)
            部署标记et.triggers.Add(new EventTrigger.Entry() { eventID = EventTriggerType.Drag, callback = enter });
        enter = new EventTrigger.TriggerEvent();
        enter.AddListener(EndDrag);
        et.triggers.Add(new EventTrigger.Entry() { eventID = EventTriggerType.EndDrag, callback = enter });
        if (部署标记et != null)
            部署标记et.triggers.Add(new EventTrigger.Entry() { eventID = EventTriggerType.EndDrag, callback = enter });

        if (部署标记UI != null)
        {
            部署标记UI.transform.localScale = Vector3.one * 1.2f;
        }


        stpos = Vector3.zero;
    }
    void up(BaseEventData arg0)
    {
        // Releasing during a drag commits it: Sys gets the card for deployment, its current card
        // is cleared, and the drag visuals are reset. The tip is closed whether or not a drag was
        // active.
        if (状态 == 卡牌UI状态.拖动中)
        {
            Sys.拖拽部署卡牌(this);
            Sys.使用卡牌(null);
            CancelDrag();
        }
        取消查看卡牌();
    }
    /// <summary>
    /// 取消鼠标悬浮于手牌上，send给表现框用
    /// </summary>
    void 取消查看卡牌()
    {
        if (悬停)
        {
            悬停 = false;
            Sys.CloseCardTip();
        }
    }
    void Down(BaseEventData arg0)
    {
        // The tip opens only in the deployment or target-selection phase, and for another player's
        // card only after 洞察 is set by 延迟暴露.
        if (Sys.State.当前阶段 != 游戏阶段.部署阶段 && Sys.State.当前阶段 != 游戏阶段.目标选择) return;

        if ((!洞察 && Sys.本机玩家编号 != playerIndex)) return;
        Sys.ShowCardTip(Cardmod, Vector3.zero, null);
        悬停 = true;
    }
    void EndDrag(BaseEventData arg0)
    {
        if (状态 != 卡牌UI状态.拖动中) return;
        Sys.拖拽部署卡牌(this);
        Sys.使用卡牌(null);
        CancelDrag();
    }
    /// <summary>
    /// 取消卡牌使用状态
    /// </summary>
    void CancelDrag()
    {
        carddraging = false;
        Sys.提示燃烧卡牌(false);
        Body.transform.localPosition = stpos;
        Body.transform.localScale = Vector3.one;
        // The marker icon stays clickable only when the card is deployed, matching the rule in the
        // 已部署 setter.
        部署标记Icon.raycastTarget = isused == null ? false : true;
        切换悬停格子状态(false);
        单位精灵.enabled = false;
        烧卡悬停中 = false;
        取消提示.SetActive(false);
        // An undeployed card's marker is put back under this card and hidden. A deployed card's
        // marker is left where it is.
        if (!已部署)
        {
            部署标记UI.transform.SetParent(transform);
            部署标记UI.transform.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// Empty on purpose: movement is polled each frame in dragmove instead.
    /// </summary>
    void Drag(BaseEventData arg0)
    {
    }
    void dragmove()
    {
        if (状态 != 卡牌UI状态.拖动中)
            return;

        // Once the pointer is no longer held (no touches on mobile, left button up elsewhere), the
        // sprite and marker are hidden, but the drag state stays until up or EndDrag cancels it.
        if ((Application.isMobilePlatform&&Input.touchCount == 0)|| (!Application.isMobilePlatform && !Input.GetMouseButton(0)))
        {
            单位精灵.enabled = false;
            部署标记UI.transform.localScale = Vector3.zero;
            return;
        }
        if (Cardmod.类型 == 卡牌类型.单位)
        {
            if (烧卡悬停中)
            {
                // Over the burn area the unit sprite is parked far off screen and the card is
                // drawn at half size.
                单位精灵.transform.position = Vector3.down * 99999;
                Body.transform.localScale = Vector3.one * 0.5f;
                return;
            }
            // The pointer is turned into a world point, then pushed 50 units along +Z so it sits
            // in front of the camera plane.
            Vector3 p = Sys.Cam.ScreenToWorldPoint(Input.mousePosition)+ Vector3.forward * 50;
            // Screen y counts from the bottom, so this is the upper 70% of the screen. For
            // example, on a 1080-pixel-high screen a pointer at y = 400 is above 324 and shows the
            // unit sprite, while y = 200 keeps the card body under the pointer.
            if (Input.mousePosition.y > Screen.height * 0.3f)//上方区块
            {
                单位精灵.transform.position = p;
                // The sprite is hidden while the pointer is over a cell, where other code shows
                // the placement.
                单位精灵.enabled = !烧卡悬停中&& !悬停于格子;
                Body.transform.localScale = Vector3.zero;
                取消查看卡牌();
            }
            else//下方区块
            {
                Body.transform.position = p;
                Body.transform.localScale = Vector3.one;
                单位精灵.enabled = false;
            }
        }
        else
        {
            // Non-unit cards have no unit sprite; the deploy marker follows the pointer in the
            // upper area instead.
            if (烧卡悬停中)
            {
                部署标记UI.transform.localScale = Vector3.zero;
                Body.transform.localScale = Vector3.one * 0.5f;
                return;
            }
            Body.transform.localScale = Vector3.zero;
            if (!悬停于格子)
            {
                Vector3 p = Sys.Cam.ScreenToWorldPoint(Input.mousePosition) + Vector3.forward * 50;
                if (Input.mousePosition.y > Screen.height * 0.3f)//上方区块
                {
                    取消查看卡牌();
                    Body.transform.localScale = Vector3.zero;
                    部署标记UI.transform.localScale = Vector3.one * 1.2f;
                    部署标记UI.transform.position = Sys.Cam.ScreenToWorldPoint(Input.mousePosition) + Vector3.forward * 50;
                }
                else
                {
                    部署标记UI.transform.localScale = Vector3.zero;
                    Body.transform.localScale = Vector3.one;
                    Body.transform.position = p;
                }
            }
            else
            {
                Body.transform.localScale = Vector3.zero;
            }
            // The cancel hint shows only when a card that is already deployed is dragged away from
            // every cell.
            取消提示.SetActive(已部署 && 悬停于格子 == false);

        }

    }
    void BeginDragIcon(BaseEventData arg0)
    {
        if(Cardmod== null)
        {
            return;
        }
        拖动卡牌();
    }
    void BeginDrag(BaseEventData arg0)
    {
        if (Cardmod == null)
        {
            return;
        }

        拖动卡牌();
    }
    //开始拖动卡牌
    public void 拖动卡牌()
    {
        // Drags start only in the deployment phase, never during replay, and only for the local
        // player's own cards.
        if (Sys.State.当前阶段 != 游戏阶段.部署阶段) return;

        if (Sys.State.录像回放||Sys.本机玩家编号 != playerIndex)
        {
            return;
        }
        
        carddraging = true;

        Sys.提示燃烧卡牌(true);
        // 使用卡牌(this) marks this card as Sys's current card; up and EndDrag clear it again with
        // null.
        DragTime = 0;
        Sys.使用卡牌(this);
        状态 = 卡牌UI状态.拖动中;
        部署标记Icon.raycastTarget = false;
        切换拖拽图片();
        
        切换悬停格子状态(false);

    }
    public void 初始化(BattleUI_Sys sys,int pindex)
    {
        playerIndex = pindex;
        // Read once here, so any later change to the layout's preferred width is not picked up as
        // the full card width.
        cardwidth = le.preferredWidth;
        Sys = sys;
    }
    public void 隐藏卡牌(BattleState.失去卡牌表现枚举 表现方式=BattleState.失去卡牌表现枚举.正常, float 延迟 = 0)
    {
        switch (表现方式)
        {
            // Instant and normal removal both destroy the card at once, with no animation.
            case BattleState.失去卡牌表现枚举.瞬间:
            case BattleState.失去卡牌表现枚举.正常:
                Destroy(gameObject);
                break;
            case BattleState.失去卡牌表现枚举.放逐:
                if (部署标记UI != null)
                {
                    部署标记UI.transform.localScale = Vector3.zero;
                }
                if (Sys.本机玩家编号 == playerIndex || Sys.State.录像回放)
                {
                    // Exile slides Body down, or down and right for an opponent's card, while the
                    // width shrinks from cardwidth to 5 over 0.4 s. The object is destroyed 0.1 s
                    // after both finish.
                    StartCoroutine(MoveCard(Vector3.down * 300, stpos, 0.4f, 延迟));
                }
                else
                {
                    StartCoroutine(MoveCard(Vector3.down * 300 + Vector3.right * 400, stpos, 0.4f, 延迟));
                }
                StartCoroutine(SCCard(5, cardwidth, 0.4f, 延迟));
                Destroy(gameObject, 0.5f + 延迟);
                break;
            case BattleState.失去卡牌表现枚举.被弃掉:
                if (部署标记UI != null)
                {
                    部署标记UI.transform.localScale = Vector3.zero;
                }
                // Discarding reveals the card first, so the discard animation shows its face, then
                // DesCard destroys it 0.8 s after the animator starts.
                StartCoroutine(延迟暴露());
                StartCoroutine(DesCard(延迟));
                break;
            default:
                break;
        }
    }
    System.Collections.IEnumerator DesCard(float 延迟)
    {
        yield return new WaitForSeconds(延迟);
        弃牌动画.enabled = true;
        yield return new WaitForSeconds(0.8f);
        Destroy(gameObject);
    }
    internal void 切换悬停格子状态(bool v)
    {
        悬停于格子 = v;
    }

    /// <summary>
    /// The start width is applied before the delay, so the slot keeps its size while waiting.
    /// time/tottime falls from 1 to 0, so Lerp(edpos, STpos, t) runs from STpos to edpos. For
    /// example, shrinking from 200 to 5 over 0.4 s gives 5 + 0.75 × 195 = 151.25 after 0.1 s. The
    /// last line snaps to the exact end value.
    /// </summary>
    System.Collections.IEnumerator SCCard(float edpos, float STpos, float time, float delay = 0)
    {
        le.preferredWidth = STpos;
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        float tottime = time;
        while (time > 0)
        {
            time -= Time.deltaTime;
            le.preferredWidth = Mathf.Lerp(edpos, STpos, time / tottime);
            yield return 0;
        }
        le.preferredWidth = edpos;
    }
    /// <summary>
    /// The same countdown as SCCard, but Slerp treats the two positions as vectors from the parent
    /// origin, so the card moves along an arc rather than a straight line.
    /// </summary>
    System.Collections.IEnumerator MoveCard(Vector3 edpos, Vector3 STpos, float time, float delay = 0)
    {
        Body.transform.localPosition = STpos;
        yield return new WaitForSeconds(delay);
        float tottime = time;
        while (time > 0)
        {
            time -= Time.deltaTime;
            Body.transform.localPosition = Vector3.Slerp(edpos, STpos, time / tottime);
            yield return 0;
        }
        Body.transform.localPosition = edpos;
    }

    internal void 显示出卡牌(BattleState.获得卡牌表现枚举 表现方式, float 延迟)
    {
        // A negative delay or the plain add mode skips the animation and snaps to full width at
        // the rest position.
        if (延迟 < 0 || 表现方式 == BattleState.获得卡牌表现枚举.添加 )
        {
            le.preferredWidth = cardwidth;
            Body.transform.localPosition = stpos;
            return;
        }
        // The width grows from 0 to cardwidth while Body flies in: from below-left for the local
        // player or a replay, from above-right for the opponent.
        StartCoroutine(SCCard(cardwidth, 0, 0.4f, 延迟));
        switch (表现方式)
        {
            case BattleState.获得卡牌表现枚举.从牌库获得:
                if (Sys.本机玩家编号 == playerIndex || Sys.State.录像回放)
                {
                    StartCoroutine(MoveCard(stpos, Vector3.down * 300 + Vector3.left * 500, 0.5f, 延迟));
                }
                else
                {
                    StartCoroutine(MoveCard(stpos, Vector3.up * 300 + Vector3.right * 400, 0.5f, 延迟));
                }
                break;
            case BattleState.获得卡牌表现枚举.从场上获得:
                StartCoroutine(showCard(延迟));
                break;
            case BattleState.获得卡牌表现枚举.添加:
                break;
            default:
                break;
        }
    }

    System.Collections.IEnumerator showCard(float 延迟)
    {
        // Body is parked far away during the delay so it never flashes at its slot. It then starts
        // at the card info box's world position, whose local equivalent becomes the start of the
        // 0.5 s move back to stpos.
        Body.transform.position = Vector3.one * 99999;
        if (延迟 > 0)
        {
            yield return new WaitForSeconds(延迟);
        }
        Body.transform.position = Sys.CardInfobox.transform.position;
        Vector3 center = Body.transform.localPosition;
        ShowEffect.SetActive(true);
        StartCoroutine(MoveCard(stpos, center, 0.5f, 0.2f));
    }
    public BattleCell 已部署 //是否已经部署
    {
        get
        {
            return isused;
        }
        // Setting the same cell again does nothing. A change fades the picture to gray, or back to
        // white, over 0.2 s. The border goes to half of 边色; since Color times a float scales all
        // four channels, its alpha is halved too.
        set
        {
            if (isused == value)
                return;
            isused = value;
            pic.CrossFadeColor(isused != null ? Color.gray : Color.white, 0.2f, true, false);
            if(boarder != null)
            boarder.CrossFadeColor(isused != null ? 边色 * 0.5f : 边色, 0.2f, true, false);
            部署标记Icon.raycastTarget = isused != null;
        }
    }

    public void 更新卡牌(手牌 card)
    {
        Card = card;
        Cardmod = card.模板;
        CARDGUID = card.GUID;

        // A card already marked as exposed reveals its extra objects and sets 洞察.
        if (card.暴露 && 被洞察后显示物体 != null)
        {
            StartCoroutine(延迟暴露());
        }

        if (Cardmod != null)
        {
            if (Cardmod.类型 == 卡牌类型.单位)
            {
                pic.sprite = DataDB.UseSprite(Cardmod.图片精灵);
                pic.SetNativeSize();
                var D = Cardmod as dCard_Unit;
                // Without a unit sprite, the picture uses the template's icon scale and offset.
                // With one, it uses the battlefield offset and keeps its current scale.
                if (单位精灵 == null)
                {
                    pic.transform.localScale = Vector3.one * (1 + D.ICON缩放比例);
                    pic.transform.localPosition = new Vector3(D.ICON偏移X, D.ICON偏移Y, 0);
                }
                else
                {
                    pic.transform.localPosition = new Vector3(D.战场卡牌中偏移X, D.战场卡牌中偏移Y, 0);
                }
            }
            else
            {
                pic.sprite = DataDB.UseSprite(Cardmod.图片精灵);
                pic.SetNativeSize();
                var D = Cardmod as dCard_Other;
                if (单位精灵 == null)
                {
                    pic.transform.localScale = Vector3.one * (1 + D.ICON缩放比例);
                    pic.transform.localPosition = new Vector3(D.ICON偏移X, D.ICON偏移Y, 0);
                }
                else
                {
                    pic.transform.localPosition = Vector3.zero;
                }
            }
            if (部署标记Icon != null)
            {
                部署标记Icon.sprite = DataDB.UseSprite(Cardmod.图片精灵);
                部署标记Icon.SetNativeSize();
                部署标记Icon.transform.localScale = Vector3.one * (1 + Cardmod.ICON缩放比例);
                部署标记Icon.transform.localPosition = new Vector3(Cardmod.ICON偏移X, Cardmod.ICON偏移Y, 0);
            }
            Cost.text = Card.实际费用.ToString();
            Body.transform.localPosition = stpos;
            状态 = 卡牌UI状态.正常;
            // Clearing the deployment goes through the setter, so the gray fade is undone only if
            // the card had been deployed.
            已部署 = null;
            if (部署标记UI != null)
            {
                部署标记UI.transform.localScale = Vector3.zero;
            }


            // An unmatched rarity keeps the previous 底色 and 边色.
            switch (Cardmod.稀有度)
            {
                case 卡牌稀有度.普通:
                    边色 = 普通卡框边;
                    底色 = 普通卡框;
                    break;
                case 卡牌稀有度.稀有:
                    边色 = 稀有卡框边;
                    底色 = 稀有卡框;
                    break;
                case 卡牌稀有度.史诗:
                    边色 = 史诗卡框边;
                    底色 = 史诗卡框;
                    break;
                case 卡牌稀有度.传说:
                    边色 = 传说卡框边;
                    底色 = 传说卡框;
                    break;
                default:
                    break;
            }

            if (bg != null)
            {
                bg.color = 底色;
            }
            if (boarder != null)
            {
                boarder.color = 边色;
            }
            if (Cardmod.类型 == 卡牌类型.单位)
            {
                if (单位精灵 != null)
                {
                    单位精灵.sprite = DataDB.UseSprite((Cardmod as dCard_Unit).图片精灵);
                    单位精灵.transform.localScale = Vector3.one * 140;
                }
            }
        }
        else
        {
            // With no template, Body is moved far off screen rather than hidden.
            Body.transform.localPosition = Vector3.down * 99999;
        }
    }

    internal void 更新法力(手牌 item)
    {

        Cost.text = item.实际费用.ToString();
        if (部署标记UI != null)
        {
            // The cost flashes only on cards that have a deploy marker, while the cost text is
            // visible, and when the actual cost differs from the template's base cost.
            if (Cost.gameObject.activeInHierarchy&&item.实际费用 != item.模板.Cost)
            {
                StartCoroutine(闪动COST());
            }
        }
    }

    System.Collections.IEnumerator 闪动COST()
    {
        float dt = 0.2f;
        while (dt>0)
        {
            // dt counts down from 0.2, so dt × 5 runs from 1 to 0 and the scale shrinks from 2 to
            // 1. For example, dt = 0.1 gives 1.5.
            Cost.transform.localScale = Vector3.one * Mathf.Lerp(1, 2, dt * 5);
            dt -= Time.deltaTime;
            yield return 0;
        }
        Cost.transform.localScale = Vector3.one ;
    }

    internal void 突出卡牌()
    {
        状态 = 卡牌UI状态.使用中;
        切换拖拽图片();
        // Raised 35 units above its resting position to show it is the card in use.
        Body.transform.localPosition = stpos + Vector3.up * 35;
    }
    void 切换拖拽图片()
    {
        if (Cardmod.类型 == 卡牌类型.单位)
        {
            // The unit sprite is half transparent during a drag, and tinted red when the unit is
            // already deployed. The marker is hidden, since the sprite stands in for it.
            单位精灵.enabled = true;
            if (已部署)
            {
                单位精灵.color = new Color(1f, 0.2f, 0.2f, 0.5f);
            }
            else
            {
                单位精灵.color = new Color(1f, 1f, 1f, 0.5f);
            }
            部署标记UI.transform.localScale = Vector3.zero;
        }
        else
        {
            单位精灵.enabled = false;
        }
    }

    public enum 卡牌UI状态
    {
        正常,
        使用中,
        拖动中,
    }

    

    public void click(BaseEventData arg0)
    {
        if (Card == null) return;
        if (Sys.State.录像回放||Sys.本机玩家编号 != playerIndex)
        {
            return;
        }
        if (Sys.State.当前阶段 != 游戏阶段.部署阶段)
        {
            return;
        }
        // Clicking a card does something only when it is already deployed; the request goes to Sys
        // with -1 for both extra arguments.
        if (isused != null)
        {
            Sys.申请部署卡牌(this,-1,-1);
            return;
        }
    }
    public void 取消使用()
    {
        // Every visual is reset first. The cell's redeploy flag and Body's position are touched
        // only if the card had left the normal state.
        if (Card == null) return;
        CancelDrag();
        取消查看卡牌();
        取消部署预览();
        if (状态 == 卡牌UI状态.正常)
        {
            return;
        }
        if (isused != null)
        {
            isused.重部署该格单位中 = false;
        }
        状态 = 卡牌UI状态.正常;
        Body.transform.localPosition = stpos;
    }

    void 取消部署预览()
    {
        if (已部署)
        {
            return;
        }
        部署标记UI.transform.localScale = Vector3.zero;
    }

    // Update is called once per frame
    void Update()
    {
        if (Card == null) return;
        dragmove();
       
        if (isused == null)
        {
            // The cost turns red when it exceeds this card owner's remaining mana (for example,
            // cost 5 with 3 mana left), green when a negative modifier lowered it, and white
            // otherwise. A deployed card's cost is always gray.
            bool 法力不足 = Card.实际费用 > Sys.State.玩家状态[playerIndex].剩余法力;
            Cost.color = 法力不足 ? Color.red : (Card.费用修正 < 0 ? Color.green : Color.white);
        }
        else
        {
            Cost.color = Color.gray;
        }
    }

    public GameObject[] 被洞察后显示物体;
    public bool 洞察;

    public void 发现(float delay)
    {
        if (被洞察后显示物体 == null)
        {
            return;
        }
        StartCoroutine(延迟暴露(delay));
    }
    
    System.Collections.IEnumerator 延迟暴露(float delay =0)
    {
        if(delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        // Setting 洞察 also lets Down show this card's tip to a player who does not own it.
        洞察 = true;
        foreach(var item in 被洞察后显示物体)
        {
            if(item != null)
                 item.SetActive(true);
        }
    }

    private void OnDestroy()
    {
        // The marker is destroyed here as well, so it is removed even when it is not parented
        // under this card.
        Destroy(部署标记UI);
    }
}
