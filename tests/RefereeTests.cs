/*
 * Builds a minimal scene around one referee type, with a ball, score texts, a win panel and a
 * WinSequence, all wired through EngineHost.Set. It checks scoring, the timed win sequence, the
 * ball reset, a count of OnReset calls, and pickup ownership. Each test calls Scene first, because
 * Scene resets the engine and refills the fields the asserts read.
 */
using MP;
using MP.Referee;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

public class RefereeTests
{
    GameObject panel;
    Text winText, red, blue;
    Rigidbody ball;
    Transform spawn;
    /// <summary>
    /// Counts OnReset calls; xUnit creates a new class instance per test, so the count starts at 0
    /// each time.
    /// </summary>
    int resets;

    T Scene<T>() where T : BaseReferee
    {
        EngineHost.Reset();
        spawn = new GameObject("BallSpawn").transform;
        spawn.position = new Vector3(0, 1, 5);
        ball = new GameObject("Ball") { tag = "Ball" }.AddComponent<Rigidbody>();
        red = new GameObject("Red").AddComponent<Text>();
        blue = new GameObject("Blue").AddComponent<Text>();
        panel = new GameObject("WinPanel");
        winText = panel.AddComponent<Text>();
        var ws = new GameObject("WinSequence").AddComponent<WinSequence>();
        EngineHost.Set(ws, "winPanel", panel.AddComponent<RectTransform>());
        EngineHost.Set(ws, "winText", winText);
        var referee = new GameObject("Referee").AddComponent<T>();
        // Only SoccerRef receives the spawn point and score texts.
        if (referee is SoccerRef)
            foreach (var (f, v) in new (string, object)[] { ("ballSpawnPoint", spawn), ("redScoreT", red), ("blueScoreT", blue) })
                EngineHost.Set(referee, f, v);
        referee.OnReset.AddListener(() => resets++);
        EngineHost.Frame();
        return referee;
    }

    [Fact]
    public void SoccerMatchToItsWinAndReset()
    {
        var referee = Scene<SoccerRef>();
        ball.velocity = new Vector3(3, 0, 0);
        EngineHost.Frame();

        referee.ProposeWinner(Team.Red);
        // The first goal gives red 1, GOAL shown in red, and the panel visible.
        Assert.Equal(("1", "0", "GOAL", Color.red, true), (red.text, blue.text, winText.text, winText.color, panel.activeSelf));
        EngineHost.Frame(200);
        Assert.False(panel.activeSelf);
        // After 200 frames the panel is hidden, the ball is back at the spawn with zero velocity,
        // and one reset has run.
        Assert.Equal((spawn.position, Vector3.zero, 1), (ball.position, ball.velocity, resets));

        referee.ProposeWinner(Team.Red);
        Assert.Equal(("2", "Red team wins"), (red.text, winText.text));
        EngineHost.Frame(200);
        referee.ProposeWinner(Team.Red);
        // After the winning second goal, the scores start over: the next goal shows 1 to 0 again,
        // and the reset count is 2.
        Assert.Equal(("1", "0", 2), (red.text, blue.text, resets));
    }

    [Fact]
    public void ProposalDuringTheSequenceIsIgnored()
    {
        var referee = Scene<SoccerRef>();
        referee.ProposeWinner(Team.Red);
        EngineHost.Frame(199);
        referee.ProposeWinner(Team.Blue);
        // A proposal made in frame 199 of the 200-frame sequence is dropped.
        Assert.Equal(("GOAL", Color.red), (winText.text, winText.color));
        EngineHost.Frame();
        Assert.False(panel.activeSelf);
        referee.ProposeWinner(Team.Blue);
        // Once the sequence ends, a new proposal counts again.
        Assert.Equal(Color.blue, winText.color);
    }

    [Fact]
    public void CaptureTheFlagRunsTheBaseWin()
    {
        var referee = Scene<CaptureFlagReferee>();
        int wins = 0;
        referee.OnWinSequence.AddListener(() => wins++);
        referee.ProposeWinner(Team.Blue);
        Assert.Equal(("Blue team wins", true, 1), (winText.text, panel.activeSelf, wins));
        EngineHost.Frame(200);
        Assert.Equal((false, 1), (panel.activeSelf, resets));
        referee.ProposeWinner((MPCarController)null);
        // A null car gives Nobody won.
        Assert.Equal("Nobody won", winText.text);
    }

    [Fact]
    public void PickupIsHeldByOneInventoryAtATime()
    {
        var referee = Scene<CaptureFlagReferee>();
        Inventory a = new GameObject("A").AddComponent<Inventory>(), b = new GameObject("B").AddComponent<Inventory>();
        NetworkInstanceId item = new NetworkInstanceId(7), unknown = new NetworkInstanceId(8);
        Assert.True(referee.RegisterGotPickup(item, a, 0));
        Assert.False(referee.RegisterGotPickup(item, b, 1));
        Assert.False(referee.RegisterLostPickup(item, b, 1));
        Assert.False(referee.RegisterLostPickup(unknown, a, 0));
        Assert.True(referee.RegisterLostPickup(item, a, 0));
        // Only the inventory holding the pickup can lose it, and an unknown id cannot be lost.
        // Once the pickup is lost, another inventory may take it.
        Assert.True(referee.RegisterGotPickup(item, b, 1));
    }
}
