/*
 * Plays the child commands in order. Before each EntityMovedCommand runs, it plays the waive
 * animation on the order token of the area that holds the moved entity and waits for that
 * animation to end.
 */
using System.Collections;
using System.Collections.Generic;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.match.commands;
using solnerex.core.match.sequence.commands;
using IronCanis.data;
using IronCanis.data.attributes;
using Canis.utils.ids;
using iron.match.commands;
using iron.match.entities;
using iron.match.renderers.area;

namespace iron.match.sequences
{
    public class OrderWaivedSequence : IronSequenceCommand
    {
        public override bool Blocking => true;

        [SequenceCommandConstructor("OrderWaived")]
        public OrderWaivedSequence(SequenceID id, string name, IList<Command> sequence)
            : base(id, name, sequence)
        {
        }

        protected override IEnumerator executeSequence()
        {
            var ironMatch = Finder.FindOrThrow<IronBaseMatch>();
            var areaEntities = Finder.FindOrThrow<AreaEntities>();

            for (var i = 0; i < sequence.Count; i++)
            {

                var seq = sequence[i];
                var eMove = seq as EntityMovedCommand;
                if (eMove != null)
                {
                    var movedID = eMove.Message.EntityID;

                    // Read before the move child is stepped, so Parent is the node the entity sits
                    // on at that moment.
                    var parentNode = ironMatch.MatchData.AnimationEntities[movedID].Parent;
                    // An unset Index falls back to IronNodeIndex.None, and a null area from the
                    // lookup is passed over by the ?. below, so no animation plays for it.
                    var nodeIndex = parentNode.GetAttribute(IronAttributes.Index).Value ?? IronNodeIndex.None;
                    var area = areaEntities.GetAreaTransform(nodeIndex);

                    var orderRenderer = area?.GetComponentInChildren<AreaOrderTokenRenderer>();

                    if (orderRenderer != null)
                    {
                        orderRenderer.WaiveOrder();

                        // One frame passes after WaiveOrder before Animating is first read.
                        yield return null;

                        while (orderRenderer.Animating) { yield return null; }
                    }
                }

                // A move child runs only after its token animation has finished; all other
                // children run straight away.
                var sequenceCommand = seq;
                while (sequenceCommand.MoveNext())
                {
                    yield return sequenceCommand.Current;
                }
            }
        }
    }
}
