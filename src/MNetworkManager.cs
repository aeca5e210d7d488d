/*
 * Extends the network manager so that listeners learn when this instance goes online or offline,
 * and so that each new player is spawned at the origin. Starting a host or a client raises the
 * status event with Connected true, and stopping a host raises it with false. RequestDisconnect
 * stops the host while a server or client is active. The event object is created on first access,
 * so listeners can subscribe before any status change.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Events;


public class MNetStatusChanged : UnityEvent<MNetStatus>
{
    
}

public class MNetworkManager : NetworkManager
{
    private MNetStatusChanged _OnMNetStatusChanged;
    
    public MNetStatusChanged OnMNetStatusChanged
    {
        get
        {
            if (_OnMNetStatusChanged == null)
            {
                _OnMNetStatusChanged = new MNetStatusChanged();
            }
            return _OnMNetStatusChanged;
        }
    }

    public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
    {
       
        print("on server add plyaer: MNetMan");
        
        // The player is placed at the origin with no rotation instead of at a start position.
        var player = (GameObject)Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
        NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
    }

    public override void OnStartHost()
    {
        base.OnStartHost();
        OnMNetStatusChanged.Invoke(new MNetStatus{Connected = true});
    }
    public override void OnStartClient(NetworkClient client)
    {
        base.OnStartClient(client);
 

        OnMNetStatusChanged.Invoke(new MNetStatus{Connected = true});
    }

    public override void OnStopHost()
    {
        base.OnStopHost();
        OnMNetStatusChanged.Invoke(new MNetStatus{Connected = false});
    }
    
    public void RequestDisconnect()
    {
        if (NetworkServer.active || NetworkClient.active )
        {
            StopHost();
        }
    }
}
