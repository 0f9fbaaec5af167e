/*
 * Displays one selectable PvP deck entry. Refresh copies the assigned deck's name, combat power
 * and up to two race icons with card counts into the UI. A click passes the entry's deck number to
 * GameMain.Instance.SelectDeck. The deck field has to be assigned before Refresh, which reads it
 * without a null check.
 */
using UnityEngine;
using UnityEngine.UI;

public class PvpDeck : MonoBehaviour
{
    /// <summary>
    /// 卡组名称
    /// </summary>
    public Text textDeckName;

    /// <summary>
    /// 选中卡组高亮图片
    /// </summary>
    public Image imageHighlight;

    /// <summary>
    /// 选择卡组按钮
    /// </summary>
    public Button buttonDeck;

    public Image imageFrame;

    /// <summary>
    /// 卡组种族１
    /// </summary>
    public Image imageDeckRace1;

    /// <summary>
    /// 卡组种族２
    /// </summary>
    public Image imageDeckRace2;

    /// <summary>
    /// 卡组种族１
    /// </summary>
    public Text textDeckRace1;

    /// <summary>
    /// 卡组种族２
    /// </summary>
    public Text textDeckRace2;

    /// <summary>
    /// 选中文字
    /// </summary>
    public Text textSelected;

    public Text attackValueText;

    public Image attackFrame;

    /// <summary>
    /// 卡组编号
    /// </summary>
    public int 套牌编号 = -1;

    /// <summary>
    /// 卡组明细
    /// </summary>
    public ixlabex.套牌 deck;

    /// <summary>
    /// Red tint for the combat-power text when the deck is below the ranked-PvP minimum.
    /// </summary>
    private Color32 redColor;
    private void Awake()
    {
        redColor = new Color32(221, 47, 47, 255);
    }

    /// <summary>
    /// 开始
    /// </summary>
    void Start()
    {
        textSelected.text = LanguageTool.GetTextByKey("出战卡组");
        // The listener is added once, in Start, so a second AddListener elsewhere would make one
        // click call SelectDeck twice.
        buttonDeck.onClick.AddListener(DeckOnClick);
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
    }

    /// <summary>
    /// 刷新
    /// </summary>
    public void Refresh()
    {
        textDeckName.text = deck.名称;
        attackValueText.text = string.Format("{0}", deck.战斗力);

        // With a limit of 1000, a deck at 999 is drawn red and a deck at 1000 is drawn white.
        if (deck.战斗力 < GameMain.玩家参加积分PVP战斗力下限)
        {
            attackValueText.color = redColor;
        }
        else
        {
            attackValueText.color = Color.white;
        }

        // Race 1 is shown for any value of zero or more, while race 2 below needs a value above
        // zero. The race number picks the sprite named btn_race_img{n}_L.
        if (deck.种族1 >= 0)
        {
            imageDeckRace1.sprite = CustomResources.GetSpriteByName("btn_race_img" + deck.种族1 + "_L");
            textDeckRace1.text = deck.Race1Num.ToString();
            imageDeckRace1.gameObject.SetActive(true);
        }
        else
        {
            imageDeckRace1.gameObject.SetActive(false);
        }

        if (deck.种族2 > 0)
        {
            imageDeckRace2.sprite = CustomResources.GetSpriteByName("btn_race_img" + deck.种族2 + "_L");
            textDeckRace2.text = deck.Race2Num.ToString();
            imageDeckRace2.gameObject.SetActive(true);
        }
        else
        {
            imageDeckRace2.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 卡组按钮单击
    /// </summary>
    public void DeckOnClick()
    {
        GameMain.Instance.SelectDeck(套牌编号);
    }
}
