namespace ixlabex
{
    /// <summary>
    /// Buys one black market card. cardIndex is its slot and cardId is the card itself.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_购买单卡
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public int cardIndex;
        [ProtoBuf.ProtoMemberAttribute(2)]
        public int cardId;

        public 消息_购买单卡() { }
        public 消息_购买单卡(int index, int id)
        {
            this.cardIndex = index;
            this.cardId = id;
        }
    }
}
