// Stand-in for the rules engine's action that sets a display text attribute of the playmat (IronCanis.match.actions): kept, not run.
using System.Collections.Generic;
using Canis;
using Canis.actions;
using Canis.attributes;
using Canis.utils.localization;

namespace IronCanis.match.actions
{
	public class SetDisplayTextAttribute : Action
	{
		public readonly string Text;
		public readonly AttributeDefinition<List<LocalizableText>> Definition;

		public SetDisplayTextAttribute(Match match, string text, AttributeDefinition<List<LocalizableText>> definition)
		{
			Text = text;
			Definition = definition;
		}
	}
}
