/*
 * Wraps a UILazySusan with left and right buttons. Each press steps an unbounded index, spins the
 * carousel to it and raises onIndexChanged with that raw index. The raw index may be negative or
 * exceed the item count; GetPick folds it into 0..Count-1.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MP.UI
{
    public class LSIndexChanged : UnityEvent<int>
    { }

    public class LazySusanWidget : MonoBehaviour
    {
        LSIndexChanged _onIndexChanged;
        public LSIndexChanged onIndexChanged
        {
            get
            {
                // The event is created on first access, so listeners can subscribe before or after
                // Awake.
                if (_onIndexChanged == null) _onIndexChanged = new LSIndexChanged(); return _onIndexChanged;
            }
        }

        [Header("this, if none")]
        [SerializeField]
        UILazySusan ls;
        [SerializeField]
        Button leftButton, rightButton;
        int keyCurrent = 0;

        public int GetPick()
        {
            // This also rewrites keyCurrent; for example, with 3 items, -4 becomes -1 and then 2.
            // The carousel must hold at least one item.
            while (keyCurrent < 0)
            {
                keyCurrent += ls.Count;
            }
            return keyCurrent % ls.Count;
        }

        public UILazySusan GetLazySusan()
        {
            return ls;
        }

        void Awake()
        {
            // Falls back to a child carousel when none is assigned in the inspector.
            if (!ls) ls = GetComponentInChildren<UILazySusan>();
            leftButton.onClick.AddListener(MoveLeft);
            rightButton.onClick.AddListener(MoveRight);
        }

        public void MoveLeft()
        {
            keyCurrent--;
            ls.SpinTo(keyCurrent);
            onIndexChanged.Invoke(keyCurrent);
        }

        public void MoveRight()
        {
            keyCurrent++;
            ls.SpinTo(keyCurrent);
            onIndexChanged.Invoke(keyCurrent);
        }

    }
}
