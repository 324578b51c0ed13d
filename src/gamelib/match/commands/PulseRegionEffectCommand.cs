/*
 * Calls OnFocus on the SelectionEntity attached to the area transform named by the message's Node.
 * It finishes in one step even though Blocking is true.
 */
using System.Collections;

using IronCanis.networking.messages.effect;

using iron.match.commands;
using iron.match.entities;
using iron.match.selection;

using solnerex.core;
using solnerex.core.match.commands;


namespace gamelib.match.commands
{
	public class PulseRegionEffectCommand : IronMatchCommand
	{
		readonly PulseRegionEffect message;


		[MessageCommandConstructor(IsOverride = true)]
		public PulseRegionEffectCommand(PulseRegionEffect message)
		{
			this.message = message;
		}


		public override bool Blocking
		{
			get { return true; }
		}


		protected override IEnumerator execute()
		{
			var area = Finder.FindOrThrow<AreaEntities>().GetAreaTransform(message.Node);
			// The area transform must carry a SelectionEntity component, since the result is used
			// without a null check.
			var selectionEntity = area.GetComponent<SelectionEntity>();
			selectionEntity.OnFocus();
			yield break;
		}
	}
}
