using System.Collections.Generic;

namespace ixlabex
{
    /// <summary>
    /// Single card purchase reply with the result code and the remaining crystal.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_购买单卡结果
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public int CardId;
        [ProtoBuf.ProtoMemberAttribute(2)]
        public int 结果;
        [ProtoBuf.ProtoMemberAttribute(3)]
        public int Crystal;

        [ProtoBuf.ProtoMemberAttribute(4)]
        public List<int> playerList = new List<int>();

        public 消息_购买单卡结果() { }
        /// <summary>
        /// playerCards defaults to null, which sends no entries. The receiver then sees an empty
        /// playerList.
        /// </summary>
        public 消息_购买单卡结果(int id, 结果信息 result,int crystal, List<int> playerCards = null)
        {
            this.CardId = id;
            this.结果 = (int)result;
            this.Crystal = crystal;
            this.playerList = playerCards;
        }
    }
}
