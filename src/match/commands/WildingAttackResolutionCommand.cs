/*
 * Shows how a wildling attack was resolved. It writes the bid results into the bid dialog if one
 * exists, then runs the attack resolution animation to completion as a blocking command.
 */
using System.Collections;
using solnerex.core;
using solnerex.core.match.commands;
using IronCanis.networking.messages.effect;
using iron.match.animation;
using iron.match.selection.dialog;
using UnityEngine;

namespace iron.match.commands
{
    public class WildingAttackResolutionCommand : IronMatchCommand
    {
        private readonly WildlingResolutionEffect message;

        [MessageCommandConstructor(IsOverride = true)]
        public WildingAttackResolutionCommand(WildlingResolutionEffect message)
        {
            this.message = message;
        }

        public override bool Blocking => true;
        
        protected override IEnumerator execute()
        {
            // The bid dialog may be null, in which case only the animation runs.
            WildlingBidDialog wildlingBidDialog = GameObject.FindGameObjectWithTag("SelectionDialogs").GetComponent<SelectionDialogs>()
                .GetWildlingBidDialog();
            if (wildlingBidDialog != null)
            {
                wildlingBidDialog.SetBidResults(message);
            }

            // The enumerator is stepped by hand, and each of its yields is passed on, so this
            // command stays blocking until the animation finishes.
            var presentWildlingAttack = Finder.FindOrThrow<PresentOverlord>().PresentWildlingAttackResolution(message);
            while (presentWildlingAttack.MoveNext())
            {
                yield return presentWildlingAttack.Current;
            }
        }
    }
}
