/*
 * Static helpers shared by the UI: card data wrapping, tween restart, tutorial step tracking,
 * sensitive-word checks, and time and rank-frame formatting. 玩家历程 holds the current Xinshou_Type
 * step. 玩家历程推进 advances it by one and informs the server only when the caller's step equals the
 * current one, so repeated calls for the same step send a single message.
 */
using UnityEngine;
using ixlabex;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class UITool
{
    public const string 种族图标前缀 = "btn_race_img";
    public const string 种族背景长条 = "dm_btn_race";

    /// <summary> 新手引导步骤，即玩家历程的取值 </summary>
    public enum Xinshou_Type
    {
        起始 = 0, 关卡挑战 = 1, 首次战斗开始 = 2, 首次战斗结束 = 3, 主界面教程 = 4, 卡牌系统教程 = 5, 商店教程 = 6, 扩展包已领取 = 7,
        锻造界面教程 = 8, 拆解界面教程 = 9, 卡牌界面教程 = 10, 替换卡牌教程 = 11, 替换卡牌提示 = 12, 打开圣物界面教程 = 13, 更换圣物教程 = 14,
        更换圣物提示 = 15, 覆盖圣物界面教程 = 16, 转圣物等到0 = 17, 重新挑战池游 = 18, 流程结束 = 19
    }

    /// <summary> 玩家进度 </summary>
    public static int 玩家历程 = 0;

    /// <summary> 解锁开关 </summary>
    public static bool isUnlockPack = false;

    /// <summary> 是否重置玩家历程 </summary>
    public static bool isReset = false;

    public static bool 重返教程 = false;


    /// <summary>
    /// 获取卡片信息
    /// </summary>
    /// <param name="card"></param>
    /// <returns></returns>
    public static CardInfo GetCardInfo(dCard card)
    {
        if (card == null) return null;
        CardInfo info = new CardInfo();

        info.dCardInfo = card;
        // Only unit cards get attack and life copied; other types keep both at their defaults. A
        // unit card must be a dCard_Unit, or the cast yields null and the read throws.
        if (info.dCardInfo.类型 == 卡牌类型.单位)
        {
            info.攻击 = (card as dCard_Unit).攻击;
            info.生命 = (card as dCard_Unit).生命;
            info.dCardInfo.类型 = 卡牌类型.单位;
        }
        return info;
    }

    public static void PlayTween(UITweener scale)
    {
        // Reset comes before enabling so the tween always plays from its start, even if it was
        // mid-run or had finished.
        scale.ResetToBeginning();
        scale.gameObject.SetActive(true);
        scale.enabled = true;
        scale.PlayForward();
    }
    


    public static float deltaTime = 0.5f;

    public static void 玩家历程推进(int value)
    {       
        isReset = false;
        // For example, 玩家历程 4 with value 4 moves to 5 and sends 5. A value of 3 or 5 changes
        // nothing except clearing isReset.
        if (玩家历程 == value)
        {
            玩家历程 = 玩家历程 + 1;
            消息_查看新套牌 msg = new 消息_查看新套牌(玩家历程);
            Network.Instance.Client.SendMsg(MsgType.C2S_玩家历程推进, msg);
        }
    }

    /// <summary>
    /// Dictionary keys are looked up with the upper-cased character. Every position is tried as a
    /// start, and words must match the original text exactly. Empty text returns false.
    /// </summary>
    public static bool 检测是否含有敏感字符(string info)
    {
        string tempInfo = info.ToUpper();
        for (int i = 0; i < tempInfo.Length; i++)
        {
            char str = tempInfo[i];
            int start = i;
            if (Global.敏感字库.ContainsKey(str))
            {
                List<string> listString = Global.敏感字库[str];

                foreach (string item in listString)
                {
                    // For example, a list entry of length 3 starting at index 8 of a 10-character
                    // text is skipped, since 8+3 > 10.
                    if (start + item.Length <= info.Length)
                    {
                        string tempStr = info.Substring(start, item.Length);
                        if (tempStr == item)
                            return true;
                    }
                }
            }


        }
        return false;
    }

    public static string dateTime(int second)
    {
        // Only the time of day is kept, so values of a day or more wrap around. For example, 3661
        // gives 01:01:01 and 90000 gives 01:00:00.
        return new System.DateTime(1970, 1, 1, 0, 0, 0)
            .AddSeconds(second)
            .ToString("HH:mm:ss");
    }


    public static string 添加换行符(string text)
    {
        // Regex.Unescape turns escape sequences such as \n in stored text into real characters.
        return Regex.Unescape(text);
    }
    /// <summary>
    /// 根据段位获取段位框
    /// </summary>
    /// <param name="grade"></param>
    /// <returns></returns>
    public static Sprite 获取段位框(int grade)
    {
        Sprite a = null;
        // Grades below 4 use rank1, 4 to 6 use rank2, and 7 or more use the unnumbered frame. For
        // example, grade 5 picks pvp_img_rank2.
        if (grade<4)
        {
            a = CustomResources.GetSpriteByName("pvp_img_rank1");
        }
        else if (grade<7)
        {
            a = CustomResources.GetSpriteByName("pvp_img_rank2");
        }
        else
        {
            a = CustomResources.GetSpriteByName("pvp_img_rank");
        }
        return a ;
    }



}
