// Stand-in for the channel's sign-in SDK (a sign-in service, not rebuilt): it is never available here,
// so the game shows its own account login.
using System.Collections.Generic;

public static class ChannelSDK
{
    public static bool isAvailable { get { return false; } }

    /// <summary>What the game reported to the channel (role data, events); nothing is sent anywhere.</summary>
    public static readonly List<string> reported = new List<string>();

    public static string login()
    {
        return "渠道登录不可用";
    }

    public static void report(string data)
    {
        reported.Add(data);
    }
}
