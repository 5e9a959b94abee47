using System;
using System.Collections.Generic;
using System.Linq;
using Advertising;
using Advertising.AdSDK;
using Advertising.Controllers;
using Advertising.Enums;
using UnityEngine;
using Xunit;

/// <summary>Ads through AdvertiseManager as the game makes it; the phone's side answers through AdSDKListener.</summary>
public class AndroidAdsTests : StandInTest
{
    /// <summary>
    /// Set by Make and destroyed in Dispose, so Dispose needs Make to have run first.
    /// </summary>
    private AdSDKListener _listener;
    private readonly List<Result> _results = new List<Result>();

    private AdvertiseManager Make(int autopreload)
    {
        var manager = new AdvertiseManager(autopreload);
        // Last, not First: the listener this manager just created is the newest object with that
        // name, even if an earlier one still lingers.
        _listener = StandIn.Objects.Last(o => o.name == "AdSDKListener").GetComponent<AdSDKListener>();
        return manager;
    }

    public override void Dispose()
    {
        // Destroying the listener keeps AdSDKListener objects from piling up across tests.
        UnityEngine.Object.Destroy(_listener.gameObject);
        base.Dispose();
    }

    [Fact]
    public void AVideoAndAnInterstitialGoFromReadyToAShownResult()
    {
        var controller = Make(0).Controller;
        var video = controller.Video();
        var interstitial = controller.Interstitial();
        // Both ads must be reported ready before Show; the next test shows that a Show before
        // READY answers NoAdvertise.
        _listener.OnVideoState("READY");
        _listener.OnInterstitialState("READY");
        video.Show(_results.Add);
        _listener.OnVideoState("REWARD");
        interstitial.Show(_results.Add);
        _listener.OnInterstitialState("SHOWED");
        Frames(2.5f);
        // REWARD maps to Finished for the video and SHOWED to Success for the interstitial, in the
        // order the ads were shown.
        Assert.Equal(new[] { Result.Finished, Result.Success }, _results);
        Assert.Contains("[java] initVideo.showAd()", Log);
        Assert.Contains("[java] initInterstitial.showAd()", Log);
    }

    [Fact]
    public void NoAdIsShownBeforeReadyAndAShowWithoutAnAnswerFailsAfterFiveSeconds()
    {
        var video = Make(0).Controller.Video();
        // No READY yet, so this first Show answers NoAdvertise.
        video.Show(_results.Add);
        _listener.OnVideoState("READY");
        video.Show(_results.Add);
        // Frames steps 0.05 s, so 4.9 s leaves the second show still unanswered; the extra 0.2 s
        // crosses five seconds and the show reports Fail.
        Frames(4.9f);
        Assert.Equal(new[] { Result.NoAdvertise }, _results);
        Frames(0.2f);
        Assert.Equal(new[] { Result.NoAdvertise, Result.Fail }, _results);
    }

    [Fact]
    public void UnderAutoPreloadAFailedLoadIsPreloadedAgainAndPreloadIsRefused()
    {
        // AutoPreload.Video makes the manager reload the video by itself after a FAIL.
        var video = Make(AutoPreload.Video).Controller.Video();
        _listener.OnVideoState("FAIL");
        // Right after FAIL the state is NotReady; after a little over twenty seconds of frames a
        // preload has gone out and the state is Loading.
        Assert.Equal(AdState.NotReady, video.GetState());
        Frames(20.1f);
        Assert.Equal(AdState.Loading, video.GetState());
        Assert.Contains("[java] initVideo.preloadAd()", Log);
        // While auto preload owns the video, a manual Preload is refused with GlobalError.
        video.Preload(_results.Add);
        Assert.Equal(new[] { Result.GlobalError }, _results);
    }

    [Fact]
    public void APreloadAfterAFailedLoadNeedsTheInternetAndReportsTheLoad()
    {
        var interstitial = Make(0).Controller.Interstitial();
        _listener.OnInterstitialState("FAIL");
        // With no reachable network Preload answers NoInternet at once; the carrier network lets
        // the second call through, and its result waits for READY.
        Application.internetReachability = NetworkReachability.NotReachable;
        interstitial.Preload(_results.Add);
        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        interstitial.Preload(_results.Add);
        Assert.Contains("[java] initInterstitial.preloadAd()", Log);
        _listener.OnInterstitialState("READY");
        Assert.Equal(new[] { Result.NoInternet, Result.Success }, _results);
    }

    [Fact]
    public void BannerNativeAdAndAppwallReachThePhoneWithTheirArguments()
    {
        var controller = Make(0).Controller;
        // Top center reaches the phone as 1, and the second argument passes unchanged.
        controller.Banner().Show(BannerPosition.HorizontalTopCenter, 2);
        controller.Native().IsPackageExists("com.example.game");
        ((AdSDKController)controller).showAppwall("More games");
        Assert.Contains("[java] initBanner.show(1, 2)", Log);
        Assert.Contains("[java] nativeAd.isPackageExists(com.example.game)", Log);
        Assert.Contains("[java] proxy.showAppwall(More games)", Log);
    }

    [Fact]
    public void AnExceptionTheGameLogsIsReportedToThePhone()
    {
        Make(0).Controller.Video();
        // An unknown state makes the listener throw, and the expected line shows the exception
        // text forwarded to the phone's crash reporter.
        _listener.gameObject.SendMessage("OnVideoState", "UNKNOWN");
        Assert.Contains(Log, l => l.StartsWith("[java] sdk.CrashReporter.reportException(InvalidOperationException: Check Listener"));
    }
}

public class AppodealAdsTests : StandInTest
{
    [Fact]
    public void OnAnIPhoneVideoInterstitialAndBannerGoThroughAppodeal()
    {
        Application.platform = RuntimePlatform.IPhonePlayer;
        // The iPhone platform plus an app key sends video, interstitial and banner through the
        // iPhone ad path instead of the phone listener.
        var controller = new AdvertiseManager(AutoPreload.Video, "example-app-key").Controller;
        var results = new List<Result>();
        Frames(0.1f);
        controller.Video().Show(results.Add);
        controller.Interstitial().Preload(results.Add);
        Frames(0.1f);
        controller.Interstitial().Show(results.Add);
        controller.Banner().Show(BannerPosition.HorizontalBottomCenter);
        Assert.Equal(new[] { Result.Finished, Result.Success, Result.Success }, results);
        // The bottom-center banner appears in the log as show(8).
        Assert.Contains("[appodeal] show(8)", Log);
    }
}
