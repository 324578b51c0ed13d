/*
 * Plays the child commands of a discard effect in order, then shows a blocking card-preview FX
 * that describes the discard. While it steps the children, it records the entity of each
 * EntityMovedCommand. After all children finish, the sequence's ArchID attribute picks the FX. If
 * that attribute is present, one preview plays for each recorded card, or a single text-only
 * preview plays when no card moved. Each preview is set up by a callback from one of the two
 * initializer methods, which fill the DiscardedCardPresent data providers from the Description
 * text, the source archetype and clones of the discarded entities.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.data.composition;
using solnerex.core.match.commands;
using solnerex.core.match.sequence.commands;
using IronCanis.archetypes.cardArchs;
using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.networking.messages.effect;
using Canis.attributes;
using Canis.utils.ids;
using Canis.utils.localization;
using iron.data;
using iron.match.commands;
using iron.match.components;
using iron.match.fx;
using Networking.game.messages.effect;
using UnityEngine;

namespace iron.match.sequences
{
    public class DiscardCardsPerEffectSequence : IronSequenceCommand
    {
        private const string HouseFXName = "cardPresentFX";
        private const string MassingFXName = "cardPresentMassingFX";

        /// <summary>
        /// Both are looked up once at construction, so the archetype provider and the match must be
        /// findable through Finder when the sequence is created, not only when it runs.
        /// </summary>
        private readonly IronArchetypeProvider archetypeProvider;
        private readonly IronEntities ironEntities;

        [SequenceCommandConstructor("DiscardCardsPerEffect")]
        public DiscardCardsPerEffectSequence(SequenceID id, string name, IList<Command> sequence)
            : base(id, name, sequence)
        {
            archetypeProvider = Finder.FindOrThrow<IronArchetypeProvider>();

            ironEntities = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities;

        }

        protected override IEnumerator executeSequence()
        {
            // Ids of the moved entities in child order; one preview is played later for each
            // entry.
            var discardedIds = new List<EntityID>();

            // gathers the ids
            for (int i = 0; i < sequence.Count; i++)
            {
                var seq = sequence[i];
                if (seq is EntityMovedCommand moveSeq)
                {
                    discardedIds.Add(moveSeq.Message.EntityID);
                }

                // Each child is drained completely, passing its yielded values up, before the next
                // one starts, so every move has played out before any preview appears.
                var sequenceCommand = seq;
                while (sequenceCommand.MoveNext())
                {
                    yield return sequenceCommand.Current;
                }
            }

            // Null when the attribute is absent, and then no preview is shown at all.
            var discardSource = GetAttribute<ArchetypeID>(IronAttributes.ArchID)?.Value;

            if (discardSource != null)
            {
                // Only the MassingontheMilkwater archetype uses the massing FX; every other source
                // uses the house FX, and the chosen name serves as both FX and anchor.
                var effectName = discardSource == MassingontheMilkwater.archID ? MassingFXName : HouseFXName;
                var effect = new IronPlayFXEffect
                {
                    FX = effectName,
                    Anchor = effectName,
                    ShouldBlock = true
                };

                // The same ltv instance is handed to every callback built below, and each per-card
                // callback reassigns its TextVars before wrapping it in a text key.
                var ltv = (LocalizableTextVariables)GetAttribute<LocalizableText>(IronAttributes.Description).Value;
                if (discardedIds.Count > 0)
                {
                    // create a card preview effect for each card
                    for (int i = 0; i < discardedIds.Count; i++)
                    {
                        var id = discardedIds[i];

                        // Each preview is drained before the next is created, so with two
                        // discarded cards the two FX play one after the other, never together.
                        var moveSequence =
                            new IronPlayFXEffectCommand(effect, getDiscardedInitialization(ltv, discardSource, id));

                        while (moveSequence.MoveNext())
                        {
                            yield return moveSequence.Current;
                        }
                    }
                }
                else
                {
                    // create card preview effect for the top card
                    var moveSequence =
                        new IronPlayFXEffectCommand(effect, getSingleCardInitialization(ltv, discardSource));

                    while (moveSequence.MoveNext())
                    {
                        yield return moveSequence.Current;
                    }
                }
            }
        }

        private Action<GameObject> getDiscardedInitialization(LocalizableTextVariables ltv, 
            ArchetypeID discardSource,
            EntityID id)
        {
            // The callback receives the spawned FX object and expects a DiscardedCardPresent
            // component on it.
            return (go) =>
            {
                var cardPreview = go.GetComponent<DiscardedCardPresent>();

                cardPreview.EnableCards();

                // Fills the [card2] text variable with the discarded card's Name attribute, read
                // from the match's animation entities by id.
                ltv.TextVars = ltv.TextVars.WithObject("[card2]", ironEntities[id].GetAttribute(TCAttributes.Name).Value.ToString());
                var key = new LocalizableTextKey
                {
                    Text = ltv
                };

                var textData = new LocalizableTextDataComponent(key);

                cardPreview.DescriptionProvider.Data = new DataComposition(textData);

                var prototype = archetypeProvider[discardSource];

                // The preview gets clones of the source archetype and of the discarded entity
                // rather than the instances held by the provider or the match.
                var sourceProto = prototype.Clone();

                cardPreview.SourceProvider.Data = new DataComposition(sourceProto);

                var discardedProto = ironEntities[id].Clone();

                cardPreview.DiscardedProvider.Data = new DataComposition(discardedProto);
            };
        }

        private Action<GameObject> getSingleCardInitialization(LocalizableTextVariables ltv, ArchetypeID discardSource)
        {
            return (go) =>
            {
                var cardPreview = go.GetComponent<DiscardedCardPresent>();

                // Hides the card slots and sets only the description, because this path has no
                // card id to show.
                cardPreview.DisableCards();

                var key = new LocalizableTextKey
                {
                    Text = ltv
                };

                var textData = new LocalizableTextDataComponent(key);

                cardPreview.DescriptionProvider.Data = new DataComposition(textData);
            };
        }

        public override bool Blocking => true;
    }
}
