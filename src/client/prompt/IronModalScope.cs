/*
 * Assigns modal scopes increasing values, from Playmat3D at 10 up to Application at 30.
 */
using System;
using solnerex.core.ui.prompt;
using UnityEngine;
using iron.client.prompt;
using Canis.utils.structs;

namespace iron.client.prompt
{
    [Serializable]
    public enum IronModalScope
    {
        Playmat3D = 10,
        PlaymatReveals = 15,
        Dialog = 17,
        Session = 20,
        Application = 30
    }
}
