/*
 * Immutable combat figures for each unit type, each held as a (count, strength) pair.
 */
using System;

namespace iron.match.renderers.combat
{
public class UnitStrengthCombatData
{
    public ValueTuple<int, int> FootmanData { get; }
    public ValueTuple<int, int> KnightData { get; }
    public ValueTuple<int, int> ShipData { get; }
    public ValueTuple<int, int> SiegeEngineData { get; }

    public UnitStrengthCombatData(ValueTuple<int, int> footmanData, ValueTuple<int, int> knightData,
        ValueTuple<int, int> shipData, ValueTuple<int, int> siegeEngineData)
    {
        FootmanData = footmanData;
        KnightData = knightData;
        ShipData = shipData;
        SiegeEngineData = siegeEngineData;
    }

    /// <summary>
    /// Adds only the strength halves. Example: footmen (2, 2) and knights (1, 2), with no ships or
    /// siege engines, give 4.
    /// </summary>
    public int TotalStrength => FootmanData.Item2 + KnightData.Item2 + ShipData.Item2 + SiegeEngineData.Item2;
}
}
