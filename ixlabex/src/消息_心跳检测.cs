namespace ixlabex
{
    /// <summary>
    /// 计数器 lets a reply be matched to the probe it answers.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_心跳检测
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public string 测试文本;

        [ProtoBuf.ProtoMemberAttribute(2)]
        public long 计数器;


        public 消息_心跳检测() { }

        public 消息_心跳检测(string text, long tick)
        {
            this.测试文本 = text;
            this.计数器 = tick;
        }
    }
}
