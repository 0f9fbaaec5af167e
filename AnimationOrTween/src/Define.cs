public class Define
{
    /// <summary>
    /// Channel name passed to TalkingData at start.
    /// </summary>
    public static string channelName = "九游";

    public static string TalkingDataAppID = "YOUR_TALKINGDATA_APP_ID";
}
