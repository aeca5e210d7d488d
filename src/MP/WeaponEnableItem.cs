/*
 * A Coin pickup that also carries a weapon type value.
 */
using UnityEngine;

namespace MP
{
    public class WeaponEnableItem : Coin
    {
        public MPBaseWeapon.WeaponType weaponType;

    }
}
