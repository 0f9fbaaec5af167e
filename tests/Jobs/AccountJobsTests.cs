/*
 * Drives the client's account flows end to end through ClientKit. Each test opens a kit (disposed
 * by using), sends text commands ("set", "call", "show") to scene components, waits with Until or
 * Wait, and compares the client's state with the server's account record. Box returns the open
 * message box's text, or null when none is open. Press waits a moment, clicks one of the box's
 * buttons, then waits again. A test that changes shared server state, such as the compensation
 * list, undoes the change in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ixlabex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// C3 register, C4 log in, C5 create a character, C6 lobby, C18 settings, C20 bulletin and
/// compensation, C21 analytics and channel calls.
/// </summary>
public class AccountJobsTests
{
    [Fact]
    public void Registering_through_Title_s_form_refuses_a_too_short_account_then_registers_and_a_second_time_the_account_is_taken()
    {
        using (var c = new ClientKit())
        {
            // The random 10-hex-digit suffix makes the account new on every run; the full account
            // is 14 characters long.
            string account = "reg_" + Guid.NewGuid().ToString("N").Substring(0, 10);
            c.Do("call Title ShowRegister");
            c.Do("set Title inputRegisterAccount ab");
            c.Do("set Title inputRegisterPassword secret1");
            c.Do("set Title inputRegisterPassword2 secret1");
            c.Do("set Title inputRegisterEmail player@example.cn");
            c.Do("call Title DoRegister");
            // The two-letter account is refused by the client itself, so the box is already up and
            // no Until is needed, unlike the server replies that follow.
            Assert.Equal("账号只能为3-16个英文字符和数字及下划线的组合", Box());
            Press(c, "okBtn2");

            // Only the account changes. This reply comes from the server, so the test waits up to
            // 5 seconds for a box.
            c.Do("set Title inputRegisterAccount " + account);
            c.Do("call Title DoRegister");
            Assert.True(c.Until(() => Box() != null, 5), "no answer to the registration");
            Assert.Equal("账号注册成功！", Box());
            Press(c, "okBtn2");
            // After a successful registration the form switches to login with the new account
            // filled in.
            var title = ClientKit.Find<Title>();
            Assert.True(title.goLogin.activeSelf);
            Assert.False(title.goRegister.activeSelf);
            Assert.Equal(account, title.inputLoginAccount.text);

            // The form still holds the same account, so a second submission must be refused as
            // taken.
            c.Do("call Title ShowRegister");
            c.Do("call Title DoRegister");
            Assert.True(c.Until(() => Box() != null, 5));
            Assert.Equal("账号已被占用！", Box());
            Press(c, "okBtn2");
        }
    }

    [Fact]
    public void Logging_in_through_UC_takes_a_new_account_to_CreatePlayer_and_on_the_next_login_straight_to_GameMain_with_its_record()
    {
        using (var c = new ClientKit())
        {
            // A brand-new account has no server record yet, which is why the client must send it
            // to CreatePlayer.
            c.Do("call Title UcLogin");
            Assert.True(c.Until(() => Engine.LoadedScenes.Contains("CreatePlayer"), 5), "a new account did not reach CreatePlayer");
            Assert.Null(c.Record);
            c.Do("set CreatePlayer inputName 回头客");
            c.Do("call CreatePlayer 点击创建角色按钮");
            Assert.True(c.Until(() => ClientKit.Find<GameMain>() != null, 5));

            c.Do("call GameSetting QuitLogin");
            Assert.True(c.Until(() => Engine.ActiveSceneName == "Title", 5));
            var account = ClientKit.Server.FindAccount(c.Account);
            account.Data.金钱 += 1234;   // changed on the server meanwhile: the next login must bring it
            // Gives the Title scene time to start before its login is called again.
            c.Wait(0.2f);
            c.Do("call Title UcLogin");
            Assert.True(c.Until(() => ClientKit.Find<GameMain>() != null, 5), "an existing account did not reach GameMain");
            Assert.DoesNotContain("CreatePlayer", Engine.LoadedScenes);
            // The client's 玩家数据 must match the server's copy, including money changed while logged
            // out, the first deck and the rank tier count.
            Assert.Equal(account.Data.金钱, Player.玩家数据.金钱);
            Assert.Equal(account.PlayerId, Player.playerID);
            Assert.Equal("回头客", Player.玩家数据.名称);
            Assert.Equal(account.Data.套牌列表[0].Deck, Player.玩家数据.套牌列表[0].Deck);
            Assert.Equal(ClientKit.Server.RankTiers.Count, Player.段位设置.Count);
        }
    }

    [Fact]
    public void Creating_a_character_refuses_a_sensitive_word_and_trims_a_too_long_name_then_enters_the_lobby_with_the_new_record()
    {
        using (var c = new ClientKit())
        {
            c.Do("call Title UcLogin");
            Assert.True(c.Until(() => Engine.LoadedScenes.Contains("CreatePlayer"), 5));

            // This name is refused on the client side, so the box shows at once.
            c.Do("set CreatePlayer inputName 客人客服");
            c.Do("call CreatePlayer 点击创建角色按钮");
            Assert.Equal("您输入的字符中含有敏感词汇，请重新输入", Box());
            Press(c, "okBtn2");

            // Korean syllables are Korean characters too.
            c.Do("set CreatePlayer inputName 용사의길");
            // The legality check returns 0 for a name made of Korean syllables.
            Assert.Equal(0, ClientKit.Find<CreatePlayer>().检测角色名合法性());

            // Seven Han characters weigh 14 of the 12 allowed: typing loses the last one.
            c.Do("set CreatePlayer inputName 一二三四五六七");
            c.Do("call CreatePlayer 检测角色名变动");
            Assert.Equal("角色名太长", Box());
            Press(c, "okBtn2");
            // The field keeps six characters, a weight of 12 and exactly the limit.
            Assert.Contains("inputName: input \"一二三四五六\"", c.Do("show CreatePlayer"));
            // Half a second later there is still no server record: trimming the name did not
            // create the character.
            c.Wait(0.5f);
            Assert.Null(c.Record);

            c.Do("call CreatePlayer 点击创建角色按钮");
            Assert.True(c.Until(() => ClientKit.Find<GameMain>() != null, 5), "the character was not created");
            Assert.Equal("一二三四五六", c.Record.名称);
            Assert.Equal("一二三四五六", Player.玩家数据.名称);
            Assert.Equal(ClientKit.Server.FindAccount(c.Account).PlayerId, Player.playerID);
            // A new character starts with a 30-card first deck.
            Assert.Equal(30, Player.玩家数据.套牌列表[0].Deck.Count);
        }
    }

    [Fact]
    public void Back_in_the_lobby_after_the_tutorial_the_player_gets_the_login_bulletin_the_daily_reward_and_the_pushes_and_abandons_the_cut_battle()
    {
        using (var c = new ClientKit())
        {
            // LogIn leaves the account in the tutorial battle, so the server holds a Room for it.
            c.LogIn();
            var account = ClientKit.Server.FindAccount(c.Account);
            Assert.NotNull(account.Room);
            // Marks the tutorial as finished on the server and notes the coins before the daily
            // reward arrives.
            account.Data.玩家历程 = (int)UITool.Xinshou_Type.流程结束;
            int coins = account.Data.金钱;

            // Log out during the tutorial battle, then in again: the server still holds the battle.
            c.Do("call GameSetting QuitLogin");
            Assert.True(c.Until(() => Engine.ActiveSceneName == "Title", 5));
            c.Wait(0.2f);
            c.Do("call Title UcLogin");
            // Up to 10 seconds for the offer to return to the held battle.
            Assert.True(c.Until(() => Box() != null, 10), "no offer to return to the battle");
            Assert.Equal(LanguageTool.GetTextByKey("重返战斗提示"), Box());

            var main = ClientKit.Find<GameMain>();
            Assert.True(c.Until(() => main.goBonus.activeSelf && Player.玩家数据.金钱 > coins, 5), "no daily reward");
            Assert.True(main.canvasBulletin.gameObject.activeSelf);
            Assert.Equal(ClientKit.Server.LoginBulletin, main.textBulletinContent.text);
            Assert.Equal("x" + ClientKit.Server.DailyLoginCoins, main.textBonusCount.text);
            // For example, 500 coins with DailyLoginCoins of 100 must show 600.
            Assert.Equal(coins + ClientKit.Server.DailyLoginCoins, Player.玩家数据.金钱);

            // Cancel in the return-to-battle box makes the server drop the battle, which clears
            // account.Room.
            Press(c, "cancelBtn");
            Assert.True(c.Until(() => account.Room == null, 5), "the battle was not abandoned");

            // Stamina comes back on the server (21) and a tournament record is pushed (23).
            c.Wait(ixlabex.Global.玩家活力恢复时间间隔 + 1);
            // After one recovery interval plus a second, at least one stamina update has reached
            // the client, so its value matches the server's.
            Assert.Equal(account.Data.活力, Player.玩家数据.活力);
            Assert.True(Player.体力恢复剩余时间 > 0);
            // The server pushes a record directly over the account's Link, and the client keeps it
            // in 所有赛事记录.
            account.Link.SendMsg(MsgType.S2C_推送玩家赛事记录, new List<玩家赛事记录> { new 玩家赛事记录 { 赛事ID = 1, 获胜场次 = 2 } });
            c.Wait(0.2f);
            Assert.Equal(2, Player.所有赛事记录.Single().获胜场次);
        }
    }

    [Fact]
    public void Settings_change_volume_and_mute_and_log_out_to_Title_which_offers_the_UC_login_again()
    {
        using (var c = new ClientKit())
        {
            c.LogIn();
            // The slider and the toggle call these methods when they change.
            c.Do("set GameSetting volumeSlider 0.3");
            c.Do("call GameSetting volumeSliderChange");
            // The read defaults make a missing key fail: a "volume" read of 1 would not equal 0.3,
            // and a "mute" read of 0 would not equal 1.
            Assert.Equal(0.3f, AudioListener.volume);
            Assert.Equal(0.3f, PlayerPrefs.GetFloat("volume", 1));
            c.Do("set GameSetting volumeToggle false");
            c.Do("call GameSetting volunmeToggleChange");
            Assert.False(AudioTool.Instance.audioListener.enabled);
            Assert.Equal(1, PlayerPrefs.GetInt("mute", 0));

            // QuitLoginOnClick only asks; okBtn confirms and returns to Title.
            c.Do("call GameSetting QuitLoginOnClick");
            Assert.Equal("即将退出游戏，返回登录页面", Box());
            Press(c, "okBtn");
            Assert.True(c.Until(() => Engine.ActiveSceneName == "Title", 5));
            c.Wait(0.2f);
            var title = ClientKit.Find<Title>();
            Assert.True(title.btnUcLogin.gameObject.activeInHierarchy);
            Assert.False(title.textPrompt.gameObject.activeInHierarchy);
        }
    }

    [Fact]
    public void The_lobby_shows_the_server_bulletin_and_each_compensation_in_turn_and_Title_stores_GuideFinish_as_an_int()
    {
        // A card compensation is added to the server before the client starts and removed in
        // finally, so other tests never see it.
        var card = new 补偿消息("卡牌补偿", 0, 0, 1) { 补偿编号 = 2 };
        ClientKit.Server.Compensations.Add(card);
        try
        {
            string account = Global.Account;   // the key prefix Title.Start reads and writes with
            using (var c = new ClientKit())
            {
                // The default of -1 tells a missing key apart from a stored 0, so this proves
                // Title wrote GuideFinish as the int 0.
                Assert.Equal(0, PlayerPrefs.GetInt(account + "GuideFinish", -1));
                c.LogIn();
                var broadcast = ClientKit.Find<BroadcastSys>();
                Assert.True(broadcast.broadObj.activeSelf);
                Assert.Equal(ClientKit.Server.Bulletin, broadcast.BroadTweenPos.GetComponent<Text>().text);
                Assert.True(broadcast.AwardObj.activeSelf);
                // Awards are shown one at a time: the money award first, then the card award once
                // confirm is pressed.
                Assert.Equal("获得金钱 X100", broadcast.AwardText.text);
                c.Do("call BroadcastSys confirmBtn");
                Assert.Equal("获得" + DBtools.GetCardMod(1).Name + " X 1", broadcast.AwardText.text);
                Assert.Equal(c.Record.金钱, Player.玩家数据.金钱);
            }
        }
        finally { ClientKit.Server.Compensations.Remove(card); }
    }

    [Fact]
    public void The_client_reports_its_start_account_and_role_to_the_analytics_and_UC_stand_ins()
    {
        using (var c = new ClientKit())
        {
            c.LogIn();
            ulong id = ClientKit.Server.FindAccount(c.Account).PlayerId;
            // Logged searches the client log. The start line carries the app id and channel name,
            // the role report carries the player id and name as JSON.
            Assert.True(c.Logged("[TalkingData] OnStart " + Define.TalkingDataAppID + " " + Define.channelName));
            Assert.True(c.Logged("[TalkingData] SetAccount player" + id));
            Assert.True(c.Logged("[TalkingData] SetLevel player" + id + " 1"));
            Assert.True(c.Logged("[UC] submitExtendData loginGameRole {\"roleId\":\"" + id + "\",\"roleName\":\"" + c.Record.名称 + "\""));
        }
    }

    /// <summary>Presses a button of the message box once it is up (its Start wires the close); it is gone a frame later.</summary>
    static void Press(ClientKit c, string button)
    {
        c.Wait(0.1f);
        c.Do("call MessageBoxWin " + button);
        c.Wait(0.1f);
    }

    /// <summary>
    /// Returns null when no message box is open.
    /// </summary>
    static string Box()
    {
        var box = ClientKit.Find<MessageBoxWin>();
        return box == null ? null : box.message.text;
    }
}
