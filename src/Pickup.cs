/*
 * Makes an object collectable: any Inventory found on an entering collider or its parents receives
 * this pickup through GetItem. GetAcquired turns off its colliders and hides it. GetUnacquired
 * aligns it to a given position and rotation and shows it again.
 */
using UnityEngine;
using UnityEngine.Networking;
using MP.Util;
using MP;
using FENLEVIA.Util;

//Coins and Items
public class Pickup : NetworkBehaviour
{
    public enum ItemType
    {
        Goat
    }

    [SerializeField]
    private ItemType _type;
    public ItemType type
    {
        get
        {
            return _type;
        }
    }


    Transform startParent;

    protected virtual void Start()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        HandleTriggerEnter(other);
    }

    protected virtual void HandleTriggerEnter(Collider other)
    {

        // Checking parents lets a hit on any child collider of the holder count.
        var inventory = other.GetComponentInParent<Inventory>();
        if (inventory)
        {
            inventory.GetItem(this);
        }
    }

    public virtual void GetAcquired()
    {
        print("item getting ACquired");
        RBUtil.SetCollidersEnabled(transform, false);
        RBUtil.ShowHideRenderers(gameObject, false);
    }

    public virtual void GetUnacquired(PosRo posRo)
    {
        print("item getting UNacquired");

        // The object is aligned before its colliders come back on.
        RBUtil.Align(transform, posRo);
        RBUtil.SetCollidersEnabled(transform, true);
        RBUtil.ShowHideRenderers(gameObject, true);
    }

}
