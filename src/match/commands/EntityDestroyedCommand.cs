/*
 * Non-blocking command that removes the destroyed entity from the match's animation entities. It
 * ends on its first step, so the queue keeps dequeuing further commands in the same frame.
 */
using System.Collections;
using Canis.messages;
using solnerex.core;
using solnerex.core.match;
using solnerex.core.match.commands;
using UnityEngine;

namespace iron.match.commands
{
    public class EntityDestroyedCommand : IronMatchCommand
    {
       private readonly EntityDestroyed message;

		[MessageCommandConstructor(IsOverride = true)]
		public EntityDestroyedCommand(EntityDestroyed message) { this.message = message; }

		public override bool Blocking => false;

		protected override IEnumerator execute() {
			var match = Finder.FindOrThrow<IronBaseMatch>();
			match.MatchData.AnimationEntities.Remove(message.EntityID);
			yield break;
		}
    }
}
