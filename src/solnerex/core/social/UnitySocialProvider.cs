using System.Collections;
using UnityEngine;

namespace solnerex.core.social
{
	/// <summary>
	/// The platform's social service. No platform service is reached here, so initializing only
	/// marks it ready.
	/// </summary>
	public class UnitySocialProvider : MonoBehaviour
	{
		public bool Initialized { get; private set; }

		public IEnumerator Initialize()
		{
			Initialized = true;
			Debug.Log("[UnitySocialProvider] Initialized");
			yield break;
		}
	}
}
