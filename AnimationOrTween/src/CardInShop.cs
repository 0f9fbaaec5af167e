/*
 * Shows one card slot in the shop. RefreshInfo either hides the slot through ShowNull or fills in
 * the card's name, description, cost, art, rarity and race images and its price from a CardInfo.
 * Awake finds the child objects by path and Start adds the button listener, so RefreshInfo,
 * ShowNull and SellOut rely on Awake having run first. A click sends the stored index, card and
 * price back to ShopControl.Instance.ShowCardInfo. SellOut puts the slot into the sold-out state
 * after a purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text.RegularExpressions;

//商城场景中显示的卡牌控件
public class CardInShop : CardBase {
    private Button buyCardBtn;  //按钮
    /// <summary>
    /// Set on each full refresh and sent back unchanged on click, so ShopControl can tell which
    /// goods slot was chosen.
    /// </summary>
    private int CardIndex;  //卡牌在商品数组中的下标
    private int Crystal;    //售价
    private GameObject SellOutMask; //售罄遮罩
    private Text CrystalText;   //价格文本
    private GameObject noCardObj;
    public GameObject cardBg;
    public GameObject priceBg;

    // Use this for initialization
    void Awake () {
		OnAwake();
        CrystalText = transform.FindChild("bg/price").GetComponent<Text>();
        buyCardBtn = transform.FindChild("Bg/CardBtn").GetComponent<Button>();
        SellOutMask = transform.FindChild("CardMask").gameObject;
        noCardObj = transform.FindChild("noCard").gameObject;
    }

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    // Use this for initialization
    void Start()
    {
        buyCardBtn.onClick.AddListener(BuyCardOnClick); //按钮的添加监听
    }

    public void RefreshInfo(CardInfo card, int crystal, bool isSell, int Index)  //刷新卡牌信息（要显示的，售价，是否售罄， 商品下标）
    {
        // The slot is hidden when 拥有卡牌 already holds this ID three or more times, or when the card
        // is 传说 and at least one copy is owned. For example, three entries of the same ID hide an
        // ordinary card, and one entry is enough to hide a 传说 card.
        if (Player.玩家数据.拥有卡牌.FindAll((int s) =>
        {
            return s == card.dCardInfo.ID;
        }).Count >= 3 ||
                (card.dCardInfo.稀有度 == 卡牌稀有度.传说 && Player.玩家数据.拥有卡牌.Contains(card.dCardInfo.ID)))
        {
            ShowNull();
            return;
        }
        // Turns back on everything ShowNull switched off, since the same slot may have been
        // emptied on an earlier refresh.
        RaceBg.gameObject.SetActive(true);
        cardBg.SetActive(true);
        priceBg.SetActive(true);
        noCardObj.SetActive(false);
        cardInfo = card;    //存储要显示的卡牌基础信息
        Crystal = crystal;  //存储卡牌售价

        NameText.text = card.dCardInfo.Name;    //显示卡名
        InfoText.text = Regex.Unescape(card.dCardInfo.描述);  //显示卡牌描述
        CostText.text = card.dCardInfo.Cost + string.Empty; //显示卡牌的费用
        // A 辅助 card has no attack or life, so both numbers and their icons are hidden; the else
        // branch must re-enable them for slots that showed a 辅助 card before.
        if (cardInfo.dCardInfo.类型 == 卡牌类型.辅助) //如果是法术牌
        {
            //把攻击相关设置为不可见
            ATKNumText.enabled = false;
            HPNumText.enabled = false;
            AttackIcon.enabled = false;
            LifeIcon.enabled = false;
        }
        else //如果是英雄牌
        {
            //允许攻击相关可见
            ATKNumText.enabled = true;
            HPNumText.enabled = true;
            AttackIcon.enabled = true;
            LifeIcon.enabled = true;

            ATKNumText.text = cardInfo.攻击 + string.Empty; //显示卡牌攻击力
            HPNumText.text = cardInfo.生命 + string.Empty;  //显示卡牌生命
        }
        InfoText.text = Regex.Unescape(cardInfo.dCardInfo.描述);  //显示描述
        NameText.text = cardInfo.dCardInfo.Name;    //显示卡名
        Icon.sprite = CustomResources.GetSpriteByName(cardInfo.dCardInfo.图片精灵); //显示Legend牌图标
        Icon.SetNativeSize();
        // The sprite pivot is given in pixels, so it is divided by the rect size to get the 0..1
        // pivot a RectTransform expects; a pivot of (64,32) in a 128x64 sprite gives (0.5,0.5).
        // With anchoredPosition set to zero, the sprite's own pivot then sits on the anchor.
        Icon.rectTransform.pivot = new Vector2(Icon.sprite.pivot.x / Icon.sprite.rect.size.x, Icon.sprite.pivot.y / Icon.sprite.rect.size.y); //设置Legend图中点
        Icon.rectTransform.anchoredPosition = Vector2.zero;
        RarityIcon.sprite = CustomResources.GetSpriteByName("card_img_rank" + (int)cardInfo.dCardInfo.稀有度);  //显示卡牌稀有度小图标
        RaceBg.sprite = CustomResources.GetSpriteByName("card_bg_0" + (int)cardInfo.dCardInfo.种族);    //显示卡牌种族底色
        RaceIcon.sprite = CustomResources.GetSpriteByName("btn_race_img" + (int)cardInfo.dCardInfo.种族 + "_L");    //显示卡牌种族图标
        RaceDescIcon.sprite = CustomResources.GetSpriteByName("dm_race_img" + (int)cardInfo.dCardInfo.种族); //显示卡牌底部种族小标志
        RaceDescIcon.SetNativeSize();   //设置卡牌种族图标大小
        // The price turns red when the player's crystals are fewer than the price; without a
        // ShopControl instance it stays white.
        if (ShopControl.Instance != null && ShopControl.Instance.mPlayerCrystalNum < crystal)
        {
            CrystalText.text = "<color=#FF7A7AFF>" + crystal + "</color>"; //显示售价
        }
        else
        {
            CrystalText.text = "<color=white>" + crystal + "</color>"; //显示售价
        }
        SellOutMask.SetActive(isSell);  //如果卡牌售罄，开启卡牌上的遮罩
        // Disabling the Button component stops clicks while the sold-out mask is shown.
        buyCardBtn.enabled = !isSell;   //如果卡牌售罄，关闭卡牌的点击功能
        CardIndex = Index;  //存储下标
    }

    public void ShowNull() {
        RaceBg.gameObject.SetActive(false);
        cardBg.SetActive(false);
        noCardObj.SetActive(true);
        priceBg.gameObject.SetActive(false);
        SellOutMask.SetActive(false);
    }
    private void BuyCardOnClick() //当卡牌被点击时
    {
        if (ShopControl.Instance != null) //如果此场景的管理器存在
        {
            ShopControl.Instance.ShowCardInfo(CardIndex, cardInfo, Crystal); //显示要购买的卡牌信息
        }
    }

    public void SellOut()   //当卡牌被购买后
    {
        SellOutMask.SetActive(true);
        buyCardBtn.enabled = false;
    }
}
