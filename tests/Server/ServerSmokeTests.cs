/*
 * Starts a GameServer on free loopback ports and talks to it with a real LinkInClient. It logs in
 * a new account, then creates a character. Exchange advances the server by calling Tick and
 * collects replies by message type until the awaited one arrives. The test then decodes the
 * protobuf bodies, including the base64 player record, and checks the server's account table.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ixlabex;
using Xunit;

/// <summary>Smoke test: the game server stand-in answers a login and a character creation over loopback.</summary>
public class ServerSmokeTests
{
    static int FreePort()
    {
        // Binding to port 0 makes the system pick a free port, which is read back and released for
        // the server to take.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    static T Read<T>(byte[] data) { return ProtoBuf.Serializer.Deserialize<T>(new MemoryStream(data)); }

    /// <summary>Ticks the server until the awaited reply has come (5 s at most); replies by type.</summary>
    static Dictionary<MsgType, byte[]> Exchange(GameServer server, LinkInClient client, MsgType until)
    {
        var got = new Dictionary<MsgType, byte[]>();
        var clock = Stopwatch.StartNew();
        // Gives up after 5 s and returns what came; a missing reply then fails at the dictionary
        // lookup in the test.
        while (!got.ContainsKey(until) && clock.ElapsedMilliseconds < 5000)
        {
            // The server runs only when ticked here, so each loop advances it by 0.02 s before
            // draining replies.
            server.Tick(0.02f);
            MsgType type;
            byte[] data;
            while ((data = client.RecMsg(out type)) != null) got[type] = data;
            Thread.Sleep(1);
        }
        return got;
    }

    [Fact]
    public void A_new_account_logs_in_and_creates_a_character_with_a_thirty_card_deck()
    {
        var server = new GameServer(FreePort(), FreePort()) { Log = line => { } };
        server.Start();
        var client = new LinkInClient(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        try
        {
            client.baseSocket.Connect(IPAddress.Loopback, server.GatePort);
            // A fresh GUID makes the account new on every run, so the lookup reports 新账号.
            string account = "smoke-" + Guid.NewGuid().ToString("N");
            client.SendMsg(MsgType.C2S_账号登录, new 消息_账号登录
            {
                账号 = account, 游戏大版本号 = ixlabex.Global.游戏大版本号, 游戏中版本号 = ixlabex.Global.游戏中版本号, 游戏小版本号 = ixlabex.Global.游戏小版本号,
            });
            var got = Exchange(server, client, MsgType.S2C_查询玩家数据结果);
            Assert.Equal(0, Read<int>(got[MsgType.S2C_账号登录结果]));
            Assert.Equal((int)查询玩家数据结果.新账号, Read<消息_查询玩家数据结果>(got[MsgType.S2C_查询玩家数据结果]).结果);

            client.SendMsg(MsgType.C2S_创建角色, new 消息_创建角色("Smoke", "pc", "Desktop", "PC"));
            got = Exchange(server, client, MsgType.S2C_创建角色结果);
            var created = Read<消息_创建角色结果>(got[MsgType.S2C_创建角色结果]);
            Assert.Equal(0, created.创建结果);
            // The record travels as base64 text holding a protobuf-encoded 玩家存档数据.
            var record = Read<玩家存档数据>(Convert.FromBase64String(created.玩家数据));
            Assert.Equal("Smoke", record.名称);
            Assert.Equal(30, record.套牌列表[0].Deck.Count);
            // The id in the reply must match the one the server stored under this account.
            Assert.Equal(created.玩家ID, server.FindAccount(account).PlayerId);
        }
        finally
        {
            // Cleanup runs even when an assertion fails, so the server's ports are released for
            // the next test.
            client.Dispose();
            server.Stop();
        }
    }
}
