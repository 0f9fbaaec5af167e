namespace ixlabex
{
    /// <summary>
    /// Claims a task reward by id and by its position in the list.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_领取任务奖励
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public int 任务编号;
        [ProtoBuf.ProtoMemberAttribute(2)]
        public int taskIndex;

        public 消息_领取任务奖励() { }
        public 消息_领取任务奖励(int id, int index)
        {
            this.任务编号 = id; this.taskIndex = index;
        }
    }
}
