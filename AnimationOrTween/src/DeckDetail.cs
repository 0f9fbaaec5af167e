/*
 * Drives the deck detail panel: a header with the deck's name and race icons, and a pop-up dialog
 * with rename, copy and delete controls. Awake finds widgets both under this object and at fixed
 * paths beneath CardControl's transform, so CardControl.Instance must exist before this component
 * wakes. Start then wires the listeners. Edits are not applied here; they go to CardControl along
 * with deckIndex, and callers must set deckIndex and deckInfo before Refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ixlabex;

public class DeckDetail : MonoBehaviour {
	#region 实例
	// 静态私有成员，没有赋初值，只是进行了声明。它的默认值为 null。
	static DeckDetail _Instance;

	// 实例构造/简洁的可读的属性
	public static DeckDetail Instance
	{
		get { 
			// 如果静态私有成员变量是 null,那么创建一个新的实例，并赋值给它。如果已经有了新的值，那么只需要返回这个私有成员。
			if (_Instance == null)
			{
				_Instance = new DeckDetail ();
			}
			return _Instance;
		}
	}
	#endregion
	private string mDeckName = string.Empty;
	public Button NameBtn;
	public Button ChangeNameBtn;
	public Button DeleteDeckBtn;
	public Button CopyBtn;
	private TweenPosition dialogTween;
	public InputField ChangeNameInput;
	public Text DeckNameText;
	public Image DeckIamge;
	public Image Race1Icon;
	public Image Race2Icon;
	public Text Race1NumText;
	public Text Race2NumText;
	public 套牌 deckInfo;
	public  int deckIndex;
	private Button MaskBtn;

	void Awake(){
		// Awake stores this component, so Instance returns the panel that woke most recently.
		_Instance = this;
		DeckNameText = transform.FindChild ("DeckName").GetComponent<Text> ();
		ChangeNameInput = transform.FindChild ("DeckName").GetComponent<InputField> ();
		Transform DialogBG = CardControl.Instance.transform.FindChild ("Canvas/CardPanel/DeckDetail/Dialog/Bg");
		dialogTween = DialogBG.GetComponent<TweenPosition> ();
		MaskBtn = CardControl.Instance.transform.FindChild ("Canvas/CardPanel/DeckDetail/MaskBtn").GetComponent<Button> ();
		// This replaces the InputField found on "DeckName" above, so the rename text comes from
		// the dialog's "ReNameBtn" field.
		ChangeNameInput = DialogBG.FindChild ("ReNameBtn").GetComponent<InputField> ();
		CopyBtn = DialogBG.FindChild ("CopyBtn").GetComponent<Button> ();
		DeleteDeckBtn = DialogBG.FindChild ("DeleteBtn").GetComponent<Button> ();

		NameBtn = this.transform.GetComponent<Button> ();
		DeckIamge = this.transform.GetComponent<Image> ();
		Race1Icon = transform.FindChild("Race1").GetComponent<Image>();
		Race1NumText = Race1Icon.transform.FindChild ("Text").GetComponent<Text> ();
		Race2Icon = transform.FindChild("Race2").GetComponent<Image>();
		Race2NumText = Race2Icon.transform.FindChild ("Text").GetComponent<Text> ();
	}
	void Start(){
		// The mask stays hidden until ShowDialog; clicking it closes the dialog.
		MaskBtn.gameObject.SetActive (false);
		NameBtn.onClick.AddListener (ShowDialog);
		ChangeNameInput.onEndEdit.AddListener (ChangeName);
		ChangeNameInput.onValueChanged.AddListener (ValidationName);
		DeleteDeckBtn.onClick.AddListener (RemoveDeck);
		CopyBtn.onClick.AddListener (CopyDeck);
		MaskBtn.onClick.AddListener (HideDialog);
	}
	public void Refresh(){
		ChangeNameInput.text = deckInfo.名称;
		DeckNameText.text = deckInfo.名称;
		// Uses the same race layout as Deck.RefreshDeck, including putting a single race in the
		// Race2 slot. It reads deckInfo, so that field must be set first.
		if (deckInfo.种族2 > 0) {
			Race2Icon.sprite = CustomResources.GetSpriteByName ("btn_race_img" + deckInfo.种族2 + "_L");
			Race2Icon.gameObject.SetActive (true);
			Race1Icon.sprite = CustomResources.GetSpriteByName ("btn_race_img" + deckInfo.种族1 + "_L");
			Race1Icon.gameObject.SetActive (true);
			Race1NumText.text = deckInfo.Race1Num + string.Empty;
			Race2NumText.text = deckInfo.Race2Num + string.Empty;
		}else{
			if(deckInfo.种族1 >= 0){
				Race2Icon.sprite = CustomResources.GetSpriteByName ("btn_race_img" + deckInfo.种族1 + "_L");
				Race2NumText.text = deckInfo.Race1Num + string.Empty;
				Race2Icon.gameObject.SetActive (true);
				Race1Icon.gameObject.SetActive (false);
			}else{
				Race2Icon.gameObject.SetActive (false);
				Race1Icon.gameObject.SetActive (false);
			}
		}
	}
	public void RefreshRace(List<int> raceList,int race1Num,int race2Num){
		// A null or empty list hides both icons. Two or more entries with a nonzero second entry
		// show both icons. Exactly one entry goes in the Race2 slot with race1Num. Two or more
		// entries with a zero second entry match neither branch and leave the icons as they were.
		if(raceList !=null && raceList.Count> 0)
		{
			if (raceList.Count > 1 && raceList [1] != 0) {
				Race1Icon.sprite = CustomResources.GetSpriteByName ("btn_race_img" + raceList [0] + "_L");
				Race1NumText.text = race1Num + string.Empty;
				Race1Icon.gameObject.SetActive (true);

				Race2Icon.sprite = CustomResources.GetSpriteByName ("btn_race_img" + raceList [1] + "_L");
				Race2NumText.text = race2Num + string.Empty;
				Race2Icon.gameObject.SetActive (true);
			} else if (raceList.Count == 1) {
				Race2Icon.sprite = CustomResources.GetSpriteByName ("btn_race_img" + raceList [0] + "_L");
				Race2NumText.text = race1Num + string.Empty;
				Race2Icon.gameObject.SetActive (true);
				Race1Icon.gameObject.SetActive (false);

			}
		}else{
			Race2Icon.gameObject.SetActive (false);
			Race1Icon.gameObject.SetActive (false);
		}
	}
	public void ChangeName(string name){
		// Runs when editing ends. A blank or whitespace-only name is replaced by a fixed prefix
		// plus CardControl.NewDeckIndex, so an empty name is never passed to SaveDeckName.
		if (name.Trim ().Equals (string.Empty)) {
			name = "未命名套牌" + CardControl.Instance.NewDeckIndex;
		}
		if (CardControl.Instance != null) {
			CardControl.Instance.SaveDeckName (name,deckIndex);
		}
		Debug.Log ("开始改名  " + name);
	}
	public void ValidationName(string name){
		string regex = "^[\\u4e00-\\u9fa5_a-zA-Z0-9]+$";
		// Whitespace-only input clears the field. An invalid edit restores mDeckName, the last
		// accepted value; for example, typing "ab!" after "ab" puts "ab" back.
		if (name.Trim ().Equals (string.Empty)) {
			ChangeNameInput.text = string.Empty;
		}else if(!System.Text.RegularExpressions.Regex.IsMatch(name.Trim(),regex)){
			ChangeNameInput.text = mDeckName;
		}else{
			mDeckName = name;
		}
	}

	public void RemoveDeck(){
		if (CardControl.Instance != null) {
			CardControl.Instance.RemoveDeckOnClick (deckIndex);
		}
	}
	public void CopyDeck(){
		if (CardControl.Instance != null) {
			// The flag is set before DeckConfirmOnClick so that call already sees copy mode.
			CardControl.Instance.isCopy = true;
			CardControl.Instance.DeckConfirmOnClick ();
		}
	}
	public void ShowDialog(){
		// The tween is enabled before it plays, so it runs even if it was left disabled.
		dialogTween.enabled = true;
		dialogTween.PlayForward ();
		MaskBtn.gameObject.SetActive (true);
	}
	public void HideDialog(){
		dialogTween.PlayReverse ();
		MaskBtn.gameObject.SetActive (false);
	}
}
