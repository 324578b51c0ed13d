/*
 * Displays one breakdown row: the icon for the row's combat type, its description and its strength
 * text, all set from the row data on each dirty update.
 */
using solnerex.core;
using solnerex.core.data.composition;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.renderers.combat
{
public class CombatStrengthBreakdownRow : VersionedSubscriber<CombatBreakdownRowDataComponent>
{
    [SerializeField] private Image icon = null;
    [SerializeField] private TMP_Text description = null;
    [SerializeField] private TMP_Text strength = null;
    [SerializeField] private CombatTypeSpritePair[] combatTypeSpritePairs = null;
    
    protected override void dirtyUpdate()
    {
        icon.sprite = CombatTypeSpritePair.GetTypeSprite(combatTypeSpritePairs, model.type);
        description.text = model.typeDescription;
        strength.text = model.strength;
    }
}
}
