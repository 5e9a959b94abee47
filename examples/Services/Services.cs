// One short example of what game code calls besides the scene: ads on Android and on an iPhone,
// analytics events, and the game-data server. Usage: Services SERVER_URL USER_ID JSON
using System;
using System.Collections.Generic;
using System.Threading;
using Advertising;
using Advertising.Controllers;
using Advertising.Enums;
using Analytics;
using Extensions.DataSystem.TorvavikGameServer;
using UnityEngine;

public static class Services
{
    public static void Main(string[] args)
    {
        Console.WriteLine("== Ads on Android");
        var android = new AdvertiseManager(AutoPreload.Video | AutoPreload.Interstitial);
        var banner = android.Controller.Banner();
        banner.Show(BannerPosition.HorizontalBottomCenter);
        Console.WriteLine("banner height: " + banner.GetBannerHeight());
        banner.Hide();
        banner.Destroy();
        var native = android.Controller.Native();
        native.LoadMore();
        Console.WriteLine("native ads: " + native.Total() + ", current " + native.GetCurrentIndex() + " " + native.GetCurrentJSON());
        native.SendImpression(0);
        native.SendClick(0);
        Console.WriteLine("package installed: " + native.IsPackageExists("com.example.game"));
        native.Clean();
        var interstitial = android.Controller.Interstitial();
        // AdSDKListener renames its object to "AdSDKListener", so this message plays the SDK's
        // "READY" callback before IsReady is asked.
        GameObject.Find("AdSDKListener").SendMessage("OnInterstitialState", "READY");
        Console.WriteLine("interstitial ready: " + interstitial.IsReady());
        var shown = false;
        interstitial.Show(result => { Console.WriteLine("interstitial result: " + result); shown = true; });
        // "SHOWED" plays the end of the display; RunUntil then waits for the result callback.
        GameObject.Find("AdSDKListener").SendMessage("OnInterstitialState", "SHOWED");
        RunUntil(() => shown);
        ((AdSDKController)android.Controller).showAppwall("More games");

        Console.WriteLine("== Ads on an iPhone (Appodeal)");
        // Set before the next AdvertiseManager is created, so that manager is built for the
        // iPhone.
        Application.platform = RuntimePlatform.IPhonePlayer;
        var video = new AdvertiseManager(0, "example-app-key").Controller.Video();
        var loaded = false;
        video.Preload(result => { Console.WriteLine("video preload: " + result); loaded = true; });
        RunUntil(() => loaded);
        video.Show(result => Console.WriteLine("video result: " + result));

        Console.WriteLine("== Analytics");
        // Back to Android before the analytics controller is created.
        Application.platform = RuntimePlatform.Android;
        var analytics = new AnalyticsController();
        analytics.SendEvent("level_start");
        // Event values can nest: "result" holds its own dictionary.
        analytics.SendEvent("level_end", new Dictionary<string, object>
        {
            { "level", "1" },
            { "result", new Dictionary<string, object> { { "score", "120" }, { "time", "95" } } }
        });

        Console.WriteLine("== Game data");
        var server = new TorvavikServer(new TorvavikServer.Settings(args[0], "com.example.survival"), new Downloader());
        var done = false;
        // Success and failure both print and set done, so each wait below ends on either outcome.
        Action<string> print = text => { Console.WriteLine("  " + text); done = true; };
        Console.WriteLine("load before login:");
        // Not awaited: done is reset before the login, and this reply prints whenever it comes.
        server.LoadData(print, print);
        Console.WriteLine("login:");
        done = false;
        server.Authentication(TorvavikServer.AuthEngine.UDID, args[1], print, print);
        RunUntil(() => done);
        Console.WriteLine("save:");
        done = false;
        server.SaveData(args[2], print, print);
        RunUntil(() => done);
        Console.WriteLine("load:");
        done = false;
        server.LoadData(print, print);
        RunUntil(() => done);
    }

    /// <summary>
    /// Gives up after 200 frames of 0.05 s with 50 ms sleeps, about 10 s, and returns the same way
    /// whether or not the condition came true.
    /// </summary>
    private static void RunUntil(Func<bool> condition)
    {
        for (var i = 0; i < 200 && !condition(); i++)
        {
            StandIn.Frame(0.05f);
            Thread.Sleep(50);
        }
    }
}
