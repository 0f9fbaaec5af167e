namespace ixlabex
{
    /// <summary>
    /// Returns the session token to keep using, with a result code.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_重连握手结果数据
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public string 会话令牌;
        [ProtoBuf.ProtoMemberAttribute(2)]
        public int 结果;

        public 消息_重连握手结果数据()
        { }
        public 消息_重连握手结果数据(string Token,int Result)
        {
            this.会话令牌 = Token;
            this.结果 = Result;
        }
    }
}
