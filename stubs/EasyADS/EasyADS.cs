// Stand-in for the EasyADS ad, analytics, billing, sharing and ranking service (offline: everything is logged).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class EasyADS : MonoBehaviour
{
    public enum SNS { facebook, instagram, twitter }

    /// <summary>The live service in the boot scene, or null.</summary>
    public static EasyADS Instance;
    /// <summary>What was shown, posted, tracked or bought, in order.</summary>
    public static readonly List<string> Log = new List<string>();
    /// <summary>Only tests set this: purchases then answer paid.</summary>
    public static bool PurchasesPaid;
    /// <summary>How a video ends: Finished unless a test's own call sets another result.</summary>
    public static ShowResult VideoResult = ShowResult.Finished;

    static EasyADS()
    {
        StandInEngine.Resetting += () => { Instance = null; Log.Clear(); PurchasesPaid = false; VideoResult = ShowResult.Finished; };
    }

    static void Write(string entry)
    {
        Log.Add(entry);
        Debug.Log("[EasyADS] " + entry);
    }

    void Awake() { Instance = this; }
    void OnDestroy() { if (Instance == this) Instance = null; }

    public static void AnalyticsInitGame(string slotID, string tableID) { Write("analytics game " + slotID + " " + tableID); }
    public static void AnalyticsMsg(string msg) { Write("analytics msg " + msg); }
    public static void AnalyticsScreen(string screen) { Write("analytics screen " + screen); }

    /// <summary>The video plays to its end, or ends as a test set it.</summary>
    public void ShowVideoADS(Action<ShowResult> callback)
    {
        Write("video ad " + VideoResult);
        if (callback != null) callback(VideoResult);
    }

    public void ShowInterstitial() { Write("interstitial ad"); }
    public void ShowBanner() { Write("banner shown"); }
    public void HideBanner() { Write("banner hidden"); }
    public void OpenUrl() { Write("open url"); }
    public void PostScreenshot(SNS sns) { Write("post screenshot " + sns); }
    public void PostText() { Write("post text"); }

    /// <summary>Answers paid only when a test has set PurchasesPaid.</summary>
    public void DoPurchase(string productID, Action<bool> callback)
    {
        Write("purchase " + productID + (PurchasesPaid ? " paid" : " unpaid"));
        callback(PurchasesPaid);
    }

    /// <summary>There is no ranking server: the score is not sent and the answer is failure.</summary>
    public void UpdateRanking(string board, long score, Action<bool> callback)
    {
        Write("ranking " + board + " " + score + ": no connection");
        callback(false);
    }
}
