namespace ixlabex
{
    /// <summary>
    /// Tag 3 is unused. Do not reuse it without checking older peers.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_账号登录
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public string 账号;
        [ProtoBuf.ProtoMemberAttribute(2)]
        public string 密码;
        [ProtoBuf.ProtoMemberAttribute(4)]
        public int 游戏大版本号;
        [ProtoBuf.ProtoMemberAttribute(5)]
        public int 游戏中版本号;
        [ProtoBuf.ProtoMemberAttribute(6)]
        public int 游戏小版本号;
        [ProtoBuf.ProtoMemberAttribute(7)]
        public 渠道列表 渠道;
        /// <summary>
        /// Has no ProtoMember, so it is never serialized. It exists only on the receiving server
        /// for local use.
        /// </summary>
        public string IP;
        public 消息_账号登录()
        { }
    }
}
