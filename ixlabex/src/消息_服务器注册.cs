namespace ixlabex
{
    [ProtoBuf.ProtoContract()]
    public class 消息_服务器注册
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public int 类型;
        [ProtoBuf.ProtoMemberAttribute(2)]
        public string IP地址;
        [ProtoBuf.ProtoMemberAttribute(3)]
        public string 暗号;

        public 消息_服务器注册() { }
        /// <summary>
        /// The token defaults to the compile-time constant, so both processes must be built with
        /// the same value.
        /// </summary>
        public 消息_服务器注册(int role, string ip, string token = ServerPublic.serverToken)
        {
            this.类型 = role;
            this.IP地址 = ip;
            this.暗号 = token;
        }
    }
}
