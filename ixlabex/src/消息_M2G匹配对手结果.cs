using System;

namespace ixlabex
{
    /// <summary>
    /// 无 is 0, which is also the default for an unset int, so it should not be read as success.
    /// </summary>
    public enum M2G匹配对手结果
    {
        无,
        匹配成功,
        匹配超时,
    }


    [ProtoBuf.ProtoContract()]
    public class 消息_M2G匹配对手结果
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public ulong 玩家ID1;
        [ProtoBuf.ProtoMemberAttribute(2)]
        public ulong 玩家ID2;
        [ProtoBuf.ProtoMemberAttribute(3)]
        public string 服务器IP;
        /// <summary>
        /// Holds an M2G匹配对手结果 value as an int.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(4)]
        public int 结果;

        [ProtoBuf.ProtoMemberAttribute(5)]
        public String strToken1;
        [ProtoBuf.ProtoMemberAttribute(6)]
        public String strToken2;

        public 消息_M2G匹配对手结果() { }
        /// <summary>
        /// Leaves strToken1 and strToken2 null, so assign them before sending if the game server
        /// needs them.
        /// </summary>
        public 消息_M2G匹配对手结果(int result, ulong playerID1, ulong playerID2, string serverIP)
        {
            this.结果 = result;
            this.玩家ID1 = playerID1;
            this.玩家ID2 = playerID2;
            this.服务器IP = serverIP;
        }

    }
}
