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
			}
			return runner.StartCoroutine(command.AsCommand());
		}
	}
}
