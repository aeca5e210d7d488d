/*
 * Walks the load-out UI after a host start and checks what the joined car ends up with: its
 * LoadOutInfo, team, layer, look and registry entry, plus the join announcement. It also checks a
 * second load-out pass, the default name and EUtils.ModNegative. Listeners on
 * LoadOutSequence.callback and the referee's welcome event capture what the flow hands out. The
 * asserts then compare that with what the car and the referee's private registry hold.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MP;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class JoinTests
{
    [Fact]
    public void JoiningGivesLoadOutTeamLookRegistryAndAnnouncement()
    {
        var scene = MainScene.Build();
        var loi = new LoadOutInfo();
        MPCarController welcomed = null;
        // loi is overwritten each time a load-out finishes, so it always holds the latest one.
        Object.FindObjectOfType<LoadOutSequence>().callback.AddListener(l => loi = l);
        scene.referee.OnWelcomeToClientSide.AddListener(c => welcomed = c);
        Host.Press(1, KeyCode.H);
        EngineHost.Frame(2);
        Assert.Equal("Blue", scene.teamText.text);
        scene.nameInput.text = "Ada";
        Host.Click("Next");
        Host.Click("AvatarRight");
        Host.Click("Next");
        // One step right on the avatar and one step left on the vehicle give Golf and
        // Convertiblah.
        Host.Click("VehicleLeft");
        Host.Click("Next");

        var car = Object.FindObjectsOfType<MPCarController>().Single();
        Assert.Same(car, welcomed);
        Assert.Equal(new Vector3(0, 1, 0), car.transform.position);
        Assert.Equal(("Ada", LoadOut.AvatarE.Golf, LoadOut.VehicleE.Convertiblah, (int)Team.Blue), (loi.name, loi.avatar, loi.vehicle, loi.team));
        Assert.Equal(loi, car.GetLoadOutInfo());
        Assert.Equal(Team.Blue, car.team);
        Assert.Equal(LayerMask.NameToLayer("BlueTeam"), car.gameObject.layer);
        // registry is private to BaseReferee, so it is read by reflection; it must hold the same
        // info under the car's netId.
        var registry = (Dictionary<NetworkInstanceId, LoadOutInfo>)typeof(BaseReferee)
            .GetField("registry", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(scene.referee);
        Assert.Equal(loi, registry[car.netId]);
        var look = car.GetComponentsInChildren<VehicleLook>().Single();
        Assert.Equal("VehicleParent", look.transform.parent.name);
        Assert.StartsWith("Convertiblah", look.name);
        Assert.StartsWith("Golf", look.GetAvatarParent().GetComponentsInChildren<MeshRenderer>().Single().name);
        Assert.Same(scene.bluMat, look.GetComponentsInChildren<MeshRenderer>().Single(r => r.name == "Body").material);

        Assert.True(string.IsNullOrEmpty(scene.announceText.text));
        // The join text is not shown right after joining; it appears within 50 frames.
        EngineHost.Frame(50);
        Assert.StartsWith(car.name + " joined", scene.announceText.text);

        // Stopping and starting the host again walks a second load-out through its steps.
        Host.Press(1, KeyCode.X);
        Host.Press(1, KeyCode.H);
        EngineHost.Frame(2);
        scene.nameInput.text = "Bob";
        Host.Click("Next");
        Host.Click("AvatarRight");
        Host.Click("Next");
        Host.Click("Next");
        Assert.Equal(("Bob", LoadOut.AvatarE.Baxter), (loi.name, loi.avatar));

        // An empty name falls back to the default that a new LoadOut carries, which starts with
        // hello.
        car = Host.JoinedCar(out scene, "");
        Assert.StartsWith("hello", car.GetLoadOutInfo().name);
        Assert.Equal(new LoadOut().name, car.GetLoadOutInfo().name);
    }

    [Fact]
    public void ModNegativeWrapsNegatives()
    {
        // Worked: -1, -3, -5 and 4 mod 3 give 2, 0, 1 and 1, all in 0..2. C#'s % operator would
        // give -1, 0, -2 and 1 instead.
        Assert.Equal(new[] { 2, 0, 1, 1 }, new[] { -1, -3, -5, 4 }.Select(v => EUtils.ModNegative(v, 3)));
    }

    [Fact]
    public void AnnouncementsShowInOrderOneAtATime()
    {
        var car = Host.JoinedCar(out var scene);
        EngineHost.Frame(50);
        var announcer = car.GetComponent<Announcer>();
        announcer.Enqueue(new Announcement { text = "first" });
        announcer.Enqueue(new Announcement { text = "second" });
        // Each announcement holds for a while: after 40 frames the join text still shows, by 60
        // the first one has replaced it, and 50 frames later the second.
        EngineHost.Frame(40);
        Assert.StartsWith(car.name + " joined", scene.announceText.text);
        EngineHost.Frame(20);
        Assert.Equal("first", scene.announceText.text);
        EngineHost.Frame(50);
        Assert.Equal("second", scene.announceText.text);
    }
}
