using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Analytics;
using Extensions.DataSystem.TorvavikGameServer;
using UnityEngine;
using Xunit;

public class AnalyticsTests : StandInTest
{
    /// <summary>
    /// A flat value plus a nested dictionary; the expected JSON keeps insertion order.
    /// </summary>
    private static readonly Dictionary<string, object> Result = new Dictionary<string, object>
    {
        { "level", "1" },
        { "result", new Dictionary<string, object> { { "score", "120" } } }
    };

    public AnalyticsTests()
    {
        // A fresh prefs file for each test starts the launch counter from nothing.
        StandIn.PrefsPath = Path.GetTempFileName();
    }

    [Fact]
    public void EventsAndNestedJsonEventsReachThePhone()
    {
        var analytics = new AnalyticsController();
        analytics.SendEvent("level_start");
        analytics.SendEvent("level_end", Result);
        Assert.Contains("[java] sdk.Analytics.sendEvent(level_start)", Log);
        Assert.Contains("[java] sdk.Analytics.sendEventJson(level_end, {\"level\":\"1\",\"result\":{\"score\":\"120\"}})", Log);
    }

    [Fact]
    public void EveryThirdLaunchSendsAConversion()
    {
        // The first two launches send nothing; the third sends a conversion and resets the stored
        // counter to 0.
        new AnalyticsController();
        new AnalyticsController();
        Assert.DoesNotContain("[java] sdk.Analytics.sendConversion()", Log);
        new AnalyticsController();
        Assert.Contains("[java] sdk.Analytics.sendConversion()", Log);
        Assert.Equal(0, PlayerPrefs.GetInt("conversions"));
    }

    [Fact]
    public void OnAnIPhoneEventsGoToAppMetrica()
    {
        // On iPhone the same event and JSON go to the iPhone analytics path instead of the phone.
        Application.platform = RuntimePlatform.IPhonePlayer;
        new AnalyticsController().SendEvent("level_end", Result);
        Assert.Contains("[appmetrica] level_end {\"level\":\"1\",\"result\":{\"score\":\"120\"}}", Log);
    }
}

/// <summary>Game data against the server stand-in on a loopback port.</summary>
public class GameDataTests : StandInTest
{
    /// <summary>
    /// Static initialisers run in text order, so Port is set before Server starts on it.
    /// </summary>
    private static readonly int Port = FreePort();
    private static readonly HttpListener Server = GameServer.Server.Start(Port);
    private readonly List<string> _answers = new List<string>();

    private static int FreePort()
    {
        // Port 0 makes the OS assign a free port, which is read and then released for the server.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private static TorvavikServer Connect(int port)
    {
        // The client gets the base URL, a package id and a Downloader that carries the requests.
        return new TorvavikServer(new TorvavikServer.Settings("http://127.0.0.1:" + port + "/", "com.example.survival"), new Downloader());
    }

    private void Answer(string text)
    {
        _answers.Add(text);
    }

    private void Login(TorvavikServer server, string user)
    {
        // Answers are cleared before and after the login, so a test counts only later answers;
        // which callback fired is not checked.
        _answers.Clear();
        server.Authentication(TorvavikServer.AuthEngine.UDID, user, Answer, Answer);
        RunUntil(() => _answers.Count == 1);
        _answers.Clear();
    }

    [Fact]
    public void ALoginSaveAndLoadGiveBackTheSavedJson()
    {
        var server = Connect(Port);
        Login(server, "player-1");
        // A user's first login reports IsFirstTime, and a second login of the same user does not.
        Assert.True(server.IsFirstTime);
        server.SaveData("{\"wood\":12}", Answer, Answer);
        RunUntil(() => _answers.Count == 1);
        server.LoadData(Answer, Answer);
        RunUntil(() => _answers.Count == 2);
        Assert.Equal("{\"wood\":12}", _answers[1]);
        Login(server, "player-1");
        Assert.False(server.IsFirstTime);
    }

    [Fact]
    public void LoadAndSaveBeforeLoginAreNotAuthorized()
    {
        var server = Connect(Port);
        // Before login both calls fail at once with the same message, with no polling.
        server.LoadData(Answer, Answer);
        server.SaveData("{}", Answer, Answer);
        Assert.Equal(new[] { "You are not authorized!", "You are not authorized!" }, _answers);
    }

    [Fact]
    public void TheServersErrorStatusReachesTheFailedCallback()
    {
        var server = Connect(Port);
        // An empty user id is rejected with No user id and leaves the client unauthenticated.
        server.Authentication(TorvavikServer.AuthEngine.UDID, "", text => Assert.Fail("logged in"), Answer);
        RunUntil(() => _answers.Count == 1);
        Assert.Equal("No user id", _answers[0]);
        Assert.False(server.IsAuthenticated);
        Login(server, "player-without-save");
        // A user with no save gets a failure whose text starts with No saved data.
        server.LoadData(text => Assert.Fail("loaded " + text), Answer);
        RunUntil(() => _answers.Count == 1);
        Assert.StartsWith("No saved data", _answers[0]);
    }

    [Fact]
    public void AnUnreachableServerFailsTheLogin()
    {
        // A newly picked free port has no server on it, so the login reaches the failure callback.
        var server = Connect(FreePort());
        server.Authentication(TorvavikServer.AuthEngine.UDID, "player-1", text => Assert.Fail("logged in"), Answer);
        RunUntil(() => _answers.Count == 1);
        Assert.False(server.IsAuthenticated);
    }
}
