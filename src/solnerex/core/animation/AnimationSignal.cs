using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace solnerex.core.animation
{
	/// <summary>
	/// Takes the signals an animation raises (its animation events call Signal) so code can wait for
	/// one.
	/// </summary>
	public class AnimationSignal : MonoBehaviour
	{
		private readonly HashSet<string> raised = new HashSet<string>();

		public void Signal(string name)
		{
			raised.Add(name);
		}

		/// <summary>
		/// Ends once the signal has been raised (at once when it already was).
		/// </summary>
		public IEnumerator GetWaitForSignal(string name)
		{
			while (!raised.Contains(name))
			{
				yield return null;
			}
		}

		/// <summary>
		/// Forgets the signals raised so far.
		/// </summary>
		public void Reset()
		{
			raised.Clear();
		}
	}
}
