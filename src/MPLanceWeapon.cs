/*
 * A melee weapon that never runs out of ammunition and needs no reload. When
 * ErsatzOnStartAuthority runs, the lance collider's trigger callback is routed to HandleLanceHit,
 * which damages and pushes cars of other teams. Deploy arms the lance unless a cooldown is
 * running. Each hit disarms the lance for CollisionDmgCooldownTime seconds and then rearms it.
 * Hiding the weapon mesh also disables the collider, so a hidden lance reports no hits.
 */
using System.Collections;
using Teldebex.Cameras;
using MP;
using UnityEngine;

public class MPLanceWeapon : MPBaseWeapon
{
	[SerializeField] private float LanceDamage = 4;
	[SerializeField] private float LancePushForce = 1200;

	[SerializeField] private Collider collder = null;
	[SerializeField] private ParticleSystem LanceParticleEffects = null;

	[SerializeField] private Transform missileFollowParent = null;
	public Transform GetMissileFollowParent() { return missileFollowParent; }


	private bool IsFireEffect = false;
	private bool shouldDealDamage = false;
	[SerializeField] private float CollisionDmgCooldownTime = 0;
	private bool isOnCooldown = false;

	
	private LanceMissile activeMissile;

	public override void ErsatzOnStartAuthority()
	{
		base.ErsatzOnStartAuthority();
		SetupCollider();
	}

	public override void ErsatsOnStartClient()
	{
		base.ErsatsOnStartClient();
	}

	private void SetupCollider()
	{
		collder.GetComponent<CollisionCallback>().OnTEnter.AddListener(HandleLanceHit);
	}

	/// <summary>
	/// A car of another team touched by the lance while it deals damage is hurt and pushed away,
	/// then the cooldown starts.
	/// </summary>
	void HandleLanceHit(CollisionCallback.CollisionCallbackTriggerInfo info)
	{
		MPCarController victim = info.collider.GetComponentInParent<MPCarController>();
		if (!shouldDealDamage || !victim || victim.team == car.team)
			return;
		// Damage is truncated to an int, so 4.5 would deal 4, and the attacker's car netId is
		// recorded as the damager.
		victim.GetComponent<Health>().TakeDamage(new DamageInfo { damage = (int)LanceDamage, damagerNinstID = car.netId });
		// The push points from the lance to the victim and has the same strength at any distance.
		victim.GetComponent<Rigidbody>().AddForce((victim.transform.position - transform.position).normalized * LancePushForce);
		StartCoroutine(Cooldown());
	}

	IEnumerator Cooldown()
	{
		if (shouldDealDamage)
		{
			isOnCooldown = true;
			shouldDealDamage = false;
			yield return new WaitForSeconds(CollisionDmgCooldownTime);
			shouldDealDamage = true;
			isOnCooldown = false;
		}
		
	}

	public override void Deploy()
	{
		base.Deploy();
		// Leaving the lance unarmed during a cooldown keeps Deploy from cutting the cooldown
		// short.
		if (!isOnCooldown)
		{
			shouldDealDamage = true;
		}
	}

	protected override void ShowHideMesh(bool show)
	{
		base.ShowHideMesh(show);
		collder.enabled = show;
	}

	public override void Reload()
	{

	}

	protected override void DecrementAmmo()
	{

	}

	protected override bool HasAmmo()
	{
		return true;
	}
	public void SetActiveMissile(LanceMissile lm)
	{
		activeMissile = lm;
	}

	public override bool CanFire(DownTimer fireTimer)
	{
		return base.CanFire(fireTimer);
	}

}
