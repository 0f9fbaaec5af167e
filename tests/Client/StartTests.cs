using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The start: the Unity player stand-in loads the first scene and reaches Title.</summary>
public class StartTests
{
    [Fact]
    public void Loading_the_first_scene_reaches_Title_with_configs_language_and_data_loaded_and_shows_the_UC_login_button()
    {
        // A fresh player process: the UC SDK not yet initialised, the language file not yet read.
        UCConfig.inited = false;
        UCConfig.sid = null;
        typeof(LanguageTool).GetField("LanguageEntries", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        string persistent = Path.Combine(Path.GetTempPath(), "cardgame-start-" + Guid.NewGuid().ToString("N"));
        try
        {
            Engine.Reset();
            ClientScenes.Register(persistent);
            Engine.LoadFirstScene(ClientScenes.FirstScene);

            Assert.True(Engine.RunUntil(() => Engine.ActiveSceneName == "Title", 30, 1f / 30), "Title was not loaded");
            Program.Execute("wait 1");

            Assert.DoesNotContain(Engine.Log, l => l.StartsWith("[Exception]"));
            // Loading.Awake: the configs and the language file.
            Assert.NotEmpty(Global.ShopPackInfo);
            Assert.NotEmpty(Global.TaskConfigInfo);
            Assert.NotEmpty(Global.RankConfigInfo);
            Assert.NotEmpty(Global.ShopBuyCardInfo.CardRarityPrice);
            Assert.NotEmpty(Global.deckConfig.AttackConfig);
            Assert.False(string.IsNullOrEmpty(LanguageTool.GetLanguageEntryByKey("金币")?.CN));
            // Title.Start: the card and campaign data.
            Assert.NotEmpty(DataDB.Cards_Dic);
            Assert.Contains(PveDB.所有战役, w => w.编号 == 1);
            // After the UC init the Title screen shows the UC login button instead of the prompt.
            var title = Engine.FindComponent<Title>();
            Assert.True(title.btnUcLogin.gameObject.activeInHierarchy);
            Assert.False(title.textPrompt.gameObject.activeInHierarchy);
            Assert.Contains("btnUcLogin: button [shown]", Program.Execute("show Title"));
            // The persistent objects outlived the first scene.
            Assert.Equal(new[] { "DontDestroyOnLoad", "Title" }, Engine.LoadedScenes.OrderBy(s => s));
            Assert.NotNull(GameObject.Find("UcSystem"));
        }
        finally
        {
            Engine.Reset();
            try { Directory.Delete(persistent, true); } catch (IOException) { }
        }
    }
}
