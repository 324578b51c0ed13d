namespace IronCanis.data
{
	/// <summary>
	/// The index of an area (node) of the board; areas are numbered from 0. Every name of "no area"
	/// stands for -1.
	/// </summary>
	public enum IronNodeIndex
	{
		INVALID = -1,
		Invalid = INVALID,
		ERROR = INVALID,
		NIL = INVALID,
		None = INVALID,
		Empty = INVALID,
	}
}
