namespace ixlabex
{
    /// <summary>
    /// 查询方式 selects the query variant. Its values are defined by the handler.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_查询玩家数据
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public int 查询方式;

        public 消息_查询玩家数据() { }
        public 消息_查询玩家数据(int type)
        {
            this.查询方式 = type;
        }
    }
}
