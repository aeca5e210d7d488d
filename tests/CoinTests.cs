/*
 * Checks coin, ammo, weapon and inventory pickups on a car from Host.JoinedCar. Most pickups are
 * copies of MainScene prefabs, fired by sending OnTriggerEnter with one of the car's colliders.
 * The tests then read the coin count, the arsenal's ammo and deployed weapon, whether the pickup
 * is shown, and what ItemSpawner drops when items are lost.
 */
using System;
using System.Linq;
using MP;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;
using Object = UnityEngine.Object;

public class CoinTests
{
    /// <summary>A copy of the coin prefab in the world, touched by one of the car's wheels.</summary>
    static Coin Take(MPCarController car, Transform prefab)
    {
        var coin = Object.Instantiate(prefab).GetComponent<Coin>();
        coin.SendMessage("OnTriggerEnter", car.GetComponentInChildren<WheelCollider>());
        return coin;
    }

    static MPBaseWeapon Weapon(MPCarController car, MPBaseWeapon.WeaponType type)
    {
        // Single throws unless the arsenal has exactly one weapon of the type, so a duplicate or
        // missing type fails the test here.
        return car.GetComponent<Arsenal>().GetWeapons().Single(w => w._type == type);
    }

    [Fact]
    public void CoinsAreTakenHiddenAndCounted()
    {
        var car = Host.JoinedCar(out _);
        var prefab = MainScene.CoinPrefab<Coin>("Coin");
        Take(car, prefab);
        var coin = Take(car, prefab);
        Assert.Equal(2, car.GetCoinCount());
        Assert.False(coin.GetComponent<Collider>().enabled);
        Assert.False(coin.GetComponent<Renderer>().enabled);
        Assert.True(coin.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void RespawningCoinComesBackAndDroppedCoinIsDestroyed()
    {
        var car = Host.JoinedCar(out _);
        EngineHost.Set(car, "coinCount", 1);
        car.GetComponent<ItemSpawner>().SpawnLostItems();
        // The exact-type check skips Coin subclasses such as ammo or weapon items, leaving the one
        // plain coin dropped for coinCount 1.
        var dropped = Object.FindObjectsOfType<Coin>().Single(c => c.GetType() == typeof(Coin));
        dropped.SendMessage("OnTriggerEnter", car.GetComponent<Collider>());
        var coin = Object.Instantiate(MainScene.CoinPrefab<Coin>("Coin")).GetComponent<Coin>();
        // Only this copy is put under a Respawner; the dropped coin has none and is expected to be
        // destroyed instead.
        coin.transform.SetParent(new GameObject("Respawner").AddComponent<Respawner>().transform);
        coin.SendMessage("OnTriggerEnter", car.GetComponent<Collider>());
        EngineHost.Frame();
        // A destroyed Unity object converts to false, which is what this checks one frame after
        // the pickup.
        Assert.False(dropped);
        // After 196 frames the coin is still hidden, and after 206 it is back, so it returns
        // somewhere in that window.
        EngineHost.Frame(195);
        Assert.False(coin.GetComponent<Collider>().enabled);
        EngineHost.Frame(10);
        Assert.True(coin.GetComponent<Collider>().enabled);
        Assert.True(coin.GetComponent<Renderer>().enabled);
    }

    [Fact]
    public void WeaponAndAmmoPickups()
    {
        var car = Host.JoinedCar(out _);
        var arsenal = car.GetComponent<Arsenal>();
        var rocket = arsenal.GetDeployed();
        var shroom = Weapon(car, MPBaseWeapon.WeaponType.Mushroom);
        // The 5 ammo goes to the deployed rocket launcher, 15 in all, while an ammo pickup leaves
        // the coin count at 0.
        Take(car, MainScene.CoinPrefab<AmmoCollectCoin>("Ammo", "amount", 5));
        Assert.Equal(15, rocket.ammo);
        Assert.Equal(3, shroom.ammo);
        Assert.Equal(0, car.GetCoinCount());

        // With the mushroom marked unavailable, one Tab moves from the rocket launcher to the
        // lance; once the pickup makes it available again, two more Tabs reach it.
        EngineHost.Set(shroom, "available", false);
        Host.Press(1, KeyCode.Tab);
        Assert.Same(Weapon(car, MPBaseWeapon.WeaponType.Lance), arsenal.GetDeployed());
        Take(car, MainScene.CoinPrefab<WeaponEnableItem>("Item", "weaponType", MPBaseWeapon.WeaponType.Mushroom));
        Host.Press(1, KeyCode.Tab);
        Host.Press(1, KeyCode.Tab);
        Assert.Same(shroom, arsenal.GetDeployed());
    }

    [Fact]
    public void InventoryHoldsWhatTheRefereeAllows()
    {
        var car = Host.JoinedCar(out var scene);
        var other = Object.Instantiate(scene.carPrefab);
        NetworkServer.SpawnWithClientAuthority(other, new NetworkConnection());
        var goat = new GameObject("Goat");
        goat.AddComponent<BoxCollider>().isTrigger = true;
        goat.AddComponent<MeshRenderer>();
        var pickup = goat.AddComponent<Pickup>();
        NetworkServer.Spawn(goat);

        goat.SendMessage("OnTriggerEnter", car.GetComponentInChildren<WheelCollider>());
        Assert.False(goat.GetComponent<Collider>().enabled);
        Assert.False(goat.GetComponent<Renderer>().enabled);
        // Shown again but still held, it is refused to a second car.
        pickup.GetUnacquired(FENLEVIA.Util.PosRo.From(goat.transform));
        goat.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
        Assert.True(goat.GetComponent<Collider>().enabled);
        Assert.True(goat.GetComponent<Renderer>().enabled);
        // The referee still takes the pickup as lost from the first car's inventory, the one that
        // touched it.
        Assert.True(scene.referee.RegisterLostPickup(pickup.netId, car.GetComponent<Inventory>(), 0));
    }

    [Fact]
    public void LostItemsAreDroppedOnTheGroundOrFloating()
    {
        var car = Host.JoinedCar(out _);
        var spawner = car.GetComponent<ItemSpawner>();
        // With two coins and the lance marked unavailable, the drop is expected to hold two plain
        // coins, weapon items for the rocket launcher and mushroom only, and ammo coins of 3 and
        // 10.
        EngineHost.Set(car, "coinCount", 2);
        EngineHost.Set(Weapon(car, MPBaseWeapon.WeaponType.Lance), "available", false);
        spawner.SpawnLostItems();
        var dropped = Object.FindObjectsOfType<Coin>();
        Assert.Equal(2, dropped.Count(c => c.GetType() == typeof(Coin)));
        Assert.Equal(new[] { MPBaseWeapon.WeaponType.RocketLauncher, MPBaseWeapon.WeaponType.Mushroom },
            dropped.OfType<WeaponEnableItem>().Select(w => w.weaponType).OrderBy(t => t));
        Assert.Equal(new[] { 3, 10 }, dropped.OfType<AmmoCollectCoin>().Select(a => a.amount).OrderBy(a => a));
        Assert.All(dropped, c => Assert.Equal(3f, c.transform.position.y, 3));
        Assert.All(dropped, c => Assert.Equal(float.MaxValue, c.RespawnTime));

        // Only the plain coin has a prefab now, and there is no ground.
        var field = typeof(ItemSpawner).GetField("spawnables", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        // The element type of spawnables is not named here, so the one-element array is made from
        // the runtime element type, letting SetValue accept it; only the first entry, the plain
        // coin, is kept.
        var all = (Array)field.GetValue(spawner);
        var coinOnly = Array.CreateInstance(all.GetType().GetElementType(), 1);
        Array.Copy(all, coinOnly, 1);
        field.SetValue(spawner, coinOnly);
        Object.Destroy(GameObject.Find("Ground"));
        // Destroy is deferred to the end of the frame in Unity, hence the frame before spawning
        // again.
        EngineHost.Frame();
        spawner.SpawnLostItems();
        var floating = Object.FindObjectsOfType<Coin>().Except(dropped).ToArray();
        Assert.Equal(2, floating.Count(c => c.GetType() == typeof(Coin)));
        Assert.Equal(2, floating.Length);
        // With no ground under them, the coins are expected 3 above the car instead of at height
        // 3.
        Assert.All(floating, c => Assert.Equal(car.transform.position.y + 3f, c.transform.position.y, 3));
    }
}
