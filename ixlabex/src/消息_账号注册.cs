namespace ixlabex
{
    /// <summary>
    /// Registration request. The three version parts let the server reject outdated clients.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_账号注册
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public string 账号;
        [ProtoBuf.ProtoMemberAttribute(2)]
        public string 密码;
        [ProtoBuf.ProtoMemberAttribute(3)]
        public string 电子邮件;
        [ProtoBuf.ProtoMemberAttribute(4)]
        public int 游戏大版本号;
        [ProtoBuf.ProtoMemberAttribute(5)]
        public int 游戏中版本号;
        [ProtoBuf.ProtoMemberAttribute(6)]
        public int 游戏小版本号;


        public 消息_账号注册()
        { }
    }
}
