/*
 * Drives a hosted car with held keys and checks what reaches its WheelColliders and Rigidbody:
 * throttle, steering, brake, jump, pausing with the third-person camera and cursor, a slow-down
 * that wears off, and a magic-carpet target. Each test starts from Host.JoinedCar, so the car it
 * gets is the one with local authority. EngineHost.Hold sets the held keys and EngineHost.Frame
 * advances time, so calling Hold before Frame decides what input the car sees.
 */
using System.Linq;
using MP;
using Teldebex.Cameras;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;
using RoutePoint = MP.Util.MPOpenEndedWaypointCircuit.RoutePoint;

public class DriveTests
{
    /// <summary>
    /// Returns the wheels in hierarchy order; the steer check below expects the two steered wheels
    /// first.
    /// </summary>
    static WheelCollider[] Wheels(Component car) { return car.GetComponentsInChildren<WheelCollider>(); }

    [Fact]
    public void HeldKeysReachTheWheels()
    {
        var car = Host.JoinedCar(out var scene);
        var other = Object.Instantiate(scene.carPrefab).transform;
        // Authority goes to a fresh connection rather than the local one, so this car must ignore
        // the held keys and keep zero torque.
        NetworkServer.SpawnWithClientAuthority(other.gameObject, new NetworkConnection());
        EngineHost.Hold(KeyCode.W, KeyCode.A);
        EngineHost.Frame(10);
        Assert.All(Wheels(car), w => Assert.Equal(400f, w.motorTorque));
        // W gives 400 motor torque on every wheel, and A turns only the first two wheels, to -25
        // degrees.
        Assert.Equal(new[] { -25f, -25f, 0f, 0f }, Wheels(car).Select(w => w.steerAngle));
        Assert.All(Wheels(other), w => Assert.Equal(0f, w.motorTorque));

        EngineHost.Hold(KeyCode.Space);
        EngineHost.Frame(2);
        // With only Space held, motor torque falls to 0 and brake torque rises to 1000.
        Assert.All(Wheels(car), w => Assert.Equal((0f, 1000f), (w.motorTorque, w.brakeTorque)));

        var rb = car.GetComponent<Rigidbody>();
        // Ten frames of E followed by a release give a single jump of 5, not ten jumps stacked.
        Host.Press(10, KeyCode.E);
        Assert.Equal(5f, rb.velocity.y, 3);
        // A press followed by a rendered frame with no physics step still jumps.
        EngineHost.Hold(KeyCode.E);
        EngineHost.Frame();
        EngineHost.Hold();
        car.SendMessage("Update");
        EngineHost.Frame();
        // The 10 is the 5 left from the first jump plus 5 from this one.
        Assert.Equal(10f, rb.velocity.y, 3);
    }

    [Fact]
    public void EscapePausesAndEscapeOrUnpauseResumes()
    {
        var car = Host.JoinedCar(out var scene);
        var cam = Object.FindObjectOfType<ThirdCam>();
        Host.Press(1, KeyCode.Escape);
        // One frame of Escape shows the panel, freezes the camera, and shows and unlocks the
        // cursor.
        Assert.True(scene.pausePanel.activeSelf && cam.FreezeCam && Cursor.visible);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        car.transform.position = new Vector3(50, 0, 0);
        EngineHost.Frame();
        Assert.NotEqual(car.transform.position, cam.transform.position);

        Host.Press(1, KeyCode.Escape);
        Assert.False(scene.pausePanel.activeSelf || cam.FreezeCam);
        // On resume the camera snaps back to the car, but the cursor stays unlocked until the
        // mouse click that follows.
        Assert.Equal(car.transform.position, cam.transform.position);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Host.Press(1, KeyCode.Mouse0);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        Host.Press(1, KeyCode.Escape);
        // The Unpause button resumes the game just as a second Escape does.
        Host.Click("Unpause");
        Assert.False(scene.pausePanel.activeSelf || cam.FreezeCam);
    }

    [Fact]
    public void SlowedTorqueWearsOff()
    {
        var car = Host.JoinedCar(out _);
        car.GetSlowed(1f);
        EngineHost.Hold(KeyCode.W);
        EngineHost.Frame(2);
        // GetSlowed(1) halves the 400 that W gives, to 200.
        Assert.Equal(200f, Wheels(car)[0].motorTorque);
        EngineHost.Frame(50);
        Assert.Equal(400f, Wheels(car)[0].motorTorque);
    }

    [Fact]
    public void CarpetTargetMovesTheCar()
    {
        var car = Host.JoinedCar(out _);
        car.isOnMagicCarpet = true;
        car.magicCarpetMoveTarget.center = new RoutePoint { position = new Vector3(5, 2, 30), direction = Vector3.right };
        EngineHost.Hold(KeyCode.A);
        EngineHost.Frame(2);
        // On the carpet, the car is placed exactly at the target's position and faces the target's
        // direction, here +x.
        Assert.Equal(new Vector3(5, 2, 30), car.transform.position);
        Assert.Equal(0f, Vector3.Distance(Vector3.right, car.transform.forward), 3);
        // Steering input is ignored until isSteeringAllowed is set; after that, A gives the usual
        // -25.
        Assert.Equal(0f, Wheels(car)[0].steerAngle);
        car.magicCarpetMoveTarget.isSteeringAllowed = true;
        EngineHost.Frame(2);
        Assert.Equal(-25f, Wheels(car)[0].steerAngle);
    }
}
