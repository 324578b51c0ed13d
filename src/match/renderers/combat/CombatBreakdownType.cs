/*
 * Sources a combat breakdown can list: the region, each unit type, defense and march orders, tides
 * of battle, each house, and Valyrian steel; None is 0.
 */
using UnityEngine;

namespace iron.match.renderers.combat
{
    public enum CombatBreakdownType
    {
        None = 0,
        Region,
        UnitFootman,
        UnitKnight,
        UnitSiegeEngine,
        UnitShip,
        DefenseOrder,
        TidesOfBattle,
        HouseStark,
        HouseTyrell,
        HouseLannister,
        HouseMartell,
        HouseGreyjoy,
        HouseBaratheon,
        HouseArryn,
        MarchOrder,
        ValyrianSteel
    }
}
