/*
 * Base for card views. On Awake it activates the object and looks up each image and text of a card
 * face by fixed child paths under "Bg", so subclasses can fill them in. Each path must exist in
 * the hierarchy, or the lookup chain throws.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardBase : MonoBehaviour
{

    protected Image RaceBg;
    protected Image Icon;

    protected Image RarityIcon;
    protected Image RaceIcon;
    protected Image RaceDescIcon;

    protected Image AttackIcon;
    protected Image LifeIcon;

    protected Text NameText;
    protected Text InfoText;
    protected Text CountText;
    protected Text CostText;
    protected Text ATKNumText;
    protected Text HPNumText;

    /// <summary>
    /// Filled in by subclasses when they display a card; null until then.
    /// </summary>
    public CardInfo cardInfo;

    void Awake ()
    {
        OnAwake();
    }

    /// <summary>
    /// Paths are relative: Icon hangs under RaceBg, Name and CostIcon/Cost hang under RarityIcon,
    /// Attack hangs under AttackIcon, and Life hangs under DefendIcon.
    /// </summary>
    protected virtual void OnAwake ()
    {
        this.gameObject.SetActive(true);
        Transform BgObj = this.transform.FindChild("Bg");
        RaceBg = BgObj.FindChild("RaceBg").GetComponent<Image>();
        Icon = RaceBg.transform.FindChild("IconPos/Icon").GetComponent<Image>();
        RaceDescIcon = BgObj.FindChild("DescIcon/Race").GetComponent<Image>();
        RarityIcon = BgObj.FindChild("RarityIcon").GetComponent<Image>();
        InfoText = BgObj.FindChild("Info").GetComponent<Text>();
        NameText = RarityIcon.transform.FindChild("Name").GetComponent<Text>();
        AttackIcon = BgObj.FindChild("AttackIcon").GetComponent<Image>();
        ATKNumText = AttackIcon.transform.FindChild("Attack").GetComponent<Text>();
        LifeIcon = BgObj.FindChild("DefendIcon").GetComponent<Image>();
        HPNumText = LifeIcon.transform.FindChild("Life").GetComponent<Text>();
        CostText = RarityIcon.transform.FindChild("CostIcon/Cost").GetComponent<Text>();
        RaceIcon = BgObj.FindChild("Race").GetComponent<Image>();
    }

	// Use this for initialization
	void Start ()
    {
        
    }
}
