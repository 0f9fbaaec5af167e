// Stand-in for the UC (九游) game SDK (UCGameSdk, UCConfig): sign-in and billing without a
// native SDK. Like the native SDK it answers a frame later by a message to the GameObject named
// "UcSystem" (UC_System.cs receives it and sets UCConfig.inited / UCConfig.sid):
//   initSDK -> OnUcInitSuccess;  login -> OnUcLoginSuccess(sid);
//   pay -> OnUcPayFailed (or OnUcPaySuccess after MarkNextPayPaid), then OnUcPayExit.
// The session id is the environment variable UC_SID if set, else one made once per process.
// Orders reported paid are remembered (PaidOrders / IsPaid): the game server stand-in
// (stubs/GameServer) delivers an order only if this billing stand-in reported it paid, which only
// the test-only MarkNextPayPaid can cause; in a plain run nothing is paid.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public static class UCConfig
{
    public static bool debugMode = false;
    public static int logLevel = 0;
    public static int gameid = 0;
    public static int serverid = 0;
    public static int orientation = 0;
    public static bool enablePayHistory = true;
    public static bool enableLogout = true;
    public static bool inited = false;
    public static string sid = null;
}

public static class UCGameSdk
{
    static readonly string localSid = "uc-" + Guid.NewGuid().ToString("N");
    static bool nextPayPaid;
    static readonly HashSet<string> paidOrders = new HashSet<string>();

    /// Order ids (pay's transactionNumCP) this stand-in reported paid, in this process.
    public static IEnumerable<string> PaidOrders { get { lock (paidOrders) return new List<string>(paidOrders); } }

    /// True if pay reported this order paid. The game server stand-in asks this before delivering.
    public static bool IsPaid(string transactionNumCP)
    {
        lock (paidOrders) return transactionNumCP != null && paidOrders.Contains(transactionNumCP);
    }

    public static void initSDK(bool debugMode, int logLevel, int gameId, int serverId, int orientation, bool enablePayHistory, bool enableLogout)
    {
        Debug.Log("[UC] initSDK gameId=" + gameId + " serverId=" + serverId);
        Send("OnUcInitSuccess", "");
    }

    public static void login()
    {
        string sid = Environment.GetEnvironmentVariable("UC_SID");
        Debug.Log("[UC] login");
        Send("OnUcLoginSuccess", string.IsNullOrEmpty(sid) ? localSid : sid);
    }

    public static void pay(float amount, int serverId, string roleId, string roleName, string grade, string customInfo, string notifyUrl, string transactionNumCP)
    {
        bool paid = nextPayPaid;
        nextPayPaid = false;
        if (paid && transactionNumCP != null) lock (paidOrders) paidOrders.Add(transactionNumCP);
        Debug.Log("[UC] pay " + amount + " order " + transactionNumCP + (paid ? " (paid)" : " (not paid)"));
        string info = JsonConvert.SerializeObject(new Dictionary<string, object> { { "orderId", transactionNumCP }, { "orderAmount", amount }, { "customInfo", customInfo } });
        Send(paid ? "OnUcPaySuccess" : "OnUcPayFailed", info);
        Send("OnUcPayExit", info);
    }

    public static void exitSDK() { Debug.Log("[UC] exitSDK"); }

    public static void submitExtendData(string dataType, string dataJson) { Debug.Log("[UC] submitExtendData " + dataType + " " + dataJson); }

    /// FOR TESTS ONLY: the next pay call reports success (paid) instead of failure.
    public static void MarkNextPayPaid() { nextPayPaid = true; }

    static void Send(string method, string arg)
    {
        Engine.RunNextFrame(() =>
        {
            GameObject receiver = GameObject.Find("UcSystem");
            if (receiver == null) Debug.LogWarning("[UC] no active GameObject named UcSystem; " + method + " dropped");
            else receiver.SendMessage(method, arg);
        });
    }
}
