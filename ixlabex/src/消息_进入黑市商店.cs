namespace ixlabex
{
    /// <summary>
    /// Request to open the black market shop for the named deck.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_进入黑市商店
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public string 套牌名;

        public 消息_进入黑市商店() { }
        public 消息_进入黑市商店(string text)
        { this.套牌名 = text; }
    }
}
