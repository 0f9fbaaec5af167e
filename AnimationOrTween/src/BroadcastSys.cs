/*
 * Shows server-pushed scrolling notices and compensation-award popups. Start registers two network
 * handlers and immediately sends C2S_查询公告信息. The notice handler stores the returned list and shows
 * its first entry through 添加公告, and FixedUpdate repeats the query every 300 seconds once
 * Player.玩家数据.玩家历程 is past 18. The award handler keeps the award list and shows its head in
 * AwardText. Each confirm click drops the head and shows the next award.
 */
using UnityEngine;
using System.Collections.Generic;
using ixlabex;
using System.IO;
using UnityEngine.UI;

public class BroadcastSys : MonoBehaviour {

    private static BroadcastSys _Instance;
    public TweenPosition BroadTweenPos;

    float deltaTime = 0;
    public GameObject broadObj;
    public GameObject AwardObj;
    public Button confirmBtn;
    public Text AwardText;


    public List<公告信息> strList = new List<公告信息>();
    /// <summary>
    /// Seconds of accumulated frame time between repeated notice queries in FixedUpdate.
    /// </summary>
    int deltaNoice = 300;

    public static BroadcastSys Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = new BroadcastSys();
            }
            return _Instance;
        }
    }
	// Use this for initialization
	void Awake ()
    {
        // Awake overwrites the static field, so Instance and the static 广播设置 reach this scene
        // object. The confirm listener is attached once, here.
        _Instance = this;
        confirmBtn.onClick.AddListener(getAwardConfirm);
	}
	
	void Start ()
    {
        Network.注册消息(MsgType.S2C_推送公告信息, 消息处理_处理公告信息);
        Network.注册消息(MsgType.S2C_推送补偿物品,消息处理_补偿物品信息);
        消息_查看新套牌 msg = new 消息_查看新套牌(2);
        Network.Instance.Client.SendMsg(MsgType.C2S_查询公告信息, msg);
	}

    #region 广播
    public static void 广播设置(int 播放间隔)
    {
        Instance.BroadTweenPos.delay = 播放间隔;
    }

    public void 添加公告(string str,int 循环时间)
    {
        // The loop time becomes the tween's duration, which sets how fast the text crosses the
        // strip. The text goes onto the Text component on the tween's own object.
        BroadTweenPos.duration = 循环时间;
        BroadTweenPos.GetComponent<Text>().text = str;
        broadObj.SetActive(true);

    }

    public void 消息处理_处理公告信息(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        消息_查询公告信息结果 msg = ProtoBuf.Serializer.Deserialize<消息_查询公告信息结果>(stream);
        // Only the first notice is displayed. An empty or missing list hides the strip.
        if (msg.noticeList != null && msg.noticeList.Count>0)
        {
            strList = msg.noticeList;
            添加公告(strList[0].公告内容, strList[0].播放间隔);
        }
        else
        {
            broadObj.SetActive(false);
        }
    }

    #endregion

    #region 补偿物品领取

    List<补偿消息> 补偿消息列表 = new List<补偿消息>();

    public void 消息处理_补偿物品信息(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        消息_查询补偿物品结果 msg = ProtoBuf.Serializer.Deserialize<消息_查询补偿物品结果>(stream);
        // When 是否有补偿 is false, the popup and the stored list are left as they were.
        if (msg.是否有补偿)
        {
            补偿消息列表 = msg.msgList;
            // An empty msgList still opens the popup, but AwardText keeps its old text because
            // RefreshAwardInfo ignores null.
            RefreshAwardInfo(补偿消息列表.Count > 0 ? 补偿消息列表[0] : null);
            AwardObj.SetActive(true);
        }
    }

    /// <summary>
    /// 补偿道具属性调取
    /// </summary>
    public void getAwardConfirm()
    {
        // Removing the head and then showing the new head walks through the list. After the last
        // item the text stays on the last award, and AwardObj is not hidden here.
        if (补偿消息列表.Count > 0)
        {
            补偿消息列表.RemoveAt(0);
            if (补偿消息列表.Count > 0)
            {
                RefreshAwardInfo(补偿消息列表[0]);
            }
        }
    }

    /// <summary>
    /// 给予补偿道具属性
    /// </summary>
    /// <param name="info"></param>
    public void RefreshAwardInfo(补偿消息 info)
    {
        if (info != null)
        {
            // Parts are appended with no separator, so Coin 100 and Diamond 5 give the coin part
            // directly followed by the diamond part. A CardId that DBtools cannot find adds
            // nothing.
            string str = string.Empty;
            if (info.Coin>0)
            {
                str = str + "获得金钱 X" + info.Coin;

            }
            if (info.Diamond > 0)
            {
                str = str + "获取钻石 X" + info.Diamond;
            }
            if (info.CardId > 0)
            {
                dCard _card = DBtools.GetCardMod(info.CardId);
                if (_card != null)
                {
                    str = str + "获得" + _card.Name+ " X 1";
                }
            }
            AwardText.text = str;
        }
    }
    #endregion

    #region 公告



    void FixedUpdate ()
    {

        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so deltaTime still counts
        // real seconds.
        deltaTime += Time.deltaTime;
        if (deltaTime > deltaNoice && Player.玩家数据.玩家历程>18)
        {
            deltaTime = 0;
            消息_查看新套牌 msg = new 消息_查看新套牌(2);
            Network.Instance.Client.SendMsg(MsgType.C2S_查询公告信息, msg);
            
        }
    }

    #endregion
}
