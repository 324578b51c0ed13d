namespace solnerex.core.input.context
{
	/// <summary>
	/// A layer of input handling; a blocking one holds back the input of the layers under it while it is open.
	/// </summary>
	public class InputContext
	{
		public InputContext(int layer, bool blocking)
		{
			Layer = layer;
			Blocking = blocking;
		}

		public int Layer { get; set; }

		public bool Blocking { get; }
	}
}
