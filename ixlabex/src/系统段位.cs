namespace ixlabex
{
    /// <summary>
    /// One rank tier with its score value. Sent as a list in the player data replies.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 系统段位
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public int 段位;
        [ProtoBuf.ProtoMemberAttribute(2)]
        public int 分数;
    }
}
