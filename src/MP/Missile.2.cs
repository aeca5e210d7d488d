/*
 * Missile state that the car's CmdFire fills before spawning: damage, the camera pose the shot
 * came from, a target point and a target id.
 */
using UnityEngine.Networking;
using UnityEngine;
using MP.Util;
using FENLEVIA.Util;
namespace MP
{
    [RequireComponent(typeof(Rigidbody))]
    public partial class Missile : NetworkBehaviour
    {
        public MissileInfo missileInfo;
        public PosRo launchPoint;
        public Vector3 relConstantForce;
        protected Vector3 dbugSuggestedForward;

        public partial struct MissileInfo
        {
            public DamageInfo damageInfo;
            public PosRo originCamPR;
            public Vector3 targetPos;
            public NetworkInstanceId targetID;

            public override string ToString()
            {
                // damageInfo is left out of the text, and the network layout lives in
                // GeneratedNetworkCode's MissileInfo pair.
                return
                    string.Format(
                        "MInfo: targetPos: {0} | tarID: {1} | originCamPR: {2}", targetPos.ToString(), targetID, originCamPR.ToString()); ;
            }
        }
    }

}
