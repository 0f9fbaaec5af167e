/*
 * Shows the ranking panel. Awake finds the panel's children and builds a fixed pool of 20 hidden
 * rows, and Start registers the server reply handler and hides the canvas. GetRankList sends a
 * query built from CurrentTitleIndex and the chosen second index and starts the loading indicator.
 * GetRankListCallback decodes the protobuf reply, fills or hides each pooled row, stops the
 * loading indicator and makes the canvas visible.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ProtoBuf;
using UnityEngine;
using UnityEngine.UI;

public class RankListControl : MonoBehaviour {
    
    [HideInInspector]
    public Canvas AchievementCanvas;

    private Button BackBtn;
    private Transform RankTotalContentTrans;
    private Transform RankSecondContentTrans;
    private RectTransform RankDetailContentTrans;
    private GameObject RankInfoPrefab;
    /// <summary>
    /// Fixed pool, so at most 20 entries of a reply are ever shown; rows are reused on every reply
    /// and never created again.
    /// </summary>
    private RankInfo[] RankInfos = new RankInfo[20];
    private static RankListControl _Instance;
    public int CurrentTitleIndex = 0;
    public int CurrentSecondIndex = 0;
    private List<Button> titleButtons = new List<Button>();
    private List<Button> secondButtons = new List<Button>();

    /// <summary>
    /// Returns the component stored in Awake, which has to run before other code reads this
    /// property.
    /// </summary>
    public static RankListControl Instance {
        get {
            if (_Instance == null)
                _Instance = new RankListControl();
            return _Instance;
        }
    }

    void Awake() {
        _Instance = this;
        this.AchievementCanvas = transform.FindChild("Canvas").GetComponent<Canvas>();
        Transform achievement = this.AchievementCanvas.transform;

        RankTotalContentTrans = achievement.FindChild("Bg/RankTotal/Viewport/Content");
        RankSecondContentTrans = achievement.FindChild("Bg/RankSecond/Mask/Viewport/Content");
        Transform RankDetailTrans = achievement.FindChild("Bg/RankDetail");
        RankDetailContentTrans = RankDetailTrans.FindChild("Mask/Viewport/Content").GetComponent<RectTransform>();
        
        RankInfoPrefab = CustomResources.GetPrefabByName("RankInfo");

        BackBtn = achievement.FindChild("BackBtn").GetComponent<Button>();
        // The rows are created once, parented under the detail scroll content and hidden until a
        // reply fills them.
        for (int i = 0; i < 20; i++) {
            GameObject itemObj = GameObject.Instantiate(RankInfoPrefab) as GameObject;
            itemObj.transform.localScale = Vector3.one;
            itemObj.transform.SetParent(RankDetailContentTrans);
            RankInfos[i] = itemObj.GetComponent<RankInfo>();
            RankInfos[i].gameObject.SetActive(false);
        }
        // Sets the content's y to 0 so the list starts scrolled to the top.
        RankDetailContentTrans.anchoredPosition = new Vector2(RankDetailContentTrans.anchoredPosition.x,0);
    }

    // Use this for initialization
    void Start() {
        // The handler is registered in Start, so replies are only handled after this object has
        // started.
        Network.注册消息(ixlabex.MsgType.S2C_查询排行榜结果, GetRankListCallback);

        BackBtn.onClick.AddListener(() => {
            AchievementCanvas.gameObject.SetActive(false);
        });
        // The canvas stays hidden until a reply arrives; only the callback shows it.
        AchievementCanvas.gameObject.SetActive(false);
    }

    public void Show() {
        GetRankList(0);
    }

    public void GetRankList(int secondIndex) {
        try
        {
            // The title index comes from the field, which has to be set before the call. The
            // second index is stored so later code knows which sub-list is shown.
            ixlabex.消息_查询排行榜 rankRequest = new ixlabex.消息_查询排行榜(CurrentTitleIndex, secondIndex);
            CurrentSecondIndex = secondIndex;
            Network.Instance.Client.SendMsg<ixlabex.消息_查询排行榜>(ixlabex.MsgType.C2S_查询排行榜, rankRequest);
            // Loading starts only after SendMsg returns. If sending throws, the failure is only
            // logged and no loading indicator appears.
            MessageTipControl.Instance.BeginLoading();
        }
        catch (Exception) {
            Debug.Log("查询段位榜失败");
        }
    }

    public void GetRankListCallback(byte[] data) {
        try
        {
            MemoryStream ms = new MemoryStream(data);
            ixlabex.消息_查询排行榜结果 rankResult = Serializer.Deserialize<ixlabex.消息_查询排行榜结果>(ms);
            for (int i = 0; i < RankInfos.Length; i++) {
                // A row is filled only when the reply has an entry at that index with a non-null
                // name, and its rank is the index plus one. For example, a reply of 3 entries
                // fills rows 0 to 2 as ranks 1 to 3 and hides rows 3 to 19.
                if (i < rankResult.playerRankList.Count && rankResult.playerRankList[i].姓名 != null)
                {
                    RankInfos[i].Refresh(rankResult.playerRankList[i], i + 1);
                    RankInfos[i].gameObject.SetActive(true);
                }
                else
                {
                    // Rows left over from a longer earlier reply are hidden here.
                    if (RankInfos[i].gameObject.activeInHierarchy == true)
                        RankInfos[i].gameObject.SetActive(false);
                }
            }
            Debug.Log(RankDetailContentTrans.anchoredPosition);
            // Jumps back to the top for each new list.
            RankDetailContentTrans.anchoredPosition = new Vector2(0,0);
            MessageTipControl.Instance.EndLoading();
            AchievementCanvas.gameObject.SetActive(true);
        }
        catch (System.Exception e)
        {
            // Any failure while decoding or filling is logged, and the rest of the method is
            // skipped, including EndLoading and showing the canvas.
            Debug.Log("查询排行榜失败" + e.Message);
            return;
        }
    }
}
