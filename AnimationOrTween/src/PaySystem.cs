/*
 * Client side of a purchase. 购买商品 asks the server for an order, and 消息处理_购买商品订单 handles the reply:
 * in the editor it requests delivery at once, elsewhere it saves the order ID to PlayerPrefs and
 * opens the SDK payment. SDK callbacks arrive as dispatcher events registered in Start, and
 * PayExit or PayResult then request delivery. 消息处理_订单发货结果 shows the outcome and clears the stored
 * order. The ID lives both in MyOrderID and under an account-prefixed PlayerPrefs key, so
 * 检查是否有未完成的支付 can resend it on a later run.
 */
using UnityEngine;

using System.IO;
using ProtoBuf;

using ixlabex;

public class PayResultInfo
{
    public string orderID;
    public int result;
}

public class PaySystem : MonoBehaviour
{
    public static string MyOrderID = string.Empty;
    void Start()
    {
        // Instance is set only here, so it is null until this component has started.
        _Instance = this;

        PRITALIAEventDispatch.RegisterEvent("UcPay_Success", PaySuccess);
        PRITALIAEventDispatch.RegisterEvent("UcPay_Failed", PayFailed);
        PRITALIAEventDispatch.RegisterEvent("UcPay_Exit", PayExit);

        Network.注册消息(MsgType.S2C_购买商品订单, 消息处理_购买商品订单);
        Network.注册消息(MsgType.S2C_订单发货结果, 消息处理_订单发货结果);

    }

    void Update()
    {
    }

    /// <summary>
    /// 服务器启动的时候，获取最后一次游戏中断的时候的订单编号，重新发起订单
    /// </summary>
    public static void 检查是否有未完成的支付()
    {
        MyOrderID = PlayerPrefs.GetString(Global.Account + "_OrderID", string.Empty);
        if (!string.IsNullOrEmpty(MyOrderID))
        {
            处理未发货的订单();
        }
    }

    public static void 处理未发货的订单()
    {
        // Reads the ID from PlayerPrefs rather than MyOrderID, so it also works after a restart.
        string orderID = PlayerPrefs.GetString(Global.Account + "_OrderID", string.Empty);
        Network.Instance.Client.SendMsg(MsgType.C2S_请求订单发货, orderID);
    }

    public static void 购买商品(string productID)
    {
        消息_购买商品 playerName = new 消息_购买商品();
        playerName.商品标识 = productID;
        playerName.渠道名称 = "UC";
        Network.Instance.Client.SendMsg(MsgType.C2S_购买商品, playerName);
    }

    public void PayExit(object data)
    {
        Debug.Log("支付完毕");
        // Only IDs longer than five characters are sent, so the empty ID left by PayFailed is
        // skipped.
        if (MyOrderID.Length > 5)
        {
            Debug.Log("请求发货");
            Network.Instance.Client.SendMsg(MsgType.C2S_请求订单发货, MyOrderID);
        }
    }

    public void PayFailed(object data)
    {
        Debug.Log("支付失败");
        MyOrderID = string.Empty;
    }

    public void PaySuccess(object data)
    {
        Debug.Log("支付请求成功，保存订单编号");
    }

    public void PayResult(string message)
    {
        Debug.Log("PayResult: " + message);
        PayResultInfo result = JsonFx.Json.JsonReader.Deserialize<PayResultInfo>(message);
        // Only result 0 requests delivery; any other value is just logged.
        if (result.result == 0)
        {
            Network.Instance.Client.SendMsg(MsgType.C2S_请求订单发货, result.orderID);
        }
    }

    /// <summary>
    /// 服务器返回申请的订单信息（编辑器下直接发货，其他平台保存订单后由SDK支付）
    /// </summary>
    /// <param name="data"></param>
    public void 消息处理_购买商品订单(byte[] data)
    {
        MemoryStream ms = new MemoryStream(data);

        订单信息 订单 = Serializer.Deserialize<订单信息>(ms);

        MyOrderID = 订单.订单编号;

        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            Network.Instance.Client.SendMsg(MsgType.C2S_请求订单发货, 订单.订单编号);
        }
        else
        {
            保存订单(订单.订单编号, string.Empty);
            支付订单(订单);
        }
    }

    public void 支付订单(订单信息 orderInfo)
    {
        // 价格数量 is divided by 100f, so a stored 600 is reported and paid as 6.0.
        StatisticsSystem.OnChargeRequest(PaySystem.MyOrderID, orderInfo.商品标识, orderInfo.价格数量 / 100f, "九游");
        //UC付费
        UCGameSdk.pay(orderInfo.价格数量 / 100f, 0, Player.playerID.ToString(), Player.玩家数据.名称, Player.获取玩家段位().ToString(), orderInfo.商品标识, string.Empty, orderInfo.订单编号);
    }

    /// <summary>
    /// 服务器确认收到订单后，返回发货结果，解析并处理
    /// </summary>
    /// <param name="data"></param>
    public void 消息处理_订单发货结果(byte[] data)
    {
        MessageTipControl.Instance.EndLoading();

        MemoryStream ms = new MemoryStream(data);
        // The reply body is a single int, cast to the 订单发货结果 enum.
        订单发货结果 发货结果 = (订单发货结果)Serializer.Deserialize<int>(ms);

        if (发货结果 == 订单发货结果.App_Store订单已发货)
        {
            清除订单();
            return;
        }
        if (发货结果 == 订单发货结果.U8SDK充值成功)
        {
            StatisticsSystem.OnChargeSuccess(PaySystem.MyOrderID);
            PaySystem.MyOrderID = string.Empty;
            MessageBox.ShowMessage("提示", "购买成功！", MessageBoxButtonChoice.Ok, null, null);
            清除订单();
            return;
        }
        if (发货结果 == 订单发货结果.U8SDK充值失败)
        {
            MessageBox.ShowMessage("提示", "充值失败！", MessageBoxButtonChoice.Ok, null, null);
            清除订单();
            return;
        }
        // Any other result leaves the saved order in PlayerPrefs, so 检查是否有未完成的支付 can resend it
        // later.
        MessageBox.ShowMessage("提示", "系统故障，购买失败，请稍后再试！", MessageBoxButtonChoice.Ok, null, null);

        if (WorldMap.Instance != null)
        {
            WorldMap.Instance.Refresh();
        }
    }

    /// <summary>
    /// 保存订单到本地，OrderID（必有）;Reciept（由IOS提供佐证）
    /// </summary>
    /// <param name="订单编号"></param>
    /// <param name="支付凭证"></param>
    public static void 保存订单(string 订单编号, string 支付凭证 = "")
    {
        // One key per account, so a new save overwrites the earlier pending order.
        PlayerPrefs.SetString(Global.Account + "_OrderID", 订单编号);
        if (!string.IsNullOrEmpty(支付凭证))
        {
            PlayerPrefs.SetString(Global.Account + "_Receipt", 支付凭证);
        }
        // Save writes the prefs to disk at once, before the SDK payment opens.
        PlayerPrefs.Save();
    }

    public static void 清除订单()
    {
        PlayerPrefs.DeleteKey(Global.Account + "_OrderID");
        PlayerPrefs.DeleteKey(Global.Account + "_Receipt");
        PlayerPrefs.Save();
    }

    private static PaySystem _Instance;

    public static PaySystem Instance
    {
        get
        {
            return _Instance;
        }
    }
}
