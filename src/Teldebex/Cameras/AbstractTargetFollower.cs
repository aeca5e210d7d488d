using UnityEngine;

namespace Teldebex.Cameras
{
    /// <summary>
    /// A rig that follows a target every frame.
    /// </summary>
    public abstract class AbstractTargetFollower : MonoBehaviour
    {
        [SerializeField] protected Transform m_Target;

        public Transform Target { get { return m_Target; } }

        protected virtual void Update()
        {
            FollowTarget(Time.deltaTime);
        }

        protected abstract void FollowTarget(float deltaTime);
    }
}
