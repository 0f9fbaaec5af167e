namespace ixlabex
{
    /// <summary>
    /// 活力 is unsigned and cannot carry a negative value.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_推送玩家状态
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public uint 活力;

        [ProtoBuf.ProtoMemberAttribute(2)]
        public int 钻石;

        [ProtoBuf.ProtoMemberAttribute(3)]
        public int 玩家状态;

        /// <summary>
        /// A value of 0 is the default and is not written on the wire.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(4)]
        public float 恢复体力间隔秒数;


        public 消息_推送玩家状态() { }

        public 消息_推送玩家状态(uint MP, int diamond, int playerState = 0, float temp = 0f)
        {
            this.活力 = MP;
            this.钻石 = diamond;
            this.玩家状态 = playerState;
            this.恢复体力间隔秒数 = temp;
           
        }

    }
}
