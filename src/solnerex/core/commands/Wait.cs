using System.Collections;
using UnityEngine;

namespace solnerex.core.commands
{
	/// <summary>
	/// Waits the given number of seconds of game time.
	/// </summary>
	public class Wait : Command
	{
		private readonly float seconds;

		public Wait(float seconds)
		{
			this.seconds = seconds;
		}

		protected override IEnumerator execute()
		{
			yield return new WaitForSeconds(seconds);
		}
	}
}
