/*
 * Reads camera movement from the "Horizontal" and "Vertical" input axes. GetAxis can return values
 * between -1 and 1, not only whole steps.
 */
using UnityEngine;

namespace iron.input
{
    public class QwertyKeyboardLayoutInput : IKeyboardCameraInput
    {
        public KeyboardLayout Layout => KeyboardLayout.QWERTY;
        public float XValue => UnityEngine.Input.GetAxis("Horizontal");
        public float ZValue => UnityEngine.Input.GetAxis("Vertical");
    }
}
