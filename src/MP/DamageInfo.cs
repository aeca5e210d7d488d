/*
 * A damage amount plus a damager's network id, which CmdFire sets to the firing car.
 */
using UnityEngine.Networking;
using UnityEngine;
using MP;

namespace MP{	
	public struct DamageInfo
	{
        public int damage;
        public NetworkInstanceId damagerNinstID;
	}
}
