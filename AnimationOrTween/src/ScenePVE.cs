/*
 * Singleton controller for the PVE canvas. Awake loads PveDB if needed, sets Instance and
 * initialises both maps, and Start hides the canvas until Show. ShowWarMap makes a 战役 current,
 * stores the war and map indices in PlayerPrefs, rebuilds or refreshes WarMap and swaps which map
 * is visible. ShowWorldMap does the reverse swap and tells the server about newly unlocked wars.
 */
using UnityEngine;
using ixlabex;


public class ScenePVE : MonoBehaviour {

	public Canvas CanvasPVE;
	public WorldMap worldMap;
	public WarMap warMap;
    public GameObject taskTip;
    public TweenScale taskTipScale;
    public TweenScale deckTipScale;   //套牌bubble特效
    public TweenScale shopTipScale; //商店bubble特效
    public bool isCanPlayTaskTip = false;
	public static ScenePVE Instance
	{
		get{return _Instance;}
	}
	
	void Awake ()
	{
		// Loads only when 所有战役 is still null, so repeated Awakes reuse the data.
		if(PveDB.所有战役 == null){
			PveDB.Load();
		}
		// Set before the Init calls, so code run during them can already reach Instance.
		_Instance = this;
		worldMap.Init();
		warMap.Init();
	}

	void Start ()
	{
		CanvasPVE.gameObject.SetActive(false);
	}

	public void Show ()
	{
        // Reopens the current 战役 with its description closed; ShowWarMap reads war.编号, so 当前战役
        // must be set.
        ShowWarMap(Player.当前战役,0);
        CanvasPVE.gameObject.SetActive(true);
        DisGameMain();
    }

	public void ShowPveTourment()
	{
	}

	public void BackHome()
	{
		// From the war map this closes the canvas; from the world map it goes back to the war map.
		if(warMap.gameObject.activeInHierarchy){
			CanvasPVE.gameObject.SetActive(false);
			warMap.SavePosition();
			GameMain.Instance.DisGameMain();
		}
		else{
			worldMap.gameObject.SetActive(false);
			warMap.gameObject.SetActive(true);
		}
	}
	
	public void ShowWarMap(战役 war, int type = 0)
	{
		Player.当前战役 = war;
		// The key is prefixed with the account, so each account keeps its own index.
		PlayerPrefs.SetInt (Global.Account + "WarIndex", war.编号);

		//刷新玩家当前战役的记录
		foreach(玩家战役记录 iter in Player.玩家数据.战役记录列表){
			if(iter.战役编号 == war.编号){
				Player.当前战役记录 = iter;
			}
		}
		   
        // Rebuilds only for a different 战役, otherwise just refreshes.
        if (warMap.war != war)
        {
            warMap.war = war;
            warMap.Create();
        }
        else
        {
            warMap.Refresh();
        }

        if (type == 1)
        {
            warMap.ShowWarDesc();
            warMap.mapIndex = 0;
        }
        else
        {
            warMap.CloseDesc();
        }

        if (UITool.玩家历程 == 1) {
			Guide.Instance.更新进程 (1, new Vector2(-770, 300), new Vector3(300, 300) , UITool.deltaTime , true,false);
			Guide.Instance.刷新手指(new Vector2(90, -60) , false , new Vector2());
		} 

		PlayerPrefs.SetInt (Global.Account + "MapIndex", warMap.mapIndex);
		PlayerPrefs.Save ();

		warMap.gameObject.SetActive(true);
		worldMap.gameObject.SetActive(false);
		CanvasPVE.gameObject.SetActive(true);

        // Plays the world-map tip while any newly unlocked 战役 remain.
        if (Player.玩家数据.玩家新解锁战役.Count > 0)
        {
            UITool.PlayTween(warMap.EnterWorldTipScale);
        }
    }
	
	public void ShowWorldMap()
	{
		// Saves the war map's position before it is hidden.
		warMap.SavePosition();
		worldMap.Refresh();
		
		worldMap.gameObject.SetActive(true);
		warMap.gameObject.SetActive(false);
        CanvasPVE.gameObject.SetActive(true);

        if (Player.玩家数据.玩家新解锁战役.Count > 0)
        {
            消息_查看新套牌 cards = new 消息_查看新套牌(1);
            // Sent with argument 1; the list itself is not changed here.
            Network.Instance.Client.SendMsg<消息_查看新套牌>(MsgType.C2S_去掉战役红点, cards);
        }

        WarMap.Instance.EnterWorldTipScale.gameObject.SetActive(false);
    }

    public void DisGameMain()
    {
        // 检查玩家是否有新任务
        if (Player.玩家数据.是否有新任务提醒)
        {
            // 有新任务
            taskTip.gameObject.SetActive(true);
            taskTipScale.ResetToBeginning();
            // The tween is enabled before playing; HideTaskTip disables it again.
            taskTipScale.enabled = true;   //任务气泡特效
            taskTipScale.PlayForward();
        }
    }

    public void HideTaskTip()
    {
        taskTipScale.enabled = false;
        isCanPlayTaskTip = false;
        taskTip.SetActive(false);
    }

    private static ScenePVE _Instance = null;
}
