using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ixlabex;
using UnityEngine;
using Xunit;

/// <summary>C2: the client's connection (Network, NetworkSystem, DaemonSystem, LinkInClient).</summary>
public class ConnectionTests
{
    [Fact]
    public void After_login_a_dropped_connection_comes_back_with_the_reconnect_handshake_and_a_login_elsewhere_logs_the_player_out_to_Title()
    {
        using (var c = new ClientKit())
        {
            c.LogIn();
            var account = ClientKit.Server.FindAccount(c.Account);
            var network = ClientKit.Find<NetworkSystem>();
            string firstToken = account.Token;

            // The server side of the connection goes away; the client finds out when it next sends.
            account.Link.Dispose();
            c.Do("call GameMain EnterRankList");
            Assert.True(UntilReal(c, () => network.canvas.gameObject.activeSelf, 3), "the client did not notice the drop");

            // It reconnects on its own after a second and hands its player id in the handshake;
            // the server's new token reaches the client and the disconnect cover goes.
            Assert.True(UntilReal(c, () => account.Token != firstToken && Network.Instance.strToken == account.Token, 5), "no reconnect handshake");
            Assert.Equal(Network.状态.连接成功, Network.Instance.当前状态);
            Assert.False(network.canvas.gameObject.activeSelf);

            // The same account logs in on another device: this client is told, and OK returns to Title.
            using (var other = ClientKit.Connect(ClientKit.Server.GatePort))
            {
                other.SendMsg(MsgType.C2S_账号登录, new 消息_账号登录 { 账号 = c.Account, 游戏大版本号 = ixlabex.Global.游戏大版本号, 游戏中版本号 = ixlabex.Global.游戏中版本号 });
                Assert.True(c.Until(() => ClientKit.Find<MessageBoxWin>() != null, 5), "no logout notice");
                Assert.Equal("您的账号已在其他设备上登录", ClientKit.Find<MessageBoxWin>().message.text);
                Assert.Equal(Network.状态.等待连接, Network.Instance.当前状态);
                c.Do("call MessageBoxWin okBtn2");
                Assert.True(c.Until(() => Engine.ActiveSceneName == "Title", 5));
                c.Wait(0.5f);
                Assert.True(ClientKit.Find<Title>().btnUcLogin.gameObject.activeInHierarchy);
            }
        }
    }

    [Fact]
    public void Network_connects_to_127_0_0_1_echoes_a_heartbeat_delivers_a_reply_to_its_handler_and_queues_unhandled_messages_for_the_battle_in_order()
    {
        using (var c = new ClientKit())
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            LinkInClient peer = null;
            try
            {
                // GAME_SERVER_IP (set by the kit at module load) is what Network.Init took as its server.
                Assert.Equal("127.0.0.1", Network.serverIP.ToString());
                Network.serverPort = ((IPEndPoint)listener.LocalEndpoint).Port;

                // Title's register form connects and sends its request (10005).
                c.Do("call Title ShowRegister");
                c.Do("set Title inputRegisterAccount net_user");
                c.Do("set Title inputRegisterPassword secret1");
                c.Do("set Title inputRegisterPassword2 secret1");
                c.Do("set Title inputRegisterEmail a@b.cn");
                c.Do("call Title DoRegister");
                c.Wait(0.1f);
                Assert.True(listener.Pending(), "the client did not connect");
                var socket = listener.AcceptSocket();
                Assert.Equal(IPAddress.Loopback, ((IPEndPoint)socket.RemoteEndPoint).Address);
                peer = new LinkInClient(socket);
                var request = Receive(c, peer);
                Assert.Equal(MsgType.C2S_账号注册, request.Key);
                Assert.Equal("net_user", Read<消息_账号注册>(request.Value).账号);

                // A heartbeat, two messages nobody handles, then the register reply.
                peer.SendMsg(MsgType.S2C_发现对方部署, 31);
                peer.SendMsg(MsgType.S2C_心跳检测消息, new 消息_心跳检测("ping", 7));
                peer.SendMsg(MsgType.S2C_同步服务器随机种子, 32);
                peer.SendMsg(MsgType.S2C_账号注册结果, (int)注册账号结果.成功);

                var echo = Receive(c, peer);
                Assert.Equal(MsgType.C2S_心跳检测消息响应, echo.Key);
                Assert.Equal("ping", Read<消息_心跳检测>(echo.Value).测试文本);
                Assert.Equal(7, Read<消息_心跳检测>(echo.Value).计数器);
                Assert.True(c.Until(() => ClientKit.Find<MessageBoxWin>() != null, 2), "the reply did not reach Title's handler");
                Assert.Equal("账号注册成功！", ClientKit.Find<MessageBoxWin>().message.text);
                c.Do("call MessageBoxWin okBtn2");

                MsgType type;
                bool has;
                var first = Network.RecvBattleMsg(out type, out has);
                Assert.True(has);
                Assert.Equal(MsgType.S2C_发现对方部署, type);
                Assert.Equal(31, ProtoBuf.Serializer.Deserialize<int>(first));
                var second = Network.RecvBattleMsg(out type, out has);
                Assert.Equal(MsgType.S2C_同步服务器随机种子, type);
                Assert.Equal(32, ProtoBuf.Serializer.Deserialize<int>(second));
                Network.RecvBattleMsg(out type, out has);
                Assert.False(has);
            }
            finally
            {
                Network.Instance.断开连接();
                peer?.Dispose();
                listener.Stop();
            }
        }
    }

    static T Read<T>(byte[] data) { return ProtoBuf.Serializer.Deserialize<T>(new MemoryStream(data)); }

    /// <summary>Runs client frames until the peer has received a message (2 s at most).</summary>
    static System.Collections.Generic.KeyValuePair<MsgType, byte[]> Receive(ClientKit c, LinkInClient peer)
    {
        for (int i = 0; i < 60; i++)
        {
            MsgType type;
            byte[] data = peer.RecMsg(out type);
            if (data != null) return new System.Collections.Generic.KeyValuePair<MsgType, byte[]>(type, data);
            c.Wait(1f / 30);
            Thread.Sleep(1);
        }
        throw new Xunit.Sdk.XunitException("the peer received nothing");
    }

    /// <summary>Runs frames until the condition holds, for at most the given real seconds (the reconnect waits on the clock).</summary>
    internal static bool UntilReal(ClientKit c, Func<bool> condition, double seconds)
    {
        var clock = Stopwatch.StartNew();
        while (!condition())
        {
            if (clock.Elapsed.TotalSeconds > seconds) return false;
            c.Wait(0.1f);
            Thread.Sleep(10);
        }
        return true;
    }
}
