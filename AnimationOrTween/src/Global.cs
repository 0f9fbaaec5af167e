/*
 * Process-wide static state: the selected language, file names and asset paths, shop, rank, task
 * and deck configuration tables, the current account, and a few purchase limits. The other classes
 * are plain data shapes for that configuration, with public fields and no logic. Global.Account
 * prefixes the PlayerPrefs keys PaySystem uses for pending orders, so it must be set before an
 * order is saved, checked or cleared.
 */
using ixlabex;
using System.Collections.Generic;
using UnityEngine;

public class Global
{
    public static LanguageEnum Language = LanguageEnum.Language_EN;

    public static string LanguageFileName;

    public static string ResourceConfFileName;

    public static string AssetServerPath;

    public static string AssetLocalPath;

    public static CardPackConfig[] ShopPackInfo;

    /// <summary>
    /// Unlike the other tables, this one starts as an empty instance, so its dictionaries stay null
    /// until it is filled.
    /// </summary>
    public static BuyCardsConfig ShopBuyCardInfo = new BuyCardsConfig();

    public static RankListConfig[] RankConfigInfo;

    public static TaskConfig[] TaskConfigInfo;

    public static DeckConfig deckConfig;

    /// <summary>
    /// If this is still null, string concatenation gives keys like "_OrderID", so every account
    /// would share the same order slot.
    /// </summary>
    public static string Account;



    /// <summary>
    /// Maps an int key to a list of strings; it starts empty.
    /// </summary>
    public static Dictionary<int, List<string>> 敏感字库 = new Dictionary<int, List<string>>();

    /// <summary>
    /// These three values are defaults: 10, 50 and 3.
    /// </summary>
    public static int 玩家每次可购买活力点数量 = 10;

    public static int 玩家每次购买活力点的价格 = 50;

    public static int 玩家每日可购买活力点的次数 = 3;


}

public class GlobalConfig
{
    public string languageFileName;
    public string resourceConfFileName;
    public string assetServerPath;
}

public class CardPackConfig
{
    public int packIndex;
    public string versionIndex;
    public string imageName;
    public string packName;
    public string packInfo;
    public int diamond;
    public int coin;
    public bool isInfinity;
    public bool isAlwaysShow;
    public int canBuyCount;
    public bool isNeedUnlock;
}

public class BuyCardsConfig
{
    public Dictionary<string, int> CardRarityPrice;

    public int RefreshCostDiamond;

    public Dictionary<string, int> ExchangeCrystalRate;
}

public class RankListConfig
{
    public int titleIndex;
    public string titleName;
    public string[] secondName;
    public int[] secondId;
    public string RankName;
    public string secondIcon;
}

public class TaskConfig
{
    public int TaskId;
    public 任务类型 TaskType;
    public string TaskDesc;
    public int[] TaskCount;
    public 奖励类型[] RewardType;
    public string[] IconName;
    public int[] RewardNum;
    public int IsLock;
    public 界面枚举 GotoFace;
    public int[] UnlockPackId;
    public int[] UnlockPackNum;
    public int UnlockCondition;
}

public class DeckConfig
{
    public Dictionary<string, int> AttackConfig;

    public string[] DeckTip;

    public int monsterNum;

    public int lowMonsterNum;
}
