/*
 * Exercises one small behaviour per test, mostly on bare objects after EngineHost.Reset and once
 * on a built scene. Private fields are set through EngineHost.Set, frames are stepped, and
 * transforms, velocities, UI anchors, colors and audio state are read back. Vector checks use
 * Assert.True with ==, since the stub's == allows a squared difference under 1e-10, while Equals,
 * which Assert.Equal uses, compares each float exactly.
 */
using System.Linq;
using MP;
using MP.Audio;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class ComponentTests
{
    static GameObject MainCam(Vector3 at)
    {
        EngineHost.Reset();
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        cam.transform.position = at;
        return cam;
    }

    /// <summary>
    /// The object is named after its layer and placed on it, so a WaterBounce hit can be told apart
    /// from a default one.
    /// </summary>
    static Collider Box(string layer = "Default")
    {
        var go = new GameObject(layer) { layer = LayerMask.NameToLayer(layer) };
        return go.AddComponent<BoxCollider>();
    }

    [Fact]
    public void BillboardSpriteFacesTheCameraOnEveryAxis()
    {
        MainCam(new Vector3(0, 10, 10));
        var sprite = new GameObject("Sprite").AddComponent<BillboardSprite>();
        EngineHost.Frame();
        // With the camera at (0, 10, 10) and the sprite at the origin, facing (0, 1, 1)/√2 means
        // pointing straight at the camera, 45 degrees up.
        Assert.True(sprite.transform.forward == new Vector3(0, 1, 1).normalized);
    }

    [Fact]
    public void BillboardXZTurnsOnlyAboutY()
    {
        MainCam(new Vector3(10, 50, 0));
        var board = new GameObject("Board").AddComponent<BillboardXZ>();
        board.transform.position = new Vector3(0, 2, 0);
        EngineHost.Frame();
        // The direction to the camera, (10, 48, 0), flattened onto the ground gives +x, so the
        // board turns to face right while its up stays vertical.
        Assert.True(board.transform.forward == Vector3.right && board.transform.up == Vector3.up);
    }

    [Fact]
    public void BobberBobsAroundItsStartAndNavTesterSetsItsDestination()
    {
        EngineHost.Reset();
        var bob = new GameObject("Bob").AddComponent<Bobber>();
        bob.transform.position = new Vector3(1, 2, 3);
        var agent = new GameObject("Agent").AddComponent<NavMeshAgent>();
        EngineHost.Set(agent.gameObject.AddComponent<NavTester>(), "dest", bob.transform);
        EngineHost.Frame();
        Assert.True(agent.destination == new Vector3(1, 2, 3));

        EngineHost.Frame(100);
        var up = bob.transform.position;
        // After 100 frames the bobber is expected between 2.5 and 3.5 with x and z untouched; 150
        // frames later it has dropped below its start height of 2.
        Assert.True(up.y > 2.5f && up.y < 3.5f && up.x == 1 && up.z == 3);
        EngineHost.Frame(150);
        Assert.True(bob.transform.position.y < 2f);
    }

    [Fact]
    public void ChinUpRotateTiltsAwayFromGroundAheadAndBack()
    {
        EngineHost.Reset();
        var ground = MainScene.Ground(new Vector3(100, 1, 100), new Vector3(0, -0.5f, 0));
        var head = EngineHost.Child(new GameObject("Body"), "Head");
        head.transform.localPosition = Vector3.up;
        head.transform.localRotation = Quaternion.Euler(10, 0, 0);
        head.AddComponent<ChinUpRotate>();
        EngineHost.Frame(30);
        float pitch = head.transform.localRotation.eulerAngles.x;
        // The head starts pitched 10 degrees; with ground below, 30 frames are expected to bring
        // the pitch down to between 5 and 9.5.
        Assert.True(pitch < 9.5f && pitch > 5f, "pitch " + pitch);

        ground.SetActive(false);
        EngineHost.Frame(30);
        // Without ground, the pitch climbs back by at least 0.3 but not past the starting 10.
        Assert.InRange(head.transform.localRotation.eulerAngles.x, pitch + 0.3f, 10f);
    }

    [Fact]
    public void JumpingFishLeapsAwayFromItsTargetOrUpOffWater()
    {
        EngineHost.Reset();
        new GameObject("FishLookTarget").transform.position = new Vector3(0, 0, 10);
        var fish = new GameObject("Fish");
        var rb = fish.AddComponent<Rigidbody>();
        var force = new Lerper();
        EngineHost.Set(force, "min", 100f);
        EngineHost.Set(force, "max", 100f);
        EngineHost.Set(fish.AddComponent<JumpingFish>(), "jumpForce", force);
        EngineHost.Frame();

        fish.SendMessage("OnCollisionEnter", new Collision(Box()));
        // On a default-layer hit, the fish, with its look target at z 10, leaps away along -z and
        // upward at equal speeds.
        Assert.True(rb.velocity == new Vector3(0, 2, -2));
        rb.velocity = Vector3.zero;
        fish.SendMessage("OnCollisionEnter", new Collision(Box("WaterBounce")));
        var v = rb.velocity;
        // Off WaterBounce the speed is still 2 with no x, and a y of at least 2 cos 15° keeps the
        // jump within 15 degrees of straight up.
        Assert.True(v.x == 0 && v.y >= 2 * Mathf.Cos(15 * Mathf.Deg2Rad) - 1e-4f && Mathf.Abs(v.magnitude - 2) < 1e-4f);
    }

    [Fact]
    public void SlideBarScalesAndGrowsFromTheMiddle()
    {
        EngineHost.Reset();
        var parent = new GameObject("Slider");
        var text = EngineHost.Child(parent, "Label").AddComponent<Text>();
        var rect = EngineHost.Child(parent, "Bar").AddComponent<RectTransform>();
        var image = rect.gameObject.AddComponent<Image>();
        var bar = rect.gameObject.AddComponent<SlideBar>();
        EngineHost.Set(bar, "NegColor", Color.red);
        EngineHost.Set(bar, "PosColor", Color.green);
        EngineHost.Frame();

        bar.scale = 1.7f;
        Assert.Equal(1f, rect.anchorMax.x);
        bar.scale = -0.2f;
        Assert.Equal(0f, bar.scale);
        // A value v in -1..1 spans from the middle 0.5 by v/2: -0.4 covers 0.3 to 0.5 in the
        // negative color, and 0.6 covers 0.5 to 0.8 in the positive one.
        bar.scaleNegToPosOne = -0.4f;
        Assert.True(rect.anchorMin.x == 0.3f && rect.anchorMax.x == 0.5f && image.color == Color.red && text.text == "-0.4");
        bar.scaleNegToPosOne = 0.6f;
        Assert.True(Mathf.Approximately(rect.anchorMax.x, 0.8f) && rect.anchorMin.x == 0.5f && image.color == Color.green);
    }

    [Fact]
    public void MultiAudioPlaysInTurnOrAtRandom()
    {
        EngineHost.Reset();
        var go = new GameObject("Hiss");
        var sources = Enumerable.Range(0, 3).Select(i => EngineHost.Child(go, "S" + i).AddComponent<AudioSource>()).ToArray();
        var audio = go.AddComponent<MultiAudio>();
        EngineHost.Set(audio, "randomSelect", false);
        EngineHost.Frame();
        foreach (var expected in new[] { 1, 2, 0, 1 })
        {
            audio.Play();
            // Each source is stopped after its check, so FindIndex finds only the one just played;
            // in-turn order begins at index 1 and wraps after 2.
            Assert.Equal(expected, System.Array.FindIndex(sources, s => s.isPlaying));
            sources[expected].Stop();
        }

        EngineHost.Set(audio, "randomSelect", true);
        audio.Play();
        Assert.Single(sources, s => s.isPlaying);
        // A MultiAudio with no child sources must play without throwing.
        new GameObject("Silent").AddComponent<MultiAudio>().Play();
    }

    [Fact]
    public void CollisionCallbackPassesOnCollisionsAndTriggers()
    {
        EngineHost.Reset();
        var go = new GameObject("Bumper");
        var own = go.AddComponent<BoxCollider>();
        var cb = go.AddComponent<CollisionCallback>();
        var other = Box();
        Collision got = null;
        CollisionCallback.CollisionCallbackTriggerInfo info = default;
        cb.OnEnter.AddListener(c => got = c);
        cb.OnTEnter.AddListener(i => info = i);
        var hit = new Collision(other);
        go.SendMessage("OnCollisionEnter", hit);
        go.SendMessage("OnTriggerEnter", other);
        Assert.Same(hit, got);
        // The trigger info names the receiving object's own collider as enteredCollider and the
        // other box as collider.
        Assert.Same(own, info.enteredCollider);
        Assert.Same(other, info.collider);
    }

    [Fact]
    public void VehicleLookTakesTheTeamAndSeatsTheAvatarAndAnnounceUIShowsText()
    {
        var scene = MainScene.Build();
        var look = Object.Instantiate(scene.wardrobe.GetVehicleLook(LoadOut.VehicleE.BoxJeep).prefab).GetComponent<VehicleLook>();
        look.transform.position = new Vector3(3, 0, 0);
        var body = look.GetComponentInChildren<MeshRenderer>();
        look.SetTeamSpecific(Team.Red);
        // Assert.Same holds because the stub's material getter returns the shared material itself.
        Assert.Same(scene.redMat, body.material);
        look.SetTeamSpecific(Team.Blue);
        Assert.Same(scene.bluMat, body.material);

        var avatar = new GameObject("Avatar").transform;
        look.PlaceAvatar(avatar);
        Assert.Same(look.GetAvatarParent(), avatar.parent);
        Assert.True(avatar.position == new Vector3(3, 0.5f, 0));

        var announce = Object.FindObjectOfType<AnnounceUI>();
        announce.Announce("Go!");
        Assert.Equal("Go!", scene.announceText.text);
        announce.ClearAll();
        Assert.Equal("", scene.announceText.text);
    }
}
