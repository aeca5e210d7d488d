using System.Collections.Generic;
using UnityEngine;

namespace MP
{
	/// <summary>
	/// The car's weapons (the MPBaseWeapons under it), one deployed at a time.
	/// </summary>
	public class Arsenal : MonoBehaviour
	{
		private MPBaseWeapon[] weapons;
		private int deployed = -1;

		void Awake()
		{
			weapons = GetComponentsInChildren<MPBaseWeapon>(true);
		}

		public IEnumerable<MPBaseWeapon> GetWeapons()
		{
			return weapons;
		}

		public MPBaseWeapon GetDeployed()
		{
			return deployed < 0 || !weapons[deployed].available ? null : weapons[deployed];
		}

		/// <summary>
		/// With authority the weapons start and take their start ammo.
		/// </summary>
		public void InitWeapons()
		{
			foreach (var weapon in weapons)
			{
				weapon.ErsatzOnStartAuthority();
				weapon.DoInitAtStartOfGame();
			}
		}

		/// <summary>
		/// The weapons take the load-out's look, then the first available one is deployed.
		/// </summary>
		public void UpdateLook(LoadOutInfo loi)
		{
			foreach (var weapon in weapons)
				weapon.UpdateLook(loi);
			deployed = -1;
			DeployNext();
		}

		/// <summary>
		/// Holsters the deployed weapon and deploys the next available one, wrapping round.
		/// </summary>
		public void DeployNext()
		{
			var current = deployed < 0 ? null : weapons[deployed];
			for (int i = 1; i <= weapons.Length; i++)
			{
				int next = (deployed + i) % weapons.Length;
				if (!weapons[next].available)
					continue;
				if (current)
					current.Holster();
				deployed = next;
				weapons[next].Deploy();
				return;
			}
		}
	}
}
