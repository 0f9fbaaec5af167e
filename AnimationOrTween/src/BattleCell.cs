/*
 * Drives one battlefield grid cell. It shows the unit or support cards placed here, marks whether
 * the card being played may go here or lies in a threat area, and plays delayed effects such as
 * damage numbers, flashes, freezing, arrival, departure and unit swaps. OnMouseEnter and
 * OnMouseDown return early until 初始化 supplies the owning BattleUI_Sys. The mouse handlers use the
 * flags pre重部署该格单位中, 重部署该格单位中 and 查看已部署卡牌中 to show card tips, mark deploy hover or drag a
 * not-yet-committed unit back out. Most effects run as delayed coroutines that read State.当前部署 at
 * the cell's global coordinates when they fire.
 */
using Svr;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BattleCell : MonoBehaviour
{
    /// <summary>
    /// Carries both the Animator (动作控制器, driven on layer 2) and the SpriteRenderer (部署单位UI) that
    /// draw the unit.
    /// </summary>
    public GameObject landpoint;
    public SpriteRenderer cellZone;
    public GameObject HPUI, ATKUI;
    public Text HPtext, ATKtext;
    public SpriteRenderer 使用卡牌悬停图标, 地表改变;
    public AbiIconZone 异能图标;
    private SpriteRenderer 部署单位UI;
    /// <summary>
    /// Parent's local position captured in Start; 停止闪动 restores it after 单位闪动 pushes the cell back
    /// by 200.
    /// </summary>
    private Vector3 st;
    private BattleUI_Sys battleUI_Sys;
    private int playerindex,X, Y;
    /// <summary>
    /// reuse is the backing field of the 重部署该格单位中 property; 已存在单位 is true only when State holds a
    /// real unit here, not just a hand card placed for deployment.
    /// </summary>
    private bool 为本机玩家方格子, 查看已部署卡牌中, pre重部署该格单位中, reuse, 部署悬停, 格子可部署当前卡牌;
    private BattleUI_HandCard 当前使用卡牌;
    private bool 闪动中;
    SpriteColorBlink blink;
    private dCard_Unit 已部署单位;
    BattleUI_HandCard 已部署单位HandCard;
    private bool 已存在单位;
    
    public VerticalLayoutGroup 已部署辅助卡牌区域;
    /// <summary>
    /// Last seen HP and ATK of 之前单位, so 提示攻防变化 can pop the matching UI only when a value changes.
    /// </summary>
    private int 之前HP, 之前ATK;
    private 战场单位 之前单位;

    internal enum 格子区域状态 { 可使用, 威胁范围, 不可使用 ,治疗范围, 异能触发, 无, 可攻击, 敌方区域闪动}

    private bool 动作中;

    internal Animator 动作控制器;

    private Vector3 stsc;

    void Start()
    {
        blink = GetComponent<SpriteColorBlink>();
        动作控制器 = landpoint.GetComponent<Animator>();
        使用卡牌悬停图标.enabled = false;
        blink.On = false;
        cellZone.enabled = false;
        cellZone.color = Color.clear;
        地表改变.gameObject.SetActive(false);
        部署单位UI = landpoint.GetComponent<SpriteRenderer>();
        部署单位UI.sprite = null;
        HPUI.SetActive(false);
        ATKUI.SetActive(false);
        异能图标.隐藏();
        // Captured here, so the parent's position at Start is the rest position that every flash
        // returns to.
        st = transform.parent.localPosition;
    }

    /// <summary>
    /// Player index shifts the column by 3, so player 1's X=2 becomes column 5 in State.当前部署.
    /// </summary>
    private int 全局X { get { return X + playerindex * 3; } }/*用于区分双方战场编码*/
    private int 全局Y { get { return Y; } }/*用于区分双方战场编码*/

    internal void 初始化(BattleUI_Sys battleUI_Sys,int playerindex, int x, int y)
    {
        this.battleUI_Sys = battleUI_Sys;
        this.playerindex = playerindex;
        X = x; Y = y;
        // Later checks that the cell is on the local player's side read this flag instead of
        // comparing indices again.
        为本机玩家方格子 = playerindex== battleUI_Sys.本机玩家编号;
    }

    private void OnMouseExit()
    {
        // Set on a mouse press over an uncommitted unit; leaving the cell while pressed turns the
        // press into a drag of its hand card, unless some card is already in use.
        if (pre重部署该格单位中)
        {
            pre重部署该格单位中 = false;
            if (battleUI_Sys.当前使用卡牌 != null)
            {
                return;
            }
            已部署单位HandCard.拖动卡牌();
            重部署该格单位中 = true;
        }
        // On desktop the tip follows hover, so leaving closes it; on mobile it is closed on mouse
        // up instead.
        if (查看已部署卡牌中 && !Application.isMobilePlatform)
        {
            取消查看卡牌();
            return;
        }
        if (!部署悬停) return;
        部署悬停 = false;
        切换显示已部署单位();
        battleUI_Sys.切换部署悬停(全局X, 全局Y, false);
    }

    /// <summary>
    /// 受击等，更新HP显示需要延迟显示
    /// </summary>
    /// <param name="结算延迟"></param>
    internal void 延迟更新HP显示(float 结算延迟)
    {
        // The coroutine waits before refreshing, so the HP text changes in step with the hit
        // animation.
        StartCoroutine(dealyref(结算延迟));
    }

    IEnumerator dealyref(float 结算延迟)
    {
        if (结算延迟 > 0)
        {
            yield return new WaitForSeconds(结算延迟);
        }
        更新HP显示();
    }

    private void 取消查看卡牌()
    {
        查看已部署卡牌中 = false;
        battleUI_Sys.CloseCardTip();
        battleUI_Sys.清除威胁范围显示();
    }

    private void OnMouseEnter()
    {
        // Tips and deploy hover only react in the battle and deploy phases, and never during the
        // tutorial.
        if (battleUI_Sys == null || battleUI_Sys.教学中) return;
        //鼠标进入方格
        if (battleUI_Sys.State.当前阶段 != 游戏阶段.战斗阶段 && battleUI_Sys.State.当前阶段 != 游戏阶段.部署阶段) return;
        // With no card in hand on desktop, hovering a placed unit shows its tip and threat area
        // instead of deploy hover.
        if (!Application.isMobilePlatform && 当前使用卡牌 == null && 已部署单位 != null)
        {
            查看已部署卡牌中 = true;
            Vector2 v = landpoint.transform.position;
            battleUI_Sys.ShowCardTip(已部署单位, v, battleUI_Sys.State.当前部署[全局X,全局Y]);
            battleUI_Sys.显示卡牌威胁区域(全局X, 全局Y, 已部署单位, playerindex);
            return;
        }
        if (当前使用卡牌 == null) return;
        // Hover is marked only on cells that 判断格子是否可部署 accepted when the card was picked up.
        if (!格子可部署当前卡牌) return;
        部署悬停 = true;
        battleUI_Sys.切换部署悬停(全局X, 全局Y, true);
    }

    private void OnMouseUp()
    {
        pre重部署该格单位中 = false;
        // A drag started in OnMouseExit ends here by handing the card back to the system as a new
        // drag-deploy.
        if (重部署该格单位中)
        {
            battleUI_Sys.拖拽部署卡牌(已部署单位HandCard);
            重部署该格单位中 = false;
            return;
        }
        if (查看已部署卡牌中 && Application.isMobilePlatform)
        {
            取消查看卡牌();
            return;
        }
        if (当前使用卡牌 == null) return;
        if (!格子可部署当前卡牌) return;
        // While a hand card is being dragged, its own drop logic handles deployment, so a click
        // here asks to deploy only when nothing is dragged.
        if (!BattleUI_HandCard.carddraging)//当前没有卡片被拖动的情况下，进行判定
            battleUI_Sys.申请部署卡牌(当前使用卡牌, 全局X, 全局Y);
        return;
    }

    IEnumerator delayPopText(string text, Color co, float delay = 0)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        GameObject temp;
        // The popup is parented beside the announcement anchor, so it sits on the UI canvas, and
        // is placed at the unit's world position.
        temp = Instantiate(battleUI_Sys.TextPopprefab);
        Text t = temp.GetComponent<Text>();
        t.text = text;
        t.color = co;
        temp.transform.SetParent(battleUI_Sys.公告位置.parent);
        temp.transform.position = landpoint.transform.position;
        temp.transform.localScale = Vector3.one;
    }

    internal void PopText(string text, float 结算延迟)
    {
        StartCoroutine(delayPopText(text, Color.white, 结算延迟));
    }

    /// <summary>
    /// 被特殊能力时，识别颜色
    /// </summary>
    internal void 异能时闪动(float 持续时间, 格子区域状态 type = 格子区域状态.异能触发)
    {
        // The coroutine runs on the blink component, so stopping its coroutines also cancels any
        // gradient or earlier flash it was running.
        blink.StopAllCoroutines();
        blink.StartCoroutine(eventblink(持续时间,type));
    }

    IEnumerator eventblink(float 结算延迟, 格子区域状态 type)
    {
        切换区域状态(type);
        yield return new WaitForSeconds(结算延迟);
        // After the flash the cell returns to 不可使用, which hides the zone whatever state it had
        // before.
        切换区域状态(格子区域状态.不可使用);
    }

    public bool 重部署该格单位中
    {
        get
        {
            return reuse;
        }

        set
        {
            // The display is refreshed only on a real change, so repeated sets do not replay the
            // Animator clip.
            if (reuse == value) return;
            reuse = value;
            切换显示已部署单位();
        }
    }

    private void OnMouseDown()
    {
        if (battleUI_Sys == null || battleUI_Sys.教学中) return;
        if (Application.isMobilePlatform && 当前使用卡牌 == null && 已部署单位 != null)
        {
            查看已部署卡牌中 = true;
            Vector2 v = landpoint.transform.position;
            // Moves the tip away from the finger: y=600 becomes 370, y=300 becomes 580.
            v.y = v.y > 480 ? v.y - 230 : v.y + 280;
            battleUI_Sys.ShowCardTip(已部署单位, v, battleUI_Sys.State.当前部署[全局X,全局Y]);
            battleUI_Sys.显示卡牌威胁区域(全局X, 全局Y, 已部署单位, playerindex);
        }
        // Only a unit placed from a hand card and not yet in State (已存在单位 false) can be picked up
        // again, and not during replay.
        if (已部署单位 == null || 已存在单位 || 
            (battleUI_Sys.State.当前阶段 != 游戏阶段.战斗阶段 && battleUI_Sys.State.当前阶段 != 游戏阶段.部署阶段)) return;
        if (battleUI_Sys.State.录像回放) return;
        pre重部署该格单位中 = true;
    }

    /// <summary>
    /// 由BattleUI_Handcards在使用卡牌时调用，或者结束调用
    /// </summary>
    /// <param name="usecard"></param>
    internal void 显示卡牌可用区域(BattleUI_HandCard usecard)
    {
        // Called for every cell when a card is picked up or released; null means released.
        当前使用卡牌 = usecard;
        if (当前使用卡牌 == null)
        {
            // Clearing the hover and any open tip first means a released card leaves no hover icon
            // or threat display.
            OnMouseExit();
            取消查看卡牌();
        }
        格子可部署当前卡牌 = 判断格子是否可部署();
        切换区域状态(格子可部署当前卡牌 ? 格子区域状态.可使用 : 格子区域状态.不可使用);
    }

    internal void 异能时闪动单位(float 持续时间, bool 描边)
    {
        // A second call while flashing cancels the flash instead of restarting it.
        if (闪动中)
        {
            停止闪动();
            return;
        }
        // The outline is skipped when no unit sprite is shown; the plain push-back and blur still
        // run.
        if (部署单位UI.enabled || !描边)
            StartCoroutine(单位闪动(持续时间, 描边));
    }

    IEnumerator 单位闪动(float 持续时间, bool 描边)
    {
        闪动中 = true;
        if (描边)
        {
            部署单位UI.material.shader = battleUI_Sys.outlineshader;
            动作控制器.SetBool("Blink", true);
        }
        // Pushes the cell 200 along the negative z axis and starts the shared blur for the flash's
        // duration.
        transform.parent.localPosition = st + Vector3.back * 200;
        battleUI_Sys.模糊动画控制器.SetBool("On", true);
        yield return new WaitForSeconds(持续时间);
        停止闪动();
    }

    private void 停止闪动()
    {
        // The shader and Blink flag are reset only when the outline shader was applied.
        if (部署单位UI.material.shader != battleUI_Sys.Normshader)
        {
            部署单位UI.material.shader = battleUI_Sys.Normshader;
            动作控制器.SetBool("Blink", false);
        }
        battleUI_Sys.模糊动画控制器.SetBool("On", false);
        transform.parent.localPosition = st;

        闪动中 = false;
    }

    /// <summary>
    /// 无, 可攻击 and 敌方区域闪动 fall to default and leave the current display unchanged.
    /// </summary>
    internal void 切换区域状态(格子区域状态 type)
    {
        switch (type)
        {
            case 格子区域状态.可使用:
                cellZone.enabled = true;
                // Blue pulse between alpha 0.7 and 0.3 over 0.5 seconds marks a legal target.
                blink.渐变(new Color(0, 0.5f, 1, 0.7f), new Color(0, 0.5f, 1, 0.3f), 0.5f);
                break;
            case 格子区域状态.不可使用:
                cellZone.enabled = false;
                blink.On = false;
                // Also stops the blink coroutines, so a running pulse cannot re-enable the colour.
                cellZone.color = new Color(1, 0, 0, 0);
                blink.StopAllCoroutines();
                break;
            case 格子区域状态.威胁范围:
                cellZone.enabled = true;
                blink.渐变(new Color(1, 0, 0, 0.3f), new Color(1, 0, 0, 0.7f), 0.5f);
                break;
            case 格子区域状态.治疗范围:
                cellZone.enabled = true;
                blink.渐变(new Color(1, 0, 0, 0.3f), new Color(1, 0, 0, 0.7f), 0.5f);
                break;
            case 格子区域状态.异能触发:
                cellZone.enabled = true;
                blink.渐变(new Color(0, 0.5f, 1, 0.7f), new Color(0, 0.5f, 1, 0.3f), 0.5f);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Unit cards need an empty cell on the local player's side; other cards are checked against
    /// their side rule and whether the cell must be empty or occupied.
    /// </summary>
    private bool 判断格子是否可部署()
    {
        if (当前使用卡牌 == null) return false;//没有卡牌是不可用的
        if (当前使用卡牌.Cardmod.类型 == 卡牌类型.单位)
        {
            if (playerindex != battleUI_Sys.本机玩家编号) return false;
            // Indexing with Y is the same as 全局Y, which is Y unchanged.
            if (battleUI_Sys.State.当前部署[全局X,Y] != null) return false;
        }
        else//符文
        {
            dCard_Other card = 当前使用卡牌.Cardmod as dCard_Other;
            // 我区域 cards only accept own-side cells and 敌区域 cards only enemy cells; other area
            // types accept both sides.
            if (card.区域类型 == 区域类型.我区域 && !为本机玩家方格子) return false;
            if (card.区域类型 == 区域类型.敌区域 && 为本机玩家方格子) return false;
            战场单位 uD = battleUI_Sys.State.当前部署[全局X, Y];
            switch (card.格子要求)
            {
                case 格子要求.无单位:
                    if (uD != null) return false;
                    break;
                case 格子要求.有单位:
                    if (uD == null) return false;
                    break;
                default:
                    break;
            }
        }
        return true;
    }

    /// <summary>
    /// 冰封格子
    /// </summary>
    /// <param name="延迟"></param>
    internal void 冰封格子(float 延迟,bool 是冰封=true)
    {
        if (是冰封)
        {
            StartCoroutine(冰冻动画(延迟));
        }
        else
        {
            地表改变.gameObject.SetActive(false);
        }
    }

    IEnumerator 冰冻动画(float 延迟)
    {
        if (延迟 > 0)
        {
            yield return new WaitForSeconds(延迟);
        }
        地表改变.gameObject.SetActive(true);
        // The alpha goes from about 0.32 up to 0.4 as 渐变时间 counts down from 0.2, and is then fixed
        // at 0.4.
        float 渐变时间 = 0.2f;
        while (渐变时间 > 0)
        {
            渐变时间 -= Time.deltaTime;
            地表改变.color = new Color(1, 1, 1, Mathf.Lerp(0.4f, 0, 渐变时间));
            yield return 0;
        }
        地表改变.color = new Color(1, 1, 1, 0.4f);
    }

    /// <summary>
    /// 重部署过程中将该格单位拖回手牌，
    /// </summary>
    /// <param name="相关手牌"></param>
    internal void 取消部署(BattleUI_HandCard 相关手牌)
    {
        // If this cell shows the unit from that hand card, the cell is cleared; otherwise the card
        // is a support card, and its marker goes back under the card at zero scale.
        if (已部署单位 != null && 已部署单位HandCard == 相关手牌)
        {
            已部署单位 = null;
            已部署单位HandCard = null;
            切换显示已部署单位();
        }
        else
        {
            相关手牌.部署格 = null;
            相关手牌.部署标记UI.transform.SetParent(相关手牌.transform);
            相关手牌.部署标记UI.transform.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// 根据卡牌ID和生成方式，实施单位部署
    /// </summary>
    /// <param name="卡牌ID"></param>
    /// <param name="结算延迟"></param>
    /// <param name="方式"></param>
    internal void 实施单位部署(int 卡牌ID,float 结算延迟, BattleState.单位生成表现枚举 方式)
    {
        // The unit comes from DataDB by card ID and no longer belongs to a hand card, so
        // OnMouseDown will not let it be dragged out again.
        dCard_Unit dc = DataDB.Cards_Dic[卡牌ID] as dCard_Unit;
        已部署单位 = dc;
        已存在单位 = true;
        已部署单位HandCard = null;
        StartCoroutine(单位出现动画(结算延迟, 方式, 卡牌ID));
    }

    IEnumerator 单位出现动画(float 结算延迟, BattleState.单位生成表现枚举 方式, int 卡牌ID)
    {
        if (结算延迟 > 0)
        {
            yield return new WaitForSeconds(结算延迟);
        }
        // Any range highlight or pulse is cleared before the unit appears.
        cellZone.enabled = false;
        blink.StopAllCoroutines();
        switch (方式)
        {
            case BattleState.单位生成表现枚举.瞬间切换:
                切换显示已部署单位();
                break;
            case BattleState.单位生成表现枚举.渐入:
                切换显示已部署单位();  
                动作控制器.Play("In",2);
                break;
            case BattleState.单位生成表现枚举.克隆:
                {
                    // 克隆 shows an effect with the unit's sprite under the cell for one second
                    // before the unit itself appears.
                    GameObject 现象表现器 = Instantiate(battleUI_Sys.克隆单位表现特效, landpoint.transform.parent);
                    现象表现器.transform.localPosition = Vector3.zero;
                    现象表现器.transform.localScale = Vector3.one;
                    现象表现器.GetComponent<SpriteRenderer>().sprite = DataDB.UseSprite((已部署单位.图片精灵));
                    yield return new WaitForSeconds(1f);
                    切换显示已部署单位();  
                }
                break;
            default:
                break;
        }   
    }

    /// <summary>
    /// 由手牌生成已有卡片UI，
    /// </summary>
    /// <param name="cardUI"></param>
    internal void 生成部署卡牌UI(BattleUI_HandCard cardUI)
    {
        // Unit cards take over the cell's display; other cards only attach their marker to the
        // support area, placed first in the list at 1.2 scale.
        dCard dc = cardUI.Cardmod;
        if (dc.类型 == 卡牌类型.单位)
        {
            已部署单位HandCard = cardUI;
            已部署单位 = dc as dCard_Unit;
            切换显示已部署单位();
        }
        else
        {
            cardUI.部署格 = this;
            cardUI.部署标记UI.transform.SetParent(已部署辅助卡牌区域.transform);
            cardUI.部署标记UI.transform.localScale = Vector3.one * 1.2f;
            cardUI.部署标记UI.transform.localPosition = Vector3.zero;
            cardUI.部署标记UI.transform.SetAsFirstSibling();
            已部署辅助卡牌区域.SetLayoutVertical();
        }
    }

    public void 切换显示已部署单位()
    {
        更新HP显示();
        // The hover icon shows the card in hand only while a deploy hover is active here, and only
        // unit cards change its sprite.
        使用卡牌悬停图标.enabled = 部署悬停 && 当前使用卡牌 != null;
        if (当前使用卡牌 != null)
        {
            dCard_Unit card = 当前使用卡牌.Cardmod as dCard_Unit;
            if (card != null)
            {
                使用卡牌悬停图标.sprite = DataDB.UseSprite(card.图片精灵);
            }
        }
        if (已部署单位 == null)
        {
            动作控制器.Play("hide",2);
            return;
        }
        部署单位UI.sprite = DataDB.UseSprite(已部署单位.图片精灵);
        // The outline thickness is kept at 5 pixels of the sprite, for example 0.05 for a
        // 100-pixel-wide sprite.
        部署单位UI.material.SetFloat("_OutLineW", 5f / 部署单位UI.sprite.rect.width);
        部署单位UI.material.SetFloat("_OutLineH", 5f / 部署单位UI.sprite.rect.height);

        // A unit being dragged back out plays cancel; a committed unit drops its highlight; a
        // newly placed hand-card unit plays bushu.
        if (重部署该格单位中 && !已存在单位)
        {
            动作控制器.Play("cancel", 2);
        }
        else 动作控制器.Play((已存在单位 ? "UnitHighLightOff" : "bushu"), 2);
    }

    internal void 显示威胁范围(int X,int Y, dCard cardmod,int 卡牌所属玩家index)
    {
        // Unit cards threaten a row; spells use their 影响范围 around the target cell.
        if (cardmod.类型 == 卡牌类型.单位)
        {
            切换区域状态(格子在单位威胁范围内(X, Y, cardmod, 卡牌所属玩家index));
        }
        else
        {
            切换区域状态(格子在法术威胁范围内(X, Y, cardmod,卡牌所属玩家index));
        }
    }

    private 格子区域状态 格子在法术威胁范围内(int x, int y, dCard cardmod, int 卡牌所属玩家index)
    {
        dCard_Other dc = cardmod as dCard_Other;
        // On the side the spell cannot affect, the cell shows its deploy state instead of a
        // threat.
        if (dc.区域类型 == 区域类型.我区域 && playerindex != 卡牌所属玩家index) return 返回区域可部署状态();/*不是所属玩家的格子，并且魔法只对己方，所以不可用*/
        if (dc.区域类型 == 区域类型.敌区域 && playerindex == 卡牌所属玩家index) return 返回区域可部署状态();/*是所属玩家的格子，并且魔法是对敌方，所以不可用*/
        
        switch (dc.影响范围)
        {
            // 全局 and any unlisted range threaten every cell on the allowed side.
            case 影响范围.全局:
            default:
                return 格子区域状态.威胁范围;
            case 影响范围.十字范围:
                // Cross range: target (4,1) covers (3,1), (5,1), (4,0), (4,2) and (4,1) itself; x
                // and y must be global coordinates.
                if (System.Math.Abs(x - 全局X) + System.Math.Abs(y - 全局Y) == 1) return 格子区域状态.威胁范围;
                if (x == 全局X && y == 全局Y) return 格子区域状态.威胁范围;
                break;
            case 影响范围.横排:
                if (y == 全局Y) return 格子区域状态.威胁范围;
                break;
            case 影响范围.竖列:
                if (x == 全局X) return 格子区域状态.威胁范围;
                break;
            case 影响范围.单体:
                if (x == 全局X && y == 全局Y) return 格子区域状态.威胁范围;
                break;
        }
        return 返回区域可部署状态();
    }

    private 格子区域状态 格子在单位威胁范围内(int tX, int tY, dCard cardmod, int 所属玩家INDEX)
    {
        // Only cells in the unit's row are considered; of those, the owner's side shows its deploy
        // state and the other side shows the threat.
        if (全局Y != tY) return 返回区域可部署状态();/*不在本格范围内*/
        if (playerindex == 所属玩家INDEX)
        {
            清除威胁范围显示();/*本方*/
            return 返回区域可部署状态();
        }
        return 格子区域状态.威胁范围;/*他方*/
    }

    /// <summary>
    /// The fallback for a cell outside a threat: the deploy state worked out when the current card
    /// was picked up.
    /// </summary>
    private 格子区域状态 返回区域可部署状态()
    {
        if (格子可部署当前卡牌)
        {
            return 格子区域状态.可使用;
        }
        return 格子区域状态.不可使用;
    }

    internal void 更新HP显示()
    {
        // HP and ATK boxes show only while a unit is shown; with none, the ability icons are
        // hidden too.
        HPUI.SetActive(已部署单位 != null);
        ATKUI.SetActive(已部署单位 != null);
        if (已部署单位 == null)
        {
            异能图标隐藏();
            return;
        }
        战场单位 UD = battleUI_Sys.State.当前部署[全局X,全局Y];
        // Re-read on each refresh, so this flag follows State even when the unit arrived or left
        // without this cell being told.
        已存在单位 = (UD != null);
        提示攻防变化(UD);
        if (已存在单位)
        {
            ATKtext.text = UD.数据.攻击.ToString();
            HPtext.text = UD.数据.生命.ToString();
            异能图标刷新(UD);
            // HP below the template's value turns light red, above it turns green, and equal stays
            // white; ATK uses the same colours.
            if (UD.数据.生命 < UD.单位模版.数据.生命)                HPtext.color = new Color(1, 0.5f, 0.5f, 1f);
            else if (UD.数据.生命 > UD.单位模版.数据.生命)            HPtext.color = new Color(0, 1, 0, 1f);
            else                                                HPtext.color = new Color(1, 1, 1, 1f);
            if (UD.数据.攻击 > UD.单位模版.数据.攻击)                ATKtext.color = new Color(0, 1, 0, 1f);
            else if (UD.数据.攻击 == UD.单位模版.数据.攻击)          ATKtext.color = new Color(1, 1, 1, 1f);
            else                                                ATKtext.color = new Color(1, 0.5f, 0.5f, 1f);
            // Units with 虚体 above 0 are drawn half transparent.
            部署单位UI.material.SetFloat("_Alpha", UD.数据.虚体 > 0 ? 0.5f : 1);
        }
        else
        {
            异能图标刷新(已部署单位);
            // A unit placed but not in State shows the card's base values in white.
            HPtext.text = 已部署单位.数据.生命.ToString();
            ATKtext.text = 已部署单位.数据.攻击.ToString();
            ATKtext.color = new Color(1, 1, 1, 1f);
            HPtext.color = new Color(1, 1, 1, 1f);
            部署单位UI.material.SetFloat("_Alpha", 1);
        }
    }

    private void 异能图标刷新(dCard_Unit uD)
    {
        异能图标.刷新(uD.数据);
    }

    private void 异能图标刷新(战场单位 uD)
    {
        异能图标.刷新(uD.数据);
    }

    private void 异能图标隐藏()
    {
        异能图标.隐藏();
    }

    private void 提示攻防变化(战场单位 UD)
    {
        if (UD == null)
        {
            之前单位 = null;
            return;
        }
        // The first refresh for a new unit only records its values, so arriving units do not pop
        // their stats.
        if (之前单位 != UD)
        {
            之前单位 = UD;
            之前HP = UD.数据.生命;
            之前ATK = UD.数据.攻击;
            return;
        }
        if (之前HP != UD.数据.生命)
        {
            StartCoroutine(Blink(HPUI.transform));
            之前HP = UD.数据.生命;
        }
        if (之前ATK != UD.数据.攻击)
        {
            StartCoroutine(Blink(ATKUI.transform));
            之前ATK = UD.数据.攻击;
        }
    }

    IEnumerator Blink(Transform go)
    {
        float dt = 0.2f;
        // Keeps the sign of x so a mirrored box stays mirrored; 0.006 is the resting scale.
        Vector3 sc = new Vector3(go.transform.localScale.x > 0 ? 0.006f : -0.006f, 0.006f, 1f);
        while (dt>0)
        {
            // dt*5 runs from 1 to 0, so the box starts at twice its size and shrinks back over 0.2
            // seconds.
            go.localScale = sc * Mathf.Lerp(1f, 2f, dt*5);
            dt -= Time.deltaTime;
            yield return 0;
        }
        go.localScale = sc;
    }

    internal void 清除威胁范围显示()
    {
        // Stops any threat pulse and falls back to showing whether the current card may be
        // deployed here.
        cellZone.enabled = false;
        blink.StopAllCoroutines();
        if (格子可部署当前卡牌)
        {
            切换区域状态(格子区域状态.可使用);
        }
        else
        {
            切换区域状态(格子区域状态.不可使用);
        }
    }

    /// <summary>
    /// 消灭，死亡，或者回手表现
    /// </summary>
    /// <param name="表现方式"></param>
    /// <param name="表现延迟时间"></param>
    /// <param name="ID"></param>
    internal void 单位消失表现(BattleState.单位离场表现枚举 表现方式, float 表现延迟时间 = 0, int ID = 0)
    {
        // The unit is cleared at once so later logic sees an empty cell; the visuals follow after
        // the delay.
        已部署单位 = null;
        已存在单位 = false;
        StartCoroutine(单位渐出消失(表现方式, 表现延迟时间, ID));
    }

    IEnumerator 单位渐出消失(BattleState.单位离场表现枚举 表现方式, float 表现延迟时间 = 0, int ID = 0)
    {
        if (表现延迟时间 > 0)
        {
            yield return new WaitForSeconds(表现延迟时间);
        }
        // With 已部署单位 already null, this hides HP, ATK and ability icons before the exit clip
        // plays.
        更新HP显示();
        动作控制器.SetBool("Blink", false);
        switch (表现方式)
        {
            case BattleState.单位离场表现枚举.瞬间消失:
                SoundSys.播放音效组("死亡");
                动作控制器.Play("hide", 2);
                break;
            case BattleState.单位离场表现枚举.渐隐消失:
                SoundSys.播放音效组("死亡");
                动作控制器.Play("UnitDisp", 2);
                break;
            case BattleState.单位离场表现枚举.回手:
                动作控制器.Play("hide", 2);
                battleUI_Sys.表现回手卡牌(landpoint.transform.parent, ID);
                break;
            case BattleState.单位离场表现枚举.幻像消失:
                动作控制器.Play("hide", 2);
                battleUI_Sys.表现幻像消失(landpoint.transform.parent, 部署单位UI.sprite);
                break;
            // 抽取 plays nothing here.
            case BattleState.单位离场表现枚举.抽取:/*原位置，会被抽到手上*/
                break;
            default:
                break;
        }
    }

    internal void POPHEAL(int 治疗, float delay)
    {
        StartCoroutine(delayPopDam(治疗, Color.green, delay));
    }

    internal void 攻击动作(攻击动作枚举 动作,float 动作延迟)
    {
        StartCoroutine(延迟动画(动作, 动作延迟));
    }

    IEnumerator 延迟动画(攻击动作枚举 动作, float 动作延迟)
    {
        if (动作延迟 > 0)
        {
            yield return new WaitForSeconds(动作延迟);
        }
        switch (动作)
        {
            // HighA uses the ATK trigger; every other value except 无 fires a trigger with the
            // enum's own name.
            case 攻击动作枚举.无:
                break;
            case 攻击动作枚举.HighA:
                动作控制器.SetTrigger("ATK");
                break;
            default:
                动作控制器.SetTrigger(动作.ToString());
                break;
        }
    }

    internal void 单位移动表现(BattleCell from,dCard_Unit unit,float 结算延迟)
    {
        部署悬停 = false;
        StartCoroutine(单位移动动画(from,结算延迟));
    }

    IEnumerator 单位移动动画(BattleCell from, float 结算延迟)
    {
        if (结算延迟 > 0)
        {
            yield return new WaitForSeconds(结算延迟);
        }
        // Two temporary sprites trade places between this cell and from, then both cells read
        // their units again from State.
        Vector3 stpos = 部署单位UI.transform.position;
        Vector3 edpos = from.部署单位UI.transform.position;
        GameObject GO1 = new GameObject();
        GO1.layer = 5;
        SpriteRenderer sp1 = GO1.AddComponent<SpriteRenderer>();
        GO1.transform.SetParent(部署单位UI.transform.parent);
        GO1.transform.position = 部署单位UI.transform.position;
        GO1.transform.localScale = 部署单位UI.transform.localScale;
        // GO1 carries from's sprite and starts here; GO2 carries this cell's sprite and starts at
        // from.
        sp1.sprite = from.部署单位UI.sprite;
        GameObject GO2 = new GameObject();
        GO2.layer = 5;
        SpriteRenderer sp2 = GO2.AddComponent<SpriteRenderer>();
        GO2.transform.SetParent(from.部署单位UI.transform.parent);
        GO2.transform.position = from.部署单位UI.transform.position;
        GO2.transform.localScale = from.部署单位UI.transform.localScale;
        sp2.sprite = 部署单位UI.sprite;

        Vector3 dv = edpos - stpos;
        // Turns the path vector a quarter turn to give a sideways bulge: a path of (100,0) gives
        // dv (0,-40).
        dv = new Vector3(dv.y, -dv.x)*0.4f;
        // Both real units are hidden at once, with the death sound, so only the temporary sprites
        // show while they travel.
        单位消失表现(BattleState.单位离场表现枚举.瞬间消失);
        from.单位消失表现(BattleState.单位离场表现枚举.瞬间消失);
        float dt = 0.4f;
        while (dt>0)
        {
            dt -= Time.deltaTime;
            // The bulge factor 0.2-|0.2-dt| is 0 at both ends and peaks at 0.2 at mid-trip, so for
            // dv (0,-40) the sprites pass at most 8 apart.
            GO2.transform.position = Vector3.Lerp(edpos, stpos, dt / 0.4f) + dv * (0.2f-Mathf.Abs(0.2f - dt));
            GO1.transform.position = Vector3.Lerp(stpos, edpos, dt / 0.4f) - dv * (0.2f - Mathf.Abs(0.2f - dt));
            yield return 0;
        }
        GO2.transform.position = stpos;
        GO1.transform.position = edpos;
        // One frame at the final positions before the temporary sprites are destroyed.
        yield return 0;
        Destroy(GO1);
        Destroy(GO2);

        // After the swap each cell shows whatever template State now holds at its position, or
        // nothing.
        from.已存在单位 = battleUI_Sys.State.当前部署[from.全局X, from.全局Y] != null;
        if (from.已存在单位)
            from.已部署单位 = battleUI_Sys.State.当前部署[from.全局X, from.全局Y].单位模版;
        else from.已部署单位 = null;

        已存在单位 = battleUI_Sys.State.当前部署[全局X,全局Y] != null;
        if (已存在单位)
            已部署单位 = battleUI_Sys.State.当前部署[全局X, 全局Y].单位模版;
        else 已部署单位 = null;

        from.切换显示已部署单位();
        切换显示已部署单位();
    }

    internal void POPDam(int 攻击, float delay)
    {
        StartCoroutine(delayPopDam(攻击,Color.red,delay));
    }

    IEnumerator delayPopDam(int 数值,Color co, float delay = 0)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        战场单位 UD = battleUI_Sys.State.当前部署[全局X, 全局Y];
        // A zero value or empty cell shows no number, but a unit carrying 消灭印记 still plays its
        // death clip.
        if (数值 == 0 || UD == null)
        {
            if (UD != null && UD.消灭印记)
            {
                动作控制器.Play("UnitDead", 2);
            }
            yield break;
        }

        GameObject go = Instantiate(battleUI_Sys.Damprefab);
        Text t = go.GetComponentInChildren<Text>();
        // Positive values get a plus sign and negatives keep their own minus, so 3 shows "+3" and
        // -3 shows "-3".
        t.text = (数值 > 0 ? "+" : string.Empty) + 数值;
        t.color = co;
        go.transform.SetParent(battleUI_Sys.公告位置.parent);
        // The number appears 55 units above the cell at 1.5 scale.
        go.transform.position = landpoint.transform.parent.position + Vector3.up * 55f;
        go.transform.localScale = Vector3.one * 1.5f;

        更新HP显示();

        if (数值 < 0)
        {
            SoundSys.播放音效组("受伤");
            动作控制器.SetTrigger("HighL");
            // A marked unit dies four frames after the hit trigger, so the HighL reaction starts
            // first.
            if (UD != null && UD.消灭印记)
            {
                yield return 0;
                yield return 0;
                yield return 0;
                yield return 0;
                动作控制器.Play("UnitDead", 2);
            }
        }
    }
}
