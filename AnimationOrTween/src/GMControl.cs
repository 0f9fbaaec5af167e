/*
 * Drives a GM console screen. The IP typed by the user is parsed and connected to on the GM port,
 * the OnConnect event sends the account with a hashed password, and the login reply swaps the
 * connection panel for the main panel. Start also registers the query and edit reply types with
 * Network, and the two find buttons switch between the user and player panels.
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
/// GM平台逻辑控制
/// </summary>
public class GMControl : MonoBehaviour {

    #region 界面
    public GameObject ConnectFace;//连接面板
    public GameObject MainFace;//主面板
    public GameObject playerInfo;//玩家界面
    public GameObject userInfo;//用户界面
    #endregion

    #region 组件
    public Text IpText;//ip输入框

    public Text GmUserName;//GM账号输入框
    public InputField GmPassWord;//GM密码输入框

    public Button LoginBtn;
    public Button FindUserBtn;
    public Button FindPlayerBtn;

    public Button ShowLogBtn;//查看公告
    public Button ShowOnlineBtn;//查看在线情况
    public Button AddGMBtn;//添加GM账号


    public Button SaveUserBtn;//保存用户数据按钮
    public Button SavePlayerBtn;//保存玩家数据按钮

    public Button CancelUserBtn;
    public Button CancelPlayerBtn;
    #endregion

    void Start () {
        LoginBtn.onClick.AddListener(Login);
        // The user and player panels are shown one at a time; each find button hides the other
        // panel.
        FindUserBtn.onClick.AddListener(()=> {
            userInfo.SetActive(true);
            playerInfo.SetActive(false);
        });
        FindPlayerBtn.onClick.AddListener(()=> {
            userInfo.SetActive(false);
            playerInfo.SetActive(true);
        });

        PRITALIAEventDispatch.RegisterEvent("OnConnect", OnLoginConnect);
        PRITALIAEventDispatch.RegisterEvent("ConnectError", OnLoginConnectError);
        Network.注册消息(MsgType.GM_账号登录结果, 消息处理_GM账号登录结果);
        Network.注册消息(MsgType.S2C_查询玩家信息结果, 查询玩家结果);
        Network.注册消息(MsgType.S2C_查询用户信息结果, 查询用户结果);
        Network.注册消息(MsgType.S2C_修改玩家信息结果, 修改玩家信息结果);
        Network.注册消息(MsgType.S2C_修改用户信息结果, 修改用户信息结果);
        Network.注册消息(MsgType.S2C_获取日志信息结果, 获取日志结果);
        Network.注册消息(MsgType.S2C_显示在线情况结果, 显示在线情况结果);
        Network.注册消息(MsgType.S2C_查询GM账号结果, 查询GM账号结果);
        Network.注册消息(MsgType.S2C_修改GM账号结果, 修改GM账号结果);

    }

    public void OnLoginConnect(object ob)
    {
        Debug.Log("连接服务器成功，发送登录消息");
        消息_GM账号登录 msg = new 消息_GM账号登录();
        msg.账号 = GmUserName.text;
        msg.密码 = GmPassWord.text;
        // Two chained rounds of Utils.GetMd5: the second round hashes the output of the first.
        for (int i = 0; i < 2; i++)
        {
            msg.密码 = Utils.GetMd5(msg.密码);
        }
        Network.Instance.Client.SendMsg(MsgType.GM_账号登录, msg);
    }

    public void OnLoginConnectError(object ob)
    {
        LoginBtn.gameObject.SetActive(true);
    }

    private void Login()
    {
        // IPAddress.Parse throws on text that is not an address, which ends Login before the
        // button is hidden, so the user can try again.
        Network.serverIP = IPAddress.Parse(IpText.text);
        Network.serverPort = ixlabex.Global.GM管理端口;
        Network.Instance.开始连接();
        // The button stays hidden until a failed connect or a rejected login shows it again.
        LoginBtn.gameObject.SetActive(false);
    }

    public void 消息处理_GM账号登录结果(byte[] data)
    {
        try
        {
            MemoryStream stream = new MemoryStream(data);
            int 结果 = Serializer.Deserialize<int>(stream);
            // Result 1 opens the main panel; any other value is shown through the ToString of
            // GM账号登录结果.
            if (结果 == 1)
            {
                ConnectFace.SetActive(false);
                MainFace.SetActive(true);
            }
            else
            {
                MessageBox.ShowMessage("错误", ((ixlabex.GM账号登录结果)结果).ToString(), MessageBoxButtonChoice.Ok, null, null);
                LoginBtn.gameObject.SetActive(true);
            }
        }
        catch (Exception ex)
        {
            // Only the stack trace is logged, so after a reply that cannot be read the login
            // button stays hidden.
            Debug.Log(ex.StackTrace);
        }
    }

    public void 查询玩家结果(byte[] data)
    {
    }
    public void 查询用户结果(byte[] data)
    {
    }
    public void 修改玩家信息结果(byte[] data)
    {
    }
    public void 修改用户信息结果(byte[] data)
    {
    }
    public void 获取日志结果(byte[] data)
    {
    }
    public void 显示在线情况结果(byte[] data)
    {
    }
    public void 添加GM账号结果(byte[] data)
    {
    }
    public void 查询GM账号结果(byte[] data)
    {
    }
    public void 修改GM账号结果(byte[] data)
    {
    }
}
