using UnityEngine.Networking;
using UnityEngine;
using MP.Util;
namespace MP
{
    [RequireComponent(typeof(Rigidbody))]
    public partial class Missile : NetworkBehaviour
    {
        public partial struct MissileInfo
        {
            public override string ToString()
            {
                // This includes the target and the camera origin but omits the damage info.
                return
                    string.Format(
                        "MInfo: targetPos: {0} | tarID: {1} | originCamPR: {2}", targetPos.ToString(), targetID, originCamPR.ToString()); ;
            }
        }
    }

}
