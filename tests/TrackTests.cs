/*
 * Tests SurveyTrack, which samples TrackSections along a WaypointCircuit; TrackSection's plane
 * math; and NormalWheeler, which drives wheel colliders and pulls a helper floor towards the
 * nearest section. Track builds the circuit and its ground, and a test must call Survey before
 * SectionClosestTo. The ref hint passed to SectionClosestTo is both where the search starts and
 * where the index of the section it finds is written back.
 */
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Utility;
using Xunit;

public class TrackTests
{
    // A square circuit of side 10, one unit above a ground strip under each side; resolution 1.
    static SurveyTrack Track(bool ground = true)
    {
        // Every call resets EngineHost, so each track starts in an empty scene.
        EngineHost.Reset();
        var circuit = new GameObject("Circuit").AddComponent<WaypointCircuit>();
        circuit.waypoints = new[] { new Vector3(0, 1, 0), new Vector3(10, 1, 0), new Vector3(10, 1, 10), new Vector3(0, 1, 10) }
            .Select(p => { var t = EngineHost.Child(circuit.gameObject, "WP").transform; t.position = p; return t; }).ToArray();
        // Each strip is one unit thick and centred at y -0.5 under its side, so its top is at y 0.
        // Strips 0 and 2 run 13 along x and strips 1 and 3 run 13 along z; all are 3 wide,
        // covering the 10-unit sides and the corners.
        for (int i = 0; ground && i < 4; i++)
            MainScene.Ground(i % 2 == 0 ? new Vector3(13, 1, 3) : new Vector3(3, 1, 13), new Vector3(i == 1 ? 10 : i == 3 ? 0 : 5, -.5f, i == 2 ? 10 : i == 0 ? 0 : 5));
        var track = circuit.gameObject.AddComponent<SurveyTrack>();
        EngineHost.Set(track, "waypoints", circuit);
        return track;
    }

    [Fact]
    public void SurveyFindsSectionsAllRoundAndTheNearest()
    {
        var track = Track();
        track.Survey();
        // One section per unit of the 40 round the loop: the one at distance d is found by walking from d-5.
        for (int d = 7; d < 40; d += 10)
        {
            // p is the route point at distance d, offset 0.3 in both x and z.
            var p = track.GetComponent<WaypointCircuit>().GetRoutePoint(d).position + new Vector3(.3f, 0, .3f);
            int hint = d - 5;
            var s = track.SectionClosestTo(p, ref hint);
            Assert.Equal(d, hint);
            Assert.Equal(Vector3.up, s.normal);
            // The section lies on the ground top one unit below the route point itself, not below
            // the offset p.
            Assert.True((s.position - p + new Vector3(.3f, 1, .3f)).magnitude < .1f, s.position.ToString());
        }

        track = Track(ground: false);
        track.Survey();
        int h = 3;
        // Without ground nothing is surveyed, so the search returns the default section and leaves
        // the hint alone.
        Assert.Equal(default(TrackSection), track.SectionClosestTo(Vector3.zero, ref h));
        Assert.Equal(3, h);
    }

    [Fact]
    public void SectionProjectsOntoItsTiltedPlane()
    {
        var s = new TrackSection { normal = new Vector3(.6f, .8f, 0), forward = Vector3.forward, position = new Vector3(0, 2, 0) };
        // Right is normal × forward: (0.8·1 − 0, 0 − 0.6·1, 0).
        Assert.Equal("(0.8, -0.6, 0.0)", s.GetRight().ToString());
        // (1, 5, 3) minus (0, 2, 0) is (1, 3, 3); its dot with the normal is 0.6 + 2.4 = 3, so 3 ×
        // (0.6, 0.8, 0) = (1.8, 2.4, 0) is taken off (1, 5, 3).
        Assert.Equal("(-0.8, 2.6, 3.0)", s.Project(new Vector3(1, 5, 3)).ToString());
        // The projected (−0.8, 2.6, 3) is raised 2 along the normal, adding (1.2, 1.6, 0).
        Assert.Equal("(0.4, 4.2, 3.0)", s.ProjectPosAtHeight(new Vector3(1, 5, 3), 2).ToString());
    }

    [Fact]
    public void NormalWheelerSteersAndFollowsTheNearestSection()
    {
        var track = Track();
        var floor = new GameObject("Floor").AddComponent<Rigidbody>();
        floor.transform.position = new Vector3(0, 5, 0);
        var wheels = Car(new Vector3(10.5f, 1, 4), floor);
        var car = wheels[0].transform.parent.gameObject;
        // The car is rolled 30° about z, so its own down differs from the section's normal.
        car.transform.rotation = Quaternion.Euler(0, 0, 30);
        var rb = car.GetComponent<Rigidbody>();
        rb.mass = 1000;
        rb.velocity = new Vector3(0, 0, 10);

        EngineHost.Hold(KeyCode.W, KeyCode.A);
        EngineHost.Frame();
        Assert.All(wheels, w => Assert.Equal(40f, w.motorTorque));
        // Only the first two wheels steer, and holding A turns them to −30.
        Assert.Equal(new[] { -30f, -30f, 0f, 0f }, wheels.Select(w => w.steerAngle));
        int h = 0;
        var section = track.SectionClosestTo(car.transform.position, ref h);
        // The helper floor went a fifth of the way to the section the tracker finds.
        Assert.True(Vector3.Lerp(new Vector3(0, 5, 0), section.position, .2f) == floor.position);
        Assert.True(Quaternion.Slerp(Quaternion.identity, Quaternion.LookRotation(section.normal), .2f) == floor.rotation);
        // Down along the section's normal, not the rolled car's own down: 2000 x speed 10 x 0.02 / 1000.
        Assert.Equal("(0.0, -0.4, 10.0)", rb.velocity.ToString());
    }

    // A car with four wheels and a NormalWheeler at pos; gives its wheels.
    static WheelCollider[] Car(Vector3 pos, Rigidbody floor)
    {
        var car = new GameObject("Car");
        car.transform.position = pos;
        car.AddComponent<Rigidbody>();
        // Wheel i is the child "Wheel" + i, so the first two wheels are the steered ones.
        var wheels = Enumerable.Range(0, 4).Select(i => EngineHost.Child(car, "Wheel" + i).AddComponent<WheelCollider>()).ToArray();
        EngineHost.Set(car.AddComponent<NormalWheeler>(), "floor", floor);
        // The wheels' own objects serve as the wheel meshes.
        EngineHost.Set(car.GetComponent<NormalWheeler>(), "m_WheelMeshes", wheels.Select(w => w.gameObject).ToArray());
        return wheels;
    }

    [Fact]
    public void TwoCarsOnOneSurveyedTrackBothDrive()
    {
        Track();
        // Each car gets its own helper floor, and both drive over the same surveyed track.
        var wheels = Car(new Vector3(10.5f, 1, 4), new GameObject("Floor").AddComponent<Rigidbody>())
            .Concat(Car(new Vector3(4, 1, .5f), new GameObject("Floor").AddComponent<Rigidbody>())).ToArray();
        EngineHost.Hold(KeyCode.W);
        EngineHost.Frame();
        // Both cars get full torque from the one held key, so a second NormalWheeler does not stop
        // the first from driving.
        Assert.All(wheels, w => Assert.Equal(40f, w.motorTorque));
    }
}
