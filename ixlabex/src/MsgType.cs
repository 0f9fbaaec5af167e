namespace ixlabex
{
    /// <summary>
    /// Values are persisted or sent as ints, so changing an existing number breaks stored data.
    /// </summary>
    public enum 任务类型
    {
        每日任务 = 0,
        单次任务 = 1,
        多次任务 = 2,
        战役任务 = 3,
        累计任务 = 4,
        循环任务 = 5,
    }

    /// <summary>
    /// Carried as a ushort on the wire, so every code must stay at or below 65535. The highest code
    /// here is 50002.
    /// </summary>
    public enum MsgType : ushort
    {
        /// <summary>
        /// 0 is reserved as no message.
        /// </summary>
        none = 0,

        /// <summary>
        /// The battle and room codes 1 to 14 come first, and the server-to-client replies run up to
        /// 80.
        /// </summary>
        Talk = 1,
        S2C_新回合开始 = 2,
        S2C_发现对方部署 = 3,
        S2C_确认使用卡牌 = 4,
        S2C_部署阶段15秒倒计时开始 = 5,
        S2C_部署阶段结束 = 6,
        S2C_双方都已进入房间_战斗开始 = 7,
        S2C_确认取消部署 = 8,
        S2C_初始部署通知 = 9,
        S2C_游戏获胜 = 10,
        S2C_游戏失败 = 11,
        S2C_同步服务器随机种子 = 12,
        S2C_确认烧卡 = 13,
        S2C_发现对方烧卡 = 14,

        /// <summary>
        /// Each S2C code pairs with a C2S request that shares its name. Reply codes sit in a
        /// different range, so they are not offsets of their requests.
        /// </summary>
        S2C_账号注册结果 = 15,
        S2C_账号登录结果 = 16,
        S2C_重连握手结果 = 17,
        S2C_查询玩家数据结果 = 18,
        S2C_创建角色结果 = 19,
        S2C_账号注销结果 = 20,

        S2C_推送玩家状态 = 21,
        S2C_同步玩家数据 = 22,

        S2C_推送玩家赛事记录 = 23,

        S2C_心跳检测消息 = 24,

        

        S2C_推送公告信息 = 25,

        S2C_推送补偿物品 = 26,

        S2C_查询登录信息结果 = 27,

        S2C_登录系统公告 = 28,

        S2C_新建套牌结果 = 29,
        S2C_复制套牌结果 = 30,
        S2C_修改套牌名结果 = 31,
        S2C_保存当前套牌结果 = 32,
        S2C_删除当前套牌结果 = 33,

        S2C_进入卡包购买结果 = 34,
        S2C_购买卡包结果 = 35,

        S2C_进入黑市商店结果 = 36,
        S2C_查询刷新钻石结果 = 37,
        S2C_刷新黑市商店结果 = 38,
        S2C_购买单卡结果 = 39,

        S2C_购买活力结果 = 40,
        S2C_购买战役结果 = 41,

        S2C_商品列表信息 = 42,
        S2C_购买商品订单 = 43,
        S2C_购买商品结果 = 44,
        S2C_订单发货结果 = 45,
        S2C_临时加钱结果 = 46,

        S2C_查询排行榜结果 = 47,
        S2C_查询PVP排行榜结果 = 48,

        S2C_领取任务结果 = 49,

        S2C_匹配对手结果 = 50,

        S2C_战前准备完毕 = 51,
        S2C_战前准备超时 = 52,

        S2C_请求挑战关卡结果 = 53,

        S2C_胜利奖励 = 54,

        S2C_赛事胜利奖励 = 55,

        S2C_远征星海胜利奖励 = 56,

        S2C_查询PVP开放时间结果 = 57,

        S2C_GM登录结果 = 58,
        S2C_查询玩家信息结果 = 59,
        S2C_查询用户信息结果 = 60,
        S2C_修改玩家信息结果 = 61,
        S2C_修改用户信息结果 = 62,
        S2C_查询服务器结果 = 63,
        S2C_修改服务器结果 = 64,
        S2C_获取日志信息结果 = 65,
        S2C_显示在线情况结果 = 66,

        S2C_添加GM账号结果 = 67,
        S2C_查询GM账号结果 = 68,
        S2C_修改GM账号结果 = 69,
        
        S2C_下发所有赛事数据 = 70,
        S2C_赛事匹配对手结果 = 71,
        S2C_查询玩家赛事奖励结果 = 72,
        S2C_查询赛事前三名奖励结果 = 73,
        S2C_查询赛事排行榜结果 = 74,
        S2C_获得赛事奖励 = 75,
        S2C_赛事结果颁布 = 76,


        S2C_请求进入远征星海结果 = 77,
        S2C_请求挑战远征星海结果 = 78,

        S2C_请求录像列表结果 = 79,
        S2C_请求录像数据结果 = 80,
        /// <summary>
        /// Connection probe that the battle screen accepts and ignores.
        /// </summary>
        S2C_掉线测试 = 81,

        /// <summary>
        /// Client-to-server requests start at 10000. New codes go after 10068 so existing ones keep
        /// their values.
        /// </summary>
        C2S_使用卡牌 = 10000,
        C2S_结束部署 = 10001,
        C2S_进入房间 = 10002,
        C2S_取消部署 = 10003,
        C2S_申请烧卡 = 10004,

        C2S_账号注册 = 10005,
        C2S_账号登录 = 10006,
        C2S_重连握手 = 10007,
        C2S_查询玩家数据 = 10008,
        C2S_创建角色 = 10009,

        C2S_心跳检测消息响应 = 10010,
        C2S_查询公告信息 = 10011,
        C2S_查询登录信息 = 10012,
        C2S_去掉战役红点 = 10013,

        C2S_玩家历程推进 = 10014,

        C2S_新建套牌     = 10015,
        C2S_复制套牌 = 10016,
        C2S_修改套牌名   = 10017,
        C2S_保存当前套牌 = 10018,
        C2S_删除当前套牌 = 10019,
        C2S_查看新卡牌 = 10020,

        C2S_进入卡包购买 = 10021,
        C2S_购买卡包 = 10022,

        C2S_进入黑市商店 = 10023,
        C2S_查询刷新钻石 = 10024,
        C2S_刷新黑市商店 = 10025,
        C2S_购买单卡 = 10026,

        C2S_购买活力 = 10027,
        C2S_购买战役 = 10028,

        C2S_请求商品列表信息 = 10029,
        C2S_购买商品 = 10030,
        C2S_请求订单发货 = 10031,
        /// <summary>
        /// The iOS order delivery uses its own code and has no separate reply.
        /// </summary>
        C2S_IOS请求订单发货 = 10032,
        C2S_查询购买商品订单结果 = 10033,

        C2S_临时解锁卡包 = 10034,
        C2S_临时加钱 = 10035,
        C2S_临时添加所有卡 = 10036,

        C2S_查询玩家信息 = 10037,
        C2S_查询用户信息 = 10038,
        C2S_修改玩家信息 = 10039,
        C2S_修改用户信息 = 10040,
        C2S_查询服务器设定 = 10041,
        C2S_修改服务器设定 = 10042,
        C2S_获取日志信息 = 10043,
        C2S_显示在线情况 = 10044,

        C2S_添加GM账号 = 10045,
        C2S_查询GM账号 = 10046,

        C2S_查询排行榜 = 10047,
        C2S_查询PVP排行榜 = 10048,

        C2S_领取任务奖励 = 10049,

        C2S_匹配对手 = 10050,
        C2S_放弃匹配对手 = 10051,

        C2S_战前准备就绪 = 10052,

        C2S_请求挑战关卡 = 10053,

        C2S_断线重回战斗 = 10054,

        C2S_注销玩家 = 10055,

        C2S_查询PVP开放时间 = 10056,

        C2S_请求所有赛事数据 = 10057,
        C2S_赛事匹配对手 = 10058,
        C2S_赛事放弃匹配对手 = 10059,
        C2S_查询玩家赛事奖励 = 10060,
        C2S_查询赛事前三名奖励 = 10061,
        C2S_领取玩家赛事奖励 = 10062,
        C2S_查询赛事排行榜 = 10063,


        C2S_请求进入远征星海 = 10064,
        C2S_请求挑战远征星海 = 10065,
        C2S_一键刷新远征星海 = 10066,

        C2S_请求录像列表 = 10067,
        C2S_请求录像数据 = 10068,

        /// <summary>
        /// Gives up the battle a disconnect interrupted, instead of resuming it with 10054.
        /// </summary>
        C2S_放弃战斗 = 10069,
        /// <summary>
        /// Tells the current server that the client is leaving for the server a match reply named.
        /// </summary>
        C2S_切换服务器成功 = 10070,

        /// <summary>
        /// Game-server-to-match-server traffic starts at 20000. The bare G2M value marks the start
        /// of the range.
        /// </summary>
        G2M = 20000,
        G2M_服务器注册 = 20001,

        G2M_匹配对手 = 20002,
        G2M_放弃匹配对手 = 20003,

        G2M_赛事匹配对手 = 20004,
        G2M_赛事放弃匹配对手 = 20005,

        G2M_账号登录 = 20006,

        G2M_更新排行榜 = 20007,
        G2M_更新录像 = 20008,
        

        /// <summary>
        /// Match-server-to-game-server traffic starts at 30000 and mirrors the G2M range.
        /// </summary>
        M2G = 30000,
        M2G_服务器注册结果 = 30001,

        M2G_匹配对手结果 = 30002,

        M2G_赛事匹配对手结果 = 30003,

        M2G_广播PVP排行榜 = 30004,

        M2G_发布赛事结果 = 30005,

        M2G_广播加载录像信息 = 30006,

        M2G_账号登录 = 30007,

        M2G_查询录像结果 = 30008,

        /// <summary>
        /// GM tool traffic starts at 50000, which still fits under the ushort limit of 65535.
        /// </summary>
        GM = 50000,
        GM_账号登录 = 50001,
        GM_账号登录结果 = 50002,
    }
}
