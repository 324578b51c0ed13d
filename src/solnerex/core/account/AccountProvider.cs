using UnityEngine;

namespace solnerex.core.account
{
	/// <summary>
	/// Holds where accounts come from and how they are built; setting a source asks it for
	/// accounts.
	/// </summary>
	public class AccountProvider : MonoBehaviour
	{
		private IAccountSource source;
		private IAccountFactory factory;

		public void SetSource(IAccountSource source)
		{
			this.source = source;
			source.Request();
		}

		public void SetFactory(IAccountFactory factory)
		{
			this.factory = factory;
		}
	}
}
