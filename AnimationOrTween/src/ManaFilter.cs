/*
 * Controls one mana cost filter button. A click reports ManaFilterIndex to
 * CardControl.SelectManaOnClick and lights the button with the "dm_btncost_l" sprite and white
 * colors. CancelSelect restores the "dm_btncost_n" sprite at 70% opacity. An index of -1 starts
 * lit.
 */
using UnityEngine;
using UnityEngine.UI;

public class ManaFilter : MonoBehaviour {
	public int ManaFilterIndex;
	public Button ManaBtn;
	private Image ManaImage;
	private ColorBlock BtnColor;
	private Color cacheColor;
	private Text numText;
	private Sprite mManaImage;
	private Sprite mSelfImage;
	void Start(){
		ManaBtn = this.GetComponent<Button> ();
		ManaImage = this.GetComponent<Image> ();
		numText = transform.FindChild ("Text").GetComponent<Text> ();
		ManaBtn.onClick.AddListener (FilterCard);
		mManaImage = CustomResources.GetSpriteByName ("dm_btncost_l");
		cacheColor = new Color (1f,1f,1f,0.7f);
		mSelfImage = CustomResources.GetSpriteByName ("dm_btncost_n");
		if (ManaFilterIndex == -1) {
			ManaImage.sprite = mManaImage;
			// ColorBlock is a struct, so it is copied, changed and then assigned back before the
			// change takes effect.
			BtnColor = ManaBtn.colors;
			BtnColor.normalColor = Color.white;
			ManaBtn.colors = BtnColor;
			ManaImage.color = Color.white;
			numText.color = Color.white;
		}
	}
	public void FilterCard(){
		CardControl.Instance.SelectManaOnClick (ManaFilterIndex);
		ManaImage.sprite = mManaImage;
		BtnColor = ManaBtn.colors;
		BtnColor.normalColor = Color.white;
		ManaBtn.colors = BtnColor;
		ManaImage.color = Color.white;
		numText.color = Color.white;
	}
	/// <summary>
	/// Relies on the references and sprites set in Start, so it throws if called before Start has
	/// run.
	/// </summary>
	public void CancelSelect(){
		ManaImage.sprite = mSelfImage;
		BtnColor = ManaBtn.colors;
		BtnColor.normalColor = cacheColor;
		ManaBtn.colors = BtnColor;
		ManaImage.color = cacheColor;
		numText.color = cacheColor;
	}
}
