namespace solnerex.core.data.composition
{
	/// <summary>
	/// One piece of data held in a DataComposition.
	/// </summary>
	public abstract class DataComponent
	{
	}
}
