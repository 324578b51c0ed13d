/*
 * An internal enum of prompt kinds: Dialog (0), Intro and Unlock.
 */
using UnityEngine;

namespace iron.client.prompt.commands
{
    enum PromptFlavor
    {
        Dialog = 0,
        Intro,
        Unlock
    }
}
