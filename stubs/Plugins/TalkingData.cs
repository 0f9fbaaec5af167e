// Stand-in for the TalkingData Game Analytics SDK (TalkingDataGA, TDGAAccount, TDGAMission,
// TDGAVirtualCurrency): nothing is sent; each call is logged through Debug.Log.
using System.Collections.Generic;
using UnityEngine;

public static class TalkingDataGA
{
    public static void OnStart(string appId, string channelId) { Debug.Log("[TalkingData] OnStart " + appId + " " + channelId); }
    public static void OnEnd() { Debug.Log("[TalkingData] OnEnd"); }
    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
    {
        var parts = new List<string>();
        if (parameters != null) foreach (var p in parameters) parts.Add(p.Key + "=" + p.Value);
        Debug.Log("[TalkingData] OnEvent " + actionId + " {" + string.Join(", ", parts) + "}");
    }
}

public class TDGAAccount
{
    readonly string accountId;
    TDGAAccount(string accountId) { this.accountId = accountId; }
    public static TDGAAccount SetAccount(string accountId) { Debug.Log("[TalkingData] SetAccount " + accountId); return new TDGAAccount(accountId); }
    public void SetLevel(int level) { Debug.Log("[TalkingData] SetLevel " + accountId + " " + level); }
}

public static class TDGAMission
{
    public static void OnBegin(string missionId) { Debug.Log("[TalkingData] Mission OnBegin " + missionId); }
    public static void OnCompleted(string missionId) { Debug.Log("[TalkingData] Mission OnCompleted " + missionId); }
    public static void OnFailed(string missionId, string cause) { Debug.Log("[TalkingData] Mission OnFailed " + missionId + " " + cause); }
}

public static class TDGAVirtualCurrency
{
    public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
    {
        Debug.Log("[TalkingData] OnChargeRequest " + orderId + " " + iapId + " " + currencyAmount + " " + currencyType + " " + virtualCurrencyAmount + " " + paymentType);
    }
    public static void OnChargeSuccess(string orderId) { Debug.Log("[TalkingData] OnChargeSuccess " + orderId); }
}
