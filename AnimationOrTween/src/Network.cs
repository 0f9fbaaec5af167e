/*
 * Runs the client's single TCP link to the game server as a per-frame state machine that
 * NetworkSystem ticks through Update. Instance creates the object lazily, and Init picks a server
 * address, either the one stored in PlayerPrefs or a random server that is not full. Update moves
 * through connecting, connected and failed, and a failure after login goes into a timed reconnect.
 * Each connected tick reads at most one message: heartbeats are answered, reconnect handshake
 * results are handled here, and other types go to registered handlers. Types with no handler are
 * queued for RecvBattleMsg. The handler table and the battle queue are static.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using ixlabex;
using ProtoBuf;
using UnityEngine;

public class Network {
    public delegate void DelegateMsg(byte[] data);

    /// <summary>
    /// Update acts only on 进行连接, 连接中, 连接成功, 连接失败 and 等待重连; in any other state it does nothing.
    /// </summary>
    public enum 状态 {
        等待连接,
        进行连接,
        连接中,
        连接失败,
        等待重连,
        连接成功,
        战斗中
    }

    private 状态 state;
    public static IPAddress serverIP = null;
    public static int serverPort = ixlabex.Global.GATE_SERVER_PORT;

    /// <summary>
    /// Each value may be a multicast delegate that combines several handlers for one message type.
    /// </summary>
    private static Dictionary<ixlabex.MsgType, DelegateMsg> dictMsgHandlers = new Dictionary<ixlabex.MsgType, DelegateMsg>();
    /// <summary>
    /// Holds messages that have no registered handler. Access is locked, and each Connect empties
    /// it.
    /// </summary>
    private static Queue<Msg> queueBattleMsg = new Queue<Msg>();
    private static MemoryStream ms = new MemoryStream();
    private static DateTime lastReconnectTime;
    private static DateTime lastConnectTime;

    private static Network _Instance = null;

    public Network()
    { }

    public 状态 当前状态
    {
        get
        {
            return state;
        }
    }

    /// <summary>
    /// Only the socket is closed here; the client object itself is disposed on the next Connect.
    /// </summary>
    public void 断开连接()
    {
        if (client != null && client.baseSocket != null)
        {
            client.baseSocket.Close();
        }
        state = 状态.等待连接;
    }

    public void 开始连接()
    {
        // The connection is actually opened on the next Update, which calls Connect from this
        // state.
        state = 状态.进行连接;
    }

    public static void 注册消息(MsgType msgType, DelegateMsg delegateMsg)
    {
        if (dictMsgHandlers.ContainsKey(msgType))
        {
            dictMsgHandlers[msgType] += delegateMsg;
        }
        else
        {
            dictMsgHandlers[msgType] = delegateMsg;
        }
    }

    public static void 注销消息(MsgType msgType)
    {
        if (dictMsgHandlers.ContainsKey(msgType))
        {
            dictMsgHandlers.Remove(msgType);
        }
    }

    public static void 注销消息(MsgType msgType, DelegateMsg delegateMsg)
    {
        if (dictMsgHandlers.ContainsKey(msgType))
        {
            foreach(Delegate d in dictMsgHandlers[msgType].GetInvocationList())
            {
                if (d.Equals(delegateMsg))
                {
                    // Removing the last handler leaves null, which the check below turns into
                    // removing the key, so later messages of that type go to the battle queue.
                    dictMsgHandlers[msgType] -= delegateMsg;
                }
            }

            if (dictMsgHandlers[msgType] == null)
            {
                dictMsgHandlers.Remove(msgType);
            }
        }
    }

    public static Network Instance
    {
        get
        {
            // Init runs once, here; its own use of Instance sees the field already assigned and
            // does not recurse.
            if (_Instance == null)
            {
                _Instance = new Network();
                _Instance.Init();
            }
            return _Instance;
        }
    }

    private LinkInClient client;
    public LinkInClient Client
    {
        get
        {
            return client;
        }
    }

    /// <summary>
    /// Keys are address strings, and true marks a server as full, so 切换服务器 skips it.
    /// </summary>
    private Dictionary<string, bool> dictServerIsFull = new Dictionary<string, bool>();

    public void Init()
    {
        // OnConnect answers the "OnConnect" broadcast that Update sends when the socket connects.
        PRITALIAEventDispatch.RegisterEvent("OnConnect", OnConnect);
        addresses = new IPAddress[1];
        // GAME_SERVER_IP, if set, replaces the built-in address, e.g. 127.0.0.1 for a local server.
        addresses[0] = IPAddress.Parse(Environment.GetEnvironmentVariable("GAME_SERVER_IP") ?? "203.0.113.10");

        foreach (var ip in addresses)
        {
            dictServerIsFull[ip.ToString()] = false;
        }

        string ipStr = PlayerPrefs.GetString("ServerIP", string.Empty);

        // The stored address is kept only if it is in the address list and parses. Otherwise a new
        // server is chosen.
        if (string.IsNullOrEmpty(ipStr))
        {
            if (addresses.Length > 0)
            {
                切换服务器();
            }
        }
        else
        {
            bool isExist = false;
            foreach (var ip in addresses)
            {
                if (ip.ToString().Equals(ipStr))
                {
                    isExist = true;
                    break;
                }
            }

            // TryParse also assigns serverIP when it succeeds, so this line both checks the stored
            // address and puts it into use.
            if (!isExist || !IPAddress.TryParse(ipStr, out serverIP))
            {
                Instance.切换服务器();
            }
        }
    }

    public void 设置服务器满员(string server, bool b = true)
    {
        // Unknown server strings are ignored here, while 切换服务器 adds an excluded one as a new key.
        if (dictServerIsFull.ContainsKey(server))
        {
            dictServerIsFull[server] = b;
        }
    }

    /// <summary>
    /// Marks the excluded server as full, then picks one of the servers still free at random and
    /// saves it. For example, with two servers and one of them full, the other is always chosen.
    /// When every server is full, serverIP stays unchanged.
    /// </summary>
    public void 切换服务器(string 排除服务器IP = null)
    {
        if (!string.IsNullOrEmpty(排除服务器IP))
        {
            dictServerIsFull[排除服务器IP] = true;
        }
        List<string> ips = new List<string>();
        foreach (var e in dictServerIsFull.Keys)
        {
            if (!dictServerIsFull[e])
            {
                ips.Add(e);
            }
        }

        if (ips.Count < 1) return;
        serverIP = IPAddress.Parse(ips[UnityEngine.Random.Range(0, ips.Count)]);
        PlayerPrefs.SetString("ServerIP", serverIP.ToString());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// This also returns true when no servers are known.
    /// </summary>
    public bool 是否所有服务器已满员()
    {
        foreach (var e in dictServerIsFull.Values)
        {
            if (e == false)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Any change in reachability while connected is treated as a disconnect, even a change to a
    /// better network.
    /// </summary>
    private NetworkReachability oldNetworkReachability = Application.internetReachability;
    private DateTime lastSaveTokenTime = DateTime.Now;
    public string strToken = string.Empty;
    public DateTime dtTokenExpireTime;
    public bool isLogin;

    /// <summary>
    /// This handshake carries no 玩家ID, unlike the one OnConnect sends.
    /// </summary>
    public void 发送握手消息()
    {
        消息_重连握手数据 data = new 消息_重连握手数据();
        data.会话令牌 = strToken;
        data.游戏大版本号 = ixlabex.Global.游戏大版本号;
        data.游戏中版本号 = ixlabex.Global.游戏中版本号;
        data.游戏小版本号 = ixlabex.Global.游戏小版本号;
        client.SendMsg(MsgType.C2S_重连握手, data);
    }

    public void Update()
    {
        switch (state)
        {
            // The state is set before Connect so that a failure inside Connect can overwrite it
            // with 连接失败.
            case 状态.进行连接: state = 状态.连接中; Connect(); break;
            case 状态.连接中:
                if (client.baseSocket.Connected)
                {
                    state = 状态.连接成功;
                    PRITALIAEventDispatch.BroardcastEvent("OnConnect");
                    MessageTipControl.Instance.EndLoading();
                }
                else
                {
                    // A connect still pending more than 5 seconds after lastConnectTime counts as
                    // failed.
                    if ((DateTime.Now - lastConnectTime).TotalSeconds > 5)
                    {
                        state = 状态.连接失败;
                    }
                }
                break;
            case 状态.连接成功:
                if (Application.internetReachability != oldNetworkReachability)
                {
                    oldNetworkReachability = Application.internetReachability;
                    PRITALIAEventDispatch.BroardcastEvent("OnDisconnect");
                    state = 状态.连接失败; return;
                }

                if (!client.baseSocket.Connected || !client.isValid)
                {
                    PRITALIAEventDispatch.BroardcastEvent("OnDisconnect");
                    state = 状态.连接失败; return;
                }

                // Polls for 1 microsecond to check the socket for a pending error without blocking
                // the frame.
                if (client.baseSocket.Poll(1, SelectMode.SelectError))
                {
                    PRITALIAEventDispatch.BroardcastEvent("OnDisconnect");
                    state = 状态.连接失败; return;
                }

                // The token time is written about once a minute while connected.
                if ((DateTime.Now - lastSaveTokenTime).TotalMinutes > 1)
                {
                    lastSaveTokenTime = DateTime.Now;
                    SaveTokenTime();
                }

                ProcessMessage(); break;
            case 状态.连接失败:
                // After login a failure reconnects after 1 second. Before login it reports
                // ConnectError and waits for 开始连接.
                if (isLogin)
                {
                    state = 状态.等待重连;
                    lastReconnectTime = DateTime.Now.AddSeconds(1);
                }
                else
                {
                    PRITALIAEventDispatch.BroardcastEvent("ConnectError");
                    state = 状态.等待连接;
                }
                break;
            case 状态.等待重连:
                if (DateTime.Now > lastReconnectTime)
                    state = 状态.进行连接; break;
            default: break;
        }
    }

    private IPAddress[] addresses;

    private void Connect()
    {
        Debug.Log("连接服务器");
        try
        {
            // Queued battle messages from the previous connection are dropped so they are not
            // delivered on the new one.
            ClearBattleMsg();

            lastConnectTime = DateTime.Now;

            if (client != null)
            {
                client.Dispose();
                client = null;
            }
            client = new LinkInClient(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            client.baseSocket.Connect(serverIP, serverPort);
        }
        catch (SocketException e)
        {
            Debug.Log(e.SocketErrorCode);
            // WouldBlock means the connect is still in progress; 连接中 then waits for Connected or
            // the 5-second timeout. Other exceptions leave the state at 连接中 until that timeout.
            if (e.SocketErrorCode != SocketError.WouldBlock)
            {
                state = 状态.连接失败;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    private void ConnectOnCompleted(object sender, SocketAsyncEventArgs e)
    {
        if (e.SocketError != SocketError.Success)
        {
            state = 状态.连接失败;
        }
    }

    public void ProcessMessage()
    {
        if (client == null) return;

        MsgType msgType = MsgType.none;
        // Only one message is read per call, so at most one is handled each frame.
        byte[] data = client.RecMsg(out msgType);
        if (data == null) return;

        ms = new MemoryStream(data);

        switch (msgType)
        {
            case MsgType.S2C_心跳检测消息:
                消息_心跳检测 hbData = Serializer.Deserialize<消息_心跳检测>(ms);
                client.SendMsg(MsgType.C2S_心跳检测消息响应, hbData);
                break;
            case MsgType.S2C_重连握手结果:
                MessageTipControl.Instance.EndLoading();
                消息_重连握手结果数据 result = Serializer.Deserialize<消息_重连握手结果数据>(ms);
                // Codes 3 and 4 ask for a new login and code 1 asks for a new download, and all
                // three stop in 等待连接. Code 5 goes back through the failure path to reconnect. Any
                // other code is success: the new token is stored and the registered handler is
                // called.
                if (result.结果 == 3)
                {
                    MessageBox.ShowMessage("错误", "服务器已重启，请重新登录", MessageBoxButtonChoice.Ok, ReLogin);
                    state = 状态.等待连接;
                }
                else if (result.结果 == 1)
                {
                    MessageBox.ShowMessage("错误", "您的游戏版本已过期，请重新下载", MessageBoxButtonChoice.Ok, 前往下载版本);
                    state = 状态.等待连接;
                }
                else if (result.结果 == 4)
                {
                    MessageBox.ShowMessage("错误", "你已超时断线，请重新登录", MessageBoxButtonChoice.Ok, ReLogin);
                    state = 状态.等待连接;
                }
                else if (result.结果 == 5)
                {
                    Debug.Log("S2C_重连握手结果系统错误");
                    state = 状态.连接失败;
                }
                else
                {
                    strToken = result.会话令牌;
                    PlayerPrefs.SetString(Global.Account + "PRITALIA_Token", result.会话令牌);
                    SaveTokenTime();
                    Debug.Log("握手完毕");
                    ms.Position = 0;
                    if (dictMsgHandlers.ContainsKey(msgType))
                    {
                        dictMsgHandlers[msgType](data);
                    }
                }
                // This broadcast goes out for every result code, success or not.
                PRITALIAEventDispatch.BroardcastEvent("握手完毕");
                break;
            default:
                if (dictMsgHandlers.ContainsKey(msgType))
                {
                    if (dictMsgHandlers[msgType] != null)
                    {
                        foreach (Delegate d in dictMsgHandlers[msgType].GetInvocationList())
                        {
                            // Unity objects that have been destroyed compare equal to null, so
                            // handlers whose target was destroyed are dropped before dispatch.
                            if (d.Target != null && d.Target.Equals(null))
                            {
                                dictMsgHandlers[msgType] -= (DelegateMsg)d;
                            }
                        }
                    }

                    if (dictMsgHandlers[msgType] == null)
                    {
                        dictMsgHandlers.Remove(msgType);
                    }
                    else
                    {
                        dictMsgHandlers[msgType](data);
                    }
                }
                else
                {
                    // Message types with no handler are queued for battle code to poll through
                    // RecvBattleMsg.
                    Msg msg = new Msg();
                    msg.type = msgType;
                    msg.data = data;
                    lock (queueBattleMsg)
                    {
                        queueBattleMsg.Enqueue(msg);
                    }
                }
                break;
        }
    }

    public void EnterBattle()
    {
    }

    public void ExitBattle()
    {
    }

    /// <summary>
    /// Takes the oldest queued battle message and returns its body. hasmsg is false and type is
    /// none when the queue is empty.
    /// </summary>
    public static MemoryStream RecvBattleMsg(out MsgType type, out bool hasmsg)
    {
        type = MsgType.none;
        hasmsg = false;
        lock (queueBattleMsg)
        {
            if (queueBattleMsg.Count < 1) return null;
            Msg msg = queueBattleMsg.Dequeue();
            type = msg.type;
            hasmsg = true;
            return new MemoryStream(msg.data ?? new byte[0]);
        }
    }

    public static void ClearBattleMsg()
    {
        lock (queueBattleMsg)
        {
            queueBattleMsg.Clear();
        }
    }

    /// <summary>
    /// Stores the current time in ticks, as a string under a key prefixed with Global.Account.
    /// </summary>
    public void SaveTokenTime()
    {
        PlayerPrefs.SetString(Global.Account + "PRITALIA_TokenExpireTime", DateTime.Now.Ticks.ToString());
        PlayerPrefs.Save();
    }

    public void ReLogin()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("Title");
        MessageTipControl.Instance.EndLoading();
    }

    /// <summary>
    /// Only a logged-in session sends the reconnect handshake with the player ID and the stored
    /// token.
    /// </summary>
    private void OnConnect(System.Object ob)
    {
        if (!isLogin) return;
        Debug.Log("连接服务器成功，发送重连握手数据");
        消息_重连握手数据 data = new 消息_重连握手数据();
        data.玩家ID = Player.playerID;
        data.会话令牌 = strToken;
        data.游戏大版本号 = ixlabex.Global.游戏大版本号;
        data.游戏中版本号 = ixlabex.Global.游戏中版本号;
        data.游戏小版本号 = ixlabex.Global.游戏小版本号;
        client.SendMsg(MsgType.C2S_重连握手, data);
        MessageTipControl.Instance.EndLoading();
    }

    public void 前往下载版本()
    {
        Application.OpenURL("http://a.9game.cn/zhenlizhiquan/");
    }
}
