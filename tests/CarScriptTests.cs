/*
 * Checks the car scripts on a car built with a rigidbody and four wheel colliders: each test
 * attaches the script under test, holds keys or sends trigger messages, steps frames and reads
 * back torque, steering, grip, drag, centre of mass and velocity. Some velocities are compared as
 * one-decimal strings, so small float error does not fail them.
 */
using System.Linq;
using MP;
using UnityEngine;
using Xunit;

public class CarScriptTests
{
    /// <summary>
    /// Returns the wheels in child order Wheel0 to Wheel3, which the steering and grip assertions
    /// index by position; mass defaults to 1.
    /// </summary>
    static WheelCollider[] Car(out GameObject car, float mass = 1)
    {
        EngineHost.Reset();
        car = new GameObject("Car");
        car.AddComponent<Rigidbody>().mass = mass;
        // Copies the out parameter into a local because C# forbids using an out parameter inside
        // the lambda below.
        var c = car;
        return Enumerable.Range(0, 4).Select(i => EngineHost.Child(c, "Wheel" + i).AddComponent<WheelCollider>()).ToArray();
    }

    [Fact]
    public void WheelerDrivesFlipsAndTurnsToTheGroundWithEngineSound()
    {
        var wheels = Car(out var car, 1000);
        foreach (var w in wheels) w.forceAppPointDistance = .2f;
        car.transform.position = Vector3.up;
        car.transform.rotation = Quaternion.Euler(30, 0, 0);
        MainScene.Ground(new Vector3(20, 1, 20), new Vector3(0, -.5f, 0));
        var wheeler = car.AddComponent<Wheeler>();
        EngineHost.Set(wheeler, "m_WheelMeshes", wheels.Select(w => w.gameObject).ToArray());
        var noise = car.AddComponent<CarNoiseMaker>();
        noise.car = wheeler;
        noise.HighAccelSound = EngineHost.Child(car, "High").AddComponent<AudioSource>();
        noise.LowAccelSound = EngineHost.Child(car, "Low").AddComponent<AudioSource>();

        EngineHost.Hold(KeyCode.W, KeyCode.A);
        EngineHost.Frame();
        // The expected -0.2 matches the negated forceAppPointDistance set on every wheel above;
        // only wheels 0 and 1 steer.
        Assert.Equal(-.2f, car.GetComponent<Rigidbody>().centerOfMass.y, 5);
        Assert.All(wheels, w => Assert.Equal(40f, w.motorTorque));
        Assert.Equal(new[] { -30f, -30f, 0f, 0f }, wheels.Select(w => w.steerAngle));
        Assert.True(wheeler.isAccelerating && noise.HighAccelSound.isPlaying && noise.LowAccelSound.isPlaying);
        // No wheel is grounded, so the nose-down car turns 80% of the way to the ground found under it.
        Assert.Equal(6f, Quaternion.Angle(Quaternion.identity, car.transform.rotation), 3);

        // Holding W and S together is expected to reverse the torque to -40, with F giving an
        // upward speed of 20 and the low engine sound going silent.
        EngineHost.Hold(KeyCode.W, KeyCode.S, KeyCode.F);
        EngineHost.Frame();
        Assert.All(wheels, w => Assert.Equal(-40f, w.motorTorque));
        Assert.Equal(20f, car.GetComponent<Rigidbody>().velocity.y, 4);
        Assert.Equal(0f, noise.LowAccelSound.volume);
    }

    [Fact]
    public void RaceCarMovePushesAlongTheGround()
    {
        Car(out var car);
        car.transform.rotation = Quaternion.Euler(-30, 0, 0);
        MainScene.Ground(new Vector3(20, 1, 20), new Vector3(0, -1.5f, 0));
        car.AddComponent<RaceCarMove>();
        EngineHost.Hold(KeyCode.W);
        // Four frames give 4 × 15 × 0.02 = 1.2 of speed, and 1.2 × cos 30 ≈ 1.04 prints as 1.0
        // with the one-decimal ToString.
        EngineHost.Frame(4);
        // 15 x 0.02 a step along the nose-up forward laid flat on the ground (cos 30).
        Assert.Equal("(0.0, 0.0, 1.0)", car.GetComponent<Rigidbody>().velocity.ToString());
    }

    [Fact]
    public void SlipperyManagerScalesAndRestoresGrip()
    {
        var wheels = Car(out var car);
        var slip = car.AddComponent<SlipperyManager>();
        string Grip() => string.Join(" ", wheels.Select(w => System.FormattableString.Invariant($"{w.forwardFriction.stiffness:0.###}/{w.sidewaysFriction.stiffness:0.###}")));
        EngineHost.Frame();
        // Two calls of 0.5 compound to 0.25 on both curves, while the two -0.3 tweaks below give
        // 0.7, not 0.4, so a tweak does not stack.
        slip.ApplySlip(.5f);
        slip.ApplySlip(.5f);
        Assert.Equal("0.25/0.25 0.25/0.25 0.25/0.25 0.25/0.25", Grip());
        slip.RestoreFrictionCurves();
        slip.TweakSidewaysFriction(-.3f);
        slip.TweakSidewaysFriction(-.3f);
        Assert.Equal("1/0.7 1/0.7 1/0.7 1/0.7", Grip());
        // Sideways slip halves 0.7 to 0.35; uneven slip then halves both curves again on wheels 0
        // and 2 only, leaving wheels 1 and 3 at 1/0.35.
        slip.ApplySidewaysSlip(.5f);
        slip.ApplyUnevenSlip(.5f, 1);
        Assert.Equal("0.5/0.175 1/0.35 0.5/0.175 1/0.35", Grip());
        slip.SetAngularDrag(3);
        Assert.Equal(3, car.GetComponent<Rigidbody>().angularDrag);
        slip.RestoreRB();
        Assert.Equal(.05f, car.GetComponent<Rigidbody>().angularDrag);
    }

    [Fact]
    public void SetCenterOfMassHoldsTheBodyTillItSetsTheBase()
    {
        Car(out var car);
        // The car sits at x 3, yet the expected centre of mass has x 0, so the value is checked in
        // the body's own space.
        car.transform.position = new Vector3(3, 0, 0);
        var box = car.AddComponent<BoxCollider>();
        box.center = Vector3.up;
        EngineHost.Set(car.AddComponent<SetCenterOfMass>(), "centerer", box);
        EngineHost.Set(car.GetComponent<SetCenterOfMass>(), "useBase", true);
        var rb = car.GetComponent<Rigidbody>();
        // Load runs before any frame, and the body is expected to stay kinematic until the first
        // frame sets the base.
        EngineHost.Load();
        Assert.True(rb.isKinematic);
        EngineHost.Frame();
        Assert.False(rb.isKinematic);
        Assert.Equal(new Vector3(0, .5f, 0), rb.centerOfMass);
    }

    [Fact]
    public void WaterMarksTheCarAndSlowsItsFall()
    {
        Car(out var car, 100);
        var col = car.AddComponent<BoxCollider>();
        var mp = car.AddComponent<MPCarController>();
        var water = new GameObject("Water");
        water.AddComponent<WaterBuoyancy>();
        EngineHost.Frame();
        water.SendMessage("OnTriggerEnter", col);
        Assert.True(mp.isInWater);
        car.GetComponent<Rigidbody>().velocity = new Vector3(2, -10, 4);
        // With mass 100 and a 0.02 step, 500 up adds 500 × 0.02 / 100 = 0.1, so y becomes -10 ×
        // 0.05 + 0.1 = -0.4, while x and z halve to 1 and 2.
        water.SendMessage("OnTriggerStay", col);
        // Keeps 5% of the fall and half the drift, then 500 up for a step: + 0.1.
        Assert.Equal("(1.0, -0.4, 2.0)", car.GetComponent<Rigidbody>().velocity.ToString());
        water.SendMessage("OnTriggerExit", col);
        Assert.False(mp.isInWater);
    }
}
