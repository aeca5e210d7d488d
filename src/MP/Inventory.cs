using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace MP
{
	/// <summary>
	/// The items a car carries. The referee decides who may take an item.
	/// </summary>
	public class Inventory : NetworkBehaviour
	{
		private List<Pickup> items = new List<Pickup>();

		public void GetItem(Pickup item)
		{
			var car = GetComponent<MPCarController>();
			if (FindObjectOfType<BaseReferee>().RegisterGotPickup(item.netId, this, (int)car.team))
			{
				item.GetAcquired();
				items.Add(item);
			}
		}
	}
}
