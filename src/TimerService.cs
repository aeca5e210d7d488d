/*
 * A network behaviour with no members of its own.
 */
using UnityEngine;
using UnityEngine.Networking;

public class TimerService : NetworkBehaviour
{
}
