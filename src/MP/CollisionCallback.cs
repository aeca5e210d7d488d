/*
 * Re-raises this body's collision and trigger entries as UnityEvents, so other code can subscribe
 * without its own script on the object. Both events are created on first access, so listeners can
 * be added before any contact. Trigger events also carry this object's own collider alongside the
 * one that entered.
 */
using UnityEngine;
using UnityEngine.Events;

namespace MP
{
    [RequireComponent(typeof(Rigidbody))]
    public class CollisionCallback : MonoBehaviour
    {

        private CollEvent _OnEnter;
        private TriggerEvent _OnTEnter;

        public CollEvent OnEnter
        {
            get
            {
                if (_OnEnter == null)
                {
                    _OnEnter = new CollEvent();
                }
                return _OnEnter;
            }
        }

        public TriggerEvent OnTEnter
        {
            get
            {
                if (_OnTEnter == null)
                {
                    _OnTEnter = new TriggerEvent();
                }
                return _OnTEnter;
            }
        }

        void OnCollisionEnter(Collision collision)
        {
            OnEnter.Invoke(collision);
        }

        void OnTriggerEnter(Collider other)
        {
            OnTEnter.Invoke(new CollisionCallbackTriggerInfo()
            {
                enteredCollider = GetComponent<Collider>(),
                collider = other
            });
        }

        public class CollEvent : UnityEvent<Collision> { }

        public class TriggerEvent : UnityEvent<CollisionCallbackTriggerInfo> { }

        public struct CollisionCallbackTriggerInfo
        {
            public Collider enteredCollider;
            public Collider collider;
        }
    }
}
