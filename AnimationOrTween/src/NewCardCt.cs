/*
 * Drives one card in a pack-opening view. At Start it hides its hint objects and mask, and it
 * enables its Animator after delay seconds. When clicked while CPC names it as the next card, it
 * slides to edpos, pops its rarity hint, shows the new-card hint if flagged and reports dust
 * conversion. 初始化 must run before a reveal, because the reveal reads Mod, NC and 粉尘. Once
 * CPC.NextCardGo becomes the fifth entry in CPC.Cards, that card is revealed automatically with a
 * one-second slide, which also clears the shop request flag and shows the OK button.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine.UI;

public class NewCardCt : MonoBehaviour {
    public Vector3 edpos;
    public CardPaskCt CPC;
    public GameObject 新牌提示;
    public GameObject 稀有提示;
    public GameObject 史诗提示;
    public GameObject 传说提示;
    public GameObject CardMask;
    public UnityEngine.UI.Text 粉尘提示;
    public CardCommon CARD;
    bool NC;
    internal dCard Mod;
    int 粉尘;
	// Use this for initialization
    public AudioSource AS;
	void Start () {
        新牌提示.SetActive(false);
        稀有提示.SetActive(false);
        史诗提示.SetActive(false);
        传说提示.SetActive(false);
        CardMask.SetActive(false);
        StartCoroutine(Goal());
	}
    public Animator Act;
    public float delay;
    IEnumerator Goal()
    {
        // With delay of zero or less, the Animator is left as it is.
        if (delay > 0)
        { yield return new WaitForSeconds(delay); }
        else
        {
            yield break;
        }
        Act.enabled = true;
    }
    public void 初始化(dCard cmod,bool newcard,int dust)
    {
        Mod = cmod;
        NC = newcard;
        粉尘 = dust;
        CARD.Refresh(cmod.ID);
    }
    //点击卡牌时翻开
    void OnMouseDown()
    {
        // Clicks are ignored during CPC's animation and on any card other than the one CPC expects
        // next.
        if (CPC.动画中 || CPC.NextCardGo != this)
            return;
        CPC.NextCard();
        StartCoroutine(点击后动画(0.33333f));
        //最后一张牌自动翻开
        if (CPC.NextCardGo == CPC.Cards[4] && CPC.NextCardGo != null)
        {
            CPC.NextCardGo.StartCoroutine(CPC.NextCardGo.点击后动画(1f));
        }
    }
    IEnumerator 点击后动画(float delay)
    {
        Vector3 stpos = transform.localPosition;
        float dt = delay;
        AS.enabled = true;
        while (dt > 0)
        {
            // dt / delay falls from 1 to 0, so Slerp moves from the starting position (t = 1)
            // toward edpos (t = 0).
            transform.localPosition = Vector3.Slerp(edpos, stpos, dt / delay);
            dt -= Time.deltaTime;
            yield return 0;
        }
        transform.localPosition = edpos;
        //按稀有度显示提示
        switch (Mod.稀有度)
        {
            case 卡牌稀有度.传说:
                传说提示.SetActive(true);
                break;
            case 卡牌稀有度.史诗:
                史诗提示.SetActive(true);
                break;
            case 卡牌稀有度.稀有:
                稀有提示.SetActive(true);
                break;
        }
        dt = 0.3333f;
        // Only the one-second automatic reveal passes this test, since a click passes 0.33333.
        if (delay > 0.9f)
        {
            ShopControl.Instance.isRequesting = false;
            CPC.OK.gameObject.SetActive(true);
        }
        while (dt > 0)
        {
            // dt * 3 starts at 0.9999 and falls to 0, so the scale shrinks from about 3 to 1.5
            // over a third of a second; Lerp clamps t to 0 to 1.
            传说提示.transform.localScale = Vector3.one * Mathf.Lerp(1.5f, 3f, dt * 3f);
            稀有提示.transform.localScale = Vector3.one * Mathf.Lerp(1.5f, 3f, dt * 3f);
            史诗提示.transform.localScale = Vector3.one * Mathf.Lerp(1.5f, 3f, dt * 3f);
            dt -= Time.deltaTime;
            yield return 0;
        }
        传说提示.transform.localScale = Vector3.one * 1.5f;
        稀有提示.transform.localScale = Vector3.one * 1.5f;
        史诗提示.transform.localScale = Vector3.one * 1.5f;
        新牌提示.SetActive(NC);
        dt = 0.2f;
        while (dt > 0)
        {
            // dt * 5 goes from 1 to 0 over 0.2 seconds, shrinking the new-card hint from 2 to 1.
            新牌提示.transform.localScale = Vector3.one * Mathf.Lerp(1f, 2f, dt * 5f);
            dt -= Time.deltaTime;
            yield return 0;
        }
        新牌提示.transform.localScale = Vector3.one;
        //超出上限的卡牌转换为粉尘
        if (粉尘 > 0)
        {
            粉尘提示.text = Regex.Unescape("卡牌超出上限\n转换为粉尘<color=#79FF2CFF>X" + 粉尘 + "</color>");
            CardMask.SetActive(true);
        }
    }
}
