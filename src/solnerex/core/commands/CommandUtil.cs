using System.Collections;
using System.Collections.Generic;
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
		private static readonly Queue<IEnumerator> queued = new Queue<IEnumerator>();
		private static bool draining;

		public static Coroutine Execute(IEnumerator command)
		{
			if (runner == null)
			{
				var runnerObject = new GameObject("CommandRunner");
				UnityEngine.Object.DontDestroyOnLoad(runnerObject);
				runner = runnerObject.AddComponent<CommandRunner>();
				// The commands of a runner that is gone stopped with it.
				CommandRegistry.Clear();
				queued.Clear();
				draining = false;
			}
			Command started = command.AsCommand();
			CommandRegistry.Add(started);
			return runner.StartCoroutine(started);
		}

		/// <summary>
		/// Runs the command once the ones enqueued before it have finished.
		/// </summary>
		public static void Enqueue(IEnumerator command)
		{
			queued.Enqueue(command);
			if (!draining)
			{
				draining = true;
				Execute(drain());
			}
		}

		private static IEnumerator drain()
		{
			while (queued.Count > 0)
			{
				yield return queued.Dequeue();
			}
			draining = false;
		}
	}
}
