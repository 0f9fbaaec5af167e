/*
 * 更新进程 places and sizes the highlight rect and advances the tutorial step through UITool.玩家历程推进.
 * It then either shows the hand at once or, for delays over 0.1 s, fades the target in through
 * showMain. 刷新文字 sets the tip text and its delayed appearance, and 刷新手指 positions the hand and
 * optionally its tween. The text delay uses the waitTime stored by the latest 更新进程 call.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Tutorial overlay: a highlighted target rect, a hand pointer and tip text. The spotlight,
/// gradient, mask-area and resident-finger arguments the deck manager passes have no visual here.
/// </summary>
public class Guide : MonoBehaviour {
    
    private static Guide _Instance;
    public GameObject Main; 
    public GameObject Mask;
    public RectTransform Target;
    public UnityEngine.UI.Image TargetPic;
    public TweenPosition handTweenPos;   
    public RectTransform hand;
    public GameObject tweenIcon;
    public TweenPosition textTweenPos;
    public UnityEngine.UI.Text tipText;
    float waitTime;
    public UnityEngine.UI.Image CardFace;
    public UnityEngine.UI.Image DeckFace;
    public TweenScale TargetTweenScale;


    public static Guide Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = new Guide();
            }
            return _Instance;
        }
    }

    void Awake()
    {
        // Main and the bouncing icon start hidden until a step is shown.
        _Instance = this ;
        Main.SetActive(false);
        tweenIcon.SetActive(false);
    }

    // Use this for initialization
    void Start ()
    {
        
    }

    /// <summary>
    /// Kept in a field so the showMain coroutine can read the choice after its waits.
    /// </summary>
    bool isHideHand = false;

    public void 更新进程(int index,Vector2 pos, Vector2 size, float time = 0.01f, bool isHideText = true, bool isHideHand = false, bool 引导指定光斑目标点 = false, bool 引导显示渐变图片 = true)
    {
        Main.SetActive(true);
        this.isHideHand = isHideHand;
        waitTime = time;
        //延迟渐入
        if (time > 0.1f)
        {
            // On the delayed path, Mask is shown and the target and hand stay hidden until the
            // coroutine ends. For example, time 0.5 with a 0.3 s scale tween shows the target at
            // 0.5 s, then shows the hand and hides the mask at about 0.95 s.
            Mask.SetActive(true);
            Target.gameObject.SetActive(false);
            hand.gameObject.SetActive(false);
            StartCoroutine(showMain());
        }
        //直接显示
        else
        {
            if (isHideHand)
            {
                hand.gameObject.SetActive(false);
            }
            else
            {
                hand.gameObject.SetActive(true);
            }
        }
        // Size and position are applied at once on both paths, so the hidden target is already in
        // place when it appears.
        Target.sizeDelta = size;
        Target.anchoredPosition = pos;
        UITool.玩家历程推进(index);
        // With isHideText false, the text keeps its current visibility; only 刷新文字 shows it again.
        if (isHideText)
        {
            tipText.gameObject.SetActive(false);
        }
    }

    IEnumerator showMain()
    {
        Debug.Log("马上出现");
        //反向缩放与正常显示
        TargetTweenScale.ResetToBeginning();
        yield return new WaitForSeconds(waitTime);
        Target.gameObject.SetActive(true);
        TargetTweenScale.enabled = true;
        TargetTweenScale.PlayForward();
        //缩放结束后亮手指
        yield return new WaitForSeconds(TargetTweenScale.duration + 0.15f);
        if (!isHideHand)
	    {
            hand.gameObject.SetActive(true);
	    }
        Mask.SetActive(false);
    }

    IEnumerator showText()
    {
        // Fires 0.1 s after the scale tween would end. For example, waitTime 0.5 and duration 0.3
        // show the text at 0.9 s.
        yield return new WaitForSeconds(waitTime + TargetTweenScale.duration +0.1f);
        tipText.gameObject.SetActive(true);
    }

    public void 刷新文字(Vector2 pos, string str, bool isShowTip = false, Vector2 tipPos = default(Vector2), bool 是否更新黑底范围 = false, Vector2 黑底范围偏移量 = default(Vector2))
    {
        // Each call starts another coroutine, so every call shows the text again after the delay.
        StartCoroutine(showText());

        tipText.GetComponent<RectTransform>().anchoredPosition = pos;
        tipText.text = str;
        if (isShowTip)
        {
            textTweenPos.from = tipPos;
            // The tip icon moves from tipPos to a point 30 units lower.
            textTweenPos.to = new Vector2(tipPos.x, tipPos.y - 30);
        }
        tweenIcon.SetActive(isShowTip);
    }

    public void 刷新手指(Vector2 pos, bool isPlayTween = false, Vector2 toPos= default (Vector2), bool 引导显示常驻手指 = false, Vector2 引导常驻手指默认位置 = default(Vector2))
    {
        hand.anchoredPosition = pos;
        // A zero toPos means no movement: the tween is disabled and the hand stays at pos.
        // Otherwise the tween restarts from pos and runs only if isPlayTween is true.
        if (toPos != Vector2.zero)
        {
            handTweenPos.from = pos;
            handTweenPos.to = toPos;
            handTweenPos.ResetToBeginning();
            handTweenPos.enabled = isPlayTween;
        }
        else
        {
            handTweenPos.enabled = false;
        }
    }
}
