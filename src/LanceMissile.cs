/*
 * Launches a missile that stays attached to its owner's lance instead of flying free. It finds the
 * owning car, registers with that car's lance weapon, and then pulls its rigidbody toward the
 * weapon's follow point on every physics step. It starts its hiss and trail effects and schedules
 * its own destruction after LifeTimeSeconds. Collisions only reach the base missile once a car is
 * known and the hit body is a rigidbody outside the car's team layer.
 */
using System.Collections;
using System.Collections.Generic;
using MP;
using UnityEngine;
using UnityEngine.Networking;

public class LanceMissile : Missile
{
    MPCarController car;
    protected override void InitLaunch()
    {
        // car is assigned before StartCoroutine because the coroutine body runs at once up to its
        // first yield and reads car.
        car = FindCar();
        StartCoroutine(FollowLance());
        SprinkleParticles();
    }
    IEnumerator FollowLance()
    {
        rb = GetComponent<Rigidbody>();
        MPLanceWeapon lw = car.GetComponentInChildren<MPLanceWeapon>();
        // Without a lance weapon the coroutine ends, so nothing here moves the missile before its
        // lifetime timer destroys it.
        if (!lw)
        {
            Debug.LogWarning("no lance weapon to follow?");
            yield break;
        }
        lw.SetActiveMissile(this);
        var missilepoint = lw.GetMissileFollowParent();
        // The loop has no exit; it stops only when the object is destroyed, which ends its
        // coroutines.
        while (true)
        {
            // Vector3.Lerp clamps t to 1, so a large deltaTime snaps the missile onto the point;
            // at a deltaTime of 0.02, t is 0.44 and each step closes 44% of the remaining gap.
            rb.MovePosition(Vector3.Lerp(rb.position, missilepoint.position, Time.deltaTime * 22));
            yield return new WaitForFixedUpdate();
        }
    }

    void SprinkleParticles()
    {
        hiss.Play();
        trail.Play();
        Destroy(gameObject, LifeTimeSeconds);
    }
    void SetupFixedJoint()
    {
        rb = GetComponent<Rigidbody>();
        rb.isKinematic = false;
        rb.drag = rb.angularDrag = rb.mass = 0;
        var joint  = gameObject.AddComponent<FixedJoint>();
        joint.enableCollision = false;
        gameObject.layer = SpecificTeam.FriendOfTeamLayer(car.team);
        joint.connectedBody = car.GetComponent<Rigidbody>();
        // We need to specify how strong it is. A good way to do this is to say 
        // that it should break only when infinite force is applied. 
        joint.breakForce = Mathf.Infinity;
        joint.breakTorque = Mathf.Infinity;
    }

    protected override void OnCollisionEnter(Collision collision)
    {
        print("lanc miss oCE");
        // Hits are dropped when the car is unknown, when the collider has no attached rigidbody,
        // or when that body sits on the car's own team layer.
        if (!car || !collision.collider.attachedRigidbody || collision.collider.attachedRigidbody.gameObject.layer == SpecificTeam.LayerForTeam(car.team))
        {
            print("lance missile not ready");
            return;
        } 
        base.OnCollisionEnter(collision);
    }
    #region unet

    private void UNetVersion()
    {
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        bool dirtyBits = false;
        // The result is OR-combined with the base's dirty flag because this class writes no state
        // of its own.
        dirtyBits |= base.OnSerialize(writer, forceAll);
        return dirtyBits;
    }
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        base.OnDeserialize(reader, initialState);
    }
    #endregion
}
