using UnityEngine;

namespace solnerex.core.account
{
	/// <summary>
	/// Holds where accounts come from and how they are built; setting a source asks it for
	/// accounts.
	/// </summary>
	public class AccountProvider : MonoBehaviour
	{
		public IAccountSource Source { get; private set; }
		public IAccountFactory Factory { get; private set; }

		public void SetSource(IAccountSource source)
		{
			Source = source;
			source.Request();
		}

		public void SetFactory(IAccountFactory factory)
		{
			Factory = factory;
		}
	}
}
