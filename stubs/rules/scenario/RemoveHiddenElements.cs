// Stand-in for the rules engine's action that reveals hidden interface elements (IronCanis.match.actions): kept, not run.
using System.Collections.Generic;
using Canis;
using Canis.actions;
using IronCanis.data;

namespace IronCanis.match.actions
{
	public class RemoveHiddenElements : Action
	{
		public readonly List<VisualElements> Elements;

		public RemoveHiddenElements(List<VisualElements> elements, Match match)
		{
			Elements = elements;
		}
	}
}
