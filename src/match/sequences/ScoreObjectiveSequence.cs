/*
 * Shows an objective-scoring presentation before the child commands run, when the ScoredCard
 * attribute is set. The presenter receives a clone of the player entity that owns the card's
 * parent and is asked to present the card. It is then waited on in three stages: until its
 * animation ends, for one more second, and after Dismiss until it reports Complete. The children
 * then run in order.
 */
using System.Collections;
using System.Collections.Generic;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.match;
using Canis.utils.ids;
using IronCanis.data;
using iron.match.animation;
using IronCanis.data.attributes;
using solnerex.core.data.composition;
using UnityEngine;
using iron.bootstrap;

namespace iron.match.sequences
{
    public class ScoreObjectiveSequence : IronSequenceCommand
    {
        private const float WaitTime = 1F;

        [SequenceCommandConstructor("ScoringObjective")]
        public ScoreObjectiveSequence(SequenceID id, string name, IList<Command> sequence) : base(id, name, sequence) { }

        public override bool Blocking
        {
            get 
            {
                return true;
            }
        }

        protected override IEnumerator executeSequence()
        {
            var scoredCardID = GetAttribute(IronAttributes.ScoredCard).Value;


            if (scoredCardID != null)
            {
                var objectivePresent = Finder.FindOrThrow<ObjectivePresent>();

                var data = objectivePresent.GetComponent<SubscriptionProvider>();

                var ironMatch = Finder.FindOrThrow<IronBaseMatch>();
                var card = ironMatch.MatchData.AnimationEntities[scoredCardID];
                // The owner is taken from the card's parent, not from the card itself.
                var playerEntity = ironMatch.MatchData.AnimationEntities.GetPlayerByAccount( card.Parent.OwningPlayerID );

                data.Data = new DataComposition(playerEntity.Clone());

                objectivePresent.Present(scoredCardID);

                // A frame is yielded so that Animating is first polled a frame after Present was
                // called.
                yield return null;
                while (objectivePresent.Animating)
                {
                    yield return null;
                }

                float counter = 0f;

                while (counter < WaitTime)
                {
                    counter += Time.deltaTime;
                    yield return null;
                }

                objectivePresent.Dismiss();

                // The children do not start until the presenter reports Complete after Dismiss.
                while (!objectivePresent.Complete)
                {
                    yield return null;
                }
            }

            for (int i = 0; i < sequence.Count; i++)
            {
                var childIter = sequence[i];

                while (childIter.MoveNext())
                {
                    yield return childIter.Current;
                }
            }
        }
    }
}
