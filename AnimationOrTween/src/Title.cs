/*
 * Runs the title screen. Start loads local data, registers handlers for three server replies,
 * restores the saved account and password, and starts the UC SDK. Account login, UC login and
 * registration each unbind every "OnConnect"/"ConnectError" handler, bind their own pair, then
 * call 开始连接. Once connected, that pair sends a login or register message, and the matching 消息处理_
 * handler either loads another scene or restores the panels with a message box. The panels and
 * textPrompt are shared state, along with 连接服务器尝试次数, Global.Account and several PlayerPrefs keys.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.IO;
using System.Text;
using ixlabex;
using ProtoBuf;

public class Title : MonoBehaviour
{
	public Text textVersion;
	public Text textPrompt;
    public GameObject goLogin;
	public GameObject goLoginButtons;
	public InputField inputLoginAccount;
	public InputField inputLoginPassword;
	public Button btnRegister;
    public Button btnUcLogin;
	public GameObject goRegister;
	public GameObject goRegisterInputs;
	public GameObject goRegisterButtons;
	public InputField inputRegisterAccount;
	public InputField inputRegisterPassword;
	public InputField inputRegisterPassword2;
	public InputField inputRegisterEmail;

	public Toggle toggleSavePassword;
	/// <summary>
	/// Counts failed login connections. OnLoginConnectError adds one. When DoLogin starts with the
	/// count above 3, it switches server and resets the count to 0. So after four failures in a
	/// row, the fifth DoLogin switches server first.
	/// </summary>
	int 连接服务器尝试次数 = 0;

	/// <summary>
	/// Any early return here leaves the fatal prompt on screen. In that case no message handlers
	/// are registered and the SDK is never started.
	/// </summary>
	void Start ()
	{
        UITool.isReset = true;
        Network.Instance.isLogin = false;
        // Global.Account still holds its earlier value here, because the saved account is only
        // read further down. Any stored value other than 1, including a missing key, is written
        // back as 0.
        if (PlayerPrefs.GetInt(Global.Account + "GuideFinish") != 1)
            PlayerPrefs.SetInt(Global.Account + "GuideFinish", 0);
        textVersion.text = string.Format ("Ver. Alpha {0}.{1}.{2}", ixlabex.Global.游戏大版本号,
			ixlabex.Global.游戏中版本号,
			ixlabex.Global.游戏小版本号);

        // A missing key gives 0.
        GameMain.iNewPlayerStep = PlayerPrefs.GetInt(Global.Account + "NewPlayerStep",0);

        if (PveDB.Load () == false)
        {
            textPrompt.text = "致命错误，加载失败";
            Debug.LogError ("加载失败");
            return;
        }
        DataDB.初始化();
        DataDB.读取配置();

        // A config read that leaves the card dictionary empty is treated as the same fatal failure
        // as a failed PveDB load.
        if (DataDB.Cards_Dic.Count < 1) {
            textPrompt.text = "致命错误，加载失败";
            return;
        }

        Network.注册消息 (MsgType.S2C_查询玩家数据结果, new Network.DelegateMsg(消息处理_查询角色数据结果));
        Network.注册消息 (MsgType.S2C_账号注册结果, new Network.DelegateMsg (消息处理_账号注册结果));
        Network.注册消息 (MsgType.S2C_账号登录结果, new Network.DelegateMsg (消息处理_账号登录结果));

        // With no saved account this is string.Empty, so the account box starts blank.
        Global.Account = PlayerPrefs.GetString("Account",string.Empty);
        inputLoginAccount.text = Global.Account;
        if (PlayerPrefs.GetInt("SavePassword", 0) > 0) {
            toggleSavePassword.isOn = true;
            inputLoginPassword.text = PlayerPrefs.GetString("Password", string.Empty);
        } else {
            toggleSavePassword.isOn = false;
        }
        

        AudioTool.PlayBGM("主界面背景音乐");

        dropdownServers.gameObject.SetActive(false);

        // The login buttons, register panel, server dropdown and UC button all stay hidden. Only
        // the "initialising" prompt shows until UcInit_Success runs.
        goLoginButtons.SetActive (false);
		goRegister.SetActive (false);
        dropdownServers.gameObject.SetActive(false);
        btnUcLogin.gameObject.SetActive(false);

        textPrompt.text = "正在初始化……请稍候";
        textPrompt.gameObject.SetActive(true);

        // Unregistering first means that coming back to this scene does not bind the same
        // callbacks twice.
        PRITALIAEventDispatch.UnregisterEvent("UcInit_Success", UcInit_Success);
        PRITALIAEventDispatch.UnregisterEvent("UcLogin_Success", OnUcLoginSuccess);
        PRITALIAEventDispatch.UnregisterEvent("UcLogin_Failed", OnUcLoginFailed);

        PRITALIAEventDispatch.RegisterEvent("UcInit_Success", UcInit_Success);
        PRITALIAEventDispatch.RegisterEvent("UcLogin_Success", OnUcLoginSuccess);
        PRITALIAEventDispatch.RegisterEvent("UcLogin_Failed", OnUcLoginFailed);

        if (!UCConfig.inited)
        {
            // The result comes back through the "UcInit_Success" event registered above.
            UCGameSdk.initSDK(UCConfig.debugMode, UCConfig.logLevel, UCConfig.gameid, UCConfig.serverid, UCConfig.orientation, UCConfig.enablePayHistory, UCConfig.enableLogout);
        }
        else UcInit_Success(null);// 注销后回到标题时SDK已初始化，直接显示登录按钮
    }


    /// <summary>
    /// The data argument is ignored, so Start can also call this directly with null.
    /// </summary>
    void UcInit_Success(System.Object data)
    {
        btnUcLogin.gameObject.SetActive(true);
        textPrompt.gameObject.SetActive(false);
    }

    /// <summary>
    /// Button handler. The outcome arrives through the "UcLogin_Success" or "UcLogin_Failed" event.
    /// </summary>
    public void UcLogin()
    {
        AudioTool.PlaySE("ButtonClick");
        HideLogin();
        textPrompt.text = "正在连接...";
                
        UCGameSdk.login();
    }

    void OnUcLoginFailed(System.Object data)
    {
        ShowLogin();
    }

    /// <summary>
    /// After SDK login, the connect events are bound to the login pair. When the connection opens,
    /// OnLoginConnect sends the login message. All four unregisters run first, so only one pair can
    /// be bound at a time.
    /// </summary>
    void OnUcLoginSuccess(System.Object data)
    {
        textPrompt.text = "正在登录...";
        PRITALIAEventDispatch.UnregisterEvent("OnConnect", OnRegisterConnect);
        PRITALIAEventDispatch.UnregisterEvent("ConnectError", OnRegisterConnectError);
        PRITALIAEventDispatch.UnregisterEvent("OnConnect", OnLoginConnect);
        PRITALIAEventDispatch.UnregisterEvent("ConnectError", OnLoginConnectError);
        PRITALIAEventDispatch.RegisterEvent("OnConnect", OnLoginConnect);
        PRITALIAEventDispatch.RegisterEvent("ConnectError", OnLoginConnectError);
        
        Network.Instance.开始连接();
        
    }

    void OnDestroy ()
	{
        Network.注销消息(MsgType.S2C_重连握手结果);
        Network.注销消息(MsgType.S2C_查询玩家数据结果);
    }

	void Update ()
	{

	}
    public Dropdown dropdownServers;
    public string[] ServerIP = { "192.168.3.33", "192.168.3.28", "192.168.3.99" };

    /// <summary>
    /// Saves the chosen index under "ServerIndex" and sets Network.serverIP from the matching
    /// ServerIP entry. The dropdown's option count must not exceed the array length.
    /// </summary>
    public void OnDropdownServersValueChanged()
    {
        PlayerPrefs.SetInt("ServerIndex", dropdownServers.value);
        PlayerPrefs.Save();
        Network.serverIP = System.Net.IPAddress.Parse(ServerIP[dropdownServers.value]);
        Debug.Log(System.Net.IPAddress.Parse(ServerIP[dropdownServers.value]));
    }

    /// <summary>
    /// The reply is a protobuf 消息_查询玩家数据结果. 新账号 loads CreatePlayer. 成功 or 有旧数据 fills Player and
    /// Global, then loads GameMain. 切换服务器 reconnects to the IP the server sent. Every other result
    /// shows a box and falls through to ShowLogin.
    /// </summary>
    public void 消息处理_查询角色数据结果 (byte[] data)
	{
		MemoryStream stream = new MemoryStream (data);
		消息_查询玩家数据结果 m = Serializer.Deserialize<消息_查询玩家数据结果> (stream);
        if (m.结果 == (Int32)查询玩家数据结果.新账号) {
			SceneManager.LoadScene("CreatePlayer");
			return;
        } else if (m.结果 == (Int32)查询玩家数据结果.成功 || m.结果 == (Int32)查询玩家数据结果.有旧数据) {
            // True only for 有旧数据; 成功 sets it false.
            Player.断线前是否在战斗中 = (m.结果 == (Int32)查询玩家数据结果.有旧数据);
            
            Player.playerID = m.玩家ID;
            Player.段位设置 = m.段位设置;
            Global.玩家每日可购买活力点的次数 = m.玩家每日可购买活力点的次数;
            Global.玩家每次可购买活力点数量 = m.玩家每次可购买活力点数量;
            Global.玩家每次购买活力点的价格 = m.玩家每次购买活力点的价格;
            Player.载入数据(m.玩家数据);
            StatisticsSystem.SetAccount (m.玩家ID, 1);
            // Runs after the player data, ID and 段位设置 have been set.
            Player.初始化 ();
            textPrompt.text = "正在进入游戏……";
			SceneManager.LoadScene("GameMain");
			return;
		} else if (m.结果 == (Int32)查询玩家数据结果.认证码错误) {
            MessageBox.ShowMessage("错误", "您的认证码不正确", MessageBoxButtonChoice.Ok);
		} else if (m.结果 == (Int32)查询玩家数据结果.切换服务器) {
            // The connect event bindings are left as they are, so the same OnConnect handler fires
            // again on the new server.
            Network.serverIP=System.Net.IPAddress.Parse(m.服务器IP);
			Network.Instance.开始连接 ();
			return;
		} else {
            MessageBox.ShowMessage("错误", "服务器系统异常", MessageBoxButtonChoice.Ok);
		}
        ShowLogin();
    }

	public void ShowRegister ()
	{
        goLogin.SetActive (false);
		goRegister.SetActive (true);
        goRegisterButtons.SetActive (true);
		textPrompt.gameObject.SetActive(false);
	}
    
	/// <summary>
	/// Brings back the login panel and UC button in place of the progress prompt. Every failure
	/// path in the login flow ends here.
	/// </summary>
	public void ShowLogin ()
	{
        goLogin.SetActive(true);
        btnUcLogin.gameObject.SetActive(true);
        textPrompt.gameObject.SetActive(false);
	}

    /// <summary>
    /// Swaps the UC button for textPrompt while a login is in progress.
    /// </summary>
    public void HideLogin()
    {
        btnUcLogin.gameObject.SetActive(false);
        textPrompt.gameObject.SetActive(true);
    }

	/// <summary>
	/// Checks every field before connecting. Account: 3 to 16 characters, each a letter, digit or
	/// underscore. Password: 6 to 16 characters and equal to the confirmation. Email: 4 to 30
	/// characters and containing both "@" and ".". For example, "ab_1" passes, while "a-b" is
	/// rejected at the "-".
	/// </summary>
	public void DoRegister ()
	{
		if (inputRegisterAccount.text.Length < 3 || inputRegisterAccount.text.Length > 16) {
            MessageBox.ShowMessage("提示", "账号只能为3-16个英文字符和数字及下划线的组合", MessageBoxButtonChoice.Ok);
			return;
		}
		// Upper-casing lets lower-case letters pass the A–Z range check.
		string s = inputRegisterAccount.text.ToUpper ();
		for (int i = 0; i < s.Length; i++) {
			char c = s [i];
			if (c == '@' || (c != '_' && !(c >= '0' && c <= '9') && !(c >= 'A' && c <= 'Z'))) {
                MessageBox.ShowMessage("提示", "账号只能为3-16个英文字符和数字及下划线的组合", MessageBoxButtonChoice.Ok);
				return;
			}
		}
		if (inputRegisterPassword.text.Length < 6 || inputRegisterPassword.text.Length > 16) {
            MessageBox.ShowMessage("提示", "密码为6-16个字符", MessageBoxButtonChoice.Ok);
			return;
		}
		if (!inputRegisterPassword.text.Equals (inputRegisterPassword2.text)) {
            MessageBox.ShowMessage("提示", "密码不一致", MessageBoxButtonChoice.Ok);
			return;
		}
		if (inputRegisterEmail.text.Length < 4 || inputRegisterEmail.text.Length > 30) {
            MessageBox.ShowMessage("提示", "邮件地址长度不正确", MessageBoxButtonChoice.Ok);
			return;
		}
		if (!inputRegisterEmail.text.Contains ("@") || !inputRegisterEmail.text.Contains (".")) {
            MessageBox.ShowMessage("提示", "邮件地址格式不正确", MessageBoxButtonChoice.Ok);
			return;
		}
		textPrompt.text = "正在连接...";
		textPrompt.gameObject.SetActive (true);
		// Hiding the register buttons also marks an attempt as in flight; OnRegisterConnectError
		// checks that flag.
		goRegisterButtons.gameObject.SetActive (false);

        PRITALIAEventDispatch.UnregisterEvent("OnConnect", OnRegisterConnect);
        PRITALIAEventDispatch.UnregisterEvent("ConnectError", OnRegisterConnectError);
        PRITALIAEventDispatch.UnregisterEvent("OnConnect", OnLoginConnect);
        PRITALIAEventDispatch.UnregisterEvent("ConnectError", OnLoginConnectError);
        PRITALIAEventDispatch.RegisterEvent("OnConnect", OnRegisterConnect);
        PRITALIAEventDispatch.RegisterEvent("ConnectError", OnRegisterConnectError);
		Network.Instance.开始连接 ();
	}

	void OnRegisterConnect (object ob)
	{
		textPrompt.text = "正在注册...";
		消息_账号注册 m = new 消息_账号注册 ();
		m.账号 = inputRegisterAccount.text;
		m.密码 = inputRegisterPassword.text;
        // Each round hashes the previous round's output, five rounds in all, so the message
        // carries the fifth digest rather than the typed password.
        for (int i = 0; i < 5; i++)
            m.密码 = Utils.GetMd5(m.密码);

        m.电子邮件 = inputRegisterEmail.text;
		m.游戏大版本号 = ixlabex.Global.游戏大版本号;
		m.游戏中版本号 = ixlabex.Global.游戏中版本号;
		m.游戏小版本号 = ixlabex.Global.游戏小版本号;
		Network.Instance.Client.SendMsg<消息_账号注册> (MsgType.C2S_账号注册, m);
	}

	/// <summary>
	/// Acts only while the register buttons are hidden. Once it restores them, later error events
	/// do nothing, so one failed attempt shows one box.
	/// </summary>
	void OnRegisterConnectError (object data)
	{
		if (goRegisterButtons.gameObject.activeSelf == false) {
			textPrompt.gameObject.SetActive (false);
			goRegisterButtons.gameObject.SetActive (true);
            MessageBox.ShowMessage("错误", "无法连接到服务器...", MessageBoxButtonChoice.Ok);
		}
	}

	/// <summary>
	/// The reply is a bare protobuf Int32. 成功 switches to the login panel and fills in the new
	/// account and the typed password. 账号长度错误 restores the buttons and returns. Every other result
	/// shows its box, restores the buttons and calls 断开连接.
	/// </summary>
	public void 消息处理_账号注册结果 (byte[] data)
	{
		MemoryStream stream = new MemoryStream (data);
		Int32 结果 = Serializer.Deserialize<Int32> (stream);
		if (结果 == (Int32)注册账号结果.成功) {
			goRegister.SetActive (false);
			textPrompt.gameObject.SetActive (false);
			goLogin.SetActive (true);
			inputLoginAccount.text = inputRegisterAccount.text;
			inputLoginPassword.text = inputRegisterPassword.text;
            MessageBox.ShowMessage("提示", "账号注册成功！", MessageBoxButtonChoice.Ok);
            return;
        } else if (结果 == (Int32)注册账号结果.账号长度错误) {
			goRegisterButtons.SetActive (true);
			textPrompt.gameObject.SetActive (false);
            MessageBox.ShowMessage("错误", "账号长度不正确！", MessageBoxButtonChoice.Ok);
            return;
        } else if (结果 == (Int32)注册账号结果.账号已被占用) {
            MessageBox.ShowMessage("错误", "账号已被占用！", MessageBoxButtonChoice.Ok);
        } else if (结果 == (Int32)注册账号结果.账号含有非法字符) {
            MessageBox.ShowMessage("错误", "账号含有非法字符！", MessageBoxButtonChoice.Ok);
        } else if (结果 == (Int32)注册账号结果.密码长度错误) {
            MessageBox.ShowMessage("错误", "密码长度不正确！", MessageBoxButtonChoice.Ok);
        } else if (结果 == (Int32)注册账号结果.版本错误) {
            MessageBox.ShowMessage("错误", "您的版本已过期，请更新后再试！", MessageBoxButtonChoice.Ok);
        } else if (结果 == (Int32)注册账号结果.邮件地址格式错误) {
            MessageBox.ShowMessage("错误", "邮件地址格式不正确！", MessageBoxButtonChoice.Ok);
        } else {
            MessageBox.ShowMessage("错误", "服务器异常，请联系客服！", MessageBoxButtonChoice.Ok);
        }
        goRegisterButtons.SetActive (true);
		textPrompt.gameObject.SetActive (false);
		Network.Instance.断开连接 ();
	}

	public void DoLogin ()
	{
        // This check runs before validation, so a press that then fails validation still switches
        // server and resets the count.
        if (连接服务器尝试次数 > 3) {

            Network.Instance.切换服务器(Network.serverIP.ToString());
            连接服务器尝试次数 = 0;
        }

        AudioTool.PlaySE("ButtonClick");
        if (inputLoginAccount.text.Length < 3 || inputLoginAccount.text.Length > 16) {
            MessageBox.ShowMessage("提示", "账号只能为3-16个英文字符和数字及下划线的组合", MessageBoxButtonChoice.Ok);
            return;
		}
		string s = inputLoginAccount.text.ToUpper ();
		for (int i = 0; i < s.Length; i++) {
			char c = s [i];
			if (c == '@' || (c != '_' && !(c >= '0' && c <= '9') && !(c >= 'A' && c <= 'Z'))) {
                MessageBox.ShowMessage("提示", "账号只能为3-16个英文字符和数字及下划线的组合", MessageBoxButtonChoice.Ok);
                return;
			}
		}
		if (inputLoginPassword.text.Length < 6 || inputLoginPassword.text.Length > 16) {
            MessageBox.ShowMessage("提示", "密码为6-16个字符", MessageBoxButtonChoice.Ok);
            return;
		}
		// With the toggle off, the stored password is deleted and "SavePassword" is set to 0.
		// Start reads that flag to decide whether to refill the box.
		if (toggleSavePassword.isOn) {
			PlayerPrefs.SetInt ("SavePassword", 1);
			PlayerPrefs.SetString ("Password", inputLoginPassword.text);
		} else {
			PlayerPrefs.SetInt ("SavePassword", 0);
			PlayerPrefs.DeleteKey ("Password");
		}
        // Global.Account and the saved "Account" key are updated before connecting. Start reads
        // the account key on the next visit.
        Global.Account = inputLoginAccount.text;
		PlayerPrefs.SetString ("Account", inputLoginAccount.text);
		PlayerPrefs.Save ();
		textPrompt.text = "正在连接...";
		HideLogin ();
		PRITALIAEventDispatch.UnregisterEvent ("OnConnect", OnRegisterConnect);
		PRITALIAEventDispatch.UnregisterEvent ("ConnectError", OnRegisterConnectError);
		PRITALIAEventDispatch.UnregisterEvent ("OnConnect", OnLoginConnect);
		PRITALIAEventDispatch.UnregisterEvent ("ConnectError", OnLoginConnectError);
		PRITALIAEventDispatch.RegisterEvent ("OnConnect", OnLoginConnect);
		PRITALIAEventDispatch.RegisterEvent ("ConnectError", OnLoginConnectError);
        
        Network.Instance.开始连接();
        
	}

	/// <summary>
	/// The login message takes its account from UCConfig.sid, sets the channel to UC and adds the
	/// three version numbers. It carries no password.
	/// </summary>
	public void OnLoginConnect (object ob)
	{
        Debug.Log("连接服务器成功，发送登录消息");
		textPrompt.text = "正在登录...";
		消息_账号登录 m = new 消息_账号登录 ();
        m.账号 = UCConfig.sid;
		m.渠道 = 渠道列表.UC;
		m.游戏大版本号 = ixlabex.Global.游戏大版本号;
		m.游戏中版本号 = ixlabex.Global.游戏中版本号;
		m.游戏小版本号 = ixlabex.Global.游戏小版本号;
		Network.Instance.Client.SendMsg<消息_账号登录> (MsgType.C2S_账号登录, m);
	}

	/// <summary>
	/// Adds to the count that DoLogin checks before it switches server.
	/// </summary>
	void OnLoginConnectError (object data)
	{
        连接服务器尝试次数++;
        MessageBox.ShowMessage("错误", "无法连接到游戏服务器...", MessageBoxButtonChoice.Ok);
        ShowLogin();
	}

	/// <summary>
	/// On 成功 this returns with the prompt still shown; the scene change happens only in
	/// 消息处理_查询角色数据结果. 服务器人数已满 either stops, when every server is full, or switches server and
	/// reconnects through OnLoginConnect. Every other result shows a box and then calls ShowLogin.
	/// </summary>
	public void 消息处理_账号登录结果 (byte[] data)
	{
		MemoryStream stream = new MemoryStream (data);
		Int32 结果 = Serializer.Deserialize<Int32> (stream);
		if (结果 == (Int32)登录账号结果.成功) {
				return;
		} else if (结果 == (Int32)登录账号结果.账号长度错误) {
            MessageBox.ShowMessage("错误", "账号长度不正确！", MessageBoxButtonChoice.Ok);
		} else if (结果 == (Int32)登录账号结果.该账号不存在) {
            MessageBox.ShowMessage("错误", "该账号不存在！", MessageBoxButtonChoice.Ok);
        } else if (结果 == (Int32)登录账号结果.密码错误) {
            MessageBox.ShowMessage("错误", "密码错误！", MessageBoxButtonChoice.Ok);
        } else if (结果 == (Int32)登录账号结果.账号含有非法字符) {
            MessageBox.ShowMessage("错误", "账号含有非法字符！", MessageBoxButtonChoice.Ok);
        } else if (结果 == (Int32)登录账号结果.密码长度错误) {
            MessageBox.ShowMessage("错误", "密码长度不正确！", MessageBoxButtonChoice.Ok);
        } else if (结果 == (Int32)登录账号结果.版本错误) {
            // The box receives a callback that calls 前往下载版本; execution then falls through to
            // ShowLogin like the other failures.
            MessageBox.ShowMessage("错误", "您的游戏版本已过期，请重新下载", MessageBoxButtonChoice.Ok, () => {
                Network.Instance.前往下载版本();
            });
        } else if (结果 == (Int32)登录账号结果.账号被封禁) {
            MessageBox.ShowMessage("错误", "该账号已被封禁！", MessageBoxButtonChoice.Ok);
        } else if (结果 == (Int32)登录账号结果.服务器人数已满) {
            //服务器人数已满,换服务器
            if (Network.Instance.是否所有服务器已满员()) {

                Network.Instance.断开连接();
                MessageBox.ShowMessage("提示", "所有服务器已满员，请稍后再试", MessageBoxButtonChoice.Ok);
                ShowLogin();
            } else {
                // Switches server and calls 开始连接 while OnLoginConnect is still bound to
                // "OnConnect", so the login message is sent again to the new server.
                Network.Instance.切换服务器(Network.serverIP.ToString());
                Network.Instance.开始连接();
            }
            return;
        } else {
            MessageBox.ShowMessage("错误", "服务器异常，请联系客服！", MessageBoxButtonChoice.Ok);
        }
        ShowLogin();
    }
}
