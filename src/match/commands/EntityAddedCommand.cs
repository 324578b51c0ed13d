using System.Collections;
using Canis.attributes.messages;
using Canis.messages;
using solnerex.core;
using solnerex.core.data.composition;
using solnerex.core.match.commands;
using iron.match.renderers;
using IronCanis.data;
using IronCanis.data.attributes;

namespace iron.match.commands
{
    /// <summary>
    /// Non-blocking step that adds an entity to the client-side animation tree.
    /// </summary>
    public class EntityAddedCommand : IronMatchCommand
    {
        private readonly Canis.messages.EntityAdded message;
		
		[MessageCommandConstructor(IsOverride = true)]
		public EntityAddedCommand(Canis.messages.EntityAdded message) { this.message = message; }

		public override bool Blocking => false;

		protected override IEnumerator execute() {	
			var match = Finder.FindOrThrow<IronBaseMatch>();
			//The animation entities don't get any data from the server but are introduced here for the client to follow
			// the heirarchy created by those messages and apply attributes as they show themselves in the client.
			match.MatchData.AnimationEntities.Add(
				message.EntityID, 
				message.OwningPlayerID, 
				message.ParentEntityID,
				null
			);
			// The step does its work in one frame and needs no waiting.
			yield break;
		}
    }
}
