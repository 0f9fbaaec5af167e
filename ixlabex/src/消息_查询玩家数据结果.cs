using System.Collections.Generic;

namespace ixlabex
{
    /// <summary>
    /// The last three fields carry defaults of 10, 50 and 3. A constructor-built reply sends these
    /// unless they are overwritten.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_查询玩家数据结果
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public int 结果;
        [ProtoBuf.ProtoMemberAttribute(2)]
        public ulong 玩家ID;
        [ProtoBuf.ProtoMemberAttribute(3)]
        public string 玩家数据;
        [ProtoBuf.ProtoMemberAttribute(4)]
        public int 玩家状态;
        [ProtoBuf.ProtoMemberAttribute(5)]
        public string 服务器IP;
        /// <summary>
        /// Left null by both constructors, and a null list is simply omitted on the wire.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(6)]
        public System.Collections.Generic.List<系统段位> 段位设置;
        [ProtoBuf.ProtoMemberAttribute(7)]
        public int 玩家每次可购买活力点数量 = 10;
        [ProtoBuf.ProtoMemberAttribute(8)]
        public int 玩家每次购买活力点的价格 = 50;
        [ProtoBuf.ProtoMemberAttribute(9)]
        public int 玩家每日可购买活力点的次数 = 3;

        public 消息_查询玩家数据结果() { }
        /// <summary>
        /// Empty string defaults mean failure replies still send non-null strings.
        /// </summary>
        public 消息_查询玩家数据结果(int result, ulong playerID = 0, string playerData = "", int playerState = 0, string serverIP = "")
        {
            this.结果 = result;
            this.玩家ID = playerID;
            this.玩家数据 = playerData;
            this.玩家状态 = playerState;
            this.服务器IP = serverIP;
        }
    }
}
