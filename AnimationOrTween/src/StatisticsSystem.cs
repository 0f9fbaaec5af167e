/*
 * Thin static wrapper over the TalkingData game analytics calls. The component starts the session
 * in Start, ends it in OnDestroy and survives scene changes through DontDestroyOnLoad, so one
 * session spans the run. Static methods forward account, mission, custom-event and charge records;
 * charges are recorded in CNY.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//TalkingData注册内容
public class StatisticsSystem : MonoBehaviour
{
    public static TDGAAccount account;

    void Start()
    {
        UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
        //初始化，AppID为统计主页上显示的AppID，channelId为渠道
        TalkingDataGA.OnStart(Define.TalkingDataAppID, Define.channelName);
    }

    void Update()
    {

    }

    public static void SetAccount(ulong playerID, int playerLevel)
    {
        // The account ID is "player" followed by the number, so 42 gives "player42".
        account = TDGAAccount.SetAccount("player" + playerID);
        account.SetLevel(playerLevel);
    }

    void OnDestroy()
    {
        //加上End，数据统计正常
        End();
    }

    public static void End()
    {
        TalkingDataGA.OnEnd();
    }

    /* 
     * 玩家进入任务时记录
     * missionId为任务的ID
     */
    public static void MissionStart(string missionId)
    {
        TDGAMission.OnBegin(missionId);
    }

    /* 
     * 玩家成功完成任务时记录
     * missionId为任务的ID
     */
    public static void MissionFnished(string missionId)
    {
        TDGAMission.OnCompleted(missionId);
    }

    /* 
     * 玩家中途退出任务时记录
     * missionId为任务的ID， reason是退出的原因
     */
    public static void MissionFailed(string missionId, string reason)
    {
        TDGAMission.OnFailed(missionId, reason);
    }

    public static void Upgrade(int grade)
    {
    }

    public static void OnEvent(string event_name, Dictionary<string, object> dic = null)
    {
        TalkingDataGA.OnEvent(event_name, dic);
    }

    /*
     * 下订单时进行的记录
     * 当玩家发起价格请求时调用
     */
    public static void OnChargeRequest(string orderId, string productId, double currencyAmount, string paymentType)
    {
        // The same amount is passed as both the real-money and the virtual-currency amount.
        TDGAVirtualCurrency.OnChargeRequest(orderId, productId, currencyAmount, "CNY", currencyAmount, paymentType);

    }

    /* 
     * 支付成功进行的记录
     * 当玩家支付成功时调用
     */
    public static void OnChargeSuccess(string orderId)
    {
        TDGAVirtualCurrency.OnChargeSuccess(orderId);
    }
}
