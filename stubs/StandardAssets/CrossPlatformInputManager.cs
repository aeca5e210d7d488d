// Replacement for Standard Assets' CrossPlatformInputManager: the keyboard axes only, raw, no smoothing.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        /// <summary>Horizontal: A/D or the arrows; Vertical: W/S or the arrows; Jump: Space.</summary>
        public static float GetAxis(string name)
        {
            switch (name)
            {
                case "Horizontal": return Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow);
                case "Vertical": return Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow);
                case "Jump": return Axis(KeyCode.Space, KeyCode.Space);
                default: return 0f;
            }
        }

        static float Axis(KeyCode key, KeyCode alt)
        {
            return Input.GetKey(key) || Input.GetKey(alt) ? 1f : 0f;
        }
    }
}
