/*
 * Scatters a destroyed car's belongings as pickups. The authority client reads its coin count and
 * its arsenal, then sends commands so that the server instantiates matching prefabs from the
 * serialized spawnables table and spawns them on the network. The pickups land at random ground
 * points around the car. Coins and weapon pickups go through CmdSpawnCoins. Ammo goes through
 * CmdSpawnAmmoPack, which also writes the amount into the pack.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace MP
{
    public class ItemSpawner : NetworkBehaviour
    {
        /// <summary>
        /// Lookup table from pickup type to prefab; GetSpawnable returns the first matching entry,
        /// so later duplicates are ignored.
        /// </summary>
        [SerializeField]
        private SpawnableCoin[] spawnables;
        [System.Serializable]
        struct SpawnableCoin
        {
            public Coin.CoinType type;
            public Transform prefab;
        }
        private RaycastHit ghit;
        private Ray ray;
        private float ang;
        private float spreadInnerRadius = 4f;
        private float spreadOuterRadius = 12f;
        /// <summary>
        /// Weapon types without their own case fall to default and yield the missile launcher
        /// pickup, the same as RocketLauncher.
        /// </summary>
        private Coin.CoinType FromWeapon(MPBaseWeapon we)
        {
            switch (we._type)
            {
                case MPBaseWeapon.WeaponType.RocketLauncher:
                default:
                    return Coin.CoinType.MissileLauncher;
                case MPBaseWeapon.WeaponType.Mushroom:
                    return Coin.CoinType.MushroomLauncher;
                case MPBaseWeapon.WeaponType.Lance:
                    return Coin.CoinType.LanceLauncher;
            }
        }
        /// <summary>
        /// Lance has no case here and would fall to default; SpawnLostItems avoids that by skipping
        /// lance ammo.
        /// </summary>
        private Coin.CoinType AmmoFromWeapon(MPBaseWeapon we)
        {
            switch (we._type)
            {
                case MPBaseWeapon.WeaponType.RocketLauncher:
                default:
                    return Coin.CoinType.MissileAmmo;
                case MPBaseWeapon.WeaponType.Mushroom:
                    return Coin.CoinType.MushroomAmmo;
            }
        }
        public void SpawnLostItems()
        {
            // Only the client with authority continues, so each drop is requested once rather than
            // once per client.
            if (!hasAuthority) return;
            MPCarController cc = GetComponent<MPCarController>();
            int coins = cc.GetCoinCount();
            // A car holding 5 coins yields 5 separate coin pickups, each placed by its own
            // SpreadPosition call.
            CmdSpawnCoins(Coin.CoinType.Coin, transform.position, coins);

            Arsenal arsenal = GetComponent<Arsenal>();
            foreach (var weapon in arsenal.GetWeapons())
            {
                if (weapon.available)
                {
                    CmdSpawnCoins(FromWeapon(weapon), transform.position, 1);
                }
                if (weapon.ammo > 0 && weapon._type != MPBaseWeapon.WeaponType.Lance)
                {
                    // The whole ammo count goes into a single pack; for example, 12 rockets become
                    // one pack with amount 12.
                    CmdSpawnAmmoPack(AmmoFromWeapon(weapon), weapon.ammo, transform.position, 1);
                }
            }
        }
        private Transform GetSpawnable(Coin.CoinType coin)
        {
            foreach (var coinSpawn in spawnables)
            {
                if (coinSpawn.type == coin) return coinSpawn.prefab;
            }
            print("didn't find: " + coin + " spawnables: " + spawnables.Length);
            return null;
        }
        [Command]
        void CmdSpawnCoins(Coin.CoinType coin, Vector3 position, int howMany)
        {
            // If the table has no prefab for this type, a warning is logged and nothing is
            // spawned.
            if (!GetSpawnable(coin))
            {
                Debug.LogWarning("i don't have that type of coin to spawn " + coin);
                return;
            }

            for (int i = 0; i < howMany; i++)
            {
                // The prefab's Coin boundsSize is passed so that the pickup can be raised by half
                // its height above the ground.
                var whereTo = SpreadPosition(GetSpawnable(coin).GetComponentInChildren<Coin>().boundsSize);
                var toSpawn = Instantiate(GetSpawnable(coin), whereTo, Quaternion.identity);
                toSpawn.GetComponentInChildren<Coin>().RespawnTime = float.MaxValue; // dont respawn. this causes issues client side
                                                                                     // i think respawn bc coin is null on client, so respawn ends up nullref'ng
                NetworkServer.Spawn(toSpawn.gameObject);
            }

        }

        [Command]
        void CmdSpawnAmmoPack(Coin.CoinType coin, int ammoCount, Vector3 position, int howMany)
        {
            if (!GetSpawnable(coin))
            {
                Debug.LogWarning("i don't have that type of coin to spawn " + coin);
                return;
            }

            for (int i = 0; i < howMany; i++)
            {
                var whereTo = SpreadPosition(GetSpawnable(coin).GetComponentInChildren<Coin>().boundsSize);
                var toSpawn = Instantiate(GetSpawnable(coin), whereTo, Quaternion.identity);
                var ammoPack = toSpawn.GetComponentInChildren<AmmoCollectCoin>();
                ammoPack.amount = ammoCount;
                toSpawn.GetComponentInChildren<Coin>().RespawnTime = float.MaxValue; // dont respawn. this causes issues client side
                                                                                     // i think respawn bc coin is null on client, so respawn ends up nullref'ng
                NetworkServer.Spawn(toSpawn.gameObject);
            }

        }

        /// <summary>
        /// Picks a random angle and a distance between the inner radius (4) and the outer radius
        /// (12) around this object, then casts down from 10 units above that point. On a hit, it
        /// returns the hit point pushed out along the surface normal by half the bounds height; for
        /// example, a height of 1 gives 0.5. On a miss, it returns the offset point at the car's
        /// own height plus half the bounds height.
        /// </summary>
        private Vector3 SpreadPosition(Vector3 b) // bounds
        {
            var pos = transform.position;
            ang = Random.Range(0, Mathf.PI * 2);
            var nudge = (new Vector3(Mathf.Cos(ang), 0, Mathf.Sin(ang))) * (Random.Range(spreadInnerRadius, spreadOuterRadius));
            ray = new Ray(pos + nudge + Vector3.up * 10f, Vector3.down);
            if (MP.Util.RBUtil.GroundCastUpThenDown(ray, out ghit))
            {
                print(b.y);
                return ghit.point + (b.y / 2) * ghit.normal;
            }
            print("raycast miss");
            return pos + nudge + Vector3.up * b.y / 2;
        }
    }

}
