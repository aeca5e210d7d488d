/*
 * Tests weapons on a car that has joined through Host, with shots fired by a simulated mouse click
 * and weapons switched with Tab. The tests cover missiles and their explosions, damage that spares
 * friends and lands only once, health running out and dropping items, the lance's cooldown and the
 * mushroom's slowdown. Collision and trigger callbacks are sent directly with SendMessage, and
 * frames are counted at 0.02 s each, so 400 frames make 8 s.
 */
using System.Linq;
using MP;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class WeaponTests
{
    /// <summary>Another player's car, of the other team than the car's.</summary>
    static MPCarController Other(MainScene scene, MPCarController car)
    {
        // The copy is spawned with client authority on a new connection, so it stands for a
        // different player, and its team is set opposite to the given car's.
        var go = Object.Instantiate(scene.carPrefab);
        NetworkServer.SpawnWithClientAuthority(go, new NetworkConnection());
        var other = go.GetComponent<MPCarController>();
        other.team = car.team == Team.Red ? Team.Blue : Team.Red;
        return other;
    }

    /// <summary>Clicks once the fire rate has passed since the last shot.</summary>
    static void Fire()
    {
        // Waits 16 frames before clicking so the previous shot's fire-rate wait has passed.
        EngineHost.Frame(16);
        Host.Press(1, KeyCode.Mouse0);
    }

    [Fact]
    public void FireSpawnsTheDeployedWeaponsMissileAndTabSwitches()
    {
        var car = Host.JoinedCar(out _);
        var arsenal = car.GetComponent<Arsenal>();
        var launcher = arsenal.GetDeployed();
        // The rocket launcher is the weapon deployed at the start.
        Assert.Equal(MPBaseWeapon.WeaponType.RocketLauncher, launcher._type);
        Fire();
        var missile = Object.FindObjectsOfType<Missile>().Single();
        Assert.Equal(launcher.launchPoint.position, missile.transform.position);
        Assert.Equal(car.team, missile.team);
        Assert.Equal(car.netId, missile.damageInfo.damagerNinstID);
        Assert.Equal(1, missile.damageInfo.damage);
        // One shot uses one round, leaving 9.
        Assert.Equal(9, launcher.ammo);
        EngineHost.Frame(3);
        // Three frames later the missile has left the launch point.
        Assert.NotEqual(launcher.launchPoint.position, missile.transform.position);

        // Tab moves from the launcher to the mushroom.
        Host.Press(1, KeyCode.Tab);
        Assert.Equal(MPBaseWeapon.WeaponType.Mushroom, arsenal.GetDeployed()._type);
        Fire();
        Assert.Single(Object.FindObjectsOfType<Mushroom>());

        // Its lifetime of 8 s over, the missile that hit nothing explodes and is removed.
        EngineHost.Frame(400);
        // A destroyed Unity object compares as false.
        Assert.False(missile);
        Assert.NotEmpty(Object.FindObjectsOfType<Explosion>());
    }

    [Fact]
    public void FireIsRefusedWithinTheFireRateAndWithoutAmmo()
    {
        var launcher = Host.JoinedCar(out _).GetComponent<Arsenal>().GetDeployed();
        Fire();
        // A click straight after a shot, without the wait, is refused.
        Host.Press(1, KeyCode.Mouse0);
        Assert.Single(Object.FindObjectsOfType<Missile>());
        Fire();
        Assert.Equal(2, Object.FindObjectsOfType<Missile>().Length);
        // Two shots take ammo from 10 to 8.
        Assert.Equal(8, launcher.ammo);

        launcher.LoseAllAmmo();
        Fire();
        Assert.Equal(2, Object.FindObjectsOfType<Missile>().Length);
        Assert.Equal(0, launcher.ammo);
    }

    [Fact]
    public void ExplosionHurtsAnEnemyOnceAndAFriendNever()
    {
        var car = Host.JoinedCar(out var scene);
        var enemy = Other(scene, car);
        Fire();
        var missile = Object.FindObjectOfType<Missile>();
        var hit = new Collision(enemy.GetComponent<Collider>(), new ContactPoint(enemy.transform.position, Vector3.back));
        missile.SendMessage("OnCollisionEnter", hit);
        // The second collision does not make a second explosion.
        missile.SendMessage("OnCollisionEnter", hit);
        var explosion = Object.FindObjectsOfType<Explosion>().Single();
        Assert.Equal(car.team, explosion.team);
        Assert.Equal(enemy.transform.position, explosion.transform.position);
        // The explosion pushes the enemy.
        Assert.NotEqual(Vector3.zero, enemy.GetComponent<Rigidbody>().velocity);

        foreach (var c in enemy.GetComponentsInChildren<Collider>().Concat(car.GetComponentsInChildren<Collider>()))
            explosion.SendMessage("OnTriggerEnter", c);
        // Although every collider of the enemy is fed in, it loses only 1 of its 3 hit points; the
        // friendly car loses none.
        Assert.Equal(2, enemy.GetComponent<Health>().hitPoints);
        Assert.Equal(3, car.GetComponent<Health>().hitPoints);
    }

    [Fact]
    public void HealthRunningOutDropsWhatTheCarCarries()
    {
        var car = Host.JoinedCar(out _);
        var health = car.GetComponent<Health>();
        // The car carries 2 coins before it is hurt.
        EngineHost.Set(car, "coinCount", 2);
        health.TakeDamage(new DamageInfo { damage = 1 });
        Assert.Equal(2, health.hitPoints);
        Assert.Empty(Object.FindObjectsOfType<Coin>());

        health.TakeDamage(new DamageInfo { damage = 2 });
        // Health reaching 0 drops everything the car carries and restores the full 3 hit points.
        Assert.Equal(3, health.hitPoints);
        Assert.Equal(0, car.GetCoinCount());
        Assert.All(car.GetComponent<Arsenal>().GetWeapons(), w => Assert.Equal(0, w.ammo));
        // 2 coins, 3 launchers, 2 ammo packs; then nothing is left to drop.
        Assert.Equal(7, Object.FindObjectsOfType<Coin>().Length);
        health.TakeDamage(new DamageInfo { damage = 3 });
        // Running out again drops nothing more.
        Assert.Equal(7, Object.FindObjectsOfType<Coin>().Length);

        // The lost launcher fires nothing, even with ammo, until its item is taken again.
        void Take(Coin coin) => coin.SendMessage("OnTriggerEnter", car.GetComponent<Collider>());
        // Ammo alone does not bring back the lost launcher.
        Take(Object.FindObjectsOfType<AmmoCollectCoin>().First());
        Fire();
        Assert.Empty(Object.FindObjectsOfType<Missile>());
        Take(Object.FindObjectsOfType<WeaponEnableItem>().First(w => w.weaponType == MPBaseWeapon.WeaponType.RocketLauncher));
        Take(Object.FindObjectsOfType<AmmoCollectCoin>().Single());
        Fire();
        Assert.Single(Object.FindObjectsOfType<Missile>());
    }

    [Fact]
    public void LanceHitsAnEnemyThenCoolsDown()
    {
        var car = Host.JoinedCar(out var scene);
        // This is set on the prefab before Other copies it, so only the enemy gets 10 hit points;
        // the joined car keeps 3.
        EngineHost.Set(scene.carPrefab.GetComponent<Health>(), "maxHitPoints", 10);
        var enemy = Other(scene, car);
        var health = enemy.GetComponent<Health>();
        var lance = car.GetComponentInChildren<MPLanceWeapon>();
        EngineHost.Set(lance, "CollisionDmgCooldownTime", 1f);
        var tip = lance.GetMissileFollowParent().gameObject;
        tip.SendMessage("OnTriggerEnter", enemy.GetComponent<Collider>());
        // The lance deals no damage while it is not the deployed weapon.
        Assert.Equal(10, health.hitPoints);

        Host.Press(1, KeyCode.Tab);
        // Two Tabs go from the launcher, through the mushroom, to the lance.
        Host.Press(1, KeyCode.Tab);
        Assert.Same(lance, car.GetComponent<Arsenal>().GetDeployed());
        // The lance ignores its own car.
        tip.SendMessage("OnTriggerEnter", car.GetComponent<Collider>());
        tip.SendMessage("OnTriggerEnter", enemy.GetComponent<Collider>());
        // One hit takes 4 hit points, from 10 to 6.
        Assert.Equal(6, health.hitPoints);
        Assert.NotEqual(Vector3.zero, enemy.GetComponent<Rigidbody>().velocity);
        Assert.Equal(3, car.GetComponent<Health>().hitPoints);
        tip.SendMessage("OnTriggerEnter", enemy.GetComponent<Collider>());
        // A second hit within the one-second cooldown does nothing.
        Assert.Equal(6, health.hitPoints);
        // 55 frames are 1.1 s, which is past the 1 s cooldown.
        EngineHost.Frame(55);
        tip.SendMessage("OnTriggerEnter", enemy.GetComponent<Collider>());
        Assert.Equal(2, health.hitPoints);
    }

    [Fact]
    public void MushroomPlantedOnTheGroundSlowsACar()
    {
        var car = Host.JoinedCar(out _);
        Host.Press(1, KeyCode.Tab);
        Fire();
        var shroom = Object.FindObjectOfType<Mushroom>();
        EngineHost.Frame(55);
        var ground = GameObject.Find("Ground").GetComponent<Collider>();
        // Touching ground with an upward contact normal plants the mushroom and turns its collider
        // into a trigger.
        shroom.SendMessage("OnCollisionEnter", new Collision(ground, new ContactPoint(shroom.transform.position, Vector3.up)));
        Assert.True(shroom.GetComponent<Collider>().isTrigger);

        shroom.SendMessage("OnTriggerEnter", car.GetComponent<Collider>());
        Assert.Single(Object.FindObjectsOfType<Explosion>());
        EngineHost.Hold(KeyCode.W);
        EngineHost.Frame(2);
        var wheel = car.GetComponentInChildren<WheelCollider>();
        // The mushroom's hit halves the torque from 400 to 200.
        Assert.Equal(200f, wheel.motorTorque);
        // 250 frames are 5 s; by then the mushroom is gone and full torque is back.
        EngineHost.Frame(250);
        Assert.False(shroom);
        Assert.Equal(400f, wheel.motorTorque);
    }
}
