/*
 * Sets up the attacker and defender support buttons and their data bindings from the playmat's
 * CombatInfo. In an ordinary combat, a player who is not fighting sees both buttons and a fighter
 * sees only their own side's button. In a neutral-force combat both providers are bound and the
 * buttons' visibility is left as it was.
 */
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.match;
using solnerex.core.match.selection.dialogs;
using IronCanis.data;
using IronCanis.data.attributes;
using UnityEngine;

namespace iron.match.selection.dialog
{
    public class ProvideSupportDialog : SlideOutSelectionDialog
    {
        [SerializeField] SubscriptionProvider attackerProvider;
        [SerializeField] SubscriptionProvider defenderProvider;
        [SerializeField] GameObject supportAttackerButton;
        [SerializeField] GameObject supportDefenderButton;
        
        protected override void populateDialog()
        {
            IronBaseMatch baseMatch = Finder.FindOrThrow<IronBaseMatch>();
            var combatInfo = baseMatch.MatchData.AnimationEntities.Playmat
                .GetAttribute<CombatInfo>(IronAttributes.CombatInfo).Value;
            EntityComponent localPlayer = baseMatch.GetLocalPlayerEntity();
            
            // Both sides are looked up by account from the combat info.
            EntityComponent attacker = baseMatch.MatchData.AnimationEntities.GetPlayerByAccount(combatInfo.Attacker);
            EntityComponent defender = baseMatch.MatchData.AnimationEntities.GetPlayerByAccount(combatInfo.Defender);

            if (!combatInfo.IsNeutralForceCombat)
            {
                // Example: if the local player is the attacker, notParticipating is false, so only
                // the attacker button is shown.
                bool notParticipating = localPlayer != attacker && localPlayer != defender;
                supportAttackerButton.SetActive(notParticipating || localPlayer == attacker);
                supportDefenderButton.SetActive(notParticipating || localPlayer == defender);

                // Only sides with a visible button get their provider bound.
                if (supportAttackerButton.activeSelf)
                {
                    attackerProvider.Data = attacker;
                }

                if (supportDefenderButton.activeSelf)
                {
                    defenderProvider.Data = defender;
                }
            }
            else
            {
                // Button visibility is not touched on this path, so it keeps whatever state it had
                // before.
                attackerProvider.Data = attacker;
                defenderProvider.Data = defender;
            }
        }
    }
}
