/*
 * Runs the login screen. Start loads the game databases, restores the saved account and password,
 * registers the server replies, and starts or reuses the UC SDK, whose init event shows the UC
 * login button. Login, whether from the SDK success event or from DoLogin, and registration from
 * DoRegister share the "OnConnect" and "ConnectError" events, so each path removes the other's
 * handlers before calling 开始连接. After the login reply, the player-data reply decides the next
 * scene: character creation, the main game, or a reconnect to another server. Failures end in
 * ShowLogin.
 */
using System;
using System.IO;
using System.Net;
using Svr;
using ixlabex;
using Hotfix;
using ProtoBuf;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// 登录界面
/// </summary>
public class GMLogin : MonoBehaviour {

    public Text textVersion,textPrompt;
    public GameObject goLogin, goLoginButtons;
    public InputField inputLoginAccount, inputLoginPassword;
    public Button btnRegister;
    public Button btnUcLogin;

    public GameObject goRegister, goRegisterInputs, goRegisterButtons;
    public InputField inputRegisterAccount, inputRegisterPassword, inputRegisterPassword2, inputRegisterEmail;
    public Toggle toggleSavePassword;
    /// <summary>
    /// Counts connection errors on the login path; DoLogin switches server once the count exceeds
    /// 3, then resets it.
    /// </summary>
    private int 连接服务器尝试次数 = 0;


    /// <summary>
    /// Choices behind the server dropdown; dropdownServers.value is used directly as the index into
    /// this array.
    /// </summary>
    public string[] ServerIP = new string[] { "192.168.3.33", "192.168.3.28", "192.168.3.99" };
    public Dropdown dropdownServers;

	/// <summary>
	/// Stops with a fatal prompt if PveDB fails to load or no cards were read, before any SDK event
	/// is registered. The UC login button stays hidden until the SDK reports that init succeeded, or
	/// shows at once when the SDK was initialised before.
	/// </summary>
	void Start () {
        UITool.isReset = true;
        Network.Instance.isLogin = false;
        // Shows the three version numbers; for example 1, 2 and 3 give "Ver. Alpha 1.2.3".
        textVersion.text = string.Format("Ver. Alpha {0}.{1}.{2}",
            ixlabex.Global.游戏大版本号,
            ixlabex.Global.游戏中版本号,
            ixlabex.Global.游戏小版本号);
        // Reads the key with whatever Global.Account holds on entry. The field is reassigned from
        // the "Account" key further down.
        GameMain.iNewPlayerStep = UnityEngine.PlayerPrefs.GetInt(Global.Account + "NewPlayerStep", 0);

        if (!PveDB.Load())
        {
            textPrompt.text = "致命错误，加载失败";
            Debug.LogError("加载失败");
            return;
        }

        DataDB.初始化();
        DataDB.读取配置();

        if (DataDB.Cards_Dic.Count < 1)
        {
            textPrompt.text = "致命错误，加载失败";
            return;
        }
        // Registered only once both loads succeed; a failed load leaves the screen with none of
        // these replies handled.
        Network.注册消息(MsgType.S2C_查询玩家数据结果, 消息处理_查询角色数据结果);
        Network.注册消息(MsgType.S2C_账号登录结果, 消息处理_账号登录结果);
        Network.注册消息(MsgType.S2C_账号注册结果, 消息处理_账号注册结果);
        // The account field is refilled from the saved "Account" value, which is empty on first
        // run.
        Global.Account = UnityEngine.PlayerPrefs.GetString("Account", string.Empty);
        inputLoginAccount.text = Global.Account;

        // Any positive "SavePassword" value restores both the toggle and the stored password;
        // DoLogin writes 1 or 0.
        if (UnityEngine.PlayerPrefs.GetInt("SavePassword", 0) > 0)
        {
            toggleSavePassword.isOn = true;
            inputLoginPassword.text = UnityEngine.PlayerPrefs.GetString("Password", string.Empty);
        }
        else
        {
            toggleSavePassword.isOn = false;
        }


        // Everything except the prompt starts hidden; UcInit_Success later swaps the prompt for
        // the UC button.
        dropdownServers.gameObject.SetActive(false);
        goLoginButtons.SetActive(false);
        goRegister.SetActive(false);
        dropdownServers.gameObject.SetActive(false);
        btnUcLogin.gameObject.SetActive(false);
        textPrompt.text = "正在初始化……请稍候";
        textPrompt.gameObject.SetActive(true);
        PRITALIAEventDispatch.UnregisterEvent("UcInit_Success",UcInit_Success);
        PRITALIAEventDispatch.UnregisterEvent("UcLogin_Success", OnUcLoginSuccess);
        PRITALIAEventDispatch.UnregisterEvent("UcLogin_Failed", OnUcLoginFailed);
        // These three SDK events drive the rest of the UC flow: init shows the button, success
        // connects, and failure restores the login UI.
        PRITALIAEventDispatch.RegisterEvent("UcInit_Success", UcInit_Success);
        PRITALIAEventDispatch.RegisterEvent("UcLogin_Success", OnUcLoginSuccess);
        PRITALIAEventDispatch.RegisterEvent("UcLogin_Failed", OnUcLoginFailed);

        if (!UCConfig.inited)
        {
            UCGameSdk.initSDK(UCConfig.debugMode, UCConfig.logLevel, UCConfig.gameid, UCConfig.serverid, UCConfig.orientation, UCConfig.enablePayHistory, UCConfig.enableLogout);
        }
        else UcInit_Success(null);// 回到登录界面时SDK已初始化，直接显示登录按钮
	}

    /// <summary>
    /// Called by the SDK init event, or directly from Start; the data argument is not read.
    /// </summary>
    void UcInit_Success(object data)
    {
        btnUcLogin.gameObject.SetActive(true);
        textPrompt.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides the UC button and waits on the SDK; the answer arrives as UcLogin_Success or
    /// UcLogin_Failed, both registered in Start.
    /// </summary>
    public void UcLogin()
    {
        AudioTool.PlaySE("ButtonClick");
        HideLogin();
        textPrompt.text = "正在连接...";
        UCGameSdk.login();
    }

    void OnUcLoginFailed(object data)
    {
        ShowLogin();
    }

    /// <summary>
    /// Connecting reuses the login handlers, so OnLoginConnect sends UCConfig.sid once the
    /// connection is up.
    /// </summary>
    void OnUcLoginSuccess(object data)
    {
        textPrompt.text = "正在登录...";
        PRITALIAEventDispatch.UnregisterEvent("OnConnect", OnRegisterConnect);
        PRITALIAEventDispatch.UnregisterEvent("ConnectError", OnRegisterConnectError);
        PRITALIAEventDispatch.UnregisterEvent("OnConnect",OnLoginConnect);
        PRITALIAEventDispatch.UnregisterEvent("ConnectError", OnLoginConnectError);
        PRITALIAEventDispatch.RegisterEvent("OnConnect", OnLoginConnect);
        PRITALIAEventDispatch.RegisterEvent("ConnectError", OnLoginConnectError);
        Network.Instance.开始连接();
    }

    /// <summary>
    /// Stops delivery of the login, register and player-data replies once this screen is gone.
    /// </summary>
    void OnDestroy()
    {
        Network.注销消息(MsgType.S2C_账号登录结果);
        Network.注销消息(MsgType.S2C_账号注册结果);
        Network.注销消息(MsgType.S2C_查询玩家数据结果);
    }

    /// <summary>
    /// Saves the chosen index for later runs and points Network at that entry of ServerIP; the
    /// index must lie inside the array.
    /// </summary>
    public void OnDropdownServersValueChanged()
    {
        UnityEngine.PlayerPrefs.SetInt("ServerIndex", dropdownServers.value);
        UnityEngine.PlayerPrefs.Save();
        Network.serverIP = IPAddress.Parse(ServerIP[dropdownServers.value]);
        Debug.Log(IPAddress.Parse(ServerIP[dropdownServers.value]));
    }

    public void 消息处理_查询角色数据结果(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        消息_查询玩家数据结果 出参 = Serializer.Deserialize<消息_查询玩家数据结果>(stream);
        // Result 1 sends the player to character creation; 0 and 2 both enter the game, and 2 also
        // sets 断线前是否在战斗中.
        if (出参.结果 == 1) {
            //进入创建角色场景
            SceneManager.LoadScene("CreatePlayer");
        } else if (出参.结果 == 0 || 出参.结果 == 2) {
            // The global purchase limits and the player data are filled in before Player.初始化, and
            // the scene is loaded only after all of it is set.
            Player.断线前是否在战斗中 = 出参.结果 == 2;
            Player.playerID = 出参.玩家ID;
            Player.段位设置 = 出参.段位设置;
            Global.玩家每日可购买活力点的次数 = 出参.玩家每日可购买活力点的次数;
            Global.玩家每次可购买活力点数量 = 出参.玩家每次可购买活力点数量;
            Global.玩家每次购买活力点的价格 = 出参.玩家每次购买活力点的价格;
            Player.载入数据(出参.玩家数据);
            StatisticsSystem.SetAccount(出参.玩家ID, 1);
            Player.初始化();
            textPrompt.text = "正在进入游戏……";
            SceneManager.LoadScene("GameMain");
        } else if (出参.结果 == 6) {
            MessageBox.ShowMessage("错误", "您的认证码不正确", MessageBoxButtonChoice.Ok, null, null);
            ShowLogin();
        } else if (出参.结果 == 3) {
            // Result 3 carries another server's address in 服务器IP; Parse throws if it is not a
            // valid address, otherwise the client connects there with the handlers already
            // registered.
            Network.serverIP = IPAddress.Parse(出参.服务器IP);
            Network.Instance.开始连接();
        } else {
            MessageBox.ShowMessage("错误", "服务器系统异常", MessageBoxButtonChoice.Ok, null, null);
            ShowLogin();
        }
    }

    /// <summary>
    /// Swaps the login group for the register group; the prompt is hidden so the register buttons
    /// are the only action.
    /// </summary>
    public void ShowRegister()
    {
        goLogin.SetActive(false);
        goRegister.SetActive(true);
        goRegisterButtons.SetActive(true);
        textPrompt.gameObject.SetActive(false);
    }
    /// <summary>
    /// Recovery point after failed steps: the login group and UC button return and the prompt goes
    /// away, while goRegister is left as it is.
    /// </summary>
    public void ShowLogin()
    {
        goLogin.SetActive(true);
        btnUcLogin.gameObject.SetActive(true);
        textPrompt.gameObject.SetActive(false);
    }

    /// <summary>
    /// The opposite of ShowLogin for the UC button and the prompt; goLogin itself stays active.
    /// </summary>
    public void HideLogin()
    {
        btnUcLogin.gameObject.SetActive(false);
        textPrompt.gameObject.SetActive(true);
    }

    public void DoRegister()
    {
        // The same account rules as DoLogin, checked on the client before any connection is made.
        if (inputRegisterAccount.text.Length < 3 || inputRegisterAccount.text.Length>16)
        {
            MessageBox.ShowMessage("提示", "账号只能为3-16个英文字符和数字及下划线的组合", MessageBoxButtonChoice.Ok, null, null);
            return;
        }

        // Upper-casing maps lower-case letters into 'A' to 'Z', so one range check from '0' to 'Z'
        // admits digits and letters of either case. '@' lies inside that range and is rejected
        // first, and '_' lies above 'Z' and is skipped first. For example "ab_1" becomes "AB_1"
        // and passes, while "a-b" fails on '-'.
        foreach (char c in inputRegisterAccount.text.ToUpper())
        {
            if (c == '@')
            {
                MessageBox.ShowMessage("提示", "账号只能为3-16个英文字符和数字及下划线的组合", MessageBoxButtonChoice.Ok, null, null);
                return;
            }
            if (c == '_') continue;
            if (c < '0' || c > 'Z')
            {
                MessageBox.ShowMessage("提示", "账号只能为3-16个英文字符和数字及下划线的组合", MessageBoxButtonChoice.Ok, null, null);
                return;
            }
        }
        // Password length must be 6 to 16, counted on the typed text before any hashing.
        if (inputRegisterPassword.text.Length<6 || inputRegisterPassword.text.Length > 16)
        {
            MessageBox.ShowMessage("提示", "密码为6-16个字符", MessageBoxButtonChoice.Ok, null, null);
            return;
        }
        if (!inputRegisterPassword.text.Equals(inputRegisterPassword2.text))
        {
            MessageBox.ShowMessage("提示", "密码不一致", MessageBoxButtonChoice.Ok, null, null);
            return;
        }
        // The email check is only a length of 4 to 30 plus the presence of both '@' and '.', so
        // any five-character text holding both signs passes.
        if (inputRegisterEmail.text.Length < 4 || inputRegisterEmail.text.Length > 30)
        {
            MessageBox.ShowMessage("提示", "邮件地址长度不正确", MessageBoxButtonChoice.Ok, null, null);
            return;
        }
        if (!inputRegisterEmail.text.Contains("@") || !inputRegisterEmail.text.Contains("."))
        {
            MessageBox.ShowMessage("提示", "邮件地址格式不正确", MessageBoxButtonChoice.Ok, null, null);
            return;
        }
        // The register buttons are hidden during the attempt; OnRegisterConnectError or a failed
        // register reply brings them back.
        textPrompt.text = "正在连接...";
        textPrompt.gameObject.SetActive(true);
        goRegisterButtons.gameObject.SetActive(false);


        // The login handlers come off the shared connect events so that the connection drives
        // registration only.
        PRITALIAEventDispatch.UnregisterEvent("OnConnect", OnLoginConnect);
        PRITALIAEventDispatch.UnregisterEvent("ConnectError", OnLoginConnectError);
        PRITALIAEventDispatch.UnregisterEvent("OnConnect", OnRegisterConnect);
        PRITALIAEventDispatch.UnregisterEvent("ConnectError", OnRegisterConnectError);
        PRITALIAEventDispatch.RegisterEvent("OnConnect", OnRegisterConnect);
        PRITALIAEventDispatch.RegisterEvent("ConnectError", OnRegisterConnectError);
        Network.Instance.开始连接();
    }

    /// <summary>
    /// The password is sent as five rounds of GetMd5, as Title's registration sends it.
    /// </summary>
    void OnRegisterConnect(object ob)
    {
        textPrompt.text = "正在注册...";
        消息_账号注册 msg = new 消息_账号注册();
        msg.账号 = inputRegisterAccount.text;
        msg.密码 = inputRegisterPassword.text;
        for (int i = 0; i < 5; i++)
        {
            msg.密码 = Utils.GetMd5(msg.密码);
        }
        msg.电子邮件 = inputRegisterEmail.text;
        msg.游戏大版本号 = ixlabex.Global.游戏大版本号;
        msg.游戏中版本号 = ixlabex.Global.游戏中版本号;
        msg.游戏小版本号 = ixlabex.Global.游戏小版本号;
        Network.Instance.Client.SendMsg(MsgType.C2S_账号注册, msg);
    }

    /// <summary>
    /// Restores the register buttons so the user can try again; the counter used by DoLogin is not
    /// touched.
    /// </summary>
    void OnRegisterConnectError(object data)
    {
        textPrompt.gameObject.SetActive(false);
        goRegisterButtons.SetActive(true);
        MessageBox.ShowMessage("错误", "无法连接到服务器...", MessageBoxButtonChoice.Ok, null, null);
    }

    /// <summary>
    /// Success fills the login form with the new account; any other code shows its message, gives
    /// the register buttons back and closes the connection.
    /// </summary>
    public void 消息处理_账号注册结果(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        int 结果 = Serializer.Deserialize<int>(stream);
        if (结果 == (int)注册账号结果.成功)
        {
            goRegister.SetActive(false);
            textPrompt.gameObject.SetActive(false);
            goLogin.SetActive(true);
            // The login form receives the plain password that was typed into the register form.
            inputLoginAccount.text = inputRegisterAccount.text;
            inputLoginPassword.text = inputRegisterPassword.text;
            MessageBox.ShowMessage("提示", "账号注册成功！", MessageBoxButtonChoice.Ok, null, null);
            return;
        }
        else if (结果 == (int)注册账号结果.账号长度错误)
        {
            MessageBox.ShowMessage("错误", "账号长度不正确！", MessageBoxButtonChoice.Ok, null, null);
        }
        else if (结果 == (int)注册账号结果.账号已被占用)
        {
            MessageBox.ShowMessage("错误", "账号已被占用！", MessageBoxButtonChoice.Ok, null, null);
        }
        else if (结果 == (int)注册账号结果.账号含有非法字符)
        {
            MessageBox.ShowMessage("错误", "账号含有非法字符！", MessageBoxButtonChoice.Ok, null, null);
        }
        else if (结果 == (int)注册账号结果.密码长度错误)
        {
            MessageBox.ShowMessage("错误", "密码长度不正确！", MessageBoxButtonChoice.Ok, null, null);
        }
        else if (结果 == (int)注册账号结果.版本错误)
        {
            MessageBox.ShowMessage("错误", "您的版本已过期，请更新后再试！", MessageBoxButtonChoice.Ok, null, null);
        }
        else if (结果 == (int)注册账号结果.邮件地址格式错误)
        {
            MessageBox.ShowMessage("错误", "邮件地址格式不正确！", MessageBoxButtonChoice.Ok, null, null);
        }
        else
        {
            MessageBox.ShowMessage("错误", "服务器异常，请联系客服！", MessageBoxButtonChoice.Ok, null, null);
        }
        // Every failure branch reaches these three lines; the success branch returned above
        // without disconnecting.
        goRegisterButtons.SetActive(true);
        textPrompt.gameObject.SetActive(false);
        Network.Instance.断开连接();
    }

    public void DoLogin()
    {
        // Example: four failed connects raise the counter from 0 to 4 through OnLoginConnectError;
        // the next DoLogin sees 4 > 3, calls 切换服务器 with the current address and resets the counter
        // to 0 before validating input. Three failures are not enough to switch.
        if (连接服务器尝试次数 > 3)
        {
            Network.Instance.切换服务器(Network.serverIP.ToString());
            连接服务器尝试次数 = 0;
        }
        AudioTool.PlaySE("ButtonClick");

        if (inputLoginAccount.text.Length < 3 || inputLoginAccount.text.Length > 16)
        {
            MessageBox.ShowMessage("提示", "账号只能为3-16个英文字符和数字及下划线的组合", MessageBoxButtonChoice.Ok, null, null);
            return;
        }
        foreach (char c in inputLoginAccount.text.ToUpper())
        {
            if (c == '@')
            {
                MessageBox.ShowMessage("提示", "账号只能为3-16个英文字符和数字及下划线的组合", MessageBoxButtonChoice.Ok, null, null);
                return;
            }
            if (c == '_') continue;
            if (c < '0' || c > 'Z')
            {
                MessageBox.ShowMessage("提示", "账号只能为3-16个英文字符和数字及下划线的组合", MessageBoxButtonChoice.Ok, null, null);
                return;
            }
        }
        if (inputLoginPassword.text.Length < 6 || inputLoginPassword.text.Length > 16)
        {
            MessageBox.ShowMessage("提示", "密码为6-16个字符", MessageBoxButtonChoice.Ok, null, null);
            return;
        }
        // The toggle decides both keys: on stores the typed password, while off writes 0 and
        // removes any stored one.
        if (toggleSavePassword.isOn)
        {
            UnityEngine.PlayerPrefs.SetInt("SavePassword", 1);
            UnityEngine.PlayerPrefs.SetString("Password", inputLoginPassword.text);
        }
        else
        {
            UnityEngine.PlayerPrefs.SetInt("SavePassword", 0);
            UnityEngine.PlayerPrefs.DeleteKey("Password");
        }
        // Global.Account and the "Account" key are updated only after all checks pass.
        Global.Account = inputLoginAccount.text;
        UnityEngine.PlayerPrefs.SetString("Account", inputLoginAccount.text);
        UnityEngine.PlayerPrefs.Save();
        textPrompt.text = "正在连接...";
        HideLogin();
        PRITALIAEventDispatch.UnregisterEvent("OnConnect", OnRegisterConnect);
        PRITALIAEventDispatch.UnregisterEvent("ConnectError", OnRegisterConnectError);
        PRITALIAEventDispatch.UnregisterEvent("OnConnect", OnLoginConnect);
        PRITALIAEventDispatch.UnregisterEvent("ConnectError", OnLoginConnectError);
        PRITALIAEventDispatch.RegisterEvent("OnConnect", OnLoginConnect);
        PRITALIAEventDispatch.RegisterEvent("ConnectError", OnLoginConnectError);
        Network.Instance.开始连接();
    }

    public void OnLoginConnect(object ob)
    {
        Debug.Log("连接服务器成功，发送登录消息");
        textPrompt.text = "正在登录...";
        消息_账号登录 msg = new 消息_账号登录();
        // The account field carries the SDK session id from UCConfig.sid, not the typed account.
        // The version triple lets the server answer 版本错误.
        msg.账号 = UCConfig.sid;
        msg.渠道 = ixlabex.渠道列表.UC;
        msg.游戏大版本号 = ixlabex.Global.游戏大版本号;
        msg.游戏中版本号 = ixlabex.Global.游戏中版本号;
        msg.游戏小版本号 = ixlabex.Global.游戏小版本号;
        Network.Instance.Client.SendMsg(MsgType.C2S_账号登录, msg);
    }

    void OnLoginConnectError(object data)
    {
        // Each failed connect on the login path adds one; DoLogin acts on the count.
        连接服务器尝试次数++;
        MessageBox.ShowMessage("错误", "无法连接到游戏服务器...", MessageBoxButtonChoice.Ok, null, null);
        ShowLogin();
    }

    /// <summary>
    /// The reply body is a single protobuf int. On success the server pushes the player data (18)
    /// unasked, as Title expects, so nothing is sent. 服务器人数已满 either retries on another server,
    /// keeping the prompt up, or, when all servers are full, disconnects and shows the login UI again.
    /// Every other code shows a message and then the login UI.
    /// </summary>
    public void 消息处理_账号登录结果(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        int 结果 = Serializer.Deserialize<int>(stream);
        // Success is the literal 0 and returns at once, leaving the prompt shown until the
        // player-data reply arrives.
        if (结果 == 0)
        {
            textPrompt.text = "登录成功，正在请求角色数据";
            return;
        }
        else if (结果 == (int)登录账号结果.账号长度错误)
        {
            MessageBox.ShowMessage("错误", "账号长度不正确！", MessageBoxButtonChoice.Ok, null, null);
        }
        else if (结果 == (int)登录账号结果.该账号不存在)
        {
            MessageBox.ShowMessage("错误", "该账号不存在！", MessageBoxButtonChoice.Ok, null, null);
        }
        else if (结果 == (int)登录账号结果.密码错误)
        {
            MessageBox.ShowMessage("错误", "密码错误！", MessageBoxButtonChoice.Ok, null, null);
        }
        else if (结果 == (int)登录账号结果.账号含有非法字符)
        {
            MessageBox.ShowMessage("错误", "账号含有非法字符！", MessageBoxButtonChoice.Ok, null, null);
        }
        else if (结果 == (int)登录账号结果.密码长度错误)
        {
            MessageBox.ShowMessage("错误", "密码长度不正确！", MessageBoxButtonChoice.Ok, null, null);
        }
        else if (结果 == (int)登录账号结果.版本错误)
        {
            MessageBox.ShowMessage("错误", "您的版本已过期，请更新后再试！", MessageBoxButtonChoice.Ok, null, null);
        }
        else if (结果 == (int)登录账号结果.账号被封禁)
        {
            MessageBox.ShowMessage("错误", "该账号已被封禁！", MessageBoxButtonChoice.Ok, null, null);
        }
        else if (结果 == (int)登录账号结果.服务器人数已满)
        {
            if (Network.Instance.是否所有服务器已满员())
            {
                Network.Instance.断开连接();
                MessageBox.ShowMessage("提示", "所有服务器已满员，请稍后再试", MessageBoxButtonChoice.Ok, null, null);
                ShowLogin();
            }
            else
            {
                // 切换服务器 gets the current address as text, the same call DoLogin makes after
                // repeated connect errors.
                Network.Instance.切换服务器(Network.serverIP.ToString());
                Network.Instance.开始连接();
            }
            return;
        }
        else
        {
            MessageBox.ShowMessage("错误", "服务器异常，请联系客服！", MessageBoxButtonChoice.Ok, null, null);
        }
        // Shared tail for every error shown above: the login UI returns, and the connection is not
        // closed here.
        ShowLogin();
    }
}
