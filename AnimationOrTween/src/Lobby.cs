/*
 * Lobby join screen. It fills the IP field from the saved per-account value, or else the host's
 * IPv4 address. On join it validates and saves the address, opens a TCP connection to port 8888,
 * sends a short UTF-16 greeting and shows a waiting message. A nonzero JoinWaitTime marks a
 * pending join, so cancelling the message box disposes the socket.
 */
using System;
using System.Net;
using System.Net.Sockets;
using ixlabex;
using UnityEngine;
using UnityEngine.UI;

public class Lobby : MonoBehaviour
{
    public InputField LinkIp;

    static bool 已加载;
    float JoinWaitTime = 0;
    LinkInClient JoinSocket;
    public Text MsgBoxText;
    public GameObject MsgBox;

    // Use this for initialization
    void Start()
    {
        string ip = PlayerPrefs.GetString(Global.Account + "ip", null);
        if (string.IsNullOrEmpty(ip))
        {
            // When several IPv4 addresses exist, the last one found is used.
            foreach (IPAddress _ip in Dns.GetHostAddresses(Dns.GetHostName()))
            {
                if (_ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    LinkIp.text = _ip.ToString();
                }
            }
        }
        else
        {
            LinkIp.text = ip;
        }



    }

    public void Click_PlaywAI()
    {
    }

    public void Click_Host()
    {
    }


    public void Click_CancelHost()
    {
    }

    void OnDestroy()
    {
        // Releases any socket still open when the lobby object is destroyed.
        if (JoinSocket != null)
        {
            JoinSocket.Dispose();
        }
    }
    public void Click_Join()
    {
        IPAddress ip = IPAddress.Any;
        if (!IPAddress.TryParse(this.LinkIp.text, out ip)) //断言IP地址
        {
            this.ShowMsg("IP输入不正确");
            return;
        }
        PlayerPrefs.SetString(Global.Account + "ip", ip.ToString());
        JoinByIP(ip);
    }

    void JoinByIP(IPAddress ip)
    {
        JoinSocket = new LinkInClient(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        try
        {
            // On a failed connect the socket is disposed and cleared so no half-open join remains.
            JoinSocket.baseSocket.Connect(ip, 8888);
        }
        catch (Exception)
        {
            ShowMsg("无法连接到主机");
            JoinSocket.Dispose();
            JoinSocket = null;
            return;
        }

        byte[] strbyte = System.Text.Encoding.Unicode.GetBytes("AB"); /*内容转byte*/
        JoinSocket.baseSocket.Send(strbyte);

        // Marks the join as pending for CancelMsgBox.
        JoinWaitTime = 10;
        ShowMsg("连接中，等待对方主机应答");
    }

    private void ShowMsg(string v)
    {
        MsgBoxText.text = v;
        MsgBox.SetActive(true);
    }

    public void CancelMsgBox()
    {
        MsgBoxText.text = string.Empty;
        MsgBox.SetActive(false);
        // The socket is closed only when a join is pending; a plain error message just hides the
        // box.
        if (JoinWaitTime > 0)
        {
            JoinWaitTime = 0;
            JoinSocket.Dispose();
            JoinSocket = null;
        }
    }
}
