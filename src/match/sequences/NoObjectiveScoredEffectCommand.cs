/*
 * Shows the no-objectives-scored presentation and waits for its show animation to end. It then
 * holds the presentation for one second, hides it and waits until it reports complete. The
 * message's content isn't read; it only chooses this command.
 */
using System.Collections;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.match.commands;
using solnerex.core.Tasks;
using iron.match.animation;
using iron.match.commands;
using iron.match.tasks;
using IronCanis.networking.messages.effect;
using UnityEngine;

namespace iron.match.sequences
{
    public class NoObjectiveScoredEffectCommand : IronMatchCommand
    {
        public override bool Blocking => true;

        private const float WaitTime = 1f;

        [MessageCommandConstructor(IsOverride = true)]
        public NoObjectiveScoredEffectCommand(NoObjectivesScoredEffect effect)
        {
        }

        protected override IEnumerator execute()
        {
            NoObjectiveScoredPresent noObjectivePresent = Finder.FindOrThrow<NoObjectiveScoredPresent>();

            noObjectivePresent.Show();

            // One frame passes after Show before Animating is first read.
            yield return null;

            while (noObjectivePresent.Animating)
            {
                yield return null;
            }

            // Frame times are added until they reach one second, so the hold lasts at least one
            // second, rounded up to whole frames.
            float counter = 0f;
            while (counter < WaitTime)
            {
                counter += Time.deltaTime;
                yield return null;
            }

            noObjectivePresent.Hide();

            // The command blocks until Complete turns true; if it never does, the command doesn't
            // end.
            while (!noObjectivePresent.Complete)
            {
                yield return null;
            }
        }
    }
}
