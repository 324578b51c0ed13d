namespace solnerex.core.match.selection
{
	/// <summary>
	/// A node answered by one number.
	/// </summary>
	public interface ISingleIntegerChoice : ISelectionNode
	{
		void Select(int choice);
	}
}
