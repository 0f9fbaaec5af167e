using System;

namespace ixlabex
{
    /// <summary>
    /// Login notice with an optional compensation amount and whether it was already claimed.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_登录系统公告
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public string 内容;

        [ProtoBuf.ProtoMemberAttribute(2)]
        public int 补偿金钱;
        [ProtoBuf.ProtoMemberAttribute(3)]
        public Boolean 是否已领取补偿;
    }
}
