using System.Collections.Generic;
using Canis.utils.ids;
using Networking.selection.targetresponse;

namespace Networking.selection.messages.outgoing
{
	/// <summary>
	/// The entity picked (null: none) and the answers to its target informations.
	/// </summary>
	public class SelectionWithTargets : SelectionResponse
	{
		public readonly EntityID Selection;
		public readonly List<TargetResponse> Responses;

		public SelectionWithTargets(SelectionWithTargetsRequired message, EntityID selection, List<TargetResponse> responses) : base(message)
		{
			Selection = selection;
			Responses = responses;
		}
	}
}
