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
}
