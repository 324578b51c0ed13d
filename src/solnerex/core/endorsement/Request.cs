namespace solnerex.core.endorsement
{
	/// <summary>
	/// Something asked of the handlers of an endorser, which any of them may deny.
	/// </summary>
	public abstract class Request
	{
		public bool Denied { get; private set; }

		public void Deny()
		{
			Denied = true;
		}
	}
}
