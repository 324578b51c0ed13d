/*
 * Ways a prompt can wait before continuing; ClickThrough is the zero default.
 */
using UnityEngine;

namespace iron.client.prompt.commands
{
    public enum DisplayMode
    {
        ClickThrough = 0,
        WaitForGameAction,
        WaitForSignal,
        WaitForAnyInput
    }
}
