using System.Collections.Generic;

namespace ixlabex
{
    /// <summary>
    /// Tags skip in declaration order (3 and 6 sit below). The tag, not the field position, fixes
    /// the wire layout.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_购买卡包结果
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public int Coin;
        [ProtoBuf.ProtoMemberAttribute(2)]
        public int Diamond;
        [ProtoBuf.ProtoMemberAttribute(4)]
        public int 结果;
        /// <summary>
        /// Presumably runs parallel to cardPack by index. The shape is not enforced here.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(5)]
        public bool[] isNewCard;
        [ProtoBuf.ProtoMemberAttribute(7)]
        public int 剩余可购买次数;
        /// <summary>
        /// Also not length-checked against cardPack. The sender must keep the arrays aligned.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(8)]
        public int[] dustNum;

        [ProtoBuf.ProtoMemberAttribute(3)]
        public List<int> cardPack = new List<int>();
        [ProtoBuf.ProtoMemberAttribute(6)]
        public List<int> playerList = new List<int>();

        public 消息_购买卡包结果() { }
        /// <summary>
        /// Passing playerCards as null makes the receiver see an empty list. 剩余可购买次数 is never set
        /// here and stays 0 unless assigned.
        /// </summary>
        public 消息_购买卡包结果(int coin,int diamond, List<int> pack,结果信息 result, bool[] tempBool, int[] dust,List<int> playerCards = null)
        {
            this.Coin = coin;
            this.Diamond = diamond;
            this.cardPack = pack;
            this.结果 = (int)result;
            this.isNewCard = tempBool;
            this.dustNum = dust;
            this.playerList = playerCards;
        }
    }
}
