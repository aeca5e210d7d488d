/*
 * Gives a car a weapon with an ammo count, a per-team missile prefab and a loaded-missile mesh,
 * and a pivot that tilts to follow the camera. On authority start it hooks the referee's reset,
 * finds its car and camera info, and starts the aiming coroutine. UpdateLook then picks the prefab
 * and mesh once for the team. Deploy shows the weapon and redisplays the loaded missile after a
 * delay. CanFire gates each shot on ammo, fire rate and the fire timer, hiding the loaded mesh and
 * spending one round when it passes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace MP
{
public abstract partial class MPBaseWeapon : MonoBehaviour
{
	public enum WeaponType
	{
		RocketLauncher, Mushroom, Lance
	}

	public WeaponType _type = WeaponType.RocketLauncher;
	/// <summary>
	/// MaxAmmo caps AddAmmo; startAmmo is the value that DoInitAtStartOfGame and Reset restore.
	/// </summary>
	public int MaxAmmo = 100, startAmmo;
	[SerializeField]
	protected bool aimWithCamera = true;
	[SerializeField]
	protected MPCamInfo camInfo;
	public Transform launchPoint, pivot;
	[SerializeField]
	private float minWeaponUpAngle = 14, xPivotExtraUp = 15, maxWeaponUpAngle = 75;
	[SerializeField]
	private float launchPointXRoSensitivity = 1;

	[SerializeField]
	protected float fireRate = 0.3f;

	protected Missile currMissile;
	[HideInInspector]
	public Missile missileP;
    [Header("Set only one if no per team prefabs")]
    [SerializeField]
    protected Missile missilePRed;
    [SerializeField]
    protected Missile missilePBlue;
	protected Transform currMiMesh;

	[SerializeField]
	private bool _UsesCrosshairs;
	[SerializeField]
	protected Transform miMeshPRed, miMeshPBlu;
	[SerializeField]
	protected Transform meshParent;


	/// <summary>
	/// Copied from the parent car in ErsatzOnStartAuthority.
	/// </summary>
	protected Team team;
	internal bool available = true;
	protected bool isDeployed;

	protected MPCarController car;
	protected Quaternion baseLauchPointRo;

	public int ammo {
		get;
		protected set;
	}
	public bool UsesCrosshairs {
		get{ return _UsesCrosshairs; }
	}

	internal void AddAmmo(int amount){
		// Example: ammo 95 with MaxAmmo 100, adding 10 gives 100. A negative amount can lower ammo
		// but not below 0.
		ammo = Mathf.Clamp (ammo + amount, 0, MaxAmmo);
	}
	public void LoseAllAmmo(){
		ammo = 0;
	}
	RaycastHit hit;

	internal void UpdateLook(LoadOutInfo loi){
		// Because of this early return the look is chosen only once, and a later call with another
		// team keeps the first mesh.
		if(currMiMesh){
			return;
		}
		DebugHUD.Debugg ("Weap Update Look team: " + loi.ToString () + " my team: "+team);
		Transform miMesh;
		// Team 0 prefers red and any other team prefers blue, each falling back to the other
		// colour, so a single assigned prefab serves both teams.
		if (loi.team == 0) {
			missileP = missilePRed != null ? missilePRed : missilePBlue;
			miMesh = miMeshPRed != null ? miMeshPRed : miMeshPBlu;
		} else {
			missileP = missilePBlue != null ? missilePBlue : missilePRed;
			miMesh = miMeshPBlu != null ? miMeshPBlu : miMeshPRed;
		}
		// The clone is aligned before it is parented, so it takes the launch point's pose and then
		// moves with it.
		currMiMesh = Instantiate (miMesh);
		MP.Util.RBUtil.Align (currMiMesh, launchPoint);
		currMiMesh.SetParent (launchPoint);

	}

	#region mess
	public virtual void ErsatsOnStartClient(){
	}
	public virtual void ErsatzOnStartAuthority(){
		// When the referee resets the game, ammo goes back to startAmmo.
		FindObjectOfType<BaseReferee> ().OnReset.AddListener (Reset);
		car = GetComponentInParent<MPCarController> ();
	
		if (!camInfo) {
			camInfo = GetComponentInParent<MPCamInfo> ();
		}
		// Requires an MPCarController among the parents.
		team = car.team;
		if (launchPoint) {
			baseLauchPointRo = launchPoint.localRotation;
			if (aimWithCamera) {
				StartCoroutine (PointLaunchPoint ());
			}
		}
	}
	#endregion


	internal void DoInitAtStartOfGame(){
		ammo = startAmmo;
	}


	protected virtual void Start()
	{
	}

	protected virtual IEnumerator PointLaunchPoint()
	{
		while (true) {
			Vector3 asFwd = camInfo.cam.transform.forward;
			// Puts the camera's forward into the car's local space and drops the sideways part, so
			// the pivot only pitches. Example: camera 20° up gives an euler x of 340, and with
			// sensitivity 1 the pivot gets 325, which is 35° up.
			asFwd = car.transform.worldToLocalMatrix * asFwd;
			asFwd.x = 0;
            Quaternion asAim = Quaternion.LookRotation(asFwd);

            Vector3 asEuler = asAim.eulerAngles;
            asEuler.x *= launchPointXRoSensitivity;
            asEuler.x -= xPivotExtraUp;
            pivot.localRotation = Quaternion.Euler(asEuler);
			// Reaims once per physics step for as long as the component runs.
			yield return new WaitForFixedUpdate ();

		}
	}

	#region mess2
	public virtual void Deploy()
	{
		isDeployed = true;
		ShowHideMesh(true);
		// The missile mesh reappears only after DoReload's delay.
		Reload();
	}

	public virtual void Holster()
	{
		isDeployed = false;
		ShowHideMesh(false);
	}

	protected virtual void ShowHideMesh(bool show)
	{
		ShowHideMiMesh(show);
		foreach (Renderer rend in meshParent.GetComponentsInChildren<Renderer>())
			rend.enabled = show;
	}
	public virtual void ShowHideMiMesh(bool show){
		foreach (Renderer rend in currMiMesh.GetComponentsInChildren<Renderer>())
			rend.enabled = show;
	}

	public virtual void Reload()
	{
		StartCoroutine(DoReload());
	}

	IEnumerator DoReload()
	{
		yield return new WaitForSeconds(1);
		// After one second the loaded mesh returns only if the weapon is still deployed and no
		// missile is held.
		if (isDeployed && currMissile == null)
		{
			ShowHideMiMesh(true);
		}
	}

	public virtual void Reset()
	{
		ammo = startAmmo;
	}

	protected virtual void DecrementAmmo()
	{
		ammo--;
	}

	protected virtual bool HasAmmo()
	{
		return ammo > 0;
	}

	public virtual bool CanFire(DownTimer fireTimer)
	{
		// The && short-circuits, so the timer press is consumed only after the ammo and rate
		// checks pass. Example: with fireRate 0.3, a last shot at 10.0 and the time now 10.2, the
		// call returns false and the press stays unconsumed.
		bool shoot = HasAmmo() && Time.time - fireTimer.lastFireTime > fireRate && fireTimer.ExpendImmediate() ;
		if (shoot)
		{
			ShowHideMiMesh(false);
			DecrementAmmo();
		}
		return shoot;
	}
	#endregion
}
}
