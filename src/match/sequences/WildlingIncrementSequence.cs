/*
 * Plays a wildling-track increase with the index change timed to the effect. It first pulls the
 * WildlingIndex attribute changes out of the children. When the sequence has trigger IDs, it waits
 * for the Westeros cards to finish animating in, highlights each trigger's wildling icon and plays
 * the increase effect, applying the held-back change when the effect raises OnIncrease; then it
 * runs the remaining children. Without trigger IDs, the held change runs at once and the children
 * follow.
 */
namespace iron.match.sequences
{
    using System.Collections;
    using System.Collections.Generic;

    using Canis.utils.ids;

    using solnerex.core;
    using solnerex.core.commands;
    using solnerex.core.match.commands;

    using IronCanis.data.attributes;
    using IronCanis.networking.messages.effect;

    using iron.match.animation;
    using iron.match.commands;
    using iron.match.fx;
    using iron.match.renderers.wildling;

    using UnityEngine;

    public sealed class WildlingIncrementSequence : IronSequenceCommand
    {
        private const string FXName = "WildlingIncreaseFX";

        [SequenceCommandConstructor("WildlingIncrement")]
        public WildlingIncrementSequence(SequenceID id, string name, IList<Command> sequence)
                : base(id, name, sequence) { }

        protected override IEnumerator executeSequence()
        {
            // Only the last matching command is kept; earlier WildlingIndex changes are removed
            // from the sequence and never run.
            var cachedIndexModified = default(Command);

            for (var x = 0; x < this.sequence.Count; x++)
            {
                var command = this.sequence[x];

                if (command is AttributeModifiedCommand modifiedCommand
                    && modifiedCommand.Attribute.Name == IronAttributes.WildlingIndex.Key)
                {
                    cachedIndexModified = command;
                    // The index steps back after removal so the element that shifts into slot x is checked.
                    this.sequence.Remove(command);
                    x--;
                }
            }

            // One empty yield is made before the cards and trigger IDs are read.
            yield return null;

            var westerosCards = Finder.FindOrThrow<WesterosCards>();
            var triggerIDs = this.GetAttribute<List<EntityID>>(IronAttributes.TriggerIDs).Value;

            // When there are no trigger IDs, nothing plays, and the held-back index change and the
            // remaining commands run straight away.
            if (triggerIDs != null && !CollectionUtil.IsEmpty(triggerIDs))
            {
                while (westerosCards.IsAnimatingIn)
                {
                    yield return null;
                }

                foreach (var triggerID in triggerIDs)
                {
                    westerosCards.HighlightWildlingIcon(triggerID);
                }

                var effectMessage = new IronPlayFXEffect
                                    {
                                        FX          = FXName,
                                        Anchor      = FXName,
                                        ShouldBlock = true
                                    };

                var effect = new IronPlayFXEffectCommand(effectMessage);
                // Only marks that the handler has been attached; it does not cancel the effect.
                var effectCanceled = false;

                // After each step the effect is asked for its WildlingIncreaseFXEvents, and the
                // handler is attached once, on the first step that returns them.
                while (effect.MoveNext())
                {
                    yield return effect.Current;

                    var events = effect.GetEffectComponent<WildlingIncreaseFXEvents>();

                    if (events != null && !effectCanceled)
                    {
                        effectCanceled = true;

                        // The handler unsubscribes itself, so it runs at most once; it shows the
                        // number increase and then runs the cached index change.
                        void EventIncrease()
                        {
                            events.OnIncrease -= EventIncrease;
                            Finder.FindOrThrow<WildlingNumberIncrease>().ShowIncrease();
                            CommandUtil.Execute(cachedIndexModified!);
                        }

                        events.OnIncrease += EventIncrease;
                    }
                }

                // The remaining children start only after the effect command has finished.
                for (var x = 0; x < this.sequence.Count; x++)
                {
                    var command = this.sequence[x];

                    while (command.MoveNext())
                    {
                        yield return command.Current;
                    }
                }
            }
            else
            {
                // Null when no child changed WildlingIndex; in that case only the remaining
                // children run.
                if (cachedIndexModified != null)
                {
                    CommandUtil.Execute(cachedIndexModified);
                }

                for (var x = 0; x < this.sequence.Count; x++)
                {
                    var command = this.sequence[x];

                    while (command.MoveNext())
                    {
                        yield return command.Current;
                    }
                }
            }
        }

        public override bool Blocking => true;
    }
}
