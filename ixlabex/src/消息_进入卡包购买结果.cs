using System.Collections.Generic;

namespace ixlabex
{
    /// <summary>
    /// Reply to entering the pack shop: the player's balances, a result code and the pack card
    /// list.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_进入卡包购买结果
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public int Coin;
        [ProtoBuf.ProtoMemberAttribute(2)]
        public int Diamond;
        /// <summary>
        /// Holds a 结果信息 value cast to int, so both sides must share that enum's numbering.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(3)]
        public int 结果;
        [ProtoBuf.ProtoMemberAttribute(4)]
        public int PackDiamond;
        [ProtoBuf.ProtoMemberAttribute(5)]
        public int PackCoin;
        
        [ProtoBuf.ProtoMemberAttribute(6)]
        public List<int> cardList = new List<int>();

        public 消息_进入卡包购买结果() { }
        /// <summary>
        /// Stores packList by reference. A null argument leaves cardList null here, and the
        /// receiver gets an empty list.
        /// </summary>
        public 消息_进入卡包购买结果(int coin,int diamond, 结果信息 result, List<int> packList)
        {
            this.Coin = coin;
            this.Diamond = diamond;
            this.结果 = (int)result;
            this.cardList = packList;
        }
    }
}
