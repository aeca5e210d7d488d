using UnityEngine;
using UnityEngine.Experimental.Networking.PlayerConnection;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.Types;
namespace MP {
    public partial class MPCarController : NetworkBehaviour 
    {
        partial struct Valid3
        {
            /// <summary>
            /// The out vector is zeroed when the value is invalid, so callers can use it even when
            /// false is returned.
            /// </summary>
            public bool SetIf(out Vector3 vv)
            {
                if (valid)
                {
                    vv = v;
                }
                else
                {
                    vv = Vector3.zero;
                }

                return valid;
            }

            public bool SetIf(out Valid3 vv)
            {
                if (valid)
                {
                    vv = this;
                }
                else
                {
                    // On an invalid value a default Valid3 is produced rather than a copy of this
                    // one.
                    vv = new Valid3();
                }
                return valid;
            }
        }

        public partial struct FireInfo {
            public override string ToString()
            {
                // launchPoint is not included in the string.
                return  string.Format("FInfo: camPR: {0} | tarPos: {1} | carNetID: {2} | tarID: {3}",
                    camPosRo.ToString(), targetPos.ToString(),carNetId,targetID);
            }
        }
    } 
}
