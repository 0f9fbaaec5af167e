/*
 * Drives the player host's scenes through the text commands of Program.Execute ("wait", "set",
 * "call", "show") and checks the resulting components, loaded scenes, log and server records. Each
 * test calls StartAt to reset static client state, give the run a fresh temporary data folder and
 * load one first scene, and calls Stop in a finally block to reset the engine and delete that
 * folder. Until advances the engine in fixed 1/30 s steps until a condition holds. ClientKit
 * supplies the shared server, the GM credentials and the component lookups every test relies on.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using ixlabex;
using UnityEngine;
using Xunit;

/// <summary>
/// C4 (the GM build's login), C22 (GM tool), C23 (editor tools, scene loader, LAN lobby) and C24
/// (asset download): the scenes the player host starts with --scene, and the download chain.
/// </summary>
public class ToolsTests
{
    [Fact]
    public void The_GM_build_s_login_screen_registers_an_account_signs_in_through_UC_takes_an_existing_player_to_GameMain_and_offers_the_UC_login_again_on_return()
    {
        string account;
        // A separate ClientKit session logs in so the server holds an account with a player. Only
        // the account name outlives the kit, and it is later handed to the login screen as UC_SID.
        using (var c = new ClientKit())
        {
            c.LogIn();
            account = c.Account;
        }
        string folder = StartAt("GMLogin");
        try
        {
            // The environment variable is set before the first wait. The check right after it
            // expects the UC login button to be active.
            Environment.SetEnvironmentVariable("UC_SID", account);
            Program.Execute("wait 0.2");
            Assert.True(ClientKit.Find<GMLogin>().btnUcLogin.gameObject.activeInHierarchy);
            // Takes ten hex characters of a new Guid, so each run registers a name no earlier run
            // has used.
            string registered = "gm_" + Guid.NewGuid().ToString("N").Substring(0, 10);
            Program.Execute("call GMLogin ShowRegister");
            Program.Execute("set GMLogin inputRegisterAccount " + registered);
            Program.Execute("set GMLogin inputRegisterPassword secret1");
            Program.Execute("set GMLogin inputRegisterPassword2 secret1");
            Program.Execute("set GMLogin inputRegisterEmail gm@example.cn");
            Program.Execute("call GMLogin DoRegister");
            // Five seconds is 150 engine steps of 1/30 s. The assertion fails if no message box
            // appears in that time.
            Assert.True(Until(() => ClientKit.Find<MessageBoxWin>() != null, 5), "no answer to the registration");
            Assert.Equal("账号注册成功！", ClientKit.Find<MessageBoxWin>().message.text);
            Program.Execute("call MessageBoxWin okBtn2");
            // Closing the success box must leave the new name in the login field.
            Assert.Equal(registered, ClientKit.Find<GMLogin>().inputLoginAccount.text);
            Program.Execute("call GMLogin UcLogin");
            // Both conditions must hold within 300 steps: the Replay scene is loaded and a
            // GameMain component exists.
            Assert.True(Until(() => Engine.LoadedScenes.Contains("Replay") && ClientKit.Find<GameMain>() != null, 10), "GMLogin did not reach GameMain");
            // The extra second gives any switch to CreatePlayer time to happen, so its absence
            // below means the existing player really skipped it.
            Program.Execute("wait 1");
            Assert.DoesNotContain("CreatePlayer", Engine.LoadedScenes);
            // The client's player statics must match the server's record for the UC account, not
            // the newly registered one.
            Assert.Equal(ClientKit.Server.FindAccount(account).Data.名称, Player.玩家数据.名称);
            Assert.Equal(ClientKit.Server.FindAccount(account).PlayerId, Player.playerID);
            // The player data came once: no second reply reached the lobby as an error.
            Assert.Null(ClientKit.Find<MessageBoxWin>());
            Assert.DoesNotContain(Engine.Log, l => l.StartsWith("[Exception]"));

            // Back on the login screen with the SDK initialised, the UC login shows at once.
            UnityEngine.SceneManagement.SceneManager.LoadScene("GMLogin");
            Program.Execute("wait 0.2");
            Assert.True(ClientKit.Find<GMLogin>().btnUcLogin.gameObject.activeInHierarchy);
        }
        finally { Stop(folder); }
    }

    [Fact]
    public void The_GM_tool_logs_in_on_the_GM_port_only_with_the_GM_account_the_server_names()
    {
        string folder = StartAt("GM");
        // The GM port global is saved and pointed at the kit server's GM port. The finally block
        // restores it so later tests see the old value.
        int gmPort = ixlabex.Global.GM管理端口;
        ixlabex.Global.GM管理端口 = ClientKit.Server.GmPort;
        try
        {
            Program.Execute("wait 0.2");
            // The reference is taken once and read after later commands, so the checks below
            // depend on the same GMControl instance staying in the scene.
            var gm = ClientKit.Find<GMControl>();
            Program.Execute("set GMControl IpText 127.0.0.1");
            Program.Execute("set GMControl GmUserName " + ClientKit.GmAccount);

            // The wrong password goes first. The reply must be the enum name as text, and the
            // login button must stay shown while the main face stays hidden.
            Program.Execute("set GMControl GmPassWord wrong-pass");
            Program.Execute("call GMControl LoginBtn");
            Assert.True(Until(() => ClientKit.Find<MessageBoxWin>() != null, 5), "no answer to a wrong password");
            Assert.Equal(GM账号登录结果.密码错误.ToString(), ClientKit.Find<MessageBoxWin>().message.text);
            Assert.True(gm.LoginBtn.gameObject.activeSelf);
            Assert.False(gm.MainFace.activeSelf);
            // Closes the box so the next login is judged on its own result.
            Program.Execute("call MessageBoxWin okBtn2");

            Program.Execute("set GMControl GmPassWord " + ClientKit.GmPassword);
            Program.Execute("call GMControl LoginBtn");
            Assert.True(Until(() => gm.MainFace.activeSelf, 5), "the GM login was not accepted");
            Assert.False(gm.ConnectFace.activeSelf);
            // Confirms the live socket is connected to the GM port, not to the gate port that
            // StartAt set.
            Assert.Equal(ClientKit.Server.GmPort, ((System.Net.IPEndPoint)Network.Instance.Client.baseSocket.RemoteEndPoint).Port);
            Assert.DoesNotContain(Engine.Log, l => l.StartsWith("[Exception]"));
        }
        finally
        {
            ixlabex.Global.GM管理端口 = gmPort;
            // The connection is closed before Stop so no socket outlives the test.
            Network.Instance.断开连接();
            Stop(folder);
        }
    }

    [Fact]
    public void The_editor_scene_starts_its_tools_and_its_scene_loader_brings_in_the_LAN_lobby()
    {
        string folder = StartAt("Editor");
        try
        {
            Program.Execute("wait 0.5");
            // The DontDestroyOnLoad pseudo-scene is filtered out. The rest must be exactly Editor
            // followed by Lobby.
            Assert.Equal(new[] { "Editor", "Lobby" }, Engine.LoadedScenes.Where(s => s != "DontDestroyOnLoad"));
            Assert.DoesNotContain(Engine.Log, l => l.StartsWith("[Exception]"));
            // EditBattle laid out a marker for each level of the first campaign's first map.
            var map = EditBattle.所有战役[0].地图列表[0];
            // Both name lists are sorted before comparing, so order does not matter, but every
            // level must have exactly one BattleItem with its name.
            Assert.Equal(map.关卡列表.Select(l => l.名称).OrderBy(n => n), Engine.FindComponents<BattleItem>().Select(b => b.name).OrderBy(n => n));
            // The lobby refuses an address it cannot read.
            Program.Execute("set Lobby LinkIp 300.1.1");
            Program.Execute("call Lobby Click_Join");
            // The command's text output must list the message box as shown and carry the lobby's
            // refusal text.
            Assert.Contains("MsgBox: object [shown]", Program.Execute("show Lobby"));
            Assert.Contains("IP输入不正确", Program.Execute("show Lobby"));
        }
        finally { Stop(folder); }
    }

    [Fact]
    public void The_asset_download_chain_fetches_a_changed_bundle_from_the_asset_folder_and_its_loader_finishes_on_to_Title()
    {
        // Starts at the client's usual first scene, which leads into the download chain.
        string folder = StartAt(ClientScenes.FirstScene);
        string assets = Path.Combine(Path.GetTempPath(), "cardgame-assets-" + Guid.NewGuid().ToString("N"));
        try
        {
            // The asset server's file list and one bundle not yet on this device, in a local folder
            // (the stand-in's WWW reads local files).
            Directory.CreateDirectory(assets);
            byte[] bundle = Encoding.UTF8.GetBytes("cards bundle v2");
            File.WriteAllBytes(Path.Combine(assets, "cards.unity3d"), bundle);
            // The lower-case hex MD5 of the bundle goes into the file list, so the listed hash
            // matches the bytes that will be fetched.
            string md5 = string.Concat(MD5.Create().ComputeHash(bundle).Select(b => b.ToString("x2")));
            // The list has a single entry, and its allSize and fileCount agree with that one
            // bundle.
            File.WriteAllText(Path.Combine(assets, Global.ResourceConfFileName),
                "{\"Notes\":[{\"id\":1,\"name\":\"cards.unity3d\",\"md5\":\"" + md5 + "\",\"size\":" + bundle.Length + "}],\"allSize\":" + bundle.Length + ",\"fileCount\":1}");
            // The asset path is set with a trailing separator onto the temporary folder.
            Global.AssetServerPath = assets + "/";
            // LoadFromServer.Start goes straight on to Title; the chain's objects are kept across
            // that load, as they would stay if Start ran the chain.
            foreach (var name in new[] { "Loading", "LoadFromServer", "LoadingLocallAssetToMemory" })
                UnityEngine.Object.DontDestroyOnLoad(GameObject.Find(name));
            // After a tenth of a second the active scene must already be Title.
            Program.Execute("wait 0.1");
            Assert.Equal("Title", Engine.ActiveSceneName);

            // The download is started by a direct call, because Start never runs it.
            Program.Execute("call LoadFromServer ReadResourceConfByServer");
            // The loader component disappearing is the sign that the chain has finished.
            Assert.True(Until(() => ClientKit.Find<LoadingLocallAssetToMemory>() == null, 5), "the loader did not finish");
            // The fetched file must land in the test's data folder byte for byte.
            Assert.Equal(bundle, File.ReadAllBytes(Path.Combine(folder, "cards.unity3d")));
            Assert.Contains("explain: text \"资源加载完成\"", Program.Execute("show Loading"));
            Program.Execute("wait 0.2");
            Assert.Equal("Title", Engine.ActiveSceneName);
            // Unlike the other tests, error lines also fail this one.
            Assert.DoesNotContain(Engine.Log, l => l.StartsWith("[Exception]") || l.StartsWith("[Error]"));
        }
        finally
        {
            Stop(folder);
            // A folder that cannot be deleted is left behind rather than failing the test.
            try { Directory.Delete(assets, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// Converts seconds into 30 steps per second, truncating: 5 s becomes 150 steps and 0.2 s
    /// becomes 6.
    /// </summary>
    static bool Until(Func<bool> condition, float seconds) { return Engine.RunUntil(condition, (int)(seconds * 30), 1f / 30); }

    /// <summary>
    /// Starts the player host with another first scene (as --scene does) as a fresh player
    /// process, like ClientKit, against the kit's server.
    /// </summary>
    static string StartAt(string scene)
    {
        // Points the client at the kit server's gate port.
        Network.serverPort = ClientKit.Server.GatePort;
        // Clears static state an earlier test may have left: the UC session, the database flag,
        // the message box flag and LanguageTool's private LanguageEntries table, set to null
        // through reflection.
        UCConfig.inited = false;
        UCConfig.sid = null;
        DBtools.未初始化 = true;
        MessageBox.isShow = false;
        typeof(LanguageTool).GetField("LanguageEntries", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
        // The engine is reset before the folder is registered and the first scene loads, so
        // nothing from a previous scene carries over.
        Engine.Reset();
        string folder = Path.Combine(Path.GetTempPath(), "cardgame-tools-" + Guid.NewGuid().ToString("N"));
        ClientScenes.Register(folder);
        Engine.LoadFirstScene(scene);
        // The ticker is created after the first load and marked DontDestroyOnLoad, so it survives
        // the scene changes a test makes.
        var ticker = new GameObject("ServerTicker");
        ticker.AddComponent<ServerTicker>();
        UnityEngine.Object.DontDestroyOnLoad(ticker);
        return folder;
    }

    static void Stop(string folder)
    {
        // The engine is reset before the folder is deleted, so no scene object still works in it.
        Engine.Reset();
        try { Directory.Delete(folder, true); } catch (IOException) { }
    }
}
