using System.Collections.Generic;

namespace ixlabex
{
    /// <summary>
    /// 段位设置 is left null by the constructor and must be assigned separately.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_创建角色结果
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public int 创建结果;

        [ProtoBuf.ProtoMemberAttribute(2)]
        public string 创建结果描述;

        [ProtoBuf.ProtoMemberAttribute(3)]
        public ulong 玩家ID;

        [ProtoBuf.ProtoMemberAttribute(4)]
        public string 玩家数据;

        [ProtoBuf.ProtoMemberAttribute(5)]
        public System.Collections.Generic.List<系统段位> 段位设置;

        public 消息_创建角色结果() { }
        public 消息_创建角色结果(int result, string resultDesc, ulong playerID = 0, string playerData = "")
        {
            this.创建结果 = result;
            this.创建结果描述 = resultDesc;
            this.玩家ID = playerID;
            this.玩家数据 = playerData;
        }
    }
}
