using System.Collections;

namespace solnerex.core.commands
{
	/// <summary>
	/// Runs an enumerator as a command.
	/// </summary>
	public class ExecuteEnumerator : Command
	{
		private readonly IEnumerator context;

		public ExecuteEnumerator(IEnumerator context)
		{
			this.context = context;
		}

		protected override IEnumerator execute()
		{
			yield return context;
		}
	}
}
