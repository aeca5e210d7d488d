using UnityEngine;

namespace MP
{
	/// <summary>
	/// The car's hit points. When they run out the car loses what it carries and they refill.
	/// </summary>
	public class Health : MonoBehaviour
	{
		[SerializeField] private int maxHitPoints = 3;
		public int hitPoints { get; private set; }

		void Awake()
		{
			hitPoints = maxHitPoints;
		}

		public void TakeDamage(DamageInfo info)
		{
			hitPoints -= info.damage;
			if (hitPoints > 0)
				return;

			// The drop reads what the car carries, so it runs before the coins and weapons go.
			GetComponent<ItemSpawner>().SpawnLostItems();
			GetComponent<MPCarController>().coinCount = 0;
			foreach (var weapon in GetComponent<Arsenal>().GetWeapons())
			{
				weapon.available = false;
				weapon.LoseAllAmmo();
			}
			hitPoints = maxHitPoints;
		}
	}
}
