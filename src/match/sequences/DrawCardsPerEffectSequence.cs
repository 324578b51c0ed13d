/*
 * Runs every child command in order, then plays one blocking draw-cards FX if the sequence carries
 * an ArchID. A callback sets up the FX object. It builds title and description text from the
 * Description and Description2 attributes and pairs that text with a clone of the player whose
 * house is given by the House attribute.
 */
using System.Collections;
using System.Collections.Generic;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.data.composition;
using solnerex.core.match.commands;
using solnerex.core.match.sequence.commands;
using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.networking.messages.effect;
using Canis.attributes;
using Canis.utils.ids;
using Canis.utils.localization;
using iron.match.commands;
using iron.match.components;
using Networking.game.messages.effect;
using UnityEngine;

namespace iron.match.sequences
{
    public class DrawCardsPerEffectSequence : IronSequenceCommand
    {
        private const string FXName = "drawCardsFX";

        [SequenceCommandConstructor("DrawCardsPerEffect")]
        public DrawCardsPerEffectSequence(SequenceID id, string name, IList<Command> sequence)
            : base(id, name, sequence)
        {
        }

        protected override IEnumerator executeSequence()
        {
            // Children run fully and in order before the FX, so the draw itself has already played
            // out when the presentation starts.
            for (int i = 0; i < sequence.Count; i++)
            {
                var seq = sequence[i];
                var sequenceCommand = seq;
                while (sequenceCommand.MoveNext())
                {
                    yield return sequenceCommand.Current;
                }
            }

            var sourceID = GetAttribute<ArchetypeID>(IronAttributes.ArchID)?.Value;

            if (sourceID != null)
            {
                var allEntities = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities;

                // An unset House value falls back to the enum's zero value.
                var drawnPlayer = GetAttribute<FamilyHouses?>(IronAttributes.House).Value ?? 0;

                var playerComponent = allEntities.GetPlayerByHouse(drawnPlayer);

                // The player is looked up now, but the text attributes are read only when this
                // callback runs on the spawned FX object.
                System.Action<GameObject> setUpPresentable = (go) =>
                {
                    var component = go.GetComponent<SubscriptionProvider>();

                    var title = new LocalizableTextKey()
                    {
                        Key = "title",
                        Text = GetAttribute<LocalizableText>(IronAttributes.Description).Value
                    };

                    var description = new LocalizableTextKey()
                    {
                        Key = "description",
                        Text = GetAttribute<LocalizableText>(IronAttributes.Description2).Value
                    };

                    var textData = new LocalizableTextDataComponent(title, description);

                    // The presenter receives a clone of the player, not the entity held in the
                    // animation entities.
                    component.Data = new DataComposition(textData, playerComponent.Clone());

                };

                var effect = new IronPlayFXEffect
                {
                    FX = FXName,
                    Anchor = FXName,
                    ShouldBlock = true
                };

                // Draining the command here keeps this sequence running until the FX command has
                // finished.
                var moveSequence =
                    new IronPlayFXEffectCommand(effect, setUpPresentable);

                while (moveSequence.MoveNext())
                {
                    yield return moveSequence.Current;
                }
            }
        }

        public override bool Blocking => true;
    }
}
