using System.Collections.Generic;
using System.IO;
using System.Text;
using ixlabex;
using ProtoBuf;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Replay list. It asks the server for the kept replays, lists them, and asks for the one chosen;
/// GameMain's replay data handler then plays it in the Battle scene.
/// </summary>
public class ReplayControl : MonoBehaviour
{
    public GameObject SceneCanvas;
    public Text ListText;
    public List<战斗录像存档> 录像列表 = new List<战斗录像存档>();

    void Start()
    {
        Network.注册消息(MsgType.S2C_请求录像列表结果, 消息处理_请求录像列表结果);
        SceneCanvas.SetActive(false);
    }

    public void Show()
    {
        Network.Instance.Client.SendMsg(MsgType.C2S_请求录像列表, 1);
        MessageTipControl.Instance.BeginLoading();
    }

    /// <summary>
    /// The list reply carries each replay's ID, time and players, without its rounds.
    /// </summary>
    public void 消息处理_请求录像列表结果(byte[] data)
    {
        MessageTipControl.Instance.EndLoading();
        录像列表 = Serializer.Deserialize<战斗录像缓存>(new MemoryStream(data)).战斗录像列表;
        StringBuilder str = new StringBuilder();
        for (int i = 0; i < 录像列表.Count; i++)
        {
            var r = 录像列表[i];
            str.AppendLine(string.Format("{0}. {1} VS {2}  {3:yyyy-MM-dd HH:mm}", i + 1, r.玩家信息.p0name, r.玩家信息.p1name, r.录像时间));
        }
        ListText.text = str.Length > 0 ? str.ToString() : LanguageTool.GetTextByKey("暂无");
        SceneCanvas.SetActive(true);
    }

    public void 观看录像(int index)
    {
        Network.Instance.Client.SendMsg(MsgType.C2S_请求录像数据, 录像列表[index].ID);
        MessageTipControl.Instance.BeginLoading();
    }

    public void 关闭()
    {
        SceneCanvas.SetActive(false);
    }
}
