/*
 * Shows one deck in the event's deck list. Start connects the button to SceneTournament.SelectDeck
 * with 套牌编号. Refresh fills in the name, card count and up to two race icons from deck, so deck
 * must be set before Refresh is called.
 */
using UnityEngine;
using UnityEngine.UI;
using ixlabex;

public class TournamentDeck : MonoBehaviour {
    public Image imageDeck;         //套牌图片
    public Image imageHightlight;   //配亮图片
    public Text textName;           //套牌名称
    public Text textNum;            //套牌卡片数量

    public Button buttonDeck;       //套牌按钮
    public Image imageDeckRace1;    //套牌中第一种族
    public Image imageDeckRace2;    //套牌中第二种族
    public Text textDeckRace1;      //套牌中第一种族数量
    public Text textDeckRace2;      //套牌中第二种族数量

    public 套牌 deck;               //套牌具体信息
    public int 套牌编号;
    
    
	// Use this for initialization
	void Start () {
        buttonDeck.onClick.AddListener(DeckOnClick);
	}
	
	// Update is called once per frame
	void Update () {
	}
    //卡组按钮点击事件
    void DeckOnClick() {
            SceneTournament.Instance.SelectDeck(套牌编号);
    }
    //刷新信息
    public void Refresh() {
        textName.text = deck.名称;
        // The count is shown against a fixed 20, e.g. 15 cards gives "15/20".
        textNum.text = deck.Deck.Count.ToString() + "/20";

        // Race ids pick sprites by name, e.g. 2 gives "btn_race_img2_L"; a first race of 0 is
        // shown, while a second race of 0 hides its icon.
        if (deck.种族1 >= 0) {
            imageDeckRace1.sprite = CustomResources.GetSpriteByName("btn_race_img" + deck.种族1 + "_L");
            textDeckRace1.text = deck.Race1Num.ToString();
            imageDeckRace1.gameObject.SetActive(true);
        } else {
            imageDeckRace1.gameObject.SetActive(false);
        }

        if (deck.种族2 > 0) {
            imageDeckRace2.sprite = CustomResources.GetSpriteByName("btn_race_img" + deck.种族2 + "_L");
            textDeckRace2.text = deck.Race2Num.ToString();
            imageDeckRace2.gameObject.SetActive(true);
        } else {
            imageDeckRace2.gameObject.SetActive(false);
        }
    }
}
