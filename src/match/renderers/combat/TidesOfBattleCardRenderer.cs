/*
 * Reveals one side's Tides of Battle card in the combat view once the local player is allowed to
 * see it. dirtyUpdate picks the animator flag for the attacking or defending side and waits until
 * the card's visibility list exists. It then fills in the strength text and a casualty icon and
 * raises the flag. The match and local player are cached in onEnable, which has to run before any
 * update.
 */
using System.Collections.Generic;
using System.Linq;
using Canis.utils.ids;
using solnerex.core.match;
using Google.Protobuf.Collections;
using iron.match.components;
using IronCanis.data;
using UnityEngine;
using UnityEngine.UI;
using static IronCanis.data.attributes.IronAttributes;

namespace iron.match.renderers.combat
{
public class TidesOfBattleCardRenderer : VersionedSubscriber<TidesOfBattleCardComponent>
{
    private static readonly int TidesOfBattleAttacker = Animator.StringToHash("TidesOfBattleL");
    private static readonly int TidesOfBattleDefender = Animator.StringToHash("TidesOfBattleR");

    [SerializeField] private Animator combatAnimator = null;
    [SerializeField] private TMPro.TMP_Text strengthText = null;
    [SerializeField] private Image icon = null;
    [SerializeField] private CasualtyIconPair[] iconPairs = null;

    private IronBaseMatch ironMatch;
    private EntityComponent localPlayer;

    protected override void onEnable()
    {
        base.onEnable();
        ironMatch = solnerex.core.Finder.FindOrThrow<IronBaseMatch>();
        localPlayer = ironMatch.GetLocalPlayerEntity();
    }

    protected override void modelChanged()
    {
        base.modelChanged();
        dirtyUpdate();
    }

    protected override void dirtyUpdate()
    {
        // TidesOfBattleL serves the attacking side and TidesOfBattleR the defending side.
        int tidesDataBool = model.IsAttacker ? TidesOfBattleAttacker : TidesOfBattleDefender;

        if (model.HideCard)
        {
            combatAnimator.SetBool(tidesDataBool, false);
            return;
        }
        
        List<AccountID> visibleTo = model.Card?.GetAttribute(VisibleToAccounts).Value;

        //Wait for these to be populated
        if (visibleTo == null)
        {
            return;
        }
        
        //Already been set unless we're replacing it
        if (combatAnimator.GetBool(tidesDataBool) && !model.ReplacedCard)
        {
            return;
        }
        
        //Don't set either if we're not in it
        CombatInfo combatInfo = ironMatch.MatchData.AnimationEntities.Playmat.GetAttribute(IronCanis.data.attributes.IronAttributes.CombatInfo).Value;
        List<AccountID> localVassals = localPlayer.GetAttribute(CommandsVassals).Value;
        
        bool isLocalPlayerNamed = false;

        // The local player also gets to see the card when it commands the vassal fighting on this
        // side.
        if (localVassals != null)
        {
            isLocalPlayerNamed = model.IsAttacker && localVassals.Contains(combatInfo.Attacker)
                                 || !model.IsAttacker && localVassals.Contains(combatInfo.Defender);
        }

        // The card shows when the local player is listed, when the list is empty, or when the
        // local player commands that side's vassal; otherwise the flag is left as it was.
        if ((visibleTo.Contains(localPlayer.OwningPlayerID) || visibleTo.IsEmpty()) || isLocalPlayerNamed)
        {
            strengthText.text = model.Card.GetAttribute(Strength).ValueAsString;
            IconType attackRightCasualtyType = getTidesCombatIcon();
            icon.sprite = CasualtyIconPair.GetIconSprite(iconPairs, attackRightCasualtyType);
            icon.gameObject.SetActive(icon.sprite != null);
            combatAnimator.SetBool(tidesDataBool, true);
        }
    }

    /// <summary>
    /// Picks one icon by priority, so a card with both swords and skulls shows the sword.
    /// </summary>
    private IconType getTidesCombatIcon()
    {
        if (model.Card.GetAttribute(Swords).Value > 0)
        {
            return IconType.Sword;
        }

        if (model.Card.GetAttribute(Fortifications).Value > 0)
        {
            return IconType.Fortification;
        }
        
        if (model.Card.GetAttribute(Skulls).Value > 0)
        {
            return IconType.Skull;
        }

        return IconType.None;
    }
}
}
