namespace ixlabex
{
    /// <summary>
    /// 结果描述 is a human-readable counterpart to the numeric code.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_服务器注册结果
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public int 结果;

        [ProtoBuf.ProtoMemberAttribute(2)]
        public string 结果描述;

        public 消息_服务器注册结果() { }
        public 消息_服务器注册结果(int result,string desc)
        { this.结果 = result; this.结果描述 = desc; }
    }
}
