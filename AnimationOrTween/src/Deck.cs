/*
 * Binds one deck slot's UI to a 套牌 record. Awake finds the widgets under the "DeckInfo" child and
 * wires its button. RefreshDeck copies a deck's name, index and race data into those widgets.
 * ShowDeckInfo asks CardControl to show the deck at DeckIndex, so RefreshDeck must run before a
 * click for the slot to open the right deck.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ixlabex;

public class Deck : MonoBehaviour
{
	public UnityEngine.UI.Text DeckNameText;
	public UnityEngine.UI.Button DeckInfoBtn;
	public string DeckImageName;
	public UnityEngine.UI.Image DeckImage;
	public int DeckIndex;
	public string DeckName;
	public UnityEngine.UI.Image RaceImage;
	public UnityEngine.UI.Text CardsNumText;
	public bool isCanUse;
	public Image Race1Icon;
	public Image Race2Icon;
	public Text Race1NumText;
	public Text Race2NumText;
	public TweenScale tipScale;
	/// <summary>
	/// These are RGBA byte colors: the deck name uses normalColor for a deck of 30 or more cards
	/// and redColor for a smaller one.
	/// </summary>
	private Color32 normalColor = new Color32(49,28,7,255);
	private Color32 redColor = new Color32(146,38,38,255);

	void Awake()
	{
		Transform deckInfo = this.transform.FindChild ("DeckInfo");
		DeckInfoBtn = deckInfo.GetComponent<Button> ();
		DeckImage = deckInfo.GetComponent<Image> ();
		DeckNameText = deckInfo.FindChild ("DeckName").GetComponent<Text> ();
		CardsNumText = deckInfo.FindChild ("DeckNum").GetComponent<Text> ();
		Race1Icon = deckInfo.FindChild ("Race1").GetComponent<Image> ();
		Race1NumText = Race1Icon.transform.FindChild ("Text").GetComponent<Text> ();
		Race2Icon = deckInfo.FindChild ("Race2").GetComponent<Image> ();
		Race2NumText = Race2Icon.transform.FindChild ("Text").GetComponent<Text> ();
		DeckInfoBtn.onClick.AddListener (ShowDeckInfo);
		// The card count starts as a red 0 out of 30 through rich text, and RefreshDeck does not
		// change it.
		CardsNumText.text = "<color=#A40000>" + 0 + "</color>/" + 30;
		tipScale = deckInfo.FindChild ("tip").GetComponent<TweenScale> ();
	}

	public void ShowDeckInfo(){
		if (CardControl.Instance != null) {
			CardControl.Instance.ShowCurrentDeck(DeckIndex);
			// The tip is hidden only when CardControl exists; with no instance the click does
			// nothing at all.
			if (tipScale.gameObject.activeInHierarchy) {
				tipScale.gameObject.SetActive (false);
			}
		}
	}

	public void RefreshDeck(int index,套牌 DeckTemp){
		// Two races fill both icons. A single race (种族1 >= 0, 种族2 <= 0) goes in the Race2 slot
		// with Race1Num, and Race1 is hidden. A negative 种族1 hides both icons. For example, 种族1 =
		// 3 and 种族2 = 0 load "btn_race_img3_L" into Race2Icon.
		if (DeckTemp.种族2 > 0) {
			Race2Icon.sprite = CustomResources.GetSpriteByName ("btn_race_img" + DeckTemp.种族2 + "_L");
			Race2NumText.text = DeckTemp.Race2Num + string.Empty;
			Race2Icon.gameObject.SetActive (true);
			Race1Icon.sprite = CustomResources.GetSpriteByName ("btn_race_img" + DeckTemp.种族1 + "_L");
			Race1NumText.text = DeckTemp.Race1Num + string.Empty;
			Race1Icon.gameObject.SetActive (true);
		}else{
			if(DeckTemp.种族1 >= 0){
				Race2Icon.sprite = CustomResources.GetSpriteByName ("btn_race_img" + DeckTemp.种族1 + "_L");
				Race2NumText.text = DeckTemp.Race1Num + string.Empty;
				Race2Icon.gameObject.SetActive (true);
				Race1Icon.gameObject.SetActive (false);
			}else{
				Race2Icon.gameObject.SetActive (false);
				Race1Icon.gameObject.SetActive (false);
			}
		}
		DeckNameText.text = DeckTemp.名称;
		DeckName = DeckTemp.名称;
		DeckIndex = index;
		// A deck with 29 cards gets a red name.
		if (DeckTemp.Deck.Count < 30) {
			DeckNameText.color = redColor;
		} else {
			DeckNameText.color = normalColor;
		}
	}
}
