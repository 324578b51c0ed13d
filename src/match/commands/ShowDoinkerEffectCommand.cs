/*
 * Shows a gesture hint on the area entity named by a ShowDoinkerEffect message's node, and
 * finishes in the same frame it starts.
 */
using System.Collections;
using solnerex.core;
using solnerex.core.match.commands;
using IronCanis.networking.messages.effect;
using iron.camera;
using iron.match.entities;
using iron.match.renderers.endgame;
using iron.match.selection.hinting;
using UnityEngine;

namespace iron.match.commands
{

    public class ShowDoinkerEffectCommand : IronMatchCommand
    {
        private readonly ShowDoinkerEffect message;

        [MessageCommandConstructor(IsOverride = true)]
        public ShowDoinkerEffectCommand(ShowDoinkerEffect message)
        {
            this.message = message;
        }

        protected override IEnumerator execute()
        {
            // The message's node picks the area entity, and that entity's Gesturable component
            // receives the hint.
            var gesturable = Finder.FindOrThrow<AreaEntities>().GetAreaEntity(message.Node).GetComponent<Gesturable>();
            Finder.FindOrThrow<GestureHintManager>().ShowGesture(gesturable);
            yield break;
        }

        public override bool Blocking
        {
            get { return true; }
        }
    }

}
