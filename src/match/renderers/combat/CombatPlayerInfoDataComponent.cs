/*
 * Gathers the combat strength figures for one side, attacking or defending, chosen at
 * construction, for display. Every public getter first calls parseCombatInfo. That method reads
 * the playmat's CombatInfo attribute and the CombatPresentation service, then caches region, unit,
 * support, order, house card, Tides of Battle and Valyrian Steel values. The cache is keyed on
 * Version, so several getter calls in one update parse only once, and a change to the attribute
 * triggers a new parse. Reset clears the cached values so that the next getter parses again.
 */
using System;
using System.Collections.Generic;
using Canis.attributes;
using Canis.match;
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.data;
using solnerex.core.data.composition;
using solnerex.core.match;
using Google.Protobuf;
using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.match;
using iron.match.animation;
using IronCanis.match.entities;
using Canis.utils.localization;

namespace iron.match.renderers.combat
{
public class CombatPlayerInfoDataComponent : VersionedDataComponent
{
    private bool attacker;
    
    private ReadOnlyAttribute<CombatInfo> combatInfoAttribute;
    private IronMatch match;
    private IronPlaymat playmat;
    
    private IronPlayer player;

    /// <summary>
    /// Resolves the match, the playmat and the CombatInfo attribute once, so every later parse
    /// reuses these references.
    /// </summary>
    public CombatPlayerInfoDataComponent(bool pAttacker)
    {
        attacker = pAttacker;
        var entityComponent = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.Playmat;
        combatInfoAttribute = entityComponent.GetAttribute(IronAttributes.CombatInfo);
        match = Finder.FindOrThrow<IronBaseMatch>().Match;
        playmat = (IronPlaymat)match.Playmat;
    }
    
    /// <summary>
    /// Summing both versions means a change to either the component or the CombatInfo attribute
    /// moves Version away from lastVersion. Example: 3 + 5 = 8 is cached; the attribute moving to 6
    /// gives 9 and forces a new parse.
    /// </summary>
    public override ulong Version => base.Version + combatInfoAttribute.Version;

    private void parseCombatInfo()
    {
        if (lastVersion == Version)
        {
            return;
        }

        // Incomplete combat info or an inactive combat returns without setting lastVersion. The
        // next getter call then tries again, and the previous values stay in place meanwhile.
        if (combatInfoAttribute.Value == null || (combatInfoAttribute.Value.Attacker == null || combatInfoAttribute.Value.Attacker == AccountID.Empty) 
            || (combatInfoAttribute.Value.Defender == null || combatInfoAttribute.Value.Defender == AccountID.Empty))
        {
            return;
        }

        var combatPresentation = Finder.FindOrThrow<CombatPresentation>();

        if (!combatPresentation.combatActive)
        {
            return;
        }

        player = attacker ? (IronPlayer)match.GetPlayerEntity(combatInfoAttribute.Value.Attacker) : (IronPlayer)match.GetPlayerEntity(combatInfoAttribute.Value.Defender);

        if (attacker)
        {
            // -1 marks values that do not apply to the attacking side; the breakdown renderer
            // shows region and defense rows only when they are above zero.
            RegionStrength = -1;
            parseUnits(combatInfoAttribute.Value.Attacker);
            parseSupport(combatInfoAttribute.Value.AttackingSupport);
            DefenseStrength = -1;
           
            MarchOrderStrength = combatPresentation.GetAttackingMarchOrderStrength();
            
            if(match.IsTidesOfBattle)
            {
                TidesOfBattleStrength = combatPresentation.GetAttackerTOBCardStrength();
            }
        }
        else
        {
            var defendingRegion = combatInfoAttribute.Value.GetCombatZoneEntity(match);
            // The defended region adds 2 only when it has a garrison; otherwise -1 keeps its row
            // hidden.
            RegionStrength = playmat.HasGarrison(defendingRegion) ? 2 : -1;
            parseUnits(combatInfoAttribute.Value.Defender);
            parseSupport(combatInfoAttribute.Value.DefendingSupport);
            DefenseStrength = combatPresentation.GetDefendingDefenseOrderStrength();
            
            if(match.IsTidesOfBattle)
            {
                TidesOfBattleStrength = combatPresentation.GetDefenderTOBCardStrength();
            }
        }

        parseHouseCard();

        // Valyrian Steel adds 1 only when the sword was used and this player's house holds fiefdom
        // index 0.
        ValyrianSteelStrength = (combatInfoAttribute.Value.UsedValyiranSteelSword 
                                 && playmat.GetFiefdomIndex(player.GetAttributeValue(IronAttributes.House, FamilyHouses.None)) == 0
                                    ? 1
                                    : 0);
        
        
        // Recorded only after a complete parse, so a failure partway through leaves the cache
        // stale and the next call parses again.
        lastVersion = Version;
    }

    private void parseUnits(AccountID combatPlayerId)
    {
        // Fills (count, strength) pairs for each unit type belonging to the given player.
        Finder.FindOrThrow<CombatPresentation>().GetUnitsStrength(out UnitStrengthCombatData combatData, combatPlayerId);
        strengthCombatData = combatData;
    }

    private void parseHouseCard()
    {
        FamilyHouses house = player.GetAttributeValue(IronAttributes.House, FamilyHouses.None);
        EntityID cardId = attacker ? combatInfoAttribute.Value.AttackingCard : combatInfoAttribute.Value.DefendingCard;
        
        if (cardId != null)
        {
            EntityComponent cardEntity = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities[cardId];
            HouseCardData = new ValueTuple<FamilyHouses, string, int>(house, cardEntity.GetAttribute(TCAttributes.Name).Value.LT(), cardEntity.GetAttribute(IronAttributes.Strength).Value ?? 0);
        }
        else
        {
            // Without a played card, the house is None and the strength is -1; the breakdown
            // renderer skips the house card row when the house is None.
            HouseCardData = new ValueTuple<FamilyHouses, string, int>(FamilyHouses.None, string.Empty, -1);
        }
    }

    private void parseSupport(IEnumerable<SupportInfo> supporters)
    {
        // Cleared first because the same list is refilled on every parse and returned by reference
        // from GetSupportData.
        SupportData.Clear();

        foreach (SupportInfo info in supporters)
        {
            IronPlayer supportingPlayer = (IronPlayer)match.GetPlayerEntity(info.player);
            FamilyHouses supporterHouse = supportingPlayer.GetAttributeValue(IronAttributes.House, FamilyHouses.None);
            // Each entry is (supporter's house, localized name of the supporting region, support
            // amount).
            SupportData.Add(new ValueTuple<FamilyHouses, string, int>(supporterHouse, match.Entities[info.location].Name.LT(), info.supportAmt));
        }
    }

    public int GetRegionStrength()
    {
        parseCombatInfo();
        return RegionStrength;
    }

    public ValueTuple<int, int> GetFootmanData()
    {
        parseCombatInfo();

        return strengthCombatData?.FootmanData ?? new ValueTuple<int, int>(0, 0);
    }

    public ValueTuple<int, int> GetKnightData()
    {
        parseCombatInfo();
        
        return strengthCombatData?.KnightData ?? new ValueTuple<int, int>(0, 0);
    }
    
    public ValueTuple<int, int> GetShipData()
    {
        parseCombatInfo();
        
        return strengthCombatData?.ShipData ?? new ValueTuple<int, int>(0, 0);
    }
    
    public ValueTuple<int, int> GetSiegeEngineData()
    {
        parseCombatInfo();
        
        return strengthCombatData?.SiegeEngineData ?? new ValueTuple<int, int>(0, 0);
    }

    public ValueTuple<FamilyHouses, string, int> GetHouseCardData()
    {
        parseCombatInfo();
        return HouseCardData;
    }

    public List<ValueTuple<FamilyHouses, string, int>> GetSupportData()
    {
        parseCombatInfo();
        return SupportData;
    }

    public int GetDefenseStrength()
    {
        parseCombatInfo();
        return DefenseStrength;
    }

    public int GetTidesOfBattleStrength()
    {
        parseCombatInfo();
        return TidesOfBattleStrength;        
    }

    public int GetMarchOrderStrength()
    {
        parseCombatInfo();
        return MarchOrderStrength;
    }

    public int GetValyrianSteelStrength()
    {
        parseCombatInfo();
        return ValyrianSteelStrength;
    }

    public void Refresh()
    {
        markDirty();
    }

    public void Reset()
    {
        // Zeroing lastVersion makes the next getter call parse again instead of returning the
        // cached values.
        lastVersion = 0;
        RegionStrength = 0;
        strengthCombatData = null;
        HouseCardData = new ValueTuple<FamilyHouses, string, int>(FamilyHouses.None, string.Empty, 0);
        SupportData.Clear();
        DefenseStrength = 0;
        TidesOfBattleStrength = 0;
        MarchOrderStrength = 0;
        markDirty();
    }

    private int RegionStrength;
    private UnitStrengthCombatData strengthCombatData;
    private ValueTuple<FamilyHouses, string, int> HouseCardData;
    private List<ValueTuple<FamilyHouses, string, int>> SupportData = new List<ValueTuple<FamilyHouses, string, int>>();
    private int DefenseStrength;
    /// <summary>
    /// Starts at -1 so that the breakdown renderer, which shows Tides of Battle only at 0 or above,
    /// hides it until a parse sets it.
    /// </summary>
    private int TidesOfBattleStrength = -1;
    private int MarchOrderStrength;
    private int ValyrianSteelStrength;

    private ulong lastVersion;
}
}
