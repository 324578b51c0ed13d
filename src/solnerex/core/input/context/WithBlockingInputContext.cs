using System.Collections;
using solnerex.core.commands;

namespace solnerex.core.input.context
{
	/// <summary>
	/// Runs an enumerator with a blocking input context, which the caller keeps open for as long as it runs.
	/// </summary>
	public class WithBlockingInputContext : Command
	{
		private readonly IEnumerator inner;

		public WithBlockingInputContext(IEnumerator inner)
		{
			this.inner = inner;
		}

		public InputContext BlockingContext { get; } = new InputContext();

		protected override IEnumerator execute()
		{
			yield return inner;
		}
	}
}
