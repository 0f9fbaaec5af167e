using System.Collections.Generic;

namespace ixlabex
{
    [ProtoBuf.ProtoContract()]
    public class 消息_推送玩家赛事记录据
    {
        /// <summary>
        /// Starts null rather than empty. protobuf-net creates the list on deserialize only if
        /// entries arrive.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(1)]
        public List<玩家赛事记录> 赛事记录 = null;

        public 消息_推送玩家赛事记录据() { }
    }
}
