namespace ixlabex
{
    /// <summary>
    /// Request to reroll the black market stock for the named deck.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_刷新黑市商店
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public string 套牌名;

        public 消息_刷新黑市商店() { }
        public 消息_刷新黑市商店(string text)
        { this.套牌名 = text; }
    }
}
