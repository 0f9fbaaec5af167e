/*
 * Connects real loopback TCP pairs and wraps each end in LinkInClient to check that SendMsg and
 * RecMsg frame messages so each arrives whole with its type. This holds both ways and after
 * SetSocket swaps the socket. Wait polls a reader until it returns something.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ixlabex;
using Xunit;

/// <summary>P1: the framing carries messages both ways over a loopback socket.</summary>
public class LinkInClientTests
{
    /// <summary>
    /// Polls at most 200 times with 10 ms sleeps, about two seconds, and returns null if nothing
    /// arrived.
    /// </summary>
    static T Wait<T>(System.Func<T> read) where T : class
    {
        for (int i = 0; i < 200; i++) { var r = read(); if (r != null) return r; Thread.Sleep(10); }
        return null;
    }

    [Fact]
    public void Messages_cross_both_ways_and_a_short_message_after_a_long_one_arrives_whole()
    {
        // Port 0 lets the system pick a free port, which is then read back from LocalEndpoint.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var client = new LinkInClient(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        client.baseSocket.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
        var server = new LinkInClient(listener.AcceptSocket());
        listener.Stop();

        // The 300-character account makes the first message long. The short heartbeat after it
        // must still be split out whole as the second message.
        client.SendMsg(MsgType.C2S_账号登录, new 消息_账号登录 { 账号 = new string('a', 300), 游戏中版本号 = 5 });
        client.SendMsg(MsgType.C2S_心跳检测消息响应, new 消息_心跳检测("t", 1));
        MsgType type;
        bool has;
        var first = Wait(() => server.RecMsg(out type, out has));
        Assert.Equal(new string('a', 300), ProtoBuf.Serializer.Deserialize<消息_账号登录>(first).账号);
        var second = Wait(() => server.RecMsg(out type, out has));
        var beat = ProtoBuf.Serializer.Deserialize<消息_心跳检测>(second);
        Assert.Equal("t", beat.测试文本);
        Assert.Equal(1, beat.计数器);

        server.SendMsg(MsgType.S2C_账号登录结果, 0);
        MsgType back = MsgType.none;
        var body = Wait(() => client.RecMsg(out back));
        Assert.Equal(MsgType.S2C_账号登录结果, back);
        // A body of integer 0 serializes in protobuf as field 1, varint 0: tag byte 0x08 followed
        // by 0x00.
        Assert.Equal(new byte[] { 0x08, 0x00 }, body);
    }

    [Fact]
    public void A_new_socket_drops_the_message_half_received_on_the_old_one()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        var old = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        old.Connect(IPAddress.Loopback, port);
        var server = new LinkInClient(listener.AcceptSocket());
        // A frame start is written by hand, with the message type copied into bytes 2 and 3, and
        // it holds fewer bytes than a whole message, so the server is left with a partial message.
        var head = new byte[] { 12, 0, 0, 0, 1, 2, 3 };
        System.BitConverter.GetBytes((ushort)MsgType.C2S_账号登录).CopyTo(head, 2);
        old.Send(head);
        Thread.Sleep(200);
        MsgType type;
        // Nothing can be returned while the message is incomplete.
        Assert.Null(server.RecMsg(out type));

        var client = new LinkInClient(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        client.baseSocket.Connect(IPAddress.Loopback, port);
        // After the swap, the first message must parse from the new socket's data alone, not be
        // joined onto the bytes left from the old one.
        server.SetSocket(listener.AcceptSocket());
        listener.Stop();
        client.SendMsg(MsgType.C2S_心跳检测消息响应, new 消息_心跳检测("新", 2));
        var body = Wait(() => server.RecMsg(out type));
        Assert.Equal(MsgType.C2S_心跳检测消息响应, type);
        Assert.Equal("新", ProtoBuf.Serializer.Deserialize<消息_心跳检测>(new System.IO.MemoryStream(body)).测试文本);
    }
}
