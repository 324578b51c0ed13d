using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace solnerex.core.commands
{
	/// <summary>
	/// Chains enumerators into serial commands, runs commands side by side, or starts one on the frame loop.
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

		/// <summary>
		/// Runs the enumerator, then the action.
		/// </summary>
		public static IEnumerator Then(this IEnumerator first, System.Action next)
		{
			return new EnumeratorCommand(first, actionStep(next));
		}

		/// <summary>
		/// Runs the enumerator, then the action given it.
		/// </summary>
		public static IEnumerator Then<T>(this T first, System.Action<T> next) where T : IEnumerator
		{
			return first.Then(() => next(first));
		}

		private static IEnumerator actionStep(System.Action action)
		{
			action();
			yield break;
		}

		public static Command AsCommand(this IEnumerator enumerator)
		{
			return enumerator as Command ?? new EnumeratorCommand(enumerator);
		}

		/// <summary>
		/// Starts the enumerator on the frame loop and returns at once.
		/// </summary>
		public static Coroutine Execute(this IEnumerator enumerator)
		{
			return CommandUtil.Execute(enumerator);
		}

		/// <summary>
		/// One command running the given ones side by side, each started delay seconds after the
		/// one before; it ends when all have ended.
		/// </summary>
		public static Command Parallel(this IList<Command> commands, float delay = 0f)
		{
			return new ExecuteParallel(commands, delay);
		}
	}
}
