namespace ixlabex
{
    public class ServerPublic
    {
        /// <summary>
        /// Shared secret that servers present when registering, used as the default in 消息_服务器注册.
        /// </summary>
        public const string serverToken = "SERVER_TOKEN_PLACEHOLDER";
    }
}
