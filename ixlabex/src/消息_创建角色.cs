namespace ixlabex
{
    /// <summary>
    /// Character creation with device details and an optional activation code.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class 消息_创建角色
    {
        [ProtoBuf.ProtoMemberAttribute(1)]
        public string 角色名称;
        [ProtoBuf.ProtoMemberAttribute(2)]
        public string 设备名称;
        [ProtoBuf.ProtoMemberAttribute(3)]
        public string 设备类型;
        [ProtoBuf.ProtoMemberAttribute(4)]
        public string 设备厂商;
        [ProtoBuf.ProtoMemberAttribute(5)]
        public string 激活码;

        public 消息_创建角色() { }
        /// <summary>
        /// deviceModel is stored in 设备厂商, and 激活码 is not set by this constructor.
        /// </summary>
        public 消息_创建角色(string playerName, string deviceName,string deviceType,string deviceModel)
        {
            this.角色名称 = playerName;
            this.设备名称 = deviceName;
            this.设备类型 = deviceType;
            this.设备厂商 = deviceModel;
        }


    }
}
