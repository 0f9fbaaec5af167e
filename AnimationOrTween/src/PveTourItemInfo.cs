/*
 * An editor map marker that holds one level's data and icon; EditPveTournament creates, positions
 * and destroys these markers.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ixlabex;

public class PveTourItemInfo : MonoBehaviour {
    [SerializeField]
    public Image imageIcon;
    public TweenColor tcImage;

    public 活动特殊关卡 _关卡;

    void Start () {
		
	}
}
