namespace ixlabex
{
    /// <summary>
    /// Reconnect handshake: the player id plus the session token issued earlier.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_重连握手数据
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public ulong 玩家ID;
        [ProtoBuf.ProtoMemberAttribute(2)]
        public string 会话令牌;
        [ProtoBuf.ProtoMemberAttribute(3)]
        public int 游戏大版本号;
        [ProtoBuf.ProtoMemberAttribute(4)]
        public int 游戏中版本号;
        [ProtoBuf.ProtoMemberAttribute(5)]
        public int 游戏小版本号;

        public 消息_重连握手数据()
        { }
    }
}
