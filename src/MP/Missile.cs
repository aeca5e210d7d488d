/*
 * A networked rigidbody projectile. When it starts on a client it launches once: it plays its hiss
 * and trail, waits a frame, then moves a fixed distance each physics step while turning toward
 * missileInfo.targetPos. It explodes when its lifetime in steps runs out or on a collision, unless
 * its layer is NoCollisions. The explosion happens once: it spawns an Explosion carrying its team
 * and damage info, pushes the body it hit, and destroys the missile shortly after. GetPortalled
 * can redirect it mid-flight. The creator and the target are found by matching car netIds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using MP.Util;
using MP.Audio;

namespace MP
{
[RequireComponent (typeof(Rigidbody))]
public partial class Missile : NetworkBehaviour
{
	public Team team;
	public float LifeTimeSeconds = 8;
	public Transform target;
	public Transform immune;
	[SerializeField]
	[Range(0f,1f)]
	private float seekingness = 0.5f;
	[SerializeField]
	private float innerSeekRadius = 15f;
	[SerializeField]
	private float outerSeekRadius = 5f;
	/// <summary>
	/// In LaunchOLD, the number of physics steps between seek updates.
	/// </summary>
	[SerializeField]
	private float seekTimeResolution = 2;
	public Rigidbody rb {
		get;
		protected set;
	}
	[SerializeField]
	protected ParticleSystem trail;
	[SerializeField]
	private Transform _meshParent;
	[SerializeField]
	private Explosion explosion;
	public float launchForce = 40, leaveLaunchPointSpeed = 2;
    [HideInInspector]
    public float lFMultiplier = 1; 
	public Transform meshParent{
		get{ return _meshParent;}
	}
	public DamageInfo damageInfo {
		get {
			return missileInfo.damageInfo;
		}
	}
	bool exploded;
    [Header("units per fixed update")]
    [SerializeField]
    private float StraightSpeed = 3;

	private ConstantForce _cf;
	/// <summary>
	/// Fetched on first use and cached; GetPortalled needs a ConstantForce on the missile.
	/// </summary>
	private ConstantForce cf {
		get {
			if (!_cf) {
				_cf = GetComponent<ConstantForce> ();
			}
			return _cf;
		}
	}
	public override void OnStartClient(){
		InitLaunch ();
	}

	protected MPCarController FindCar(){
		// Tries the server lookup first, then scans the cars by netId, which works on clients. It
		// throws if neither finds the object, and returns null if the object has no
		// MPCarController.
		GameObject creatorGO = NetworkServer.FindLocalObject (damageInfo.damagerNinstID);
		if (!creatorGO) {
			foreach (MPCarController obj in FindObjectsOfType<MPCarController>()) {
				if (obj.netId == damageInfo.damagerNinstID) {
					creatorGO = obj.gameObject;
					break;
				}
			}
			if (!creatorGO) {
				throw new System.Exception ("couldn't find a GO for netInstID: " + damageInfo.damagerNinstID);
			}
		}
		MPCarController car;
		if (car = creatorGO.GetComponent<MPCarController> ()) {
			return car;
		}
		return null;
	}

	protected bool OwnerIsLocalPlayer(){
		// Finds the creator as FindCar does: the server lookup, then the cars by netId on clients.
		GameObject creatorGO = FindCar ().gameObject;
		NetworkBehaviour nBeha;
		if (nBeha = creatorGO.GetComponent<NetworkBehaviour> ()) {
			return nBeha.isLocalPlayer;
		}
		DebugHUD.Debugg ("no net obj for : " + netId + "in OwnerIsLocalPlayer");
		return false;
	}

	public virtual void BeDisarmed(bool disarmed = true){
		print ("disarm: " + disarmed);
		// A kinematic body is no longer moved by physics, which holds the missile still.
		GetComponent<Rigidbody> ().isKinematic = disarmed;
	}
	public virtual void BeArmed(){
		BeDisarmed (false);
	}
    [SerializeField]
    private bool ShootWithCamDir = true;

	public void GetPortalled(Transform b){
			rb.MovePosition (b.position);
			rb.MoveRotation (b.rotation);
			// Keeps the speed and points it out of the exit. Example: 30 units/s in any direction
			// becomes 30 along b.forward.
			rb.velocity = rb.velocity.magnitude * b.forward;
			Vector3 relForce = cf.relativeForce;

			// Turns the local thrust into a world force of the same size along the exit's forward.
			cf.relativeForce = Vector3.zero;
			cf.force = b.forward * relForce.magnitude;

			// Clearing the target keeps seeking from turning the missile back through the portal.
			target = null;

	}
    [SerializeField]
    float hitForce = 3000;

	protected virtual void InitLaunch(){
		// Makes the launch happen only once.
		if (started) {
			return;
		}
		started = true;
		rb = GetComponent<Rigidbody> ();
		StartCoroutine (Launch ());
	}
	/// <summary>
	/// Like FindCar's fallback scan, but it returns null instead of throwing.
	/// </summary>
	protected MPCarController FindCreator(){
		foreach(MPCarController netObj in FindObjectsOfType<MPCarController>()){
			if (netObj.netId == damageInfo.damagerNinstID) {
				return netObj;
			}
		}
		return null;
	}

	protected Transform FindTarget(NetworkInstanceId targID){
		foreach(MPCarController netObj in FindObjectsOfType<MPCarController>()){
			if (netObj.netId == targID) {
				return netObj.transform;
			}
		}
        return null;
        
	}
	[SerializeField]
	protected MP.Audio.MultiAudio hiss;
	public int armedLayer;
	protected bool started;
	protected int layer;

	protected virtual IEnumerator Launch(){

		hiss.Play ();
		trail.Play ();
		// Waits one frame before the missile starts moving.
		yield return null;
		StartCoroutine (MoveStraight ());
	}

	IEnumerator MoveStraight(){
		float seconds = Time.fixedDeltaTime;
		// Converts the lifetime into physics steps. Example: 8 s with fixedDeltaTime 0.02 gives
		// 400 steps, which at StraightSpeed 3 is 1200 units, or 150 units/s. The (int) cast
		// truncates any fraction.
		float val = LifeTimeSeconds / seconds;//ticks
		rb.useGravity = false;
        // A non-kinematic body still gets OnCollisionEnter, and turning gravity off keeps it from
        // sagging between steps.
        rb.isKinematic = false;
		Transform currTarg = FindTarget (missileInfo.targetID);
		Vector3 targPos;
		for (int i = 0; i < (int)val; i++) {
			// Moves along the facing direction whatever the rigidbody's velocity is.
			rb.MovePosition (rb.position + transform.forward * StraightSpeed);
            // Read again each step, so a changed target position redirects the missile in flight.
            targPos = missileInfo.targetPos;
			Vector3 toTargPos = targPos - transform.position;
			// With seekingness 0.5 each step halves the remaining angle: 40° off becomes 20°, then
			// 10°.
			rb.MoveRotation (Quaternion.Slerp (rb.rotation, Quaternion.LookRotation (toTargPos), seekingness));
			yield return new WaitForFixedUpdate ();
		}
		doExplode ();
	}

	/// <summary>
	/// Waits until started, then adds thrust and arms the body. It slides off the launch point,
	/// fires an impulse, then seeks target or dummyTarget every seekTimeResolution steps until the
	/// lifetime ends.
	/// </summary>
	protected virtual IEnumerator LaunchOLD(){
		print ("Launch");
		while (true) {
			if (started) {
				ConstantForce leftOnMissile = rb.gameObject.AddComponent<ConstantForce> ();
				leftOnMissile.relativeForce = relConstantForce;
				BeArmed ();
				float storeDrag = rb.drag;
				trail.Play ();
				hiss.Play ();

				// With fixedDeltaTime 0.02 there are 40 steps; i starts at 2, so the offset grows
				// from 2/40 to 39/40 of leaveLaunchPointSpeed.
				float litTicks = (0.8f / Time.fixedDeltaTime);
				for (int i = 2; i < litTicks; i++) {
					rb.MovePosition (launchPoint.pos + launchPoint.forward * leaveLaunchPointSpeed* i/litTicks);
					yield return new WaitForFixedUpdate ();
				}

				// Drag is zero for 0.2 s so the impulse is not damped, then it is restored.
				rb.drag = 0;
				rb.AddForce (rb.transform.forward * launchForce, ForceMode.Impulse);
				yield return new WaitForSeconds (0.2f);
				rb.drag = storeDrag;
                Transform currTarg = target ? target : dummyTarget;

                print ("launch targ: " + (currTarg ? currTarg.name : " null targ"));
                Vector3 launchPos = transform.position;
				float littlewaitSeconds = Time.fixedDeltaTime * seekTimeResolution;
				// Example: 0.02 × 2 = 0.04 s per update, so 8 s gives 200 updates.
				float val = LifeTimeSeconds / littlewaitSeconds;

				for (int i = 0; i < (int)val; i++) {

					if (currTarg) {
						if ((transform.position - launchPos).sqrMagnitude > outerSeekRadius) {
							Quaternion preRot = rb.rotation;
							Vector3 dirToTarg = currTarg.position - transform.position;
							Vector3 dirToUse = dirToTarg;
							// Cuts turning near the target. Example: at distance 7.5 with radius
							// 15, innerSeek is 1 − 56.25/225 = 0.75, so the factor is 0.5 − 0.375
							// = 0.125; at 15 or beyond the full seekingness applies.
							float innerSeek = Mathf.Clamp01 ( 1f - (dirToTarg).sqrMagnitude /(innerSeekRadius * innerSeekRadius));
							Quaternion lookToUse = Quaternion.LookRotation (dirToTarg);
							float larg = 0;
							// If ground lies closer than the target along a direction halfway
							// between the velocity and straight down, the missile steers along the
							// ground's plane and turns 0.4 faster.
							if (RBUtil.GroundCast (new Ray (transform.position, Vector3.Lerp(rb.velocity, Vector3.down, 0.5f)), out hit, 6, -1)
							    && hit.distance * hit.distance < (dirToTarg).sqrMagnitude) {
								dirToUse = RBUtil.ProjectOnNormal (hit.normal, dirToTarg);
								lookToUse = Quaternion.LookRotation (dirToUse);
								larg = 0.4f;
							}
							rb.MoveRotation (Quaternion.Slerp (preRot, lookToUse, 
								seekingness - innerSeek*seekingness + larg));
						}
					} else {
						// With no target it follows the terrain, aiming 12 units ahead along the
						// surface and 5 units above it; it probes down first, then forward.
						if (RBUtil.GroundCast (new Ray (transform.position, Vector3.down), out hit, 12, -1)) {
							Vector3 flyProj = RBUtil.ProjectOnNormal (hit.normal, transform.forward);
							Vector3 move =
								hit.point + (flyProj * 12) + (hit.normal * 5) - transform.position;

							rb.MoveRotation (Quaternion.Slerp (rb.rotation, Quaternion.LookRotation (move), 0.5f));
						} else if(RBUtil.GroundCast (new Ray (transform.position, transform.forward), out hit, 12, -1)) {
							Vector3 flyProj = RBUtil.ProjectOnNormal (hit.normal, transform.forward);
							Vector3 move =
								hit.point + (flyProj * 12) + (hit.normal * 5) - transform.position;

							rb.MoveRotation (Quaternion.Slerp (rb.rotation, Quaternion.LookRotation (move), 0.5f));
						}
					}
					yield return new WaitForSeconds (littlewaitSeconds);
				}
				print ("time out explode");
				doExplode ();
				break;
			}
			yield return new WaitForFixedUpdate ();
		}
	}

	protected virtual Explosion MakeExplosion(){
		Explosion explosionClone = Instantiate<Explosion> (explosion);
		explosionClone.team = team;
		explosionClone.TakeDamageInfo (damageInfo);
        explosionClone.transform.position = transform.position;
		return explosionClone;
	}

	private void doExplode ()
	{
		// This guard stops a collision and the timeout from both exploding the missile.
		if (exploded) {
			return;
		}
		exploded = true;
		Explosion clone = MakeExplosion ();
		// Only OnCollisionEnter sets collision, so a timeout explosion stays at the missile's
		// position.
		if (collision != null) {
			Vector3 sumNormal = Vector3.zero;
			Vector3 sumPoint =  Vector3.zero;
			foreach (ContactPoint cPt in collision.contacts) {
				sumNormal += cPt.normal;
				sumPoint += cPt.point;
			}
			// Averages the contacts, e.g. normals (0,1,0) and (1,0,0) give (0.5,0.5,0). Lerp with
			// 0 leaves that average unchanged, and the push is its reverse times hitForce, applied
			// at the mean contact point.
			sumNormal /= collision.contacts.Length;
			sumPoint /= collision.contacts.Length;
			if (collision.rigidbody) {
				collision.rigidbody.AddForceAtPosition (Vector3.Lerp (sumNormal, Vector3.up, 0f) * -1f * hitForce, sumPoint);
			} 
			clone.transform.position = sumPoint;
		}
		// The missile lingers 0.2 s; its dummy target is removed right away.
		Destroy (gameObject, 0.2f);

		if (dummyTarget) {
			Destroy (dummyTarget.gameObject);
		}
	}

	private RaycastHit hit;
	public Transform dummyTarget;

	Collision collision;

	protected virtual void OnCollisionEnter (Collision collision)
	{
		// A missile on this layer ignores contacts and keeps flying.
		if (gameObject.layer == LayerMask.NameToLayer ("NoCollisions")) {
			return;
		}
		this.collision = collision;
		doExplode ();

	}

}
}
