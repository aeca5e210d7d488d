/*
 * Keeps a rigidbody in step across the network. The owner sends its local position, rotation and
 * velocity every frame through a command, and the server relays them to all clients by RPC.
 * Non-owners store these as the target. From the first received value on, each physics step pulls
 * the body halfway toward the target and copies its velocity.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class SyncPosition : NetworkBehaviour
{
    [SerializeField]
    private Rigidbody rb;

    NetworkManager nman;
    bool valid;
    RBSyncData _target;

    public struct RBSyncData
    {
        public Vector3 pos;
        public Quaternion rot;
        public Vector3 velocity;
    }

    void Start()
    {
        nman = FindObjectOfType<NetworkManager>();
    }

    public RBSyncData target
    {
        get
        {
            return _target;
        }
    }

    void FixedUpdate()
    {
        if (hasAuthority) return;
        // Nothing moves until the first RPC has arrived.
        if (!valid) return;
        updateRB();
    }

    void updateRB()
    {
        // RTT is in milliseconds; dividing by 2000 gives half of it in seconds, so 100 ms becomes
        // 0.05.
        var delaySecondsAhead = nman.client.GetRTT() / 2000f;

        // The lead is how far the car moves in that time, e.g. 0.5 units forward at 10 units/s.
        var dist = target.velocity * delaySecondsAhead;

        rb.MovePosition(Vector3.Lerp(rb.position, target.pos + dist, .5f));
        rb.MoveRotation(Quaternion.Slerp(rb.rotation, target.rot, .5f));

        rb.velocity = target.velocity;
    }


    void Update()
    {
        if (hasAuthority)
        {
            CmdSyncPos(transform.localPosition, transform.localRotation, rb.velocity);
        }
    }

    [Command]
    protected void CmdSyncPos(Vector3 localPosition, Quaternion localRotation, Vector3 velocity)
    {
        RpcSyncPos(localPosition, localRotation, velocity);
    }
    [ClientRpc]
    void RpcSyncPos(Vector3 localPosition, Quaternion localRotation, Vector3 velocity)
    {
        // The owner skips its own echoed values.
        if (!hasAuthority)
        {
            _target.pos = localPosition;
            _target.rot = localRotation;
            _target.velocity = velocity;
            valid = true;
        }
    }
}
