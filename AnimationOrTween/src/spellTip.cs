/*
 * Configures the Icon from a dCard_Other record, or destroys its own GameObject when given null.
 */
using System;
using DataTool;
using UnityEngine;
using UnityEngine.UI;

public class spellTip : MonoBehaviour
{
    public Image Icon;

    public spellTip() { }

    public void 初始化法术提示(dCard_Other card)
    {
        if (card == null) { UnityEngine.Object.Destroy(gameObject); return; }

        Icon.sprite = DataDB.UseSprite(card.图片精灵);

        Icon.SetNativeSize();
        // The ratio is added to unit scale after native sizing, so 0.25 gives 1.25 on every axis.
        Icon.transform.localScale = Vector3.one * (1f + card.ICON缩放比例);


        Icon.transform.localPosition = new Vector3(card.ICON偏移X, card.ICON偏移Y, 0f);
    }
}
