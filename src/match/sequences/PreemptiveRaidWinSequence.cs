/*
 * Plays a blocking FX for a preemptive raid win. It builds the FX message and wraps the sequence's
 * Description text and the player found by the House attribute into a data composition. It then
 * hides that house's bid in the wildling bid dialog and steps the FX command worker to completion,
 * forwarding each value it yields. The sequence's own child commands are not run by this method.
 */
using Canis.utils.ids;
using solnerex.core.commands;
using solnerex.core.match.commands;
using IronCanis.data.attributes;
using iron.match.selection.dialog;
using Canis;
using IronCanis;
using Canis.utils.localization;
using IronCanis.data;
using System.Collections;
using System;
using solnerex.core;
using solnerex.core.data.composition;
using UnityEngine;
using iron.match.components;

namespace iron.match.sequences
{
    public class PreemptiveRaidWinSequence : IronSequenceCommand
    {
        private const string FXName = "wildlingsAttackAgainFX";


        [SequenceCommandConstructor("PreemptiveRaidWin")]
        public PreemptiveRaidWinSequence(SequenceID id, string name, System.Collections.Generic.IList<Command> sequence) : base(id, name, sequence) { }

        protected override IEnumerator executeSequence()
        {
            // FX and Anchor both use the same constant, and ShouldBlock is set on the message.
            var fxCommand = new IronCanis.networking.messages.effect.IronPlayFXEffect() { FX = FXName, Anchor = FXName, ShouldBlock = true };

            var description = GetAttribute(IronAttributes.Description);

            var textVariablesComponent = new LocalizableTextDataComponent(new LocalizableTextKey[] { new LocalizableTextKey { Text = description.Value } });

            var entities = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities;

            var bannerHouseAttribute = GetAttribute(IronAttributes.House);

            // GetValueOrDefault means a missing House value falls back to the type's default, both
            // for this lookup and for the bid hiding below.
            var excludedPlayer = entities.GetPlayerByHouse(bannerHouseAttribute.Value.GetValueOrDefault());

            // Runs against the spawned FX object and gives its SubscriptionProvider a clone of the
            // player entity, paired with the description text.
            Action<GameObject> setData = go => go.GetComponentInChildren<SubscriptionProvider>().Data = new DataComposition(excludedPlayer.Clone(), textVariablesComponent);

            Finder.FindOrThrow<WildlingBidDialog>().HidePlayerBid(bannerHouseAttribute.Value.GetValueOrDefault());
            IronPlayFXEffectCommand fxCommandWorker = new IronPlayFXEffectCommand(fxCommand, setData);

            while (fxCommandWorker.MoveNext())
            {
                yield return fxCommandWorker.Current;
            }
        }
        public override bool Blocking
        {
            get 
            {
                return true;
            }
        }
    }
}
