using System;
using System.IO;
using System.Linq;
using Other.Structures;
using Raft;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The game played through the scene that the host builds.</summary>
public class GameTests : StandInTest
{
    public GameTests()
    {
        // The second argument selects iPhone bundles; it is false here, while NewLocation passes
        // its own flag.
        Host.Start(new Uri(Path.Combine(AppContext.BaseDirectory, "bundles")).AbsoluteUri, false);
    }

    private static void Run(params string[] commands)
    {
        // Commands run strictly in order, so a wait placed between others advances time at that
        // point.
        foreach (var command in commands) Host.Execute(command);
    }

    private static GameObject Obj(string name)
    {
        // FirstOrDefault answers null for an unknown name, so Get and Obj(...).transform then
        // throw instead of failing an assertion.
        return StandIn.Objects.FirstOrDefault(o => o.name == name);
    }

    private static T Get<T>(string name)
    {
        return Obj(name).GetComponent<T>();
    }

    private static int Count(string name)
    {
        return StandIn.Objects.Count(o => o.name == name);
    }

    private static float Health
    {
        get { return Get<PlayerController>("Player").GetCurrentHealth(); }
    }

    [Fact]
    public void HoldingTheActionButtonSwingsTheWeaponAtTheTargetAhead()
    {
        // Holding the button for 0.1 s plays the axe swing and raises a floating text showing 1
        // damage.
        Run("wait 0.6", "down ActionButton 700 100", "wait 0.1");
        Assert.True(Get<Animation>("ActionScreen").IsPlaying("axe_attack"));
        Assert.Equal("1", Get<Text>("FloatingDamageText(Clone)").text);
        var fill = Get<Image>("AimRing").fillAmount;
        Run("wait 0.5");
        // Half a second later the aim ring must have emptied by at least 0.4 of a fill but stay
        // above zero.
        Assert.InRange(Get<Image>("AimRing").fillAmount, 0.01f, fill - 0.4f);
    }

    [Fact]
    public void HoldingTheButtonSwingsOncePerCooldownAndOnlyWithinTheWeaponsReach()
    {
        // At 3.2 ahead the crate is out of the first weapon's reach, so holding the button does no
        // damage.
        Obj("Crate").transform.position = new Vector3(0f, 1f, 3.2f);
        Run("wait 0.6", "down ActionButton 700 100", "wait 0.3");
        Assert.Equal(0, Count("FloatingDamageText(Clone)"));
        // After switching weapons and waiting 1.2 s, the second weapon reaches the crate and hits
        // for 2.
        Run("up ActionButton 700 100", "click ChangeWeaponButton", "wait 1.2", "down ActionButton 700 100", "wait 0.9");
        Assert.Equal("2", Get<Text>("FloatingDamageText(Clone)").text);
        // The crate still exists right after the hit and is gone 0.3 s later.
        Assert.Equal(1, Count("Crate"));
        Run("wait 0.3");
        Assert.Equal(0, Count("Crate"));
    }

    [Fact]
    public void ChangeWeaponPlaysTheNextWeaponsPrepareClipAndCycles()
    {
        var animation = Get<Animation>("ActionScreen");
        // One click prepares the spear and a second returns to the axe, so the cycle here is axe,
        // spear, axe.
        Run("click ChangeWeaponButton");
        Assert.True(animation.IsPlaying("spear_prepare"));
        Run("click ChangeWeaponButton");
        Assert.True(animation.IsPlaying("axe_prepare"));
    }

    [Fact]
    public void AStillTapSelectsTheObjectWithinTheSelectDistance()
    {
        // Down and up at the same point make a still tap; the crate at its default position is
        // close enough to be picked up and removed.
        Run("down Touchpad 400 240", "up Touchpad 400 240");
        Assert.Equal(0, Count("Crate"));
        Assert.Contains("Picked up Crate", Log);
    }

    [Fact]
    public void ATapOnADropBeyondTheSelectDistanceAttacksAndFacesItButLeavesIt()
    {
        // At (1.5, 1, 3) the crate lies beyond the select distance, so a tap on it attacks with
        // the spear instead of picking it up.
        Obj("Crate").transform.position = new Vector3(1.5f, 1f, 3f);
        Run("click ChangeWeaponButton", "wait 0.6", "down Touchpad 608 157", "up Touchpad 608 157", "wait 0.1");
        Assert.True(Get<Animation>("ActionScreen").IsPlaying("spear_attack"));
        Assert.Equal("2", Get<Text>("FloatingDamageText(Clone)").text);
        Run("wait 1");
        Assert.Equal(1, Count("Crate"));
        // The player turns toward the crate: atan2(1.5, 3) is about 26.6 degrees, which falls
        // inside 25 to 28.
        Assert.InRange(Obj("Player").transform.eulerAngles.y, 25f, 28f);
    }

    [Fact]
    public void TheShowVideoButtonShowsBelowThreeQuartersOfHealthWhileAVideoIsReady()
    {
        var button = Obj("ShowVideoButton");
        // READY alone leaves the button hidden at full health.
        Run("send AdSDKListener OnVideoState READY", "wait 0.1");
        Assert.False(button.activeSelf);
        // 25 damage leaves 75, exactly three quarters, so the button stays hidden; one more brings
        // health to 74 and shows it.
        Run("send Player takeDamage 25", "wait 0.1");
        Assert.False(button.activeSelf);
        Run("send Player takeDamage 1", "wait 0.1");
        Assert.True(button.activeSelf);
        // FAIL hides the button again even though health stays low.
        Run("send AdSDKListener OnVideoState FAIL", "wait 0.1");
        Assert.False(button.activeSelf);
    }

    [Fact]
    public void AFinishedRewardedVideoHealsAQuarter()
    {
        // 50 damage leaves 50; REWARD then heals 25, a quarter of the 100 restored at restart,
        // giving 75.
        Run("send Player takeDamage 50", "send AdSDKListener OnVideoState READY", "wait 0.1", "click ShowVideoButton");
        Assert.Contains("[java] initVideo.showAd()", Log);
        Run("send AdSDKListener OnVideoState REWARD", "wait 0.1");
        Assert.Equal(75f, Health);
    }

    [Fact]
    public void TheMapButtonGeneratesTheAreasDropsAgain()
    {
        var drops = Count("Drop(Clone)");
        Run("click MapButton");
        // Each MapButton click adds five drops on top of those already there.
        Assert.Equal(drops + 5, Count("Drop(Clone)"));
    }

    [Fact]
    public void DropsLieOnTheGridBetweenTheBoundsCappedByTheCellCount()
    {
        // The 5 + 8 drops expected below are fewer than the 20 requested, which shows the cap by
        // the grid's cells.
        Run("set DropArea dropCount 20", "click MapButton");
        var drops = StandIn.Objects.Where(o => o.name == "Drop(Clone)").Select(o => o.transform.position).ToList();
        Assert.Equal(5 + 8, drops.Count);
        Assert.All(drops, p =>
        {
            Assert.InRange(p.x, -10f, 10f);
            Assert.InRange(p.z, 5f, 15f);
            Assert.Equal(1f, p.y);
            // The sum of the absolute remainders is zero only when both x and z are multiples of
            // 5; Math.Abs is needed because C# % keeps the sign of negative x.
            Assert.Equal(0f, Math.Abs(p.x % 5f) + Math.Abs(p.z % 5f));
        });
    }

    [Fact]
    public void TheStickWalksThePlayerSlowerWhileAttackingAndTheTouchpadTurnsIt()
    {
        var player = Obj("Player").transform;
        // Dragging the stick 100 pixels right for one second walks the player about 4 units along
        // x.
        Run("wait 0.6", "down Stick 150 150", "drag Stick 250 150", "wait 1");
        Assert.InRange(player.position.x, 3.8f, 4.2f);
        Run("down ActionButton 700 100", "wait 0.1");
        var start = player.position.x;
        Run("wait 0.5");
        // While attacking, half a second covers about 0.5 units, a quarter of the roughly 2 units
        // covered in half a second once the attack is over.
        Assert.InRange(player.position.x - start, 0.4f, 0.6f);
        Run("up ActionButton 700 100", "wait 1.2");
        start = player.position.x;
        Run("wait 0.5", "up Stick 250 150");
        Assert.InRange(player.position.x - start, 1.8f, 2.2f);

        // A 20-pixel touchpad drag held for a second turns the player to about 40 degrees of yaw.
        Run("down Touchpad 100 400", "drag Touchpad 120 400", "wait 1", "up Touchpad 120 400", "wait 0.5");
        Assert.InRange(player.eulerAngles.y, 38f, 42f);
    }

    [Fact]
    public void AHitShowsTheFadingDamageScreenAndNoHealthTheGameOverWindowWhichRestarts()
    {
        // 30 damage shows the damage screen, and it has faded and deactivated within 3 seconds.
        Run("send Player takeDamage 30", "wait 0.1");
        Assert.True(Obj("DamageScreen").activeSelf);
        Run("wait 3");
        Assert.False(Obj("DamageScreen").activeSelf);
        // 70 more takes health from 70 to 0 and opens GameOver; the restart restores 100 and
        // closes it.
        Run("send Player takeDamage 70", "wait 0.1");
        Assert.True(Obj("GameOver").activeSelf);
        Run("click RestartButton");
        Assert.Equal(100f, Health);
        Assert.False(Obj("GameOver").activeSelf);
    }

    [Fact]
    public void AHitDropShowsFloatingDamageUntilItsClipEndsAndBreaksAtNoHitPoints()
    {
        // 2 damage leaves the crate standing and 1 more breaks it, so a total of 3 damage breaks
        // it here.
        Run("send Crate takeDamage 2", "wait 0.1");
        Assert.Equal("2", Get<Text>("FloatingDamageText(Clone)").text);
        Run("wait 1");
        // The floating text is gone once its clip has ended, within a second.
        Assert.Equal(0, Count("FloatingDamageText(Clone)"));
        Assert.Equal(1, Count("Crate"));
        Run("send Crate takeDamage 1");
        Assert.Equal(0, Count("Crate"));
    }

    [Fact]
    public void TheLocationsZonesOpenTheBarrierAndLoadTheSceneAtItsPositionUntilLeft()
    {
        // The scene handle is taken before loading, and its rootCount is read on it later.
        var forest = SceneManager.GetSceneByName("Forest");
        // Entering the outer zone downloads the bundle and disables the barrier's collider once it
        // is done.
        Run("enter BundleZone Player");
        RunUntil(() => !Get<SphereCollider>("Barrier").enabled);
        Run("enter LocationZone Player");
        RunUntil(() => forest.rootCount == 1);
        // Leaving, re-entering, and entering again while inside must still leave one root, so the
        // scene loads only once.
        Run("wait 0.1", "exit LocationZone Player", "enter LocationZone Player", "wait 0.1", "enter LocationZone Player");
        RunUntil(() => Get<Text>("LoggerText").text == "Scene Loaded");
        Assert.Equal(1, forest.rootCount);
        // Vectors are compared as strings, so only the precision of Vector3 formatting counts.
        Assert.Equal(new Vector3(40f, 0f, 40f).ToString(), forest.GetRootGameObjects()[0].transform.position.ToString());
        Run("exit LocationZone Player");
        // Leaving the inner zone unloads the scene at once.
        Assert.Equal(0, forest.rootCount);
    }

    /// <summary>
    /// One temp folder shared by the whole class; each new location adds a file to it.
    /// </summary>
    private static readonly string Bundles = Directory.CreateTempSubdirectory().FullName;

    /// <summary>Starts the game with a location whose bundle no test has downloaded yet; answers its scene.</summary>
    private static Scene NewLocation(bool ios)
    {
        // A fresh GUID gives a bundle name that no earlier test has downloaded.
        var name = "Location" + Guid.NewGuid().ToString("N");
        // The bundle file holds the scene path under Assets/Locations for that name.
        File.WriteAllText(Path.Combine(Bundles, name), "Assets/Locations/" + name + ".unity");
        Host.Start(new Uri(Bundles).AbsoluteUri, ios);
        // Forest is pointed at the new bundle and scene before any zone is entered.
        Run("set Forest bundleName " + name, "set Forest sceneName " + name);
        return SceneManager.GetSceneByName(name);
    }

    [Fact]
    public void TheInnerZoneWaitsForTheDownloadAndLoadsTheSceneOnceAndOnlyWhileThePlayerStays()
    {
        var scene = NewLocation(false);
        // Entering the inner zone before the download ends, then leaving and entering again, still
        // gives one loaded root.
        Run("enter BundleZone Player", "enter LocationZone Player", "exit LocationZone Player", "enter LocationZone Player");
        RunUntil(() => Get<Text>("LoggerText").text == "Scene Loaded");
        Assert.Equal(1, scene.rootCount);
        scene = NewLocation(false);
        // Leaving before the load completes keeps the scene unloaded, with a root count of 0.
        Run("enter LocationZone Player", "exit LocationZone Player");
        RunUntil(() => Get<Text>("LoggerText").text == "Scene Loaded");
        Assert.Equal(0, scene.rootCount);
    }

    [Fact]
    public void OnAnIPhoneTheBundlesComeFromTheIosFolder()
    {
        NewLocation(true);
        // The Android folder is pointed nowhere and Awake is rerun, so the barrier opening shows
        // that the bundles came from the iOS folder.
        Run("set Locations androidAssetBundles file:///nowhere");
        StandIn.Message(Obj("Locations"), "Awake");
        Run("enter BundleZone Player");
        RunUntil(() => !Get<SphereCollider>("Barrier").enabled);
    }

    [Fact]
    public void AFailedBundleDownloadLeavesTheBarrier()
    {
        // An unknown bundle name ends in a logged error, and the barrier collider stays enabled.
        Run("set Forest bundleName nowhere", "enter BundleZone Player");
        RunUntil(() => Get<Text>("LoggerText").text == "Bundle error");
        Assert.True(Get<SphereCollider>("Barrier").enabled);
    }

    [Fact]
    public void ASceneTheBundleDoesNotHoldIsNotLoaded()
    {
        // The bundle holds no Desert scene, so the load reports Scene Not Found and creates no
        // roots.
        Run("set Forest sceneName Desert", "enter LocationZone Player");
        RunUntil(() => Get<Text>("LoggerText").text == "Scene Not Found!");
        Assert.Equal(0, SceneManager.GetSceneByName("Desert").rootCount);
    }

    [Fact]
    public void TheSunsLightFogAmbientSkyboxAndRotationFollowItsState()
    {
        var sun = Obj("Sun").transform;
        // A sun state of 0.8 sets both light intensities, the fog and ambient colours, the
        // atmosphere thickness and the sun's rotation.
        Run("wait 0.1", "set Sun _sunState 0.8", "wait 0.5");
        Assert.Equal(0.1f, Get<Light>("Sun").intensity, 3);
        Assert.Equal(0.1f, Get<Light>("Moon").intensity, 3);
        Assert.Equal(new Color(0.05f, 0.05f, 0.15f).ToString(), RenderSettings.fogColor.ToString());
        Assert.Equal(new Color(0.05f, 0.05f, 0.1f).ToString(), RenderSettings.ambientSkyColor.ToString());
        Assert.Equal(0.4f, RenderSettings.skybox.GetFloat("_AtmosphereThickness"), 3);
        // Quaternion.Angle allows up to 0.1 degrees from the expected 108.5 about x.
        Assert.InRange(Quaternion.Angle(sun.rotation, Quaternion.Euler(108.5f, 0f, 0f)), 0f, 0.1f);
    }

    [Fact]
    public void TheWaterGetsItsSpeedAndGameTimeGivesTheMinuteOfTheDay()
    {
        Run("wait 0.1");
        Assert.Equal(0.3f, Host.Water.GetFloat("_WaterSpeed"));
        // 1500 wraps past the 1440 minutes of a day to 60, and -10 wraps to 1430.
        Assert.Equal(60L, new GameTime(1500f).TotalMinutesInThisDay);
        Assert.Equal(1430L, new GameTime(-10f).TotalMinutesInThisDay);
    }
}
