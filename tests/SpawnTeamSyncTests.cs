/*
 * Tests for spawn points, the spawn point service, team assignment and position sync, each run on
 * a freshly reset EngineHost. Each test builds its objects, advances frames, and drives trigger
 * callbacks or RPCs directly with SendMessage or Host.Deliver before checking the results.
 */
using MP;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class SpawnTeamSyncTests
{
    /// <summary>
    /// Builds a body tagged "Player" by default, with a rigidbody and a network behaviour, spawns
    /// it on the server, and returns a box collider on the root object.
    /// </summary>
    static Collider Body(string name, string tag = "Player")
    {
        var go = new GameObject(name) { tag = tag };
        go.AddComponent<Rigidbody>();
        go.AddComponent<NetworkBehaviour>();
        NetworkServer.Spawn(go);
        return go.AddComponent<BoxCollider>();
    }

    /// <summary>
    /// Builds a trigger spawn point at x = i * 10, so Point(2) stands at (20, 1, 0).
    /// </summary>
    static SpawnPoint Point(int i)
    {
        var go = new GameObject("SpawnPoint" + i);
        go.transform.position = new Vector3(i * 10, 1, 0);
        go.AddComponent<BoxCollider>().isTrigger = true;
        return go.AddComponent<SpawnPoint>();
    }

    [Fact]
    public void SpawnPointTracksItsOccupants()
    {
        EngineHost.Reset();
        var point = Point(0);
        // a2 is a second collider on a child of A, so A can enter twice; the rock is untagged.
        Collider a = Body("A"), a2 = EngineHost.Child(a.gameObject, "Bumper").AddComponent<BoxCollider>(), b = Body("B"), rock = Body("Rock", "Untagged");
        EngineHost.Frame();
        // An untagged body never becomes the occupant.
        point.SendMessage("OnTriggerEnter", rock);
        Assert.Null(point.GetOccupant());
        foreach (var c in new[] { a, a2, b, rock }) point.SendMessage("OnTriggerEnter", c);
        // With A, A's child collider, B and the rock all inside, A is reported as the occupant
        // because it entered first.
        Assert.Same(a.transform, point.GetOccupant());
        point.SendMessage("OnTriggerExit", rock);
        // The exit of A's child collider alone is enough for B to become the occupant, even though
        // A's own collider never left; the rock's exit changes nothing.
        point.SendMessage("OnTriggerExit", a2);
        Assert.Same(b.transform, point.GetOccupant());
        point.SendMessage("OnTriggerExit", b);
        Assert.Null(point.GetOccupant());
    }

    [Fact]
    public void NextGoesRoundTheFreePointsThenCopiesOne()
    {
        EngineHost.Reset();
        var points = new SpawnPoint[4];
        for (int i = 0; i < 4; i++) points[i] = Point(i);
        var service = new GameObject("Services").AddComponent<SpawnPointService>();
        Collider x = Body("X"), y = Body("Y"), z = Body("Z");
        // me is an id that no spawned object has; xId is X's real network id.
        NetworkInstanceId me = new NetworkInstanceId(999), xId = x.GetComponent<NetworkBehaviour>().netId;
        EngineHost.Frame();
        points[1].SendMessage("OnTriggerEnter", x);
        points[2].SendMessage("OnTriggerEnter", y);
        // With points 1 and 2 taken, an unknown player is handed the free points 0 and 3 in turn
        // and then 0 again. The fourth call, made for X, gets point 1, which X itself holds, so a
        // point held by the asking car does not count as taken.
        Assert.Equal(new[] { points[0], points[3], points[0], points[1] },
            new[] { service.Next(me), service.Next(me), service.Next(me), service.Next(xId) });

        // Z now fills 0 and 3 as well, so no point is free to anyone.
        points[0].SendMessage("OnTriggerEnter", z);
        points[3].SendMessage("OnTriggerEnter", z);
        var copy = service.Next(me);
        // With every point taken, the copy stands 15 above point 2's (20, 1, 0).
        Assert.Equal(new Vector3(20, 16, 0), copy.transform.position);
        // The copy is reused rather than made again.
        Assert.Same(copy, service.Next(me));
    }

    [Fact]
    public void NewCarJoinsTheSmallerSide()
    {
        EngineHost.Reset();
        var cars = new MPCarController[3];
        for (int i = 0; i < 3; i++)
        {
            var go = new GameObject("Car" + i);
            (cars[i] = go.AddComponent<MPCarController>()).team = i == 0 ? Team.Red : Team.Blue;
            NetworkServer.Spawn(go);
        }
        var service = new GameObject("Services").AddComponent<TeamAssignmentService>();
        // A new id is put on Red, the smaller side, and may not switch.
        Assert.Equal((int)Team.Red, service.GetAssignment(new NetworkInstanceId(999), out var canSwitch));
        Assert.False(canSwitch);
        // Car 2 keeps its Blue team and is allowed to switch.
        Assert.Equal((int)Team.Blue, service.GetAssignment(cars[2].netId, out canSwitch));
        Assert.True(canSwitch);
    }

    [Fact]
    public void RemoteCopyConvergesOnTheOwnersPose()
    {
        EngineHost.Reset();
        new GameObject("NetworkManager").AddComponent<NetworkManager>().StartHost();
        SyncPosition owner = null, copy = null;
        foreach (var name in new[] { "Owner", "Copy" })
        {
            var go = new GameObject(name);
            var sync = go.AddComponent<SyncPosition>();
            EngineHost.Set(sync, "rb", go.AddComponent<Rigidbody>());
            // The first object is spawned by the server as the owner; the second is spawned with
            // client authority on a new connection and plays the remote copy.
            if (owner == null) { owner = sync; NetworkServer.Spawn(go); }
            else { copy = sync; NetworkServer.SpawnWithClientAuthority(go, new NetworkConnection()); }
        }
        var ownerRb = owner.GetComponent<Rigidbody>();
        var copyRb = copy.GetComponent<Rigidbody>();
        ownerRb.velocity = new Vector3(0, 0, 10);
        copy.transform.position = new Vector3(8, 0, 0);
        EngineHost.Frame();
        // Before any RPC arrives, a frame leaves the copy where it was, even though the owner is
        // moving.
        Assert.Equal(new Vector3(8, 0, 0), copy.transform.position);

        Host.Deliver(copy, "RpcSyncPos", owner.transform.localPosition, owner.transform.localRotation, ownerRb.velocity);
        EngineHost.Frame();
        // After the RPC and one frame, x is halfway from the copy's 8 to the owner's 0, and the
        // owner's velocity has been taken over as it is.
        Assert.True(copy.transform.position == new Vector3(4, 0, 0.1f) && copyRb.velocity == ownerRb.velocity);
    }
}
