namespace ixlabex
{
    /// <summary>
    /// Game server to match server request. 卡牌战斗力 and the tier score feed the pairing.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_G2M匹配对手
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public ulong 玩家ID;
        [ProtoBuf.ProtoMemberAttribute(2)]
        public int 玩家段位分数;
        [ProtoBuf.ProtoMemberAttribute(3)]
        public string 玩家名称;
        [ProtoBuf.ProtoMemberAttribute(4)]
        public string 玩家令牌;
        [ProtoBuf.ProtoMemberAttribute(5)]
        public int 卡牌战斗力;
    }
}
