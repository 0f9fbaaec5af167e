/*
 * Shows a card's info panel and, when a battle unit is given, up to five ability badges under it.
 * 开启 stops any running slide-in, places Card in the centre, by a slide from the left or right, or
 * beside a queried world point, then refreshes it by ID. It then hides every Abis slot before
 * filling them in a fixed order. 关闭 hides only Card and leaves the badges as they were.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardInfoBox : MonoBehaviour
{
    public CardCommon Card;
    public BattleCardInfoAbi[] Abis;
    public Sprite redAbi;
    public Sprite greanAbi;
    void Start()
    {

    }

    internal void 关闭()
    {
        Card.gameObject.SetActive(false);
    }

    internal void 开启(dCard ca, Vector3 查询位置, 战场单位 UT = null)
    {
        // Stopping coroutines first keeps an earlier slide from overwriting the position or scale
        // set here, and the scale reset covers a slide that was cut off while the card was shrunk.
        StopAllCoroutines();
        Card.transform.localScale = Vector3.one;
        // Vector3.zero, Vector3.left and Vector3.right are mode flags, not positions; any other
        // value is used as a world point.
        if (查询位置 == Vector3.zero)
        {
            Card.transform.localPosition = Vector3.zero;
        }
        else if (查询位置 == Vector3.left)
        {
            StartCoroutine(leftcardin());
        }
        else if (查询位置 == Vector3.right)
        {
            StartCoroutine(rightcardin());
        }
        else
        {
            // World z is fixed at 1800 before local x is read, then the card moves 90 units toward
            // the centre, so local x -300 becomes -210 and 300 becomes 210.
            Card.transform.position = new Vector3(查询位置.x, 查询位置.y, 1800);
            if (Card.transform.localPosition.x < 0)
            {
                Card.transform.localPosition += Vector3.right * 90;
            }
            else
            {
                Card.transform.localPosition += Vector3.left * 90;
            }

            // Below local y -120 the card moves up 320, otherwise down 200, so y -150 ends at 170
            // and y 0 ends at -200.
            Card.transform.localPosition += Card.transform.localPosition.y < -120 ? Vector3.up * 320 : Vector3.up * -200;
        }
        Card.gameObject.SetActive(true);
        Card.Refresh(ca.ID);
        foreach (var item in Abis)
        {
            item.hide();
        }
        if (UT == null)
        {
            return;
        }
        // i is the next free Abis slot; each ability present takes it with a green or red
        // background.
        int i = 0;
        if (UT.数据.先攻 > 0)
        {
            Abis[i].Show(Abis[i].先攻精灵, LanguageTool.GetTextByKey("异能简述_先攻"), greanAbi);
            i++;
        }
        if (UT.数据.协战 > 0)
        {
            Abis[i].Show(Abis[i].协战精灵, string.Format(LanguageTool.GetTextByKey("异能简述_协战"), UT.数据.协战), greanAbi);
            i++;
        }
        if (UT.数据.回命 > 0)
        {
            Abis[i].Show(Abis[i].回命精灵, LanguageTool.GetTextByKey("异能简述_回命"), greanAbi);
            i++;
        }
        if (UT.数据.守军 > 0)
        {
            Abis[i].Show(Abis[i].守军精灵, LanguageTool.GetTextByKey("异能简述_守军"), redAbi);
            i++;
        }
        if (UT.数据.普攻护甲 > 0)
        {
            Abis[i].Show(Abis[i].护甲精灵, string.Format(LanguageTool.GetTextByKey("异能简述_护甲"), UT.数据.普攻护甲), greanAbi);
            i++;
        }
        // Later abilities are tried only while i is 4 or less, so they are dropped once five slots
        // are used.
        if (i > 4)
        {
            return;
        }
        if (UT.数据.沉默 > 0)
        {
            Abis[i].Show(Abis[i].沉默精灵, LanguageTool.GetTextByKey("异能简述_沉默"), redAbi);
            i++;
        }
        if (i > 4)
        {
            return;
        }
        if (UT.数据.践踏 > 0)
        {
            Abis[i].Show(Abis[i].践踏精灵, LanguageTool.GetTextByKey("异能简述_践踏"), greanAbi);
            i++;
        }
        if (i > 4)
        {
            return;
        }
        if (UT.数据.辟邪 > 0)
        {
            Abis[i].Show(Abis[i].辟邪精灵, LanguageTool.GetTextByKey("异能简述_辟邪"), greanAbi);
            i++;
        }
        if (i > 4)
        {
            return;
        }
        if (UT.数据.额外攻击次数 > 0)
        {
            // The shown count is 额外攻击次数 + 1, so one extra attack reads as 2.
            Abis[i].Show(Abis[i].连击精灵, string.Format(LanguageTool.GetTextByKey("异能简述_连击"), UT.数据.额外攻击次数 + 1), greanAbi);
            i++;
        }
        if (i > 4)
        {
            return;
        }
        if (UT.数据.传承 > 0)
        {
            Abis[i].Show(Abis[i].传承精灵, string.Format(LanguageTool.GetTextByKey("异能简述_传承"), UT.数据.传承), greanAbi);
            i++;
        }

    }

    /// <summary>
    /// Over 0.5 s dt*2 falls from 1 to 0, so Slerp moves the card from (893,0) to (393,-400) while
    /// its scale grows from 0.25.
    /// </summary>
    private IEnumerator rightcardin()
    {
        var dt = 0.5f;
        var endpos = new Vector3(393, -400, 0);
        var stpos = new Vector3(893, 0, 0);
        while (dt > 0f)
        {
            Card.transform.localPosition = Vector3.Slerp(endpos, stpos, (dt) * 2);
            Card.transform.localScale = Vector3.one * (1 - dt * 1.5f);
            yield return 0;
            dt -= Time.deltaTime;
        }
        // The loop's last frame rarely lands exactly on zero, so the final scale and position are
        // set here.
        Card.transform.localScale = Vector3.one;
        Card.transform.localPosition = endpos;
    }
    /// <summary>
    /// Same timing as rightcardin, sliding from (-921,0) to (-421,-400).
    /// </summary>
    private IEnumerator leftcardin()
    {
        var dt = 0.5f;
        var endpos = new Vector3(-421, -400, 0);
        var stpos = new Vector3(-921, 0, 0);
        while (dt > 0f)
        {
            Card.transform.localPosition = Vector3.Slerp(endpos, stpos, (dt) * 2);
            Card.transform.localScale = Vector3.one * (1 - dt * 1.5f);
            yield return 0;
            dt -= Time.deltaTime;
        }
        Card.transform.localScale = Vector3.one;
        Card.transform.localPosition = endpos;
    }


}
