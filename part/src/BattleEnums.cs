/// <summary>
/// Phase of a battle room, run by BattleState.经过时间 and sent in 战场状态.阶段. The client's
/// screen adds its own phases after 房间关闭阶段; 经过时间 leaves them alone.
/// </summary>
public enum 游戏阶段
{
    等待玩家加入阶段,
    战斗开始阶段,
    回合开始阶段,
    部署阶段,
    己方结束部署等待对手阶段,
    对垒开始阶段,
    对垒动画阶段,
    对垒结束阶段,
    战斗结束阶段,
    房间关闭阶段,
    流程控制中,
    主菜单,
    战斗阶段,
    目标选择,
    监狱效果,
}

/// <summary>
/// When an EventMod fires. 触发效应容器 adds one list per value, so no two members may share
/// a value.
/// </summary>
public enum 单位异能触发时机
{
    法术_登场阶段,
    单位_登场阶段,
    法术_回合结束,
    单位_回合结束,
    单位_攻击前,
    单位_攻击后,
    单位_死亡,
    单位_其他单位死亡,
    单位_其他友军死亡,
    单位_其他敌军死亡,
    单位_获得传承时,
}

/// <summary>
/// Attack animation of an effect. The names are the Animator trigger names; 无 plays none.
/// </summary>
public enum 攻击动作枚举
{
    无,
    普攻,
    HighA,
}

/// <summary>
/// Cell state, tested as flags: a cell passes a filter when (state | filter) == filter. 正常 is 0,
/// so it passes every filter; 空 lets every state pass.
/// </summary>
public enum 格子状态枚举
{
    正常 = 0,
    冰封 = 1,
    空 = 3,
}

/// <summary>
/// Where an effect's visual is played.
/// </summary>
public enum 特效播放方式枚举
{
    每个目标格播放一次,
    全场中心播放,
    目标所在拳头中心播放,
    目标所在横列中心播放,
    目标所在竖排每格播放,
    每个影响格播放一次,
}

/// <summary>
/// Condition of an EventMod. 1000-1099 and 1100-1199 are race codes (1000 + 种族枚举) read as
/// numbers, so no member may take a value in that range.
/// </summary>
public enum 效应条件
{
    无,
    一半概率,
    概率三分之一,
    概率四分之一,
    本轮受到过伤害,
    本轮造成过伤害,
    本轮造成过单位伤害,
    本轮造成过国王伤害,
    友方有生物,
    该格外有其他友方生物,
    该格有生物,
    该格为冰封,
    全场被冰封,
    该格为上列,
    该格为下列,
    该格为中列,
    该格为中排,
    该格为前排,
    该格为敌方,
    该格为后排,
    该格生物为刚进场,
    敌方横排无生物,
    敌方有生物,
    对面生物刚进场,
    本轮己方烧过卡,
    生命高于对手,
    生物多于对手,
    手牌多于对手,
    本轮敌方烧过卡,
    积尸1,
    积尸2,
    积尸3,
    积尸4,
    积尸5,
    积尸6,
    积尸7,
    积尸8,
    积尸9,
    友方生物死亡,
    该格生物有传承,
    我方有手牌,
    敌方有手牌,
    相邻格有生物,
    横排有其他友军,
    本轮使用多张生物牌,
}

/// <summary>
/// What an effect does.
/// </summary>
public enum 效应类型
{
    无,
    传承,
    伤害,
    多次伤害,
    加BUFF,
    加BUFF并冰封,
    召唤单位,
    坠落伤害,
    坠落伤害并冰冻,
    回手,
    我方国王受伤,
    对手抓牌,
    对手获得固定卡牌,
    对手随机弃牌,
    我方国王获得生命,
    抢夺单位_到场上,
    抢夺单位_到手牌,
    敌方国王受伤,
    吸取对方生命,
    吸取我方生命,
    双方玩家受伤,
    敌方国王获得生命,
    替换单位,
    治疗单位,
    消灭,
    幻像消失,
    自己抓牌,
    搜寻传说卡,
    洞察对方手牌X张,
    暴露自己手牌X张,
    自己补充手牌至X张,
    复活本轮死亡敌军,
    复活本轮死亡友军,
    转移到无敌军横排,
    获得对手手牌,
    从对手牌库抓牌,
    双方抓牌,
    自己获得固定卡牌,
    自己随机弃牌,
    复制目标_到手牌,
    复制目标_到场上,
    加攻击,
    加防御,
    加攻防,
    减攻击,
    减防御,
    减攻防,
    加临时攻击,
    减临时攻击,
    冰封,
    相邻换位,
    加护甲,
    提示对应格,
}

/// <summary>
/// Cells or units an effect reaches, seen from the trigger's cell.
/// </summary>
public enum 效应范围
{
    十字,
    所在格,
    横排,
    竖排,
    周围9格,
    上下两格,
    上方,
    下方,
    上方横排,
    下方横排,
    其他横排,
    其他竖排,
    前后两格,
    前方,
    前方竖排,
    后方,
    后方竖排,
    对面敌人,
    全场,
    对面最后敌人,
}

/// <summary>
/// Side an effect reaches. 100-119 are race codes (100 + 种族枚举) read as numbers, so no member
/// may take a value in that range.
/// </summary>
public enum 影响阵营
{
    我方,
    敌方,
    我方_除自身,
    敌方_除自身,
    我方_加自身,
    敌方_加自身,
    全场_除自身,
}

/// <summary>
/// How many of the reached cells or units an effect takes.
/// </summary>
public enum 范围使用方式
{
    全部,
    范围内随机1,
    范围内随机2,
    范围内随机3,
    范围内随机4,
    范围内随机5,
    范围内随机6,
    根据敌方生物数,
    根据我方生物数,
    根据触发者攻击力,
    根据对方手牌数,
    根据我方剩余法力值,
    根据我方手牌数,
    根据我方横排生物数,
    根据敌方横排生物数,
    根据本轮双方死亡数,
    根据本轮我方死亡数,
    根据本轮敌方死亡数,
    根据冰封格数,
}

/// <summary>
/// How an effect's value is worked out from its 参数.
/// </summary>
public enum 效果数据
{
    固定数值,
    随机数值,
    乘以对方剩余法力值,
    乘以对方手牌数,
    乘以我方剩余法力值,
    乘以我方手牌数,
    乘以我方横排生物数,
    乘以我方生物数,
    乘以攻击,
    乘以敌方横排生物数,
    乘以敌方生物数,
    乘以本轮双方死亡数,
    乘以本轮我方死亡数,
    乘以本轮敌方死亡数,
    乘以本轮受伤,
    乘以本轮对玩家伤害,
    乘以本轮消灭单位数,
    乘以本轮造成伤害,
    乘以生命,
    乘以Cost,
    乘以我方法力值上限,
    乘以冰封格数,
    乘以我方冰封格数,
    乘以低方冰封格数,
    乘以本轮施法数,
    乘以本轮敌方施法数,
    乘以目标攻击,
    乘以目标费用,
    乘以目标生命,
    加对方剩余法力值,
    加对方手牌数,
    加我方剩余法力值,
    加我方手牌数,
    加我方横排生物数,
    加我方生物数,
    加攻击,
    加敌方横排生物数,
    加敌方生物数,
    加本轮双方死亡数,
    加本轮我方死亡数,
    加本轮敌方死亡数,
    加敌方生命,
    加我方生命,
    加本轮受伤,
    加本轮对玩家伤害,
    加本轮消灭单位数,
    加本轮造成伤害,
    加生命,
    加Cost,
    加我方法力值上限,
    加冰封格数,
    加我方冰封格数,
    加敌方冰封格数,
    加本轮施法数,
    加本轮敌方施法数,
    加目标攻击,
    加目标费用,
    加目标生命,
}

/// <summary>
/// Race. Values run from 0 up, because race codes are stored and added to numbers (效应条件,
/// 影响阵营) and the client counts races from 0.
/// </summary>
public enum 种族枚举
{
    无 = 0,
    冬神使徒 = 1,
    炼狱深渊 = 2,
    天堂港 = 3,
    帝国 = 4,
    禅意谷 = 5,
    蛮石旷野 = 6,
    隐秘者 = 7,
}

/// <summary>
/// Whether a buff helps or harms its unit.
/// </summary>
public enum BUFF类型枚举
{
    有害,
    有益,
}

/// <summary>
/// Kind of a replayed operation (操作记录.类型). For 部署阶段结束 the round's seed rides in
/// 操作记录.操作玩家.
/// </summary>
public enum 玩家操作记录类型
{
    使用卡牌,
    取消使用卡牌,
    烧卡,
    部署结束,
    部署阶段结束,
    投降,
}

/// <summary>
/// Rule that changes a card's cost while it is in hand.
/// </summary>
public enum 费用修正类型
{
    正常,
    每回合减1费,
    每回合加1费,
    每结算一次法术减1费,
    减上轮我方受伤,
    减上轮我方死亡数,
    减上轮敌方受伤,
    减上轮敌方死亡数,
    减上轮生物死亡数,
    减冰封数,
    减双方手牌差,
    减双方生物数差,
    减双方血量差,
    减我方手牌数,
    减我方生物数,
    减我方血量,
    减敌方手牌数,
    减敌方生物数,
    减敌方血量,
    加冰封数,
    加双方手牌差,
    加双方生物数差,
    加双方血量差,
    加我方手牌数,
    加我方生物数,
    加我方血量,
    加敌方手牌数,
    加敌方生物数,
    加敌方血量,
    操控冬神生物减1费,
    操控冬神生物减2费,
    操控地狱生物减1费,
    操控地狱生物减2费,
    操控天港生物减1费,
    操控天港生物减2费,
    操控帝国生物减1费,
    操控帝国生物减2费,
    操控禅意生物减1费,
    操控禅意生物减2费,
    操控蛮石生物减1费,
    操控蛮石生物减2费,
    操控隐秘生物减1费,
    操控隐秘生物减2费,
}

/// <summary>
/// Rarity, 白 lowest. The names are config keys (ToString), so no two members share a value.
/// </summary>
public enum 卡牌稀有度
{
    白 = 0,
    普通 = 1,
    稀有 = 2,
    史诗 = 3,
    传说 = 4,
}

/// <summary>
/// Card type. 类型 == 单位 exactly for dCard_Unit; 生物 is the same unit type under the name the
/// effect code uses.
/// </summary>
public enum 卡牌类型
{
    单位 = 0,
    辅助 = 1,
    生物 = 单位,
}

/// <summary>
/// Side of the board a spell may target; 0 leaves the side free.
/// </summary>
public enum 区域类型
{
    我区域 = 1,
    敌区域 = 2,
}

/// <summary>
/// Whether a spell's target cell must hold a unit; 0 takes any cell.
/// </summary>
public enum 格子要求
{
    有单位 = 1,
    无单位 = 2,
}

/// <summary>
/// Reach of a spell, shown to the player before casting.
/// </summary>
public enum 影响范围
{
    全局,
    十字范围,
    横排,
    竖列,
    单体,
}
