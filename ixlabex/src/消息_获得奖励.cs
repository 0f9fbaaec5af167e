namespace ixlabex
{
    /// <summary>
    /// Reward notice. 卡牌1 and 卡牌2 are card ids, where 0 stands for none.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_获得奖励
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public int 金钱;
        [ProtoBuf.ProtoMemberAttribute(2)]
        public int 钻石;
        [ProtoBuf.ProtoMemberAttribute(3)]
        public int 卡牌1;
        [ProtoBuf.ProtoMemberAttribute(4)]
        public int 卡牌2;
        [ProtoBuf.ProtoMemberAttribute(5)]
        public string 奖励标题;
        [ProtoBuf.ProtoMemberAttribute(6)]
        public string 奖励说明;
    }
}
