namespace ixlabex
{
    /// <summary>
    /// Starts at 1, so a zero value means no result was set.
    /// </summary>
    public enum GM账号登录结果
    {
        成功 = 1,
        账号不存在 = 2,
        密码错误 = 3,
        系统异常 = 4,
    }





}
