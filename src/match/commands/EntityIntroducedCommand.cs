/*
 * Non-blocking command that passes an introduced entity's ID, name and attribute map to the
 * match's animation entities. It ends on its first step, so the queue goes on dequeuing in the
 * same frame.
 */
using System.Collections;
using solnerex.core;
using solnerex.core.match.commands;

namespace iron.match.commands
{
    public class EntityIntroducedCommand : IronMatchCommand
    {
        private readonly Canis.messages.EntityIntroduced message;
		
		[MessageCommandConstructor(IsOverride = true)]
		public EntityIntroducedCommand(Canis.messages.EntityIntroduced message) { this.message = message; }

		public override bool Blocking => false;

		protected override IEnumerator execute() {	
			var match = Finder.FindOrThrow<IronBaseMatch>();
			match.MatchData.AnimationEntities.Introduce(
				message.EntityID, 
				message.EntityName,
				message.AttributeMap);

			yield break;
		}
    }
}
