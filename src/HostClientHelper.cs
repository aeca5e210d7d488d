using UnityEngine;
using UnityEngine.Networking;
using Event = Teldebex.Session.Event;

public class HostClientHelper : NetworkBehaviour
{
    
}
