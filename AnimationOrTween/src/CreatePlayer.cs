/*
 * Lets the player create a character from an entered name and invite code, then enters the game
 * when the server accepts it. Start registers a handler for the create-result message and
 * OnDestroy removes it. The name check gives each allowed character a weight, and the create
 * button only sends a request when the check returns 0. When the result arrives with code 0, the
 * handler stores the returned player data, records account flags in PlayerPrefs and loads the
 * GameMain scene asynchronously; any other code shows the server's description.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using ixlabex;

public class CreatePlayer : MonoBehaviour
{
    [SerializeField]
    InputField inputName;
    [SerializeField]
    Button 创建按钮;
    [SerializeField]
    Text 提示文本;
    /// <summary>
    /// 邀请码
    /// </summary>
    [SerializeField]
    InputField inputCode;

    void Start()
    {
        // The handler is registered in Start and removed in OnDestroy, so it only receives results
        // while this component exists.
        Network.注册消息(MsgType.S2C_创建角色结果, 消息处理_创建角色结果);
    }
    void Awake()
    {
    }
    void OnDestroy()
    {
        Network.注销消息(MsgType.S2C_创建角色结果);
    }
    /// <summary>
    /// 角色名字长度合法性检测
    /// </summary>
    public void 检测角色名变动()
    {
        int result = 检测角色名合法性();

        // Only code 3 (too long) is acted on here; invalid characters, short names and sensitive
        // words are left for the create button to report.
        if (result == 3)
        {
            // Drops only the last character. For example, a 12-weight name followed by one more
            // Han character weighs 14, and removing that character brings it back to 12.
            inputName.text = inputName.text.Substring(0, inputName.text.Length - 1);
            //提示
            MessageBox.ShowMessage("提示", "角色名太长", MessageBoxButtonChoice.Ok);
            return;
        }
    }
    /// <summary>
    /// 角色名字长度合法性检测
    /// </summary>
    public int 检测角色名合法性()
    {
        // Return codes are 0 (valid), 1 (character outside the allowed ranges), 2 (weight below
        // 2), 3 (weight above 12) and 10 (sensitive word).
        int length = 0;

        // The sensitive-word test runs first, so a name containing a sensitive word returns 10
        // even if its characters or its length would also fail.
        if (UITool.检测是否含有敏感字符(inputName.text.ToUpper()))
        {
            //信息过滤之检查是否含有敏感信息
            return 10;
        }

        string NameString = inputName.text.ToUpper();
        // Weights: A–Z, 0–9 and the 0x1100–0x11FF and 0xAC00–0xD7A3 ranges count 1; 0x4E00–0x9FA5
        // and 0x3040–0x30FF count 2. Lower-case letters pass because the name is upper-cased first.
        // Example: "AB" plus two Han characters = 1+1+2+2 = 6.
        for (int i = 0; i < NameString.Length; i++)
        {
            char NameChar = NameString[i];
            if ((NameChar >= 'A' && NameChar <= 'Z') || (NameChar >= '0' && NameChar <= '9'))
            {
                length += 1;
            }
            //中日韩
            else if (NameChar >= 0x4E00 && NameChar <= 0x9FA5)//汉字
            {
                length += 2;
            }
            else if ((NameChar >= 0x1100 && NameChar <= 0x11FF) || (NameChar >= 0xAC00 && NameChar <= 0xD7A3))//韩语
            {
                length += 1;
            }
            else if (NameChar >= 0x3040 && NameChar <= 0x30FF)//日语
            {
                length += 2;
            }
            else
            {
                // Any other character, such as a space or punctuation, stops the scan at once with
                // code 1, before the length is checked.
                return 1;
            }
        }

        // The valid weight is 2 to 12. A single Han character (weight 2) passes, and a single
        // letter (weight 1) is too short. An empty name weighs 0 and returns 2, unless the
        // sensitive check returned first.
        if (length < 2)
        {
            //过短
            return 2;
        }
        else if (length > 12)
        {
            //过长
            return 3;
        }
        return 0;
    }

    /// <summary>
    /// 按下创建新角色按钮
    /// </summary>
    public void 点击创建角色按钮()
    {
        try
        {
            int result = 检测角色名合法性();
            if (result == 1)
            {
                //提示
                MessageBox.ShowMessage("提示", "角色名必须为英文字母或中、日、韩字符", MessageBoxButtonChoice.Ok);
                return;
            }
            else if (result == 2)
            {
                //提示
                MessageBox.ShowMessage("提示", "角色名太短", MessageBoxButtonChoice.Ok);
                return;
            }
            else if (result == 3)
            {
                //提示
                MessageBox.ShowMessage("提示", "角色名太长", MessageBoxButtonChoice.Ok);
                return;
            }
            //信息过滤之检查是否含有敏感信息
            else if (result == 10)
            {
                //提示
                MessageBox.ShowMessage("提示", "您输入的字符中含有敏感词汇，请重新输入", MessageBoxButtonChoice.Ok);
                return;
            }

            //构造消息  
            消息_创建角色 msg = new 消息_创建角色(inputName.text, SystemInfo.deviceName, SystemInfo.deviceType.ToString(), SystemInfo.deviceModel);
            // The invite code is sent as entered, and may be empty.
            msg.激活码  = inputCode.text;
            //发送消息  
            Network.Instance.Client.SendMsg<消息_创建角色>(MsgType.C2S_创建角色, msg);
        }
        catch (Exception e)
        {
            // Any exception while checking or sending is only logged, and nothing is shown to the
            // player.
            Debug.LogError(e.Message);
        }
    }

    /// <summary>
    /// 创建角色结果
    /// </summary>
    /// <param name="data"></param>
    public void 消息处理_创建角色结果(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        消息_创建角色结果 msg = ProtoBuf.Serializer.Deserialize<消息_创建角色结果>(stream);
        // 创建结果 0 means success, and any other value shows 创建结果描述 in an error box.
        if (msg.创建结果== 0)
        {
            Player.段位设置 = msg.段位设置;
            //重新设置玩家ID
            Player.playerID = msg.玩家ID;
            //设置账号状态
            PlayerPrefs.SetInt(Global.Account + "WarIndex", 1);

            //从登录信息中赋值Player类数据
            Player.载入数据(msg.玩家数据);
            // This runs after 载入数据 has filled Player from the message and before Player.初始化.
            StatisticsSystem.SetAccount(msg.玩家ID, 1);            
            //加载完成之后就打开主界面
            Player.初始化();

            提示文本.text ="登录成功，正在进入游戏……";
            UcSystem.SubmitData();
            //是否已经完成第一次引导
            GameMain.iNewPlayerStep = 1;
            // Marks the account's guide step as 1. Save then writes the preferences to storage
            // before the scene change starts.
            PlayerPrefs.SetInt(Global.Account + "NewPlayerStep", GameMain.iNewPlayerStep);
            PlayerPrefs.Save();
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("GameMain");
        }
        else
        {
            MessageBox.ShowMessage("错误", msg.创建结果描述, MessageBoxButtonChoice.Ok);
        }
    }
}
