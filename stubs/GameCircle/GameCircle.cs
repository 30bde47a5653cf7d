// Stand-in for the Amazon GameCircle plugin: GameCircle and GameCircleManager. It signs nobody in.
using System;
using UnityEngine;

public static class GameCircle
{
    /// <summary>There is no Amazon account on this machine: raises serviceNotReadyEvent("NOT_AUTHENTICATED")
    /// at once and never serviceReadyEvent.</summary>
    public static void init(bool supportsLeaderboards, bool supportsAchievements, bool supportsWhispersync, bool b)
    {
        Debug.Log("GameCircle.init: no GameCircle service here, not signed in");
        GameCircleManager.RaiseServiceNotReady("NOT_AUTHENTICATED");
    }

    public static void showAchievementsOverlay()
    {
        Debug.Log("GameCircle.showAchievementsOverlay: not signed in, nothing shown");
    }
}

public static class GameCircleManager
{
    private static Action mReady;

    /// <summary>Never raised: nobody is signed in.</summary>
    public static event Action serviceReadyEvent { add { mReady += value; } remove { mReady -= value; } }
    public static event Action<string> serviceNotReadyEvent;

    internal static void RaiseServiceNotReady(string status)
    {
        Action<string> handler = serviceNotReadyEvent;
        if (handler != null) handler(status);
    }

    /// <summary>Test helper: drops every subscribed handler.</summary>
    public static void Reset()
    {
        mReady = null;
        serviceNotReadyEvent = null;
    }
}
