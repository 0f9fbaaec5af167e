using System;

namespace ixlabex
{
    /// <summary>
    /// Black market snapshot on entry: crystal, refresh price, offered cards, per-card records and
    /// refresh timer.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_进入黑市商店结果
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public int Crystal;
        [ProtoBuf.ProtoMemberAttribute(2)]
        public int RefreshDiamond;
        [ProtoBuf.ProtoMemberAttribute(3)]
        public int[] RefreshCards;
        /// <summary>
        /// Tag 5 is declared before tag 4. Only the numbers matter on the wire.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(5)]
        public bool[] CardRecord;
        /// <summary>
        /// TimeSpan goes through protobuf-net's built-in TimeSpan handling. Both ends must use
        /// protobuf-net.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(4)]
        public TimeSpan RefreshSpan;

        public 消息_进入黑市商店结果() { }
        public 消息_进入黑市商店结果(int playerCrystal, int refreshDiamond, int[] tempList, bool[] records, TimeSpan tempFlag)
        {
            this.Crystal = playerCrystal;
            this.RefreshDiamond = refreshDiamond;
            this.RefreshCards = tempList;
            this.CardRecord = records;
            this.RefreshSpan = tempFlag;
        }
    }
}
