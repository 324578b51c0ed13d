using System;

namespace solnerex.core.commands
{
	/// <summary>
	/// A command that either succeeds or fails; ThenMaybe and OrElse run after it on either outcome.
	/// </summary>
	public abstract class MaybeCommand : Command
	{
		public bool Succeeded { get; protected set; }

		public MaybeThenCommand ThenMaybe(Action onSuccess)
		{
			return new MaybeThenCommand(this, onSuccess);
		}
	}
}
