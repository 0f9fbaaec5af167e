using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using ixlabex;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the client as the Unity player stand-in does, against a game server stand-in in this
/// process, and drives both on one simulated clock: every frame of the client also ticks the
/// server. Typed input goes through Program.Execute, as the player's typed lines do.
/// </summary>
public sealed class ClientKit : IDisposable
{
    /// The client reads its server address before the first connect.
    [ModuleInitializer]
    internal static void PointAtThisMachine() { Environment.SetEnvironmentVariable("GAME_SERVER_IP", "127.0.0.1"); }

    static GameServer server;
    public const string GmAccount = "gm-test", GmPassword = "gm-pass";

    /// One server for the whole test run; accounts differ per test.
    public static GameServer Server
    {
        get
        {
            if (server == null)
            {
                server = new GameServer(0, 0) { Log = line => { } };
                server.GmAccount = GmAccount;
                server.GmPassword = GmPassword;
                server.Start();
            }
            return server;
        }
    }

    public readonly string Account = "uc-" + Guid.NewGuid().ToString("N");
    readonly string persistent = Path.Combine(Path.GetTempPath(), "cardgame-test-" + Guid.NewGuid().ToString("N"));

    /// Starts a fresh client (the first scene, on to Title) for a new UC account.
    public ClientKit()
    {
        Network.serverPort = Server.GatePort;
        Environment.SetEnvironmentVariable("UC_SID", Account);
        // A fresh player process: the UC SDK not yet initialised, the language file not yet read.
        UCConfig.inited = false;
        UCConfig.sid = null;
        DBtools.未初始化 = true;
        MessageBox.isShow = false;
        UITool.isUnlockPack = false;
        UITool.重返教程 = false;
        PaySystem.MyOrderID = string.Empty;
        typeof(LanguageTool).GetField("LanguageEntries", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        // No Network yet, and no handler of an earlier one registered for its connect event.
        typeof(Network).GetField("_Instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        ((System.Collections.IDictionary)typeof(PRITALIAEventDispatch).GetField("dictEvents", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        Engine.Reset();
        ClientScenes.Register(persistent);
        Engine.LoadFirstScene(ClientScenes.FirstScene);
        var ticker = new GameObject("ServerTicker");
        ticker.AddComponent<ServerTicker>();
        UnityEngine.Object.DontDestroyOnLoad(ticker);
        Assert.True(Until(() => Engine.ActiveSceneName == "Title" && Engine.FindComponent<Title>().btnUcLogin.gameObject.activeInHierarchy, 10), "Title did not show the UC login");
    }

    /// A typed line: call, set, wait or show.
    public string Do(string line) { return Program.Execute(line); }

    public void Wait(float seconds) { Do("wait " + seconds); }

    /// Runs frames of 1/30 s until the condition holds, at most the given simulated seconds.
    public bool Until(Func<bool> condition, float seconds)
    {
        return Engine.RunUntil(condition, (int)(seconds * 30), 1f / 30);
    }

    public static T Find<T>() where T : Component
    {
        return Engine.FindComponents<T>().FirstOrDefault(c => !Engine.IsBlank(c));
    }

    /// Logs in through the UC sign-in; a new account creates its character (a name of its own,
    /// since the server refuses a taken one), then the lobby loads with its sub-scenes.
    public void LogIn(string name = null)
    {
        name = name ?? "玩家" + Account.Substring(3, 6);
        Do("call Title UcLogin");
        Assert.True(Until(() => Engine.LoadedScenes.Contains("CreatePlayer") || Engine.LoadedScenes.Contains("GameMain"), 10), "login went nowhere");
        if (Engine.LoadedScenes.Contains("CreatePlayer"))
        {
            Do("set CreatePlayer inputName " + name);
            Do("call CreatePlayer 点击创建角色按钮");
        }
        Assert.True(Until(() => Engine.LoadedScenes.Contains("Replay") && Find<GameMain>() != null, 10), "the lobby did not load");
        Wait(1);
    }

    public ixlabex.玩家存档数据 Record { get { return Server.FindAccount(Account).Data; } }

    /// A plain socket on the server's port, for a job whose client part is checked on its own.
    public static LinkInClient Connect(int port)
    {
        var link = new LinkInClient(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        link.baseSocket.Connect(IPAddress.Loopback, port);
        return link;
    }

    public bool Logged(string text) { return Engine.Log.Any(l => l.Contains(text)); }

    public void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(persistent, true); } catch (IOException) { }
    }
}

/// <summary>Ticks the in-process server once per client frame.</summary>
public class ServerTicker : MonoBehaviour
{
    void Update() { ClientKit.Server.Tick(Time.deltaTime); }
}
