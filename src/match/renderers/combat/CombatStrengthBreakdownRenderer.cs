/*
 * Builds the list of rows that explains one side's combat strength, using a
 * CombatPlayerInfoDataComponent. dirtyUpdate walks the sources in a fixed order: region, units,
 * march order, house card, support, defense order, Tides of Battle, then Valyrian Steel. Each
 * source that is shown goes through refreshOrNew, which reuses the row at curIndex or creates a
 * new one. Rows still left past curIndex at the end belong to sources no longer shown, and they
 * are destroyed.
 */
using System;
using System.Collections.Generic;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.ui;
using IronCanis.data;
using UnityEngine;
using Canis.utils.localization;

namespace iron.match.renderers.combat
{
public class CombatStrengthBreakdownRenderer : VersionedSubscriber<CombatPlayerInfoDataComponent>
{
    private const string locRegion = "tooltip.combat.info.Region";
    private const string locUnitFootman = "tooltip.combat.info.UnitFootman";
    private const string locUnitKnight = "tooltip.combat.info.UnitKnight";
    private const string locUnitShip = "tooltip.combat.info.UnitShip";
    private const string locUnitSiegeEngine = "tooltip.combat.info.UnitSiegeEngine";
    private const string locSupport = "tooltip.combat.info.Support";
    private const string locDefense = "tooltip.combat.info.DefenseOrder";
    private const string locMarchOrder = "tooltip.combat.info.MarchOrder";
    private const string locTidesOfBattle = "tooltip.combat.info.TidesOfBattle";
    private const string locValyrianSteel = "tooltip.combat.info.ValyrianSteel";
    
    [SerializeField] private SubscriptionProvider rowPrefab = null;
    [SerializeField] private Transform breakdownRoot = null;
    /// <summary>
    /// Row pool in display order; after an update, index i holds the i-th source shown.
    /// </summary>
    private List<SubscriptionProvider> breakdownRows = new List<SubscriptionProvider>();

    /// <summary>
    /// Number of rows filled so far in the current update; reset to 0 at its start.
    /// </summary>
    private int curIndex;

    /// <summary>
    /// When false, the house card row is left out of the breakdown.
    /// </summary>
    public bool ShowHouseCard;
    
    protected override void dirtyUpdate()
    {
        curIndex = 0;
        
        // Region strength is -1 for the attacking side and for regions without a garrison, so only
        // a garrison bonus gets a row.
        if (model.GetRegionStrength() > 0)
        {
            refreshOrNew(CombatBreakdownType.Region, locRegion.LT(), $"{model.GetRegionStrength()}");
        }
        
        checkUnit(CombatBreakdownType.UnitFootman, locUnitFootman, model.GetFootmanData());
        checkUnit(CombatBreakdownType.UnitKnight, locUnitKnight, model.GetKnightData());
        checkUnit(CombatBreakdownType.UnitShip, locUnitShip, model.GetShipData());
        checkUnit(CombatBreakdownType.UnitSiegeEngine, locUnitSiegeEngine, model.GetSiegeEngineData());

        // Compared with 0 rather than checked for being above it, so a negative march order still
        // gets a row.
        if (model.GetMarchOrderStrength() != 0)
        {
            refreshOrNew(CombatBreakdownType.MarchOrder, locMarchOrder.LT(), $"{model.GetMarchOrderStrength()}");
        }
        
        if (ShowHouseCard)
        {
            ValueTuple<FamilyHouses, string, int> houseCardData = model.GetHouseCardData();
        
            if (houseCardData.Item1 != FamilyHouses.None)
            {
                refreshOrNew(familyHousesToCombatType(houseCardData.Item1), houseCardData.Item2, $"{houseCardData.Item3}");
            }
        }

        foreach (ValueTuple<FamilyHouses, string, int> supportInfo in model.GetSupportData())
        {
            refreshOrNew(familyHousesToCombatType(supportInfo.Item1), locSupport.LT(supportInfo.Item2), $"{supportInfo.Item3}");
        }
        
        if (model.GetDefenseStrength() > 0)
        {
            refreshOrNew(CombatBreakdownType.DefenseOrder, locDefense.LT(), $"{model.GetDefenseStrength()}");
        }

        // Tides of Battle rows appear only in matches using that mode, and only once the strength
        // is 0 or more, since the data component uses -1 for a value not yet set.
        if (Finder.FindOrThrow<IronBaseMatch>().Match.IsTidesOfBattle
            && model.GetTidesOfBattleStrength() >= 0)
        {
            refreshOrNew(CombatBreakdownType.TidesOfBattle, locTidesOfBattle.LT(), $"{model.GetTidesOfBattleStrength()}");
        }

        if (model.GetValyrianSteelStrength() > 0)
        {
            refreshOrNew(CombatBreakdownType.ValyrianSteel, locValyrianSteel.LT(), $"{model.GetValyrianSteelStrength()}");
        }
        
        // Trimming from the end keeps the rows below curIndex intact. Example: 5 rows last time
        // and 3 filled now destroys row 4, then row 3.
        while(breakdownRows.Count > curIndex)
        {
            Destroy(breakdownRows[breakdownRows.Count - 1].gameObject);
            breakdownRows.RemoveAt(breakdownRows.Count - 1);
        }
    }

    /// <summary>
    /// unitData is (count, strength); the count is passed into the localized text, and unit types
    /// with no units get no row.
    /// </summary>
    private void checkUnit(CombatBreakdownType pType, string loc, ValueTuple<int, int> unitData)
    {
        var (count, strength) = unitData;

        if (count > 0)
        {
            refreshOrNew(pType, loc.LT(count), $"{strength}");
        }
    }

    private void refreshOrNew(CombatBreakdownType pType, string pDescription, string pStrength)
    {
        if (curIndex >= breakdownRows.Count)
        {
            createNewRow(pType, pDescription, pStrength);
        }
        else
        {
            // Reusing a row only swaps its data, so the existing object keeps its place under
            // breakdownRoot.
            breakdownRows[curIndex].Data.GetOne<CombatBreakdownRowDataComponent>().Refresh(pType, pDescription, pStrength);
        }

        ++curIndex;
    }

    private void createNewRow(CombatBreakdownType pType, string pDescription, string pStrength)
    {
        SubscriptionProvider newRow = GameObjectUtil.InstantiateAndZero(rowPrefab, breakdownRoot, true);
        newRow.Data = new DataComposition(new CombatBreakdownRowDataComponent(pType, pDescription, pStrength));
        breakdownRows.Add(newRow);
    }
    
    /// <summary>
    /// Houses without a case here, such as None or Neutral, map to CombatBreakdownType.None.
    /// </summary>
    private CombatBreakdownType familyHousesToCombatType(FamilyHouses house)
    {
        CombatBreakdownType pType = CombatBreakdownType.None;

        switch (house)
        {
            case FamilyHouses.Stark:
                pType = CombatBreakdownType.HouseStark;
                break;
            case FamilyHouses.Tyrell:
                pType = CombatBreakdownType.HouseTyrell;
                break;
            case FamilyHouses.Lannister:
                pType = CombatBreakdownType.HouseLannister;
                break;
            case FamilyHouses.Martell:
                pType = CombatBreakdownType.HouseMartell;
                break;
            case FamilyHouses.Greyjoy:
                pType = CombatBreakdownType.HouseGreyjoy;
                break;
            case FamilyHouses.Baratheon:
                pType = CombatBreakdownType.HouseBaratheon;
                break;
            case FamilyHouses.Arryn:
                pType = CombatBreakdownType.HouseArryn;
                break;
        }

        return pType;
    }
}
}
