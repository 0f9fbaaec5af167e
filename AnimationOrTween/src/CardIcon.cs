/*
 * Shows a card's sprite at native size, scaled and offset by the card's ICON values, and sends
 * card_id to WarMap when clicked.
 */
using ixlabex;
using UnityEngine;
using UnityEngine.UI;

public class CardIcon : MonoBehaviour
{
    public Image imageIcon;
    public Button button;
    public int card_id;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

	public void Refresh()
	{
		dCard card = DBtools.GetCardMod (card_id);
		imageIcon.sprite = CustomResources.GetSpriteByName (card.图片精灵);
		imageIcon.SetNativeSize ();
		// Scale is 1 plus ICON缩放比例, so 0.2 gives 1.2 and 0 keeps native size.
		imageIcon.transform.localScale = Vector3.one * (1 + card.ICON缩放比例);
		imageIcon.transform.localPosition = new Vector3 (card.ICON偏移X, card.ICON偏移Y, 0);
	}

	public void IconOnClick()
	{
		WarMap.Instance.IconOnClick(card_id);
	}
}
