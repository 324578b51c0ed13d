/*
 * Plays the support step of a combat and then sends broken-pact messages when the local player
 * failed to support. The command is blocking. It first steps the combat presentation's support
 * coroutine to completion. It then reads the combat info attribute from the playmat. Unless the
 * combat is a neutral-force combat, it checks the attacker's and then the defender's support pact
 * against the players who actually supported each side.
 */
using System;
using System.Collections;
using System.Linq;
using Canis.utils.ids;
using solnerex.core;
using solnerex.core.match.commands;
using iron.chat;
using iron.match.animation;
using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.networking.messages.effect;

namespace iron.match.commands
{
    public class CombatPostSupportEffectCommand : IronMatchCommand
    {
        private readonly CombatPostSupportEffect message;
        public override bool Blocking => true;

        [MessageCommandConstructor(IsOverride = true)]
        public CombatPostSupportEffectCommand(CombatPostSupportEffect message) {
            this.message = message;
        }
		
		protected override IEnumerator execute() {
			var combatPresentation = Finder.FindOrThrow<CombatPresentation>();

            // Stepping the enumerator by hand and yielding each value keeps this command running
            // until the support presentation ends, so the combat info is read only afterwards.
            var supportEnumerator = combatPresentation.HandleSupportReceived();
			while (supportEnumerator.MoveNext()) {
				yield return supportEnumerator.Current;
			}

            var combatInfo = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities.Playmat
                .GetAttribute(IronAttributes.CombatInfo).Value;

            if (!combatInfo.IsNeutralForceCombat)
            {
                //Handle breaking any pacts from eligible supporters that didn't lend support (due to abstaining or being player that lost the battle)
                runBrokenSupportPacts(combatInfo.Attacker, combatInfo.AttackingSupport.SupportPlayers());
                runBrokenSupportPacts(combatInfo.Defender, combatInfo.DefendingSupport.SupportPlayers());
            }
        }

        private void runBrokenSupportPacts(AccountID id, System.Collections.Generic.List<AccountID> supportPlayers)
        {
            IronBaseMatch iron = Finder.FindOrThrow<IronBaseMatch>();
            var pact = AllianceMessenger.GetPlayerPactForType(id, AllianceMessenger.PactType.Support);
            if (pact != null)
            {
                AccountID localPlayerAccount = iron.GetLocalPlayerEntity().OwningPlayerID;
                foreach (var requester in pact.Accounts)
                {
                    // A message is sent only when this client's own account is in the pact, was
                    // listed among the message's eligible supporters, and is absent from
                    // supportPlayers. For example, with pact accounts {A, B}, local account A
                    // eligible, and supporters {B}, A sends both a Support and an Alliance
                    // pact-broken message for id.
                    if (!supportPlayers.Contains(requester)
                        && requester == localPlayerAccount
                        && message.EligibleSupporters.Contains(localPlayerAccount))
                    {
                        AllianceMessenger.SendPactBroken(requester, id, AllianceMessenger.PactType.Support);
                        AllianceMessenger.SendPactBroken(requester, id, AllianceMessenger.PactType.Alliance);
                    }
                }
            }
        }
    }
}
