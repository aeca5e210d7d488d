/*
 * Checks shared helpers and data types: the serializable dictionaries' array round trip, vector
 * wrapping and box iteration, DTween easing, PosRo and Segment, and the generated network writers
 * and readers for the game's structs. It also covers neutral colour-grading defaults, the saved
 * load-out name, the strip mesh builder and the wardrobe lookups. EngineHost.Set writes private
 * serialized fields in place of what the editor would deserialize. EngineHost.Reset clears engine
 * state before tests that use GameObjects or saved names.
 */
using System.Linq;
using FENLEVIA.Util;
using Klak.Math;
using MP;
using MP.Referee;
using MP.Util;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.PostProcessing;
using Xunit;
using static Unity.GeneratedNetworkCode;
using static VecExtensions.VecExtensions;

public class LibraryTests
{
    [Fact]
    public void SerializableDictionaryRebuildsFromItsArrays()
    {
        var d = new StringStringDictionary { ["a"] = "1", ["b"] = "2" };
        // OnBeforeSerialize copies the entries into the key and value arrays, so after Clear the
        // deserialize step rebuilds both entries from them.
        d.OnBeforeSerialize();
        d.Clear();
        d.OnAfterDeserialize();
        Assert.True(d["a"] == "1" && d["b"] == "2");

        EngineHost.Set(d, "m_keys", new[] { "x", "x" });
        EngineHost.Set(d, "m_values", new[] { "3", "4" });
        d.OnAfterDeserialize();
        // With a duplicate key, the later value wins: x maps to 4.
        Assert.Equal("4", d.Single().Value);
        EngineHost.Set(d, "m_keys", new[] { "y" });
        EngineHost.Set(d, "m_values", new string[0]);
        d.OnAfterDeserialize();
        // With one key and no values the arrays differ in length, and the dictionary keeps its x
        // entry rather than rebuilding from them.
        Assert.Equal("x", d.Single().Key);

        var colors = new[] { Color.red };
        var s = new StringColorArrayDictionary { ["k"] = colors };
        s.OnBeforeSerialize();
        s.Clear();
        s.OnAfterDeserialize();
        // The Color[] value comes back as the same array object, not a copy.
        Assert.Same(colors, s["k"]);
    }

    [Fact]
    public void VecExtensionsWrapAndIterate()
    {
        Assert.Equal(0f, RepeatWrapNeg(-4, 4));
        // -4 wrapped by 4 gives 0 and -1 gives 3, so results fall in 0..length.
        Assert.Equal(3f, RepeatWrapNeg(-1, 4));
        Assert.Equal(-1f, RepeatWrapNeg(1, 0));
        // Per component: -8 gives 0, -1 gives 3 and 9 gives 1.
        Assert.True(new Vector3(-8, -1, 9).RepeatWrapNeg(new Vector3(4, 4, 4)) == new Vector3(0, 3, 1));

        // A negative extent steps toward negative values: -1 yields only 0 and -2 yields 0 and -1,
        // while an extent of 0 gives no points at all.
        Assert.Equal("(0, 0, 0) (1, 0, 0)", string.Join(" ", new Vector3Int(2, -1, 1).iterateBox()));
        Assert.Empty(new Vector3Int(2, 0, 1).iterateBox());
        Assert.Equal(new Vector3(1, -1, 0), new Vector3Int(2, -2, 1).iterateBoxV().Last());
        Assert.Equal(new Vector3(1, 0, 0), new Vector3(2, -1, 1).Iter().Last());
        // A fractional extent of 1.5 yields 2 steps along x, and the sequence ends on its own.
        Assert.Equal(2, new Vector3(1.5f, 1, 1).Iter().Take(10).Count());
        Assert.Equal(16, new Vector3Int(2, 1, 1).iterateCenteredBoxV().Count());
        // AbsIter starts at the negated extents.
        Assert.Equal(new Vector3(-2, -1, -1), new Vector3(2, 1, 1).AbsIter().First());

        Assert.Equal(new Vector3Int(1, 0, -1), new Vector3Int(0, 0, -3).Sign());
        // Mod keeps the sign of the dividend like C#'s %: -3 stays -3, 5 gives 1 and 8 gives 0.
        Assert.Equal(new Vector3Int(-3, 1, 0), new Vector3Int(-3, 5, 8).Mod(new Vector3Int(4, 4, 4)));
        // The y part along the given axis is removed and x and z stay, so (3, 5, 7) gives (3, 0,
        // 7).
        Assert.True(new Vector3(3, 5, 7).Project(Vector3.up) == new Vector3(3, 0, 7));
        // -2.9 truncates toward zero, to -2 on each axis.
        Assert.Equal(new Vector3Int(-2, -2, -2), VIFrom(-2.9f));
    }

    [Fact]
    public void DTweenStepsEaseToTheTargetWithoutOvershoot()
    {
        var p = new DTweenVector3(Vector3.zero, 5);
        float last = 0;
        for (int i = 0; i < 200; i++)
        {
            p.Step(new Vector3(10, 0, 0));
            // Each step moves x toward 10 and never backward or past 10; after 200 steps it lands
            // exactly on 10.
            Assert.InRange(p.position.x, last, 10f);
            last = p.position.x;
        }
        Assert.True((Vector3)p == new Vector3(10, 0, 0));

        var target = Quaternion.Euler(0, 90, 0);
        var q = new DTweenQuaternion(Quaternion.identity, 5);
        // The target is passed as its negated quaternion, which is the same rotation. The result
        // must still be within 0.1 degree of it, have a positive w and stay unit length.
        for (int i = 0; i < 200; i++) q.Step(new Quaternion(-target.x, -target.y, -target.z, -target.w));
        Quaternion r = q;
        Assert.True(Quaternion.Angle(r, target) < 0.1f && r.w > 0 && Mathf.Approximately(Quaternion.Dot(r, r), 1));
    }

    [Fact]
    public void PosRoCopiesAPoseAndSegmentLerpClamps()
    {
        EngineHost.Reset();
        var a = new GameObject("A").transform;
        a.position = new Vector3(1, 2, 3);
        a.rotation = Quaternion.Euler(0, 90, 0);
        var pr = PosRo.From(a);
        var b = new GameObject("B").transform;
        pr.SetTransform(b);
        Assert.True(b.position == a.position && b.rotation == a.rotation);
        // Values print to one decimal place. A 90-degree yaw is (0, 0.707, 0, 0.707) and faces +x.
        Assert.Equal("Pos: (1.0, 2.0, 3.0) : Ro: (0.0, 0.7, 0.0, 0.7) : Fwd: (1.0, 0.0, 0.0)", pr.ToString());

        var c = new Segment { A = Vector3.zero, B = Vector3.one };
        var d = new Segment { A = new Vector3(2, 0, 0), B = new Vector3(1, 3, 1) };
        var half = Segment.Lerp(c, d, 0.5f);
        // Both endpoints blend: at 0.5, A from (0,0,0) and (2,0,0) gives (1,0,0), and B from
        // (1,1,1) and (1,3,1) gives (1,2,1).
        Assert.True(half.A == new Vector3(1, 0, 0) && half.B == new Vector3(1, 2, 1));
        // A t of 2 clamps to d, and a t of -1 clamps to c.
        Assert.True(Segment.Lerp(c, d, 2).B == d.B && Segment.Lerp(c, d, -1).A == c.A);
    }

    [Fact]
    public void GeneratedNetworkCodeRoundTrips()
    {
        var pr = new PosRo { pos = new Vector3(1, 2, 3), forward = Vector3.forward, ro = Quaternion.Euler(0, 45, 0) };
        var dmg = new DamageInfo { damage = -25, damagerNinstID = new NetworkInstanceId(7) };
        var gd = new GoatGameReferee.GameData { redTimer = 1.5f, bluTimer = 2, elapsed = 30 };
        var mi = new Missile.MissileInfo { damageInfo = dmg, originCamPR = pr, targetPos = Vector3.up, targetID = new NetworkInstanceId(300) };
        var fi = new MPCarController.FireInfo { launchPoint = pr, camPosRo = pr, targetPos = Vector3.one, carNetId = new NetworkInstanceId(2), targetID = new NetworkInstanceId(70000) };
        var loi = new LoadOutInfo { name = "Zoë", team = 1, avatar = LoadOut.AvatarE.Baxter, vehicle = LoadOut.VehicleE.Convertiblah };
        var w = new NetworkWriter();
        _WriteGameData_GoatGameReferee(w, gd);
        _WriteDamageInfo_None(w, dmg);
        _WritePosRo_None(w, pr);
        _WriteMissileInfo_Missile(w, mi);
        _WriteFireInfo_MPCarController(w, fi);
        _WriteLoadOutInfo_None(w, loi);
        _WriteAnnouncement_None(w, new Announcement { text = "Red wins" });

        // One reader walks the whole buffer, so the reads must follow the order of the writes;
        // each read must equal what was written.
        var r = new NetworkReader(w.ToArray());
        Assert.Equal(gd, _ReadGameData_GoatGameReferee(r));
        Assert.Equal(dmg, _ReadDamageInfo_None(r));
        Assert.Equal(pr, _ReadPosRo_None(r));
        Assert.Equal(mi, _ReadMissileInfo_Missile(r));
        Assert.Equal(fi, _ReadFireInfo_MPCarController(r));
        Assert.Equal(loi, _ReadLoadOutInfo_None(r));
        Assert.Equal("Red wins", _ReadAnnouncement_None(r).text);
    }

    [Fact]
    public void ColorGradingDefaultsAreNeutral()
    {
        var s = ColorGradingModel.Settings.defaultSettings;
        var mix = s.channelMixer;
        // The neutral mixer takes each channel only from its own input: red from x, green from y,
        // blue from z.
        Assert.True(mix.red == Vector3.right && mix.green == Vector3.up && mix.blue == Vector3.forward && mix.currentEditingChannel == 0);
        Assert.Equal(ColorGradingModel.BasicSettings.defaultSettings, s.basic);
        Assert.True(s.basic.saturation == 1 && s.basic.contrast == 1);
        Assert.Equal(ColorGradingModel.TonemappingSettings.defaultSettings, s.tonemapping);
        Assert.Equal(ColorGradingModel.ColorWheelsSettings.defaultSettings, s.colorWheels);
        Assert.Equal(ColorGradingModel.CurvesSettings.defaultSettings, s.curves);
    }

    [Fact]
    public void LoadOutNameIsSavedOnceAndKeptOnEmpty()
    {
        EngineHost.Reset();
        var name = new LoadOut().name;
        // The default name is hello plus one to three digits, and it is the same for every new
        // LoadOut.
        Assert.Matches("^hello[0-9]{1,3}$", name);
        Assert.Equal(name, new LoadOut().name);
        var lo = new LoadOut { name = "" };
        // An empty name is ignored and the saved one is kept.
        Assert.Equal(name, lo.name);
        lo.name = "Ada";
        // Setting a real name saves it, so a new LoadOut starts with it.
        Assert.Equal("Ada", new LoadOut().name);
        var info = new LoadOutInfo { name = "Ada", team = 0, avatar = LoadOut.AvatarE.Golf };
        Assert.Equal(Team.Red, info.GetTeam());
        // Team 0 is Red; ToString shows the name, the team with its number, and the avatar.
        Assert.Equal("LOI: Ada | Red (0) Golf", info.ToString());
    }

    [Fact]
    public void FromLinesBuildsAStripAlongBothLines()
    {
        var mesh = new Mesh();
        MPGenMesh.FromLines(new[] { Vector3.zero, new Vector3(0, 0, 1), new Vector3(0, 0, 3) },
            new[] { Vector3.right, new Vector3(1, 0, 2), new Vector3(1, 0, 4) }, ref mesh);
        // Vertices interleave the two lines point by point: first line, second line, then the next
        // pair.
        Assert.Equal(new[] { Vector3.zero, Vector3.right, new Vector3(0, 0, 1), new Vector3(1, 0, 2), new Vector3(0, 0, 3), new Vector3(1, 0, 4) }, mesh.vertices);
        // U is 1 on the first line and 0 on the second. V is the length so far over the line's
        // total: the first line has steps of 1 and 2 out of 3, giving 1/3, and the second has
        // steps of 2 and 2 out of 4, giving 0.5.
        Assert.Equal(new[] { new Vector2(1, 0), new Vector2(0, 0), new Vector2(1, 1 / 3f), new Vector2(0, 0.5f), new Vector2(1, 1), new Vector2(0, 1) }, mesh.uv);
        // Each pair of rows gives two triangles, such as (0,1,2) and (1,3,2).
        Assert.Equal(new[] { 0, 1, 2, 1, 3, 2, 2, 3, 4, 3, 5, 4 }, mesh.triangles);
    }

    [Fact]
    public void WardrobeLookupsWrapAndPrefabsGiveTheirEnum()
    {
        EngineHost.Reset();
        var baxter = new AvatarPrefab { avatar = LoadOut.AvatarE.Baxter };
        var convertible = new VehicleLookPrefab { vehicle = LoadOut.VehicleE.Convertiblah };
        Assert.Equal(2, baxter.GetEnum());
        // GetEnum returns the enum's int value: Baxter is 2 and Convertiblah is 1.
        Assert.Equal(1, convertible.GetEnum());
        var w = new GameObject("Wardrobe").AddComponent<Wardrobe>();
        EngineHost.Set(w, "avatarLookup", new AvatarPrefabDictionary { [baxter.avatar] = baxter });
        EngineHost.Set(w, "vehicleLookup", new VehiclePrefabDictionary { [convertible.vehicle] = convertible });
        Assert.Same(baxter, w.GetAvatar((LoadOut.AvatarE)(-1)));
        // Out-of-range indices wrap, so both -1 and 5 land on Baxter.
        Assert.Same(baxter, w.GetAvatar((LoadOut.AvatarE)5));
        // NumAvatars lands on a slot with no registered prefab, so the lookup returns null.
        Assert.Null(w.GetAvatar(LoadOut.AvatarE.NumAvatars));
        Assert.Same(convertible, w.GetVehicleLook((LoadOut.VehicleE)(-3)));
    }
}
