namespace ixlabex
{
    /// <summary>
    /// Temporary currency grant sent with C2S_临时加钱. Each field is an amount to add, not a new
    /// balance.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_临时加钱
    {
        /// <summary>
        /// The ProtoMember tag numbers are the wire identity. Renumbering breaks peers built
        /// against the old tags.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(1)]
        public int coin;
        [ProtoBuf.ProtoMemberAttribute(2)]
        public int diamond;
        [ProtoBuf.ProtoMemberAttribute(3)]
        public int crystal;

        public 消息_临时加钱() { }
        public 消息_临时加钱(int addCoin, int addDiamond, int addCrystal)
        {
            this.coin = addCoin;
            this.diamond = addDiamond;
            this.crystal = addCrystal;
        }
    }
}
