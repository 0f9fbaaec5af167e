namespace ixlabex
{
    /// <summary>
    /// Request sent when the player opens the card pack purchase screen.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_进入卡包购买
    {
        /// <summary>
        /// The parameterless constructor runs on deserialize, so the field stays 1 if the sender
        /// omits it.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(1)]
        public int 进入卡包购买 = 1;

        public 消息_进入卡包购买() { }
        public 消息_进入卡包购买(int index)
        {
            this.进入卡包购买 = index;
        }
    }
}
