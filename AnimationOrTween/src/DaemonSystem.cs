/*
 * Persistent handler that returns to the Title scene when the server reports a forced logout, ends
 * statistics when its object is destroyed, and hands the Escape key to the SDK's exit call.
 */
using UnityEngine;
using System.IO;
using ProtoBuf;
using ixlabex;

public class DaemonSystem : MonoBehaviour {

	void Start () {
        DontDestroyOnLoad(gameObject);
        Network.注册消息(MsgType.S2C_账号注销结果, 消息处理_账号注销结果);
    }

    void OnDestroy()
    {
        StatisticsSystem.End();
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            UCGameSdk.exitSDK();
        }
    }

    /// <summary>
    /// 退出设备
    /// </summary>
    void QuitApp()
    {
        StatisticsSystem.End();
        Application.Quit();
    }

    void CancelQuit()
    {
    }

    public void 消息处理_账号注销结果(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        // The body is a single protobuf int cast to the logout enum; the connection is dropped
        // first, and a value outside the three checked cases shows no message.
        账号注销结果 出参 = (账号注销结果)Serializer.Deserialize<int>(stream);
        Network.Instance.断开连接();
        if (出参 == 账号注销结果.账号在其他设备登录)
        {
            MessageBox.ShowMessage("提示", "您的账号已在其他设备上登录", MessageBoxButtonChoice.Ok, 返回标题画面, null);
        }
        else if (出参 == 账号注销结果.账号被禁用)
        {
            MessageBox.ShowMessage("提示", "您的账号因违规已被封禁，请联系客服人员", MessageBoxButtonChoice.Ok, 返回标题画面, null);
        }
        else if (出参 == 账号注销结果.服务器关闭)
        {
            MessageBox.ShowMessage("提示", "游戏服务器已关闭", MessageBoxButtonChoice.Ok, 返回标题画面, null);
        }
    }

    public void 返回标题画面()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("Title");
    }
}
