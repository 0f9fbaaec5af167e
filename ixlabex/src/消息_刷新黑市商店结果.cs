namespace ixlabex
{
    /// <summary>
    /// Reroll reply. RefreshCards replaces the offered cards and 结果 carries the outcome.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_刷新黑市商店结果
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public int Crystal;
        [ProtoBuf.ProtoMemberAttribute(2)]
        public int RefreshDiamond;
        [ProtoBuf.ProtoMemberAttribute(3)]
        public int[] RefreshCards;
        /// <summary>
        /// Carries the int passed as tempFlag. Unlike the entry reply, this is not a TimeSpan.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(4)]
        public int RefreshFlag;
        [ProtoBuf.ProtoMemberAttribute(5)]
        public int 结果;

        
        public 消息_刷新黑市商店结果() { }
        public 消息_刷新黑市商店结果(int playerCrystal, int refreshDiamond, int[] tempList,int tempFlag,结果信息 result)
        {
            this.Crystal = playerCrystal;
            this.RefreshDiamond = refreshDiamond;
            this.RefreshCards = tempList;
            this.RefreshFlag = tempFlag;
            // The enum is cast to int for the wire. The receiver must cast it back with the same
            // 结果信息.
            this.结果 =(int)result;
        }
    }
}
