namespace ixlabex
{
    /// <summary>
    /// Unlike the shop replies, the result enum is serialized directly here, not as an int.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_领取任务奖励结果
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public 结果信息 结果;
        [ProtoBuf.ProtoMemberAttribute(2)]
        public 奖励类型 奖励;
        [ProtoBuf.ProtoMemberAttribute(3)]
        public int 奖励数量;
        [ProtoBuf.ProtoMemberAttribute(4)]
        public string 奖励名;

        [ProtoBuf.ProtoMemberAttribute(5)]
        public int 解锁卡包ID;
        [ProtoBuf.ProtoMemberAttribute(6)]
        public int 解锁卡包数量;
        [ProtoBuf.ProtoMemberAttribute(7)]
        public int CardId;

        public 消息_领取任务奖励结果() { }
        /// <summary>
        /// Failure-only reply: reward fields stay at zero or null.
        /// </summary>
        public 消息_领取任务奖励结果(结果信息 result)
        {
            this.结果 = result;
        }
        /// <summary>
        /// packIndex defaults to -1, meaning no pack is unlocked. -1 is a non-default value, so it
        /// is still written on the wire.
        /// </summary>
        public 消息_领取任务奖励结果(结果信息 result, 奖励类型 reward, int num, string name, int packIndex = -1,int packNum = 0, int id = 0)
        {
            this.结果 = result;
            this.奖励 = reward;
            this.奖励数量 = num;
            this.奖励名 = name;
            this.解锁卡包ID = packIndex;
            this.解锁卡包数量 = packNum;
            this.CardId = id;
        }
    }
}
