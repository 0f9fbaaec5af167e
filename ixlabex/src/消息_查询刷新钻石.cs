namespace ixlabex
{
    /// <summary>
    /// Asks how many diamonds a shop refresh costs. The diamond field is unused on the request
    /// side.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_查询刷新钻石
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public int diamond;

        public 消息_查询刷新钻石() { }
    }
}
