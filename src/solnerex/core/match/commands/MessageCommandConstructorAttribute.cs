using System;

namespace solnerex.core.match.commands
{
	/// <summary>
	/// Marks the constructor that builds the command of a message, keyed by the type of its one
	/// parameter. IsOverride replaces another constructor for the same message type.
	/// </summary>
	[AttributeUsage(AttributeTargets.Constructor)]
	public class MessageCommandConstructorAttribute : Attribute
	{
		public bool IsOverride { get; set; }
	}
}
