/*
 * Serializable holder for an aim field of view, editable in the inspector.
 */
using UnityEngine;

namespace Teldebex.Cameras {  
    [System.Serializable]
    public class AimSettings {
        public float aimFOV;
    }
}
