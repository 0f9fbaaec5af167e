namespace ixlabex
{
    /// <summary>
    /// Login channel, sent in 消息_账号登录.渠道.
    /// </summary>
    public enum 渠道列表
    {
        UC = 0,
    }

    /// <summary>
    /// Shop and task result. The client tests the shop replies for success with 结果 == 1.
    /// </summary>
    public enum 结果信息
    {
        _成功_ = 1,
    }

    /// <summary>
    /// Reward kind of tasks, tournaments and 远征星海. Stored by name in TaskConfig.
    /// </summary>
    public enum 奖励类型
    {
        无 = 0,
        _金币_ = 1,
        _钻石_ = 2,
        卡包 = 3,
    }

    /// <summary>
    /// Screen a task jumps to (TaskConfig.GotoFace).
    /// </summary>
    public enum 界面枚举
    {
        公告界面 = 0,
        PVP = 1,
        天梯 = 2,
        商店 = 3,
        商店卡包 = 4,
        包包 = 5,
        商店卷轴 = 6,
        邮件 = 7,
        排行榜 = 8,
        成就界面 = 9,
        牌组界面 = 10,
        PVE界面 = 11,
        西服入门战役界面 = 12,
        Neutral = 13,
        Order = 14,
        Chaos = 15,
        Eden = 16,
        Olden = 17,
        Frost = 18,
    }

    /// <summary>
    /// How a tournament reward is handed out (消息_获得赛事奖励.发放类型).
    /// </summary>
    public enum 赛事奖励发放类型
    {
    }

    /// <summary>
    /// Reply to 消息_账号注册 (S2C_账号注册结果, a bare int).
    /// </summary>
    public enum 注册账号结果
    {
        成功 = 0,
        账号长度错误 = 1,
        账号已被占用 = 2,
        账号含有非法字符 = 3,
        密码长度错误 = 4,
        版本错误 = 5,
        邮件地址格式错误 = 6,
    }

    /// <summary>
    /// Reply to 消息_账号登录 (S2C_账号登录结果, a bare int). GMLogin tests 0 for success.
    /// </summary>
    public enum 登录账号结果
    {
        成功 = 0,
        账号长度错误 = 1,
        该账号不存在 = 2,
        密码错误 = 3,
        账号含有非法字符 = 4,
        密码长度错误 = 5,
        版本错误 = 6,
        账号被封禁 = 7,
        服务器人数已满 = 8,
    }

    /// <summary>
    /// 消息_查询玩家数据结果.结果. 3 comes with the 服务器IP to reconnect to.
    /// </summary>
    public enum 查询玩家数据结果
    {
        成功 = 0,
        新账号 = 1,
        有旧数据 = 2,
        切换服务器 = 3,
        认证码错误 = 6,
    }

    /// <summary>
    /// Why the server logs the account out (S2C_账号注销结果, a bare int). 0 is left for success.
    /// </summary>
    public enum 账号注销结果
    {
        账号在其他设备登录 = 1,
        账号被禁用 = 2,
        服务器关闭 = 3,
    }

    /// <summary>
    /// Reply to C2S_请求订单发货 (S2C_订单发货结果, a bare int).
    /// </summary>
    public enum 订单发货结果
    {
        U8SDK充值成功 = 0,
        App_Store订单已发货 = 1,
        U8SDK充值失败 = 2,
    }

    /// <summary>
    /// Reply to C2S_购买活力 (S2C_购买活力结果, a bare int).
    /// </summary>
    public enum 购买活力结果
    {
        成功 = 0,
        失败_购买次数用完 = 1,
        失败_钻石不足 = 2,
    }

    /// <summary>
    /// Reply to C2S_购买战役 (S2C_购买战役结果, a bare int).
    /// </summary>
    public enum 购买战役结果
    {
        购买成功 = 0,
        重复购买 = 1,
        战役错误 = 2,
        钻石不足 = 3,
    }

    /// <summary>
    /// 消息_请求挑战关卡结果.结果, where 1 is success.
    /// </summary>
    public enum 请求挑战关卡结果
    {
        OK = 1,
    }

    /// <summary>
    /// 关卡.关卡类型, stored as an int in PVE.pb. 战役 counts 0, 1 and 2 as 小, 中 and 大关卡; the
    /// client names only 0 and 1.
    /// </summary>
    public enum 关卡类型枚举
    {
        普通战斗 = 0,
        特殊战斗 = 1,
    }
}
