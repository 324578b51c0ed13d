/*
 * Turns an AI delay message into a blocking pause. The constructor scales the delay by the
 * playmat's current phase, and execute waits on unscaled time so time scaling does not stretch the
 * pause.
 */
namespace iron.match.commands
{
    using System.Collections;

    using Canis.messages.effect;

    using solnerex.core.match.commands;

    using UnityEngine;

    using Finder = solnerex.core.Finder;

    public class AIDelayEffectCommand : IronMatchCommand
    {
        public readonly float Delay;

        [MessageCommandConstructor]
        public AIDelayEffectCommand(AIDelayEffect effect)
        {
            var phase = Finder.FindOrThrow<IronBaseMatch>()
                              .MatchData.AnimationEntities.Playmat
                              .GetAttribute(IronCanis.data.attributes.IronAttributes.Phase).Value;

            // Phase 2 divides the magnitude by 5 and any other phase divides it by 10, so a
            // magnitude of 10 gives 2 seconds in phase 2 and 1 second otherwise.
            if (phase == 2)
            {
                this.Delay = effect.DelayMagnitude / 5f;
            }
            else
            {
                this.Delay = effect.DelayMagnitude / 10f;
            }
        }

        public override bool Blocking => true;

        protected override IEnumerator execute()
        {
            var delayUntil = Time.unscaledTime + this.Delay;

            while (Time.unscaledTime < delayUntil)
            {
                yield return null;
            }
        }
    }
}
