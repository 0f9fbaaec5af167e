using UnityEngine;


/// <summary>
/// Numeric values are set explicitly, so these numbers are what gets stored or sent.
/// </summary>
public enum Gender
{
    UNKNOW=0,
    MALE=1,
    FEMALE=2

}

public enum LanguageEnum
{
    /// <summary>
    /// Values start at 1; no member maps to 0.
    /// </summary>
    Language_CN = 1,
    Language_EN = 2
}
public enum LoopStyle
{
    Once = 0,
    Loop = 1,
    PingPong = 2
}
public enum MessageBoxButtonChoice
{
    ///
    /// Show Ok Message Box
    ///
    Ok,
    ///
    /// Show OK/Cancel Message Box
    ///
    OkAndCancel
}

public enum 特效方向类型枚举
{
    无变化, 面向目标
}
/// <summary>
/// Values are explicit, so reordering members keeps their meaning.
/// </summary>
public enum 对目标特效类型
{
    直飞向目标 = 0,
    从目标飞回 = 1,
    绑定目标 = 2,
    绑定触发点 = 3
}
/// <summary>
/// Day names shown for the bits of 赛事.开放周期. Bit 0 is Sunday, as in DayOfWeek.
/// </summary>
public enum 赛事开放周期
{
    周日 = 0,
    周一 = 1,
    周二 = 2,
    周三 = 3,
    周四 = 4,
    周五 = 5,
    周六 = 6
}
