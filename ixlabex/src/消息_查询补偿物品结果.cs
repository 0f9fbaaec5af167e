using System;
using System.Collections.Generic;

namespace ixlabex
{
    /// <summary>
    /// The 是否有补偿 flag is sent separately from the list, so the receiver should not infer it from
    /// the list count.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_查询补偿物品结果
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public Boolean 是否有补偿;
        [ProtoBuf.ProtoMemberAttribute(2)]
        public List<补偿消息> msgList = new List<补偿消息>();

        public 消息_查询补偿物品结果() { }
    }
}
