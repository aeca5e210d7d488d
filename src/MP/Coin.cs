/*
 * Turns a pickup into something a car can collect. When a collider belonging to an MPCarController
 * enters the trigger, the coin turns off its colliders, hides its renderers, passes itself to that
 * car through GetACoin and plays its sound. RpcGetAcquired runs on clients. It destroys a coin
 * whose RespawnTime is float.MaxValue. If the coin sits under a Respawner, it starts a coroutine
 * that keeps the coin hidden and untouchable for RespawnTime seconds and then restores it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace MP
{
    public class Coin : NetworkBehaviour
    {
        [SerializeField]
        public float RespawnTime = 4;
        public enum CoinType
        {
            Coin, MissileLauncher, MushroomLauncher, LanceLauncher, MissileAmmo, MushroomAmmo
        }

        [SerializeField]
        CoinType coinType;


        /// <summary>
        /// Read-only; nothing shown changes the 6×6×6 default.
        /// </summary>
        public Vector3 boundsSize => _boundsSize;
        private Vector3 _boundsSize = new Vector3(6,6,6);


        [SerializeField]
        protected AudioSource aus;


        void OnTriggerEnter(Collider other)
        {
            HandleTriggerEnter(other);
        }

        protected virtual void HandleTriggerEnter(Collider other)
        {
            MPCarController mpcc;
            // GetComponentInParent also searches ancestors, so touching any child collider of a
            // car counts.
            if ((mpcc = other.GetComponentInParent<MPCarController>()))
            {
                // Turning colliders off first stops this coin from firing further trigger events
                // while it is hidden.
                Util.RBUtil.SetCollidersEnabled(transform, false);
                Util.RBUtil.ShowHideRenderers(gameObject, false);
                mpcc.GetACoin(this);
                aus.Play();
            }
        }

        [ClientRpc]
        public void RpcGetAcquired()
        {
            // A RespawnTime of float.MaxValue (a coin dropped by ItemSpawner) means it never comes
            // back, so it is destroyed.
            if (RespawnTime >= float.MaxValue)
            {
                //Destroy object
                Destroy(gameObject);
                return;
            }

            //otherwise just hide it
            Respawner respawner;
            // Without a Respawner ancestor nothing here shows the coin again.
            if ((respawner = GetComponentInParent<Respawner>()))
            {
                StartCoroutine(WaitAndPsuedoRespawn());
            }

        }


        IEnumerator WaitAndPsuedoRespawn()
        {
            Util.RBUtil.SetCollidersEnabled(transform, false);
            Util.RBUtil.ShowHideRenderers(gameObject, false);
            // With the default RespawnTime of 4, the coin reappears four seconds after being
            // taken.
            yield return new WaitForSeconds(RespawnTime);
            Util.RBUtil.SetCollidersEnabled(transform, true);
            Util.RBUtil.ShowHideRenderers(gameObject, true);
        }
    }
}
