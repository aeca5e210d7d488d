using UnityEngine;

namespace Teldebex.Cameras
{
    public abstract class PivotBasedCameraRig : AbstractTargetFollower 
    {
        protected Transform m_Cam; // The camera
        protected Transform m_Pivot;// the point at which the camera pivots around
        
        protected virtual void Awake()
        {
            // The pivot is the camera's direct parent, so the camera must be nested under it.
            m_Cam = GetComponentInChildren<Camera>().transform;
            m_Pivot = m_Cam.parent;
        }
    }
}
