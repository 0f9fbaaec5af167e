/*
 * Shows one shop card pack and decides whether it can be bought. RefreshPackInfo copies a
 * CardPackConfig into the price fields and texts, then chooses the enabled or greyed-out look.
 * Packs that are infinite, and all packs while UITool.isUnlockPack is set, are enabled; the others
 * depend on their remaining count in Player.玩家数据.已解锁卡包. The buy buttons pass the stored pack index
 * and price to ShopControl.Instance and hide the tip. Awake must run before the first refresh,
 * because it captures the outline colours that setPackEnable restores.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ixlabex;
using Svr;

public class CardPack : MonoBehaviour
{
    public Image PackImage;
    public Text PackText;
    public Text RemainCountText;
    public Image TextBg;
    public Button PackBtn;


    [HideInInspector]
    public bool isFree;//免费

    public int index;
    public int 剩余购买次数 = 0;

    public int CurrentPackCoin;
    public int CurrentPackDiamond;
    public int CurrentPackIndex;
    public Button buyPackWithCoinBtn;
    public Button buyPackWithDiamondBtn;
    public Text CurrentPackCoinText;
    public Text CurrentPackDiamondText;
    public CardPackConfig cardConfigInfo;
    public Material discolorMaterial;
    Color 置灰描边颜色;
    Color 字体颜色;
    Color 金币描边颜色;
    Color 钻石描边颜色;
    Color 名称置灰描边颜色;
    Color 名称描边颜色;
    GradientColor 卡包名字渐变;
    BetterOutline CoinOutline;
    BetterOutline DiamondOutline;
    BetterOutline packTextOutline;
    Image CoinIcon;
    Image DiamondIcon;
    public TweenScale tipScale;
    /// <summary>
    /// Set only by setPackEnable and setPackDisable, so it mirrors the look chosen by the last
    /// RefreshPackInfo.
    /// </summary>
    public bool isCanBuy;//控制跳转到新手卡包
    void Awake()
    {
        PackImage = transform.FindChild("PackImage").GetComponent<Image>();
        PackText = transform.FindChild("Text").GetComponent<Text>();
        packTextOutline = PackText.transform.GetComponent<BetterOutline>();
        卡包名字渐变 = PackText.transform.GetComponent<GradientColor>();
        TextBg = transform.FindChild("TextBg").GetComponent<Image>();
        RemainCountText = transform.FindChild("RemainCount").GetComponent<Text>();
        buyPackWithCoinBtn = transform.FindChild("Coin").GetComponent<Button>();
        CoinIcon = buyPackWithCoinBtn.transform.FindChild("Icon").GetComponent<Image>();
        buyPackWithDiamondBtn = transform.FindChild("Diamond").GetComponent<Button>();
        DiamondIcon = buyPackWithDiamondBtn.transform.FindChild("Icon").GetComponent<Image>();
        CurrentPackCoinText = buyPackWithCoinBtn.transform.FindChild("Text").GetComponent<Text>();
        CoinOutline = buyPackWithCoinBtn.transform.FindChild("Text").GetComponent<BetterOutline>();
        CurrentPackDiamondText = buyPackWithDiamondBtn.transform.FindChild("Text").GetComponent<Text>();
        DiamondOutline = buyPackWithDiamondBtn.transform.FindChild("Text").GetComponent<BetterOutline>();
        字体颜色 = new Color32(229, 229, 229, 255);

        置灰描边颜色 = new Color32(47, 47, 47, 255);
        名称置灰描边颜色 = new Color32(47, 47, 47, 255);
        // These colours are read from the components before any greying, so they hold the authored
        // colours that setPackEnable puts back after setPackDisable has overwritten them.
        金币描边颜色 = CoinOutline.effectColor;
        钻石描边颜色 = DiamondOutline.effectColor;
        名称描边颜色 = packTextOutline.effectColor;
        tipScale = transform.FindChild("tip").GetComponent<TweenScale>();
    }

    void Start()
    {

        buyPackWithCoinBtn.onClick.AddListener(buyPackWithCoin);
        buyPackWithDiamondBtn.onClick.AddListener(buyPackWithDiamond);
    }

    public void buyPackWithCoin()
    {
        // Uses the index and coin price stored by the last RefreshPackInfo, not values read from
        // cardConfigInfo at click time.
        ShopControl.Instance.buyPackWithCoinOnClick(CurrentPackIndex, CurrentPackCoin);
        tipScale.gameObject.SetActive(false);
    }

    public void buyPackWithDiamond()
    {
        ShopControl.Instance.buyPackWithDiamondOnClick(CurrentPackIndex, CurrentPackDiamond);
        this.tipScale.gameObject.SetActive(false);
    }

    /// <summary>
    /// 刷新单个卡包
    /// </summary>
    /// <param name="cardPack"></param>
    public void RefreshPackInfo(CardPackConfig cardPack)
    {
        cardConfigInfo = cardPack;
        PackText.text = cardPack.packName;
        CurrentPackIndex = cardPack.packIndex;
        CurrentPackCoin = cardPack.coin;
        CurrentPackDiamond = cardPack.diamond;
        CurrentPackCoinText.text = CurrentPackCoin.ToString();
        CurrentPackDiamondText.text = CurrentPackDiamond.ToString();
        PackImage.sprite = CustomResources.GetSpriteByName(cardPack.imageName);
        transform.localScale = Vector3.one;
        //根据卡包类型设定卡包显示状态
        if (cardPack.isInfinity || UITool.isUnlockPack)
        {
            RemainCountText.gameObject.SetActive(false);
            buyPackWithCoinBtn.enabled = true;
            buyPackWithDiamondBtn.enabled = true;
            setPackEnable();
        }
        else
        {
            // A pack missing from 已解锁卡包 is greyed out with no count shown. A pack with a count
            // above zero shows that count, e.g. 2 placed inside the remaining-count text, and
            // stays buyable. A count of zero or less greys it out.
            if (Player.玩家数据.已解锁卡包.ContainsKey(cardPack.packIndex))
            {
                if (Player.玩家数据.已解锁卡包[cardPack.packIndex] > 0)
                {
                    RemainCountText.text = "剩余可购买" + Player.玩家数据.已解锁卡包[cardPack.packIndex] + "次";
                    RemainCountText.gameObject.SetActive(true);
                    setPackEnable();
                }
                else
                {
                    RemainCountText.gameObject.SetActive(false);
                    buyPackWithCoinBtn.enabled = false;
                    buyPackWithDiamondBtn.enabled = false;

                    setPackDisable();
                }
            }
            else
            {
                RemainCountText.gameObject.SetActive(false);
                setPackDisable();
            }
        }
    }

    /// <summary>
    /// Disabling the Button components stops clicks, and the shared discolorMaterial greys the pack
    /// image, both price buttons and their icons. Outlines, the name gradient and text colours
    /// switch to the fixed values from Awake.
    /// </summary>
    void setPackDisable()
    {
        isCanBuy = false;
        buyPackWithCoinBtn.enabled = false;
        buyPackWithDiamondBtn.enabled = false;
        PackImage.material = discolorMaterial;
        buyPackWithCoinBtn.image.material = discolorMaterial;
        buyPackWithDiamondBtn.image.material = discolorMaterial;
        CoinIcon.material = discolorMaterial;
        DiamondIcon.material = discolorMaterial;
        CoinOutline.effectColor = 置灰描边颜色;
        DiamondOutline.effectColor = 置灰描边颜色;
        packTextOutline.effectColor = 名称置灰描边颜色;
        卡包名字渐变.enabled = false;
        PackText.color = 字体颜色;
        CurrentPackCoinText.color = 字体颜色;
        CurrentPackDiamondText.color = 字体颜色;
    }

    void setPackEnable()
    {
        isCanBuy = true;
        buyPackWithCoinBtn.enabled = true;
        buyPackWithDiamondBtn.enabled = true;
        // A null material returns each image to Unity's default UI material, which removes the
        // grey.
        PackImage.material = null;
        buyPackWithCoinBtn.image.material = null;
        buyPackWithDiamondBtn.image.material = null;
        CoinIcon.material = null;
        DiamondIcon.material = null;
        CoinOutline.effectColor = 金币描边颜色;
        DiamondOutline.effectColor = 钻石描边颜色;
        packTextOutline.effectColor = 名称描边颜色;
        卡包名字渐变.enabled = true;
        PackText.color = Color.white;
        CurrentPackCoinText.color = Color.white;
        CurrentPackDiamondText.color = Color.white;
    }

    public void OnCardPackClick()
    {
        // Shows details for the config passed to the last RefreshPackInfo.
        ShopControl.Instance.ShowCardPackInfo(cardConfigInfo);
    }
}
