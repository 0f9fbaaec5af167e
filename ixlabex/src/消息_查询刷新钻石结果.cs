namespace ixlabex
{
    /// <summary>
    /// diamond is the refresh price and playerDiamond is the player's current balance.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_查询刷新钻石结果
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public int diamond;
        [ProtoBuf.ProtoMemberAttribute(2)]
        public int playerDiamond;

        public 消息_查询刷新钻石结果() { }
        public 消息_查询刷新钻石结果(int refreshDiamond,int Diamond)
        {
            this.diamond = refreshDiamond;
            this.playerDiamond = Diamond;
        }
    }
}
