using System.Collections;
using UnityEngine;

namespace solnerex.core.commands
{
	/// <summary>
	/// Runs commands on the frame loop.
	/// </summary>
	public static class CommandUtil
	{
		private class CommandRunner : MonoBehaviour
		{
		}

		private static CommandRunner runner;

		public static Coroutine Execute(IEnumerator command)
		{
			if (runner == null)
			{
				var runnerObject = new GameObject("CommandRunner");
				UnityEngine.Object.DontDestroyOnLoad(runnerObject);
				runner = runnerObject.AddComponent<CommandRunner>();
				// The commands of a runner that is gone stopped with it.
				CommandRegistry.Clear();
			}
			Command started = command.AsCommand();
			CommandRegistry.Add(started);
			return runner.StartCoroutine(started);
		}
	}
}
