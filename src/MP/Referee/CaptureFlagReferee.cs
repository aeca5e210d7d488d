/*
 * Subclasses BaseReferee without adding any members of its own.
 */
using UnityEngine;
using UnityEngine.Networking;
using MP;

namespace MP.Referee
{
    public class CaptureFlagReferee : BaseReferee {
    }
}
