/*
 * Declares an empty Respawner component with no fields or behaviour.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace MP
{
	public class Respawner : MonoBehaviour
	{
	}
}
