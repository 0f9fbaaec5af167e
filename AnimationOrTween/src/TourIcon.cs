using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds a card id and, on IconOnClick, asks PveTournament.Instance to show that card's info.
/// </summary>
public class TourIcon : MonoBehaviour {
    public Image imageIcon;

    [HideInInspector]
    public int  card_id;
	// Use this for initialization
	void Start () {
	}
	
    public void IconOnClick() {
        PveTournament.Instance.ShowCardInfo(card_id);
    }

}
