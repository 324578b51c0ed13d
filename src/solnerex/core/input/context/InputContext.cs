namespace solnerex.core.input.context
{
	/// <summary>
	/// A layer of input handling, held open by whoever owns it.
	/// </summary>
	public class InputContext
	{
	}
}
