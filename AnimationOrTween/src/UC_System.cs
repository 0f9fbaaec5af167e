/*
 * Bridges the UC SDK to the game. SDK callbacks arrive as messages on this object and are
 * rebroadcast as events. SubmitData sends the player's role details to the SDK as JSON.
 * UcSubmitGameData is that payload; JsonFx writes its public fields by name, so renaming a field
 * changes its JSON key.
 */
using JsonFx.Json;
using UnityEngine;


public class UcSubmitGameData
{
    public string roleId;
    public string roleName;
    public string roleCTime;
    public string roleLevel;
    public string roleLevelMTime;
    public string zoneId;
    public string zoneName;
}

public class UcSystem : MonoBehaviour
{
    private static UcSystem _Instance = null;

    public static UcSystem Instance { get { return _Instance; } }

	void Start ()
    {
        // Set in Start rather than Awake, so Instance is still null for anything that reads it
        // earlier in the first frame.
        _Instance = this;
	}
	
	void Update ()
    {
	
	}

    // The UC SDK reports back by messages to this object ("UcSystem"); each one sets the UCConfig
    // state and is passed on as the Uc* event the screens listen for.
    void OnUcInitSuccess(string msg) { UCConfig.inited = true; PRITALIAEventDispatch.BroardcastEvent("UcInit_Success", msg); }
    void OnUcLoginSuccess(string sid) { UCConfig.sid = sid; PRITALIAEventDispatch.BroardcastEvent("UcLogin_Success", sid); }
    void OnUcLoginFailed(string msg) { PRITALIAEventDispatch.BroardcastEvent("UcLogin_Failed", msg); }
    void OnUcPaySuccess(string msg) { PRITALIAEventDispatch.BroardcastEvent("UcPay_Success", msg); }
    void OnUcPayFailed(string msg) { PRITALIAEventDispatch.BroardcastEvent("UcPay_Failed", msg); }
    void OnUcPayExit(string msg) { PRITALIAEventDispatch.BroardcastEvent("UcPay_Exit", msg); }


    public static void SubmitData()
    {
        // Both times are sent as whole seconds since the Unix epoch in text form, truncated by the
        // tick division. For example, a time one day after the epoch gives "86400". The DateTime
        // kind is not converted, so the value follows the stored clock.
        UcSubmitGameData data = new UcSubmitGameData()
        {
            roleId = Player.playerID.ToString(),
            roleName = Player.玩家数据.名称,
            roleLevel = Player.获取玩家段位().ToString(),
            roleCTime = ((Player.玩家数据.角色创建时间 - new System.DateTime(1970, 1, 1)).Ticks / System.TimeSpan.TicksPerSecond).ToString(),
            roleLevelMTime = ((Player.玩家数据.角色等级变化时间 - new System.DateTime(1970, 1, 1)).Ticks / System.TimeSpan.TicksPerSecond).ToString(),
            zoneId = "1",
            zoneName = "UC服"
        };


        var extendData = JsonFx.Json.JsonWriter.Serialize(data);
        print("submit extend data: " + extendData);

        UCGameSdk.submitExtendData("loginGameRole", extendData);
    }
}
