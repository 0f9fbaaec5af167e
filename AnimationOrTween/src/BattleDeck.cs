/*
 * A clickable deck entry that shows a deck's name, its card count against 30 and up to two race
 * badges. A click sends 套牌编号 to WarMap or to PveTournament, depending on isInPveTour. Refresh must
 * run after deck is assigned, and Start wires the button.
 */
using UnityEngine;
using ixlabex;
using UnityEngine.UI;

public class BattleDeck : MonoBehaviour {

	public Image imageDeck;
	public  Image imageHightlight;
	public Text textName;
	public Text textNum;
	public Button buttonDeck;
	public Image imageDeckRace1;
	public Image imageDeckRace2;
	public Text textDeckRace1;
	public Text textDeckRace2;

	public 套牌 deck;

	/// <summary>
	/// Chooses the click target: false sends the selection to WarMap, true sends it to
	/// PveTournament.
	/// </summary>
	public bool isInPveTour = false;

	/// <summary>
	/// Passed unchanged to SelectDeck; -1 remains until something assigns a real number.
	/// </summary>
	public int 套牌编号 = -1;

	// Use this for initialization
	void Start () {
	buttonDeck.onClick.AddListener (DeckOnClick);
	}
	
	// Update is called once per frame
	void Update () {
	}

	void DeckOnClick()
	{
		if (!isInPveTour) {
			WarMap.Instance.SelectDeck (套牌编号);
		}
		else{
			PveTournament.Instance.SelectDeck (套牌编号);
		}
	}

	public void Refresh(){
        textName.text = deck.名称;

        // Decks under 30 cards get a colour tag around the count: 25 cards gives
        // "<color=#A40000>25</color>/30", and 30 or more gives a plain "30/30".
        if(deck.Deck.Count < 30)
        {
            textNum.text = "<color=#A40000>"+deck.Deck.Count+"</color>/"+ 30;
        }
        else
        {
            textNum.text = deck.Deck.Count + "/" + 30;
        }

		// Race 1 shows for 0 and above, race 2 only above 0, so a value of 0 shows badge 1 but
		// hides badge 2. The sprite name is built from the value: 种族1 = 2 gives "btn_race_img2_L".
		if (deck.种族1 >= 0) {
			imageDeckRace1.sprite = CustomResources.GetSpriteByName ("btn_race_img" + deck.种族1 + "_L");
			textDeckRace1.text = deck.Race1Num.ToString ();
			imageDeckRace1.gameObject.SetActive (true);
		} else {
			imageDeckRace1.gameObject.SetActive (false);
		}
		if (deck.种族2 > 0) {
			imageDeckRace2.sprite = CustomResources.GetSpriteByName ("btn_race_img" + deck.种族2 + "_L");
			textDeckRace2.text = deck.Race2Num.ToString ();
			imageDeckRace2.gameObject.SetActive (true);
		} else {
			imageDeckRace2.gameObject.SetActive (false);
		}
	}
}
