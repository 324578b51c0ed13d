/*
 * Keys for hint gestures, grouped as None and Done, Castle and Supply, bidding and board targets,
 * and generic UI controls. None is 0, so a default value names no gesture. Every later member
 * takes an implicit sequential value, so inserting one in the middle renumbers all keys after it.
 */
using UnityEngine;

namespace iron.match.selection.hinting
{
    public enum GestureKey
    {
        None = 0,
        Done,

        Castle,
        Supply,

        // Bidding
        BidIronThrone,
        BidFiefdom,
        BidRaven,
        StarkIcon,
        CastlesOnMap,
        StrongholdsOnMap,
        Power,
        CrownOnMap,
        WildlingTrack,
        NeutralForce,
        InfluenceTrack,
        CombatStrengthL,
        CombatStrengthR,
        BidSubmit,
        StarOrder,
        ValyrianSteel,

        // Generic
        DragCard,
        ConsolidateOrders,
        CardTextL,
        CardTextR,
        StrategicView,
        ObjectiveButton,
        PlayerDetails,
        AllianceButton,
        SupportButton,
        WarnOfThreatButton
    }
}
