/*
 * Fills a card face for one card id. Refresh reruns the child lookups and builds a CardInfo from
 * DBtools data through UITool.GetCardInfo. It then writes the cost, attack and life, description
 * and name, and sets the art, rarity and race sprites. The sprite names are built from enum
 * values, so the resources must follow those name patterns.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class CardCommon : CardBase
{

    void Awake()
    {
        OnAwake();
    }

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    // Use this for initialization
    void Start()
    {
    }


    public void Refresh(int card_id)
    {     
        // The lookups are redone here so that Refresh also works on an object whose Awake has not
        // yet run.
        OnAwake();
        dCard db = DBtools.GetCardMod(card_id);
        cardInfo = UITool.GetCardInfo(db);
        // An unknown id yields a null CardInfo and leaves the face untouched.
        if (cardInfo == null) return;

        CostText.text = cardInfo.dCardInfo.Cost + string.Empty;

        //若为谋略类卡牌，则隐藏攻防数值
        if (cardInfo.dCardInfo.类型 == 卡牌类型.辅助)
        {
            this.ATKNumText.enabled = false;
            this.HPNumText.enabled = false;
            this.AttackIcon.enabled = false;
            this.LifeIcon.enabled = false;
        }
        else
        {
            this.ATKNumText.enabled = true;
            this.HPNumText.enabled = true;
            this.AttackIcon.enabled = true;
            this.LifeIcon.enabled = true;
            ATKNumText.text = cardInfo.攻击 + string.Empty;
            HPNumText.text = cardInfo.生命 + string.Empty;
        }

        InfoText.text = Regex.Unescape(cardInfo.dCardInfo.描述);
        NameText.text = cardInfo.dCardInfo.Name;
        Icon.sprite = CustomResources.GetSpriteByName(cardInfo.dCardInfo.图片精灵);

        Icon.SetNativeSize();
        // The pivot is set to the sprite's own pivot divided by its rect size. For example, pivot
        // (50,100) on a 100x200 sprite gives (0.5,0.5). Anchoring at zero then puts the sprite's
        // pivot point at the IconPos origin.
        Icon.rectTransform.pivot = new Vector2(Icon.sprite.pivot.x / Icon.sprite.rect.size.x,
            Icon.sprite.pivot.y / Icon.sprite.rect.size.y);
        Icon.rectTransform.anchoredPosition = Vector2.zero;
        //稀有度处理       
        RarityIcon.sprite = CustomResources.GetSpriteByName("card_img_rank" + (int)cardInfo.dCardInfo.稀有度);

        //种族处理       
        RaceBg.sprite = CustomResources.GetSpriteByName("card_bg_0" + (int)cardInfo.dCardInfo.种族);
        // Race value 2 gives names ending in 2, for example card_bg_02, btn_race_img2_L and
        // dm_race_img2.
        RaceIcon.sprite = CustomResources.GetSpriteByName("btn_race_img" + (int)cardInfo.dCardInfo.种族 + "_L");
        RaceDescIcon.sprite = CustomResources.GetSpriteByName("dm_race_img" + (int)cardInfo.dCardInfo.种族);
        RaceDescIcon.SetNativeSize();
    }
}
