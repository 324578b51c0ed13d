using System.Collections;

namespace solnerex.core.commands
{
	/// <summary>
	/// Chains enumerators into serial commands.
	/// </summary>
	public static class CommandExtensions
	{
		private class EnumeratorCommand : Command
		{
			private readonly IEnumerator[] steps;

			public EnumeratorCommand(params IEnumerator[] steps)
			{
				this.steps = steps;
			}

			protected override IEnumerator execute()
			{
				foreach (IEnumerator step in steps)
				{
					yield return step;
				}
			}
		}

		public static IEnumerator Then(this IEnumerator first, IEnumerator next)
		{
			return new EnumeratorCommand(first, next);
		}

		public static Command AsCommand(this IEnumerator enumerator)
		{
			return enumerator as Command ?? new EnumeratorCommand(enumerator);
		}
	}
}
