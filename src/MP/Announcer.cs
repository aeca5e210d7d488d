/*
 * Relays announcements over the network. The owning client's copy sends commands so that the
 * server's copy registers Broadcast on the scene's shared AnnounceQueue event and enqueues a join
 * message. When the queue raises that event, Broadcast sends a ClientRpc that shows the text on
 * every client's copy through AnnounceUI. The UI and the queue are found in the scene on first use
 * and cached.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Events;

namespace MP
{
    public class Announcer : NetworkBehaviour
    {
        private AnnounceUI _announceUI;
        /// <summary>
        /// Unity's overloaded null check also treats a destroyed AnnounceUI as missing, so the
        /// scene is searched again after a scene change.
        /// </summary>
        private AnnounceUI announceUI
        {
            get
            {
                if (!_announceUI)
                {
                    _announceUI = FindObjectOfType<AnnounceUI>();
                }
                return _announceUI;
            }
        }
        private AnnounceQueue _q;
        private AnnounceQueue q
        {
            get
            {
                if (!_q)
                {
                    _q = FindObjectOfType<AnnounceQueue>();
                    print("AnnounceQueue null? " + (_q == null));
                }
                return _q;
            }
        }

        public override void OnStartAuthority()
        {
            DebugHUD.Debugg("announcer start auth" + DbugNetStatus());

            // This runs only on the owning client, but the command executes on the server, so the
            // listener is attached to the server's copy.
            CmdAddAnnounceListener();


        }

        [Command]
        void CmdAddAnnounceListener()
        {
            q.announceEvent.AddListener(Broadcast);
            // Requires an MPCarController on the same object; its GameObject name goes into the
            // join message.
            Enqueue(new Announcement { text = GetComponent<MPCarController>().name + " joined " + DbugNetStatus() });
        }

        void OnDestroy()
        {
            // Only the server's copy added a listener.
            if (_q) _q.announceEvent.RemoveListener(Broadcast);
        }

        /// <summary>
        /// This is called on the server whenever the queue raises its event, and it fans the
        /// announcement out to all clients.
        /// </summary>
        void Broadcast(Announcement ann)
        {
            RpcAnnounce(ann);
        }

        private string DbugNetStatus()
        {
            return string.Format("{0} {1} {2} {3}", netId, isServer ? "SRVR" : "NOT SRVR", isClient ? "CLI" : "NOT CLI", hasAuthority ? "hasAUTH" : "noAUTH");
        }

        [ClientRpc]
        private void RpcAnnounce(Announcement ann)
        {
            print("RpcAnnounce on: " + DbugNetStatus() + " | " + ann.text);
            announceUI.Announce(ann.text);
        }

        // clients call this to enqueue a new announcement
        public void Enqueue(Announcement ann)
        {
            DebugHUD.Debugg("try to Enq an ann: " + DbugNetStatus());
            print("will CmdEnque");
            // The sender needs authority over this object for the command to reach the server.
            CmdEnqueue(ann);

        }

        // client -> server announcement request
        [Command]
        void CmdEnqueue(Announcement ann)
        {
            DebugHUD.Debugg("CmdEnq ann: " + DbugNetStatus());
            q.Enqueue(ann);
        }

    }
}
