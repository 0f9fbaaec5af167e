using System.Collections.Generic;

namespace ixlabex
{
    /// <summary>
    /// List of notices returned for C2S_查询公告信息.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_查询公告信息结果
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public List<公告信息> noticeList = new List<公告信息>();

        public 消息_查询公告信息结果() { }
    }
}
