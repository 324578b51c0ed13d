/*
 * Shows a combat support value as text.
 */
using solnerex.core.data.composition;
using iron.match.components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.renderers.combat
{
public class CombatSupportTextRenderer : VersionedSubscriber<CombatSupportDataComponent>
{
    [SerializeField] private TMP_Text text = null;

    protected override void modelChanged()
    {
        // Calling dirtyUpdate directly makes the text follow a new model at once instead of
        // waiting for the next dirty update.
        dirtyUpdate();
    }

    protected override void dirtyUpdate()
    {
        text.text = model.Value.ToString();
    }
}
}
