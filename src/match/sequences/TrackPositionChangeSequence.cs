/*
 * Plays a sequence of track-position changes and then a buff or debuff effect for the track that
 * moved. While it steps through the child commands in order, it picks the effect name from the
 * track attribute changes it sees and records which entity was changed. After all the children
 * finish, and only if the sequence carries an archetype ID, it plays that effect with a title from
 * the archetype's name and a description from the sequence's own attribute, bound to a clone of
 * the changed player.
 */
namespace iron.match.sequences
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using Canis.utils.ids;

    using solnerex.core.commands;
    using solnerex.core.match;
    using solnerex.core.match.commands;

    using IronCanis.data.attributes;
    using IronCanis.networking.messages.effect;

    using iron.match.commands;

    using UnityEngine;

    using Finder = solnerex.core.Finder;

    public class TrackPositionChangeSequence : IronSequenceCommand
    {
        /// <summary>
        /// Each effect name below is used both as the FX to play and as the anchor it is placed at.
        /// </summary>
        private const string IronThroneDebuffFX = "ironThroneDebuffFX";

        private const string KingsCourtDebuffFX = "kingsCourtDebuffFX";

        private const string FiefdomDebuffFX = "fiefdomDebuffFX";

        private const string IronThroneBuffFX = "ironThroneBuffFX";

        private const string KingsCourtBuffFX = "kingsCourtBuffFX";

        private const string FiefdomBuffFX = "fiefdomBuffFX";

        /// <summary>
        /// Sequence names registered by the constructor: down and same-position choose the debuff
        /// effects, and up chooses the buff ones.
        /// </summary>
        private const string TrackPositionDown = "TrackPositionDown";

        private const string TrackPositionUp = "TrackPositionUp";

        private const string TrackSamePosition = "TrackSamePosition";

        [SequenceCommandConstructor(TrackPositionUp)]
        [SequenceCommandConstructor(TrackPositionDown)]
        [SequenceCommandConstructor(TrackSamePosition)]
        public TrackPositionChangeSequence(SequenceID id, string name, IList<Command> sequence)
                : base(id, name, sequence) { }

        protected override IEnumerator executeSequence()
        {
            // Both keep their defaults when no child is an AttributeModifiedCommand, and a child
            // that changes a non-track attribute still overwrites playerID.
            var playerID = default(EntityID);
            var dataProperty = default(string);

            foreach (var command in this.sequence)
            {
                if (command is AttributeModifiedCommand attributeModifiedCommand)
                {
                    switch (attributeModifiedCommand.Attribute.Name)
                    {
                        // Each case compares the attribute name with one track key; if several
                        // track attributes change, the last one decides dataProperty. For example,
                        // a TrackPositionUp sequence that changes FiefdomSpot picks
                        // "fiefdomBuffFX".
                        case { } index when index == IronAttributes.IronThroneSpot.Key:

                            dataProperty = this.Name is TrackPositionDown or TrackSamePosition
                                                   ? TrackPositionChangeSequence.IronThroneDebuffFX
                                                   : TrackPositionChangeSequence.IronThroneBuffFX;

                            break;

                        case { } index when index == IronAttributes.KingsCourtSpot.Key:

                            dataProperty = this.Name is TrackPositionDown || this.Name == TrackSamePosition
                                                   ? TrackPositionChangeSequence.KingsCourtDebuffFX
                                                   : TrackPositionChangeSequence.KingsCourtBuffFX;

                            break;

                        case { } index when index == IronAttributes.FiefdomSpot.Key:

                            dataProperty = this.Name is TrackPositionDown || this.Name == TrackSamePosition
                                                   ? TrackPositionChangeSequence.FiefdomDebuffFX
                                                   : TrackPositionChangeSequence.FiefdomBuffFX;

                            break;
                    }

                    playerID = attributeModifiedCommand.EntityID;
                }

                // Each child runs to completion before the next one is examined, so the effect
                // below starts only after all the attribute changes have been applied.
                while (command.MoveNext())
                {
                    yield return command.Current;
                }
            }

            // With no archetype ID no effect is played, and the sequence ends after its children.
            if (this.GetAttribute<ArchetypeID>(IronAttributes.ArchID)?.Value is { } archetypeID)
            {
                var effectMessage = new IronPlayFXEffect
                                    {
                                        FX          = dataProperty,
                                        Anchor      = dataProperty,
                                        ShouldBlock = true
                                    };

                var sourceName = Finder
                                      .FindOrThrow<iron.data.IronArchetypeProvider>()[archetypeID]
                                      .GetAttribute(Canis.attributes.TCAttributes.Name)
                                      .Value;

                var description = this.GetAttribute<Canis.utils.localization.LocalizableText>(IronAttributes.Description)
                                      .Value;

                var ironEntities = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities;

                // Passed to the FX command; when called with a GameObject, it fills that object's
                // SubscriptionProvider with a cloned player entity plus "title" and "description"
                // texts.
                void SetProvider(GameObject go)
                {
                    var provider = go.GetComponent<SubscriptionProvider>();
                    // The player is looked up when the callback runs, not when it is created.
                    var playerEntity = ironEntities.GetPlayerByEntityID(playerID);

                    var titleData = new iron.match.components.LocalizableTextKey
                                    {
                                        Key  = "title",
                                        Text = sourceName
                                    };

                    var descriptionData = new iron.match.components.LocalizableTextKey
                                          {
                                              Key  = "description",
                                              Text = description
                                          };

                    var localizableTextKeys = new iron.match.components.LocalizableTextDataComponent(
                        titleData,
                        descriptionData);

                    provider.Data = new solnerex.core.data.composition.DataComposition(playerEntity.Clone(), localizableTextKeys);
                }

                var effect = new IronPlayFXEffectCommand(effectMessage, SetProvider);

                while (effect.MoveNext())
                {
                    yield return effect.Current;
                }
            }
        }

        public override bool Blocking => true;
    }
}
