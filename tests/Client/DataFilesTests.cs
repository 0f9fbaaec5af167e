/*
 * Checks that the shipped data files load through the client's own loaders and that they agree
 * with each other. FreshEngine resets the engine and gives each test a new persistent folder. The
 * first test builds a Loading scene object and then reads the shop, deck, rank and task configs,
 * the sensitive-word check and language lookups from Global and the tools. The second loads DataDB
 * and PveDB, then walks every card, buff, event and level to confirm that each id or name it names
 * resolves through DBtools. Both tests depend on process-wide static state, which is why they
 * reset it before loading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The shipped data files (AnimationOrTween/Resources and /StreamingAssets) read through the
/// client's own loaders, and everything a card, buff, effect or level names resolves.
/// </summary>
public class DataFilesTests
{
    static void FreshEngine()
    {
        Engine.Reset();
        Engine.ResourcesPath = null;
        Engine.StreamingAssetsPath = null;
        // Clears the resource and streaming paths that other tests may have set, and gives each
        // call its own GUID-named persistent folder, created at once, so no file an earlier test
        // wrote is read back.
        Engine.PersistentDataPath = Path.Combine(Path.GetTempPath(), "DataFilesTests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Engine.PersistentDataPath);
    }

    [Fact]
    public void Loading_reads_the_configs_the_sensitive_words_and_the_language_file()
    {
        FreshEngine();
        // LanguageTool keeps its table for the process and a second load would add duplicate keys.
        typeof(LanguageTool).GetField("LanguageEntries", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // Cleared so that the NotNull check below proves this run set the instance, not an earlier
        // test.
        Loading.Instance = null;

        Engine.CreateSceneObject("Loading", typeof(Loading));

        Assert.NotNull(Loading.Instance);   // set only after InitConfig ran through
        Assert.Equal("Language.bytes", Global.LanguageFileName);
        Assert.Equal(Application.streamingAssetsPath, Global.AssetLocalPath);
        // Each pack entry's packIndex must equal its array position, for example
        // ShopPackInfo[2].packIndex == 2.
        for (int i = 0; i < Global.ShopPackInfo.Length; i++) Assert.Equal(i, Global.ShopPackInfo[i].packIndex);
        // Every rarity value must have a price, a crystal exchange rate and an attack config, each
        // keyed by the value's ToString name.
        foreach (卡牌稀有度 r in Enum.GetValues(typeof(卡牌稀有度)))
        {
            Assert.True(Global.ShopBuyCardInfo.CardRarityPrice.ContainsKey(r.ToString()), r.ToString());
            Assert.True(Global.ShopBuyCardInfo.ExchangeCrystalRate.ContainsKey(r.ToString()), r.ToString());
            Assert.True(Global.deckConfig.AttackConfig.ContainsKey(r.ToString()), r.ToString());
        }
        Assert.Equal(4, Global.deckConfig.DeckTip.Length);
        Assert.NotEmpty(Global.RankConfigInfo);
        Assert.NotEmpty(Global.TaskConfigInfo);
        // For every task, each per-step array must be at least as long as TaskCount, so indexing
        // by step stays in range; the failure message names the task.
        foreach (var t in Global.TaskConfigInfo)
            foreach (var n in new[] { t.RewardType.Length, t.IconName.Length, t.RewardNum.Length, t.UnlockPackId.Length, t.UnlockPackNum.Length })
                Assert.True(n >= t.TaskCount.Length, "task " + t.TaskId);

        // One name without a listed word and one with a listed word.
        Assert.False(UITool.检测是否含有敏感字符("玩家一"));
        Assert.True(UITool.检测是否含有敏感字符("我是管理员"));

        // Global.Language is static and other tests read it, so it is saved here and restored in
        // finally.
        var language = Global.Language;
        try
        {
            Global.Language = LanguageEnum.Language_CN;
            // The same keys are looked up under both languages; a prefixed key such as 异能提示_冰封
            // resolves to its short text.
            Assert.Equal("金币", LanguageTool.GetTextByKey("金币"));
            Assert.Equal("冰封", LanguageTool.GetTextByKey("异能提示_冰封"));
            Global.Language = LanguageEnum.Language_EN;
            Assert.Equal("Gold", LanguageTool.GetTextByKey("金币"));
            Assert.Equal("Freeze", LanguageTool.GetTextByKey("异能提示_冰封"));
        }
        finally { Global.Language = language; }
    }

    [Fact]
    public void Cards_buffs_effects_and_campaigns_load_and_every_name_resolves()
    {
        FreshEngine();
        DBtools.未初始化 = true;   // rules tests may have pointed DBtools at their own tables
        // DataDB is initialised before its configuration is read; PveDB.Load reports success as a
        // bool.
        DataDB.初始化();
        DataDB.读取配置();
        Assert.True(PveDB.Load());

        Assert.True(DataDB.Cards_Dic.Count >= 30);
        Assert.NotEmpty(DataDB.Buffs_Dic);
        Assert.NotEmpty(DataDB.Events_Dic);
        // Every card id in the fixed starter deck must resolve.
        foreach (int id in new ixlabex.固定套牌().玩家套牌配置) Assert.NotNull(DBtools.GetCardMod(id));

        // Checks that every non-empty effect slot of a binding names an event whose 名称 equals the
        // slot text exactly; a null binding is skipped.
        void Names(绑定触发效果 t)
        {
            if (t == null) return;
            foreach (var n in new[] { t.效应_自身l, t.效应_自身2, t.效应_其他友军, t.效应_上下两格, t.效应_横排友军, t.效应_竖排友军,
                t.效应_十字友军, t.效应_四周8格友军, t.效应_敌军, t.效应_对面横排敌军, t.效应_全场 })
                if (!string.IsNullOrEmpty(n)) Assert.Equal(n, DBtools.GetEventMod(n).名称);
        }
        foreach (var card in DataDB.Cards_Dic.Values)
        {
            Assert.NotNull(card.描述);
            // A unit card must be a dCard_Unit with data and resolvable bound effects, and a
            // positive 自带BUFF must name an existing buff. Any other card must be a dCard_Other
            // whose 效应1 resolves, and whose 效应2 resolves only when it is set.
            if (card.类型 == 卡牌类型.单位)
            {
                var unit = Assert.IsType<dCard_Unit>(card);
                Assert.NotNull(unit.数据);
                Names(unit.绑定触发效应);
                if (unit.自带BUFF > 0) Assert.NotNull(DBtools.GetBuffMod(unit.自带BUFF));
            }
            else
            {
                var spell = Assert.IsType<dCard_Other>(card);
                Assert.NotNull(DBtools.GetEventMod(spell.效应1));
                if (!string.IsNullOrEmpty(spell.效应2)) Assert.NotNull(DBtools.GetEventMod(spell.效应2));
            }
        }
        foreach (var buff in DataDB.Buffs_Dic.Values)
        {
            Assert.NotNull(buff.数据);
            Names(buff.添加触发效应);
        }
        foreach (var e in DataDB.Events_Dic.Values)
        {
            // Both branches of every event must exist, and a matching branch of type 加BUFF must
            // point its 参数 at a real buff.
            Assert.NotNull(e.符合条件效应);
            Assert.NotNull(e.不符条件效应);
            if (e.符合条件效应.效果 == 效应类型.加BUFF) Assert.NotNull(DBtools.GetBuffMod(e.符合条件效应.参数));
        }

        var war = PveDB.获取战役(1);
        Assert.NotNull(war.获取关卡(1));
        Assert.True(war.总关卡数 >= 2);
        // Flattens campaigns to maps to levels. Every level deals exactly 30 enemy cards that all
        // exist. Opening units are optional, with null treated as an empty list, and each must be
        // a unit placed on the 0..2 by 0..2 grid.
        foreach (var level in PveDB.所有战役.SelectMany(w => w.地图列表).SelectMany(m => m.关卡列表))
        {
            Assert.Equal(30, level.出场敌方卡牌编号.Count);
            foreach (int id in level.出场敌方卡牌编号) Assert.NotNull(DBtools.GetCardMod(id));
            foreach (var u in level.开场敌方单位 ?? new List<ixlabex.战场初始单位>())
            {
                Assert.NotNull(Assert.IsType<dCard_Unit>(DBtools.GetCardMod(u.ID)).数据);
                Assert.InRange(u.X, 0, 2);
                Assert.InRange(u.Y, 0, 2);
            }
        }
    }
}
