namespace ixlabex
{
    /// <summary>
    /// Pack purchase request. The client states the price and pack version it saw, alongside the
    /// index.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_购买卡包
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public int 购买卡包索引;
        [ProtoBuf.ProtoMemberAttribute(2)]
        public int 卡包花费金币;
        [ProtoBuf.ProtoMemberAttribute(3)]
        public int 卡包花费钻石;
        [ProtoBuf.ProtoMemberAttribute(4)]
        public string 卡包版本;
        [ProtoBuf.ProtoMemberAttribute(5)]
        public bool 是否免费购买;

        public 消息_购买卡包() { }
        /// <summary>
        /// Takes version before index, unlike the field tags. Watch the argument order when
        /// calling.
        /// </summary>
        public 消息_购买卡包(string version,int index, int coin, int diamond, bool isFree = false)
        {
            this.卡包版本 = version;
            this.购买卡包索引 = index;
            this.卡包花费金币 = coin;
            this.卡包花费钻石 = diamond;
            this.是否免费购买 = isFree;
        }
    }
}
