namespace ixlabex
{
    /// <summary>
    /// Leaderboard query chosen by two indices, a tab and a sub-tab.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_查询排行榜
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public int titleIndex;
        [ProtoBuf.ProtoMemberAttribute(2)]
        public int secondIndex;

        public 消息_查询排行榜() { }
        public 消息_查询排行榜(int title, int second)
        {
            this.titleIndex = title;
            this.secondIndex = second;
        }
    }

    /// <summary>
    /// Not a ProtoContract, so protobuf-net cannot serialize it as it stands.
    /// </summary>
    public class playerRankInfo
    {
        public int playerID;
        public string playerName;
        public int playerRankNow;//这次排名
        public int changeRankNum;//与上次排名相比变化
        /// <summary>
        /// Per the comment, 1 means the rank rose and 2 means it fell. changeRankNum holds the size
        /// of the move.
        /// </summary>
        public int RankNum;//1 之前 2之后
    }
}
