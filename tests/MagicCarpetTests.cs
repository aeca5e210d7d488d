/*
 * Builds a lone magic carpet over an L-shaped route and checks how it lays its points and ground
 * mesh. It also checks that the carpet carries a car from trigger entry to the end and releases
 * it, ignores a second entry while riding, and starts a car that enters mid-route near that spot.
 * Carpet fills the carpet's private width, route and resolution through EngineHost.Set before the
 * one frame in which it sets up. The ride is followed through the car's isOnMagicCarpet flag and
 * magicCarpetMoveTarget.
 */
using System.Collections.Generic;
using System.Linq;
using MP;
using MP.Util;
using UnityEngine;
using Xunit;

public class MagicCarpetTests
{
    // An L of three waypoints 50 apart over a ground box, 20 points 5 wide; a car 10 behind the start, 2 to the side.
    static MagicCarpetTrampoline Carpet(out MPCarController car)
    {
        EngineHost.Reset();
        MainScene.Ground(new Vector3(120, 1, 120), new Vector3(25, -.5f, 25));
        var route = new GameObject("Route").AddComponent<MPOpenEndedWaypointCircuit>();
        route.waypoints = new[] { new Vector3(0, 1, 0), new Vector3(0, 1, 50), new Vector3(50, 1, 50) }
            .Select(p => { var t = EngineHost.Child(route.gameObject, "WP").transform; t.position = p; return t; }).ToArray();
        var carpet = new GameObject("Carpet").AddComponent<MagicCarpetTrampoline>();
        var width = new Lerper();
        // Equal min and max give a constant width of 5, which each point's limits show on both
        // sides.
        EngineHost.Set(width, "min", 5f);
        EngineHost.Set(width, "max", 5f);
        EngineHost.Set(carpet, "widthCurve", width);
        EngineHost.Set(carpet, "waypoints", route);
        EngineHost.Set(carpet, "resolution", 20);
        var go = new GameObject("Car");
        go.transform.position = new Vector3(2, 1, -10);
        go.AddComponent<Rigidbody>();
        go.AddComponent<BoxCollider>();
        car = go.AddComponent<MPCarController>();
        EngineHost.Frame();
        return carpet;
    }

    [Fact]
    public void SetupLaysPointsAlongTheRouteAndAMeshOnTheGround()
    {
        var carpet = Carpet(out _);
        var points = (List<MagicCarpetTrampoline.CarpetPoint>)typeof(MagicCarpetTrampoline)
            .GetField("points", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(carpet);
        Assert.Equal(20, points.Count);
        for (int i = 0; i < 20; i++)
        {
            var p = points[i];
            // Neighbouring centres lie 5 apart along the route.
            if (i > 0) Assert.Equal(5f, (p.center.position - points[i - 1].center.position).magnitude, 2);
            Assert.True(p.rightLimit == p.center.position + p.right * 5 && p.leftLimit == p.center.position - p.right * 5);
        }
        // Every 10th point is used: its right then left limit, 0.1 above the ground.
        var expected = new[] { 0, 10 }.SelectMany(i => new[] { points[i].rightLimit, points[i].leftLimit }).Select(v => new Vector3(v.x, .1f, v.z));
        Assert.Equal(expected, carpet.GetComponentInChildren<MeshFilter>().sharedMesh.vertices);
    }

    [Fact]
    public void CarFromBehindRidesToTheEndAndIsReleased()
    {
        var carpet = Carpet(out var car);
        var targets = new List<Vector3>();
        for (int ride = 0; ride < 2; ride++)
        {
            carpet.SendMessage("OnTriggerEnter", car.GetComponent<Collider>());
            // Frames run until the car is released; the cap of 1000 keeps a ride that never ends
            // from hanging the test.
            for (targets.Clear(); car.isOnMagicCarpet && targets.Count < 1000; EngineHost.Frame())
                targets.Add(car.magicCarpetMoveTarget.center.position);
            // 20 steps onto the start at 0.5 a step, then 10 per segment of 5 along 19 segments.
            Assert.Equal(210, targets.Count);
        }
        Assert.Equal(new Vector3(2, 1, -10), targets[0]);
        // The first target is the car's own spot. Step 19 is still 0.5 short of the start at z 0,
        // and step 20 reaches it while x stays 2.
        Assert.True(targets[19] == new Vector3(2, 1, -.5f) && targets[20] == new Vector3(2, 1, 0), targets[20].ToString());
        // The side offset of 2 is held along the first leg.
        Assert.All(targets.Skip(20).Take(90), t => Assert.Equal(2f, t.x, 4));
        // No step stands still, and none moves by 1 or more.
        Assert.True(targets.Zip(targets.Skip(1), (a, b) => (b - a).magnitude).All(d => d > 0 && d < 1));

        // At a speed that covers more than a segment in one step, each segment takes one step.
        EngineHost.Set(carpet, "speed", 500f);
        carpet.SendMessage("OnTriggerEnter", car.GetComponent<Collider>());
        for (targets.Clear(); car.isOnMagicCarpet && targets.Count < 1000; EngineHost.Frame())
            targets.Add(car.magicCarpetMoveTarget.center.position);
        Assert.NotEmpty(targets);
        Assert.All(targets, t => Assert.False(float.IsNaN(t.x), t.ToString()));
    }

    [Fact]
    public void RidingCarIsNotStartedTwice()
    {
        var carpet = Carpet(out var car);
        carpet.SendMessage("OnTriggerEnter", car.GetComponent<Collider>());
        EngineHost.Frame(5);
        var target = car.magicCarpetMoveTarget.center.position;
        carpet.SendMessage("OnTriggerEnter", car.GetComponent<Collider>());
        // A second trigger while riding leaves the current target where it was.
        Assert.Equal(target, car.magicCarpetMoveTarget.center.position);
        // Adding 205 frames to the 5 above completes the 210-step ride.
        EngineHost.Frame(205);
        Assert.False(car.isOnMagicCarpet);
    }

    [Fact]
    public void CarEnteringBesideTheMiddleStartsThere()
    {
        var carpet = Carpet(out var car);
        // Beside point 12, at (10, 1, 50) on the second leg.
        car.transform.position = new Vector3(10, 1, 52);
        carpet.SendMessage("OnTriggerEnter", car.GetComponent<Collider>());
        var target = car.magicCarpetMoveTarget.center.position;
        // The target lies within 6 of that point, so the ride starts near it rather than at the
        // route's start.
        Assert.True((target - new Vector3(10, 1, 50)).magnitude < 6, target.ToString());
    }
}
