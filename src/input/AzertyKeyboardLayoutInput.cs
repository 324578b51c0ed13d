/*
 * Maps AZERTY keys, and the arrow keys, to camera movement. D or Right gives X = 1 and Q or Left
 * gives X = -1. S or Down gives Z = -1 and Z or Up gives Z = 1. Values are always -1, 0 or 1.
 */
using UnityEngine;

namespace iron.input
{
    public class AzertyKeyboardLayoutInput : IKeyboardCameraInput
    {
        public KeyboardLayout Layout => KeyboardLayout.AZERTY;
        public float XValue
        {
            get
            {
                // Right is tested first, so holding D and Q together gives 1, not 0.
                if (UnityEngine.Input.GetKey(KeyCode.D) || UnityEngine.Input.GetKey(KeyCode.RightArrow))
                {
                    return 1f;
                }

                if (UnityEngine.Input.GetKey(KeyCode.Q) || UnityEngine.Input.GetKey(KeyCode.LeftArrow))
                {
                    return -1;
                }

                return 0f;
            }
        }

        public float ZValue
        {
            get
            {
                // Down is tested first, so holding S and Z together gives -1.
                if (UnityEngine.Input.GetKey(KeyCode.S) || UnityEngine.Input.GetKey(KeyCode.DownArrow))
                {
                    return -1f;
                }

                if (UnityEngine.Input.GetKey(KeyCode.Z) || UnityEngine.Input.GetKey(KeyCode.UpArrow))
                {
                    return 1f;
                }

                return 0f;
            }
        }
    }
}
