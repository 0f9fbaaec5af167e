using System.Collections.Generic;

namespace ixlabex
{
    /// <summary>
    /// playerRank is the requester's own entry and playerRankList holds the displayed entries.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_查询排行榜结果
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public 排行榜 playerRank;
        [ProtoBuf.ProtoMemberAttribute(2)]
        public List<排行榜> playerRankList = new List<排行榜>();

        public 消息_查询排行榜结果() { }
        /// <summary>
        /// Keeps tempList by reference. If it is null, the receiver gets an empty list.
        /// </summary>
        public 消息_查询排行榜结果(排行榜 player, List<排行榜> tempList)
        {
            this.playerRank = player;
            this.playerRankList = tempList;
        }
    }
}
