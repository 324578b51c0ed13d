// Stand-in for the rules engine's attribute change action (Canis.actions): the attribute, value and target, kept, not run.
using solnerex.core.match;

namespace Canis.actions
{
	public class ChangeAttribute<T> : Action
	{
		public readonly attributes.AttributeDefinition<T> Definition;
		public readonly T Value;
		public EntityComponent Target { get; private set; }

		public ChangeAttribute(attributes.AttributeDefinition<T> definition, T value, Match match)
		{
			Definition = definition;
			Value = value;
		}

		public ChangeAttribute<T> Targeting(EntityComponent target)
		{
			Target = target;
			return this;
		}
	}
}
