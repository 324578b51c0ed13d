namespace Canis.utils.ids
{
	/// <summary>
	/// Identifies a sequence of match messages.
	/// </summary>
	public sealed class SequenceID : TypedID
	{
		public static readonly SequenceID Empty = new SequenceID(0);

		public SequenceID(long id) : base(id)
		{
		}
	}
}
