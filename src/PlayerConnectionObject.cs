/*
 * Only the local player's connection object asks the server to create playerP and spawn it with
 * this client's authority.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PlayerConnectionObject : NetworkBehaviour
{


	[SerializeField] private Transform playerP;

	// Use this for initialization
	void Start () {

		if (!isLocalPlayer)
			return;
		
		print("PConn obj: authotiry ? " +  hasAuthority);
				
		CmdSpawnPlayer();

	}

	[Command]
	void CmdSpawnPlayer()
	{
		var p = Instantiate(playerP);
		NetworkServer.SpawnWithClientAuthority(p.gameObject, connectionToClient);

	}

}
