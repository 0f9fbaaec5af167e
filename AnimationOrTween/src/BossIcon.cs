using UnityEngine;
using UnityEngine.UI;

public class BossIcon : MonoBehaviour
{
    public Image imageIcon;
    public int card_id;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Opens the card info for the card_id set on this icon.
	/// </summary>
	public void IconOnClick()
	{
		WarMap.Instance.ShowCardInfo (card_id);
	}
}
