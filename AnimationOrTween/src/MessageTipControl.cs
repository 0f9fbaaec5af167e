/*
 * Pools up to MaxNum tips and shows the loading indicators. ShowMessage creates tips until four
 * exist, then reuses them in turn through the static CurrentIndex, and hides each tip when its
 * position tween ends. BeginLoading shows loadingObj only if EndLoading has not been called within
 * half a second, so short loads show no spinner.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MessageTipControl : MonoBehaviour {

    /// <summary>
    /// 单例
    /// </summary>
    public static MessageTipControl Instance = null;

    /// <summary>
    /// 存储
    /// </summary>
    public static List<MessageTip> tipList = new List<MessageTip>();

    private GameObject MessageTipPrefab;

    public GameObject loadingObj;
    public GameObject loadingBattleObj;

    public const int MaxNum = 4;

    private static int CurrentIndex = 0;

    bool isLoading = false;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start ()
    {
        MessageTipPrefab = CustomResources.GetPrefabByName("MessageTip");
    }


    /// <summary>
    /// 创建一个MessageTip
    /// </summary>
    /// <param name="text"></param>
    public static void ShowMessage(string text)
    {
        // Tips destroyed along with their scene become null entries. Pruning them lets new tips be
        // created.
        tipList.RemoveAll(tip => tip == null);
        if (tipList.Count < MaxNum)
        {
            // While fewer than four exist, a new tip is made and used. For example, with two live
            // tips the third becomes index 2, and CurrentIndex then moves to 3.
            GameObject t = GameObject.Instantiate(Instance.MessageTipPrefab) as GameObject;
            tipList.Add(t.GetComponent<MessageTip>());
            CurrentIndex = tipList.Count - 1;
        }
        // Once the pool is full, CurrentIndex picks the tip to reuse, wrapping from 4 back to 0.
        MessageTip temp = tipList[CurrentIndex];

        temp.tipText.text = text;
        temp.transform.localPosition = Vector3.zero;
        temp.gameObject.SetActive(true);
        CurrentIndex++;
        if (CurrentIndex >= MaxNum) CurrentIndex = 0;
        // When this tip's position tween finishes, it resets CurrentIndex to 0 and hides the tip,
        // so the next reuse starts from the first tip.
        temp.messageTweenPos.SetOnFinished(() => { if (CurrentIndex > 0) CurrentIndex = 0;  temp.gameObject.SetActive(false);  });
    }


    public void BeginLoading()
    {
        isLoading = true;
        StartCoroutine(ComeBeginLoad());
    }

    public void EndLoading()
    {
        isLoading = false;
        loadingObj.SetActive(false);
    }

    IEnumerator ComeBeginLoad()
    {
        yield return new WaitForSeconds(0.5f);
        // The choice is made after the wait, so an EndLoading call in between keeps the indicator
        // hidden.
        if (isLoading)
        {
            loadingObj.SetActive(true);
        }
        else
        {
            loadingObj.SetActive(false);
        }

    }

    public void showLoadingBattle( )
    {
        loadingBattleObj.SetActive(true);
    }

    public void HideLoadingBattle()
    {
        loadingBattleObj.SetActive(false);
    }
}
