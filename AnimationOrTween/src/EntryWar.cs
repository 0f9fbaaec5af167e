/*
 * A world-map entry for one 战役 whose click behaviour depends on warStatus. 未解锁 shows the unlock
 * requirement, 已解锁需购买 opens WorldMap's buy dialog and passes this entry, and 已解锁 opens the war map
 * through ScenePVE with its description shown. ShowLock only switches the lock visuals; war,
 * worldMap and warStatus must be set before a click.
 */
using UnityEngine;
using ixlabex;
using UnityEngine.UI;
using UnityEngine.Events;

//世界地图上的战役入口
public class EntryWar : MonoBehaviour {
    public Button ButtonEntry; //按钮
    public Image ImageBG;      //战役图片
    public Text TextName;      //战役名
    public Text TextProgress;
    public Text TextProgress1;
    public Text TextProgress2;
    public Image ImageProgressBG;
    public Image ImageIsland1; //关内的小岛1
    public Image ImageIsland2; //关内的小岛2
    public Text TextInfo;      //关内的说明
    public Image imageRace;    //种族图片。用在锁上
    public BetterOutline outlineTextName;
    public BetterOutline outlineTextInfo;
    public Material disColorRace; //种族图片的灰色材质

    public WorldMap worldMap;
    public 战役 war;
    public Image lockImage; //锁
    public Button buyWarBtn;
    public Text buyWarPrice;
    /// <summary>
    /// The values are explicit (0, 1, 2), so a status stored as a number maps directly.
    /// </summary>
    public enum 战役状态
    {
        未解锁=0,
        已解锁=1,
        已解锁需购买=2
    }
    public 战役状态 warStatus;
    public TweenScale tipScale;
    // Use this for initialization
    void Awake()
    {
        // Taken from the child named "tip"; Awake throws if that child is absent.
        tipScale = transform.FindChild("tip").GetComponent<TweenScale>();
    }

    void Start () {        
        ButtonEntry.onClick.AddListener(OnClick);
    }
    /// <summary>
    /// 是否显示锁
    /// </summary>
    /// <param name="isLock"></param>
    public void ShowLock(bool isLock)
    {
        // The false branch leaves imageRace.material as it is, so the grey material stays after
        // unlocking.
        if (isLock)
        {
            outlineTextName.effectColor = new Color(0,0,0, 0.8f);
            imageRace.material = disColorRace;
            lockImage.gameObject.SetActive(true);
            buyWarBtn.gameObject.SetActive(true);
        }
        else
        {
            outlineTextName.effectColor = new Color32(75,44,20,255);
            lockImage.gameObject.SetActive(false);
            buyWarBtn.gameObject.SetActive(false);
        }
    }

    public void OnClick()
    {
        if (warStatus == 战役状态.未解锁)
        {
            string unlockWarConditionStr = string.Format("解锁条件：战役通关{0}", war.解锁战役需通关数);
            MessageBox.ShowMessage("解锁条件", unlockWarConditionStr, MessageBoxButtonChoice.Ok, null, null);
        }
        // These are separate ifs, so if ShowBuyWar changes warStatus to 已解锁 before it returns, the
        // third check also runs and opens the map.
        if (warStatus ==战役状态.已解锁需购买)
        {
            worldMap.ShowBuyWar(war,this);
        }
        //购买后刷新正常进入
        if (warStatus == 战役状态.已解锁 )
        {
            // Type 1 makes ShowWarMap show the war description and reset mapIndex to 0.
            ScenePVE.Instance.ShowWarMap(war, 1);
        }        
    }

}
