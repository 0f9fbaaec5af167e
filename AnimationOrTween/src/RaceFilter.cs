/*
 * A single race-filter button. It starts locked and dimmed, and Refresh unlocks it and loads its
 * normal and selected sprites for a race number. Clicking an unlocked, unselected button selects
 * it, tells CardControl.SelectRaceOnClick, and stores 1 under "Race" plus RaceIndex. A selected
 * button ignores clicks, so only CancelSelect clears it, storing 0 under the same key.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class RaceFilter : MonoBehaviour
{


    #region 引用变量

    public Image IconImage;

    [HideInInspector]
    public int RaceIndex = 0;

    private Button RaceFilterBtn;
    //选中的时候
    public Image RaceFilerImage;
    public bool isSelected = false;
    public bool isLocked = true;
    Image LimteIcon;
    Text NameText;
    public Color mGary;
    Color mLockColor;
    Sprite SelectSprite;
    Sprite noSelectSprite;
    #endregion

    void Awake()
    {
        IconImage = (transform.FindChild("RaceItem") as Transform).GetComponent<Image>();
        LimteIcon = (transform.FindChild("LimitIcon") as Transform).GetComponent<Image>();
        NameText = (transform.FindChild("RaceName") as Transform).GetComponent<Text>();
        RaceFilterBtn = IconImage.transform.GetComponent<Button>();
        RaceFilterBtn.onClick.AddListener(FilterCard);
        // The grey is about 126 of 255 on each channel for unselected icons; the lock colour is
        // black at half alpha.
        mGary = new Color(0.494f, 0.494f, 0.494f);
        mLockColor = new Color(0f, 0f, 0f, 0.5f);
        
    }
    public void Start()
    {
        if (isSelected)
        {
            IconImage.color = Color.white;
        }
        // A locked button is dimmed and not clickable until Refresh unlocks it.
        RaceFilterBtn.enabled = !isLocked;
        if (isLocked)
            IconImage.color = mLockColor;
    }
    /// <summary>
    /// The parameter hides the RaceIndex field, so the field used for PlayerPrefs keys and
    /// CardControl calls is not changed here.
    /// </summary>
    public void Refresh(int RaceIndex)
    {
        LimteIcon.gameObject.SetActive(false);
        isLocked = false;
        RaceFilterBtn.enabled = !isSelected;
        // A negative index leaves out the number, so −1 gives "btn_race_img_n".
        noSelectSprite = CustomResources.GetSpriteByName("btn_race_img" + (RaceIndex >= 0 ? RaceIndex + "" : "") + "_n");
        SelectSprite= CustomResources.GetSpriteByName("btn_race_img" + (RaceIndex >= 0 ? RaceIndex + "" : "") + "_L");
        if (isSelected)
        {
            IconImage.color = Color.white;
            IconImage.sprite =SelectSprite;
        }
        else
        {
            IconImage.color=mGary;
            IconImage.sprite =noSelectSprite ;
        }
        // isLocked was just cleared, so the button always ends up enabled here, overriding the
        // isSelected-based value set above.
        RaceFilterBtn.enabled = !isLocked;
        if (isLocked)
            IconImage.color = mLockColor;

    }
    void FilterCard()
    {
        if (isLocked)
            return;
        if (isSelected)
        {
            return;
        }
        isSelected = !isSelected;
        RaceFilterBtn.enabled = !isSelected;
        // CardControl is told before the choice is saved and the icon changes.
        CardControl.Instance.SelectRaceOnClick(RaceIndex);
        if (isSelected)
        {
            PlayerPrefs.SetInt("Race" + RaceIndex, 1);
            IconImage.color = Color.white;
            IconImage.sprite =SelectSprite ;
        }

    }
    public void CancelSelect()
    {
        isSelected = false;
        IconImage.sprite = noSelectSprite;
        IconImage.color = mGary;
        // For RaceIndex 3 the key is "Race3".
        PlayerPrefs.SetInt("Race" + RaceIndex,0);
        RaceFilterBtn.enabled = true;
    }
}
