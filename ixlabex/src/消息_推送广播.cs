namespace ixlabex
{
    [ProtoBuf.ProtoContract()]
    public class 消息_推送广播
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public string Info;
        [ProtoBuf.ProtoMemberAttribute(2)]
        public int 间隔时间;

        public 消息_推送广播() { }

        public 消息_推送广播(string info, int timer)
        {
            this.Info = info;
            this.间隔时间 = timer;
        }
    }
}
