/*
 * Each frame, unless FreezeCam is set, the rig copies its target's position and rotation. When it
 * has no target, it first picks a car this client has authority over.
 */
using MP;
using UnityEngine;

namespace Teldebex.Cameras
{
    /// <summary>
    /// The car camera: follows the local player's car each frame unless frozen.
    /// </summary>
    public class ThirdCam : PivotBasedCameraRig
    {
        public bool FreezeCam { get; set; }

        protected override void FollowTarget(float deltaTime)
        {
            if (FreezeCam)
                return;
            if (!m_Target)
            {
                foreach (var car in FindObjectsOfType<MPCarController>())
                {
                    // If several cars have authority, the last one found becomes the target.
                    if (car.hasAuthority) m_Target = car.transform;
                }
                if (!m_Target)
                    return;
            }
            transform.position = m_Target.position;
            transform.rotation = m_Target.rotation;
        }
    }
}
