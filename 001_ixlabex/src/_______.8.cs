namespace ixlabex
{
    [ProtoBuf.ProtoContract()]
    public class 消息_推送广播
    {
        /// <summary>
        /// Set these fields directly, because the two-argument constructor assigns neither.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(1)]
        public string Info;
        [ProtoBuf.ProtoMemberAttribute(2)]
        public int 间隔时间;

        public 消息_推送广播() { }

        public 消息_推送广播(string info, int timer)
        {
        }
    }
}
